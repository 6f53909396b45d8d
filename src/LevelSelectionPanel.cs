/*
 * Builds the scrollable list of race levels and scrolls it with one finger. Start runs as a
 * coroutine: it skips non-race levels, places one entry per race level a RowHeight apart and
 * yields a few frames between entries. The first race level is unlocked, and each later one only
 * if the level before it has a saved result. Update moves the list container by the vertical drag
 * of one tracked finger, and the entry buttons check amountScrolled so a drag doesn't also open a
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using fenladex;
using fenladex.input;

public class LevelSelectionPanel : MonoBehaviour
{
    public Transform LevelListContainer;
    public GameObject LevelEntryPrefab;
    public float RowHeight = 35f;

    private RectTransform rectTrans;
    private TouchInputV2 input;
    private float layoutSize;
    /// <summary>
    /// -1 means no finger is tracked; otherwise only touches with this id move the list.
    /// </summary>
    private int fingerId = -1;
    private Vector2 fingerLastPos;
    /// <summary>
    /// Scroll distance of the current touch in panel units. A click opens a level only while this
    /// stays under half a row.
    /// </summary>
    private float amountScrolled;

    private IEnumerator Start()
    {
        this.input = Dependencies.Get<TouchInputV2>();
        this.rectTrans = this.GetComponent<RectTransform>();

        var levelMan = Dependencies.Get<LevelManager>();
        var pers = Dependencies.Get<Persistent>();
        bool unlocked = true;
        int index = 0;

        // Maximum scroll offset, counted over all levels including non-race ones. 10 levels with
        // RowHeight 35 allow (10 - 2) * 35 = 280 units.
        this.layoutSize = (levelMan.LevelCount - 2) * this.RowHeight;

        // Temp fix: This will prevent the anims from starting before the scene has loaded.
        // There are wierd scene transition bugs with this.
        yield return new WaitForSecondsRealtime(0.5f);

        for (int i = 0; i < levelMan.LevelCount; ++i)
        {
            var level = levelMan.GetLevelInfo(i);
            if (!level.IsRace)
            {
                continue;
            }

            var go = GameObject.Instantiate(this.LevelEntryPrefab, this.LevelListContainer, false);
            // index counts only placed entries, so skipped non-race levels leave no gaps.
            go.transform.localPosition = new Vector3(0f, -index * this.RowHeight, 0f);

            var c = go.GetComponent<LevelButton>();
            var result = pers.SavedData.GetResult(level.Id);
            c.SetData(index++, level, result, unlocked);

            var anim = go.GetComponent<fenladex.gui.Anim>();
            anim.Delay = 0.1f;
            // index has already been incremented above, so the first entry's out delay is 0.05
            // seconds and each later one is 0.05 seconds longer.
            anim.DelayOut = index * 0.05f;

            if (unlocked)
            {
                // Copied in each iteration so each listener loads its own level.
                var levelName = level.Id;
                c.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (this.amountScrolled < this.RowHeight * 0.5f)
                    {
                        Dependencies.Get<InterstitialHelper>().LoadLevel(levelName);
                    }
                });
            }
            // The unlock state for the next race level is set after this entry is built, which
            // chains unlocks through saved results.
            unlocked = result != null;

            // temp fix
            yield return null;
            yield return null;
            yield return null;
        }
    }

    void Update()
    {
        for (int i = 0; i < this.input.TouchCount; ++i)
        {
            var tp = this.input.GetTouch(i);
            if(this.fingerId > -1 && tp.FingerId != this.fingerId)
            {
                continue;
            }

            // A new touch starts tracking and resets the last position, so the delta below is 0 on
            // that frame.
            if (tp.Phase == TouchPhase.Began)
            {
                this.fingerId = tp.FingerId;
                this.fingerLastPos = tp.Position;
                this.amountScrolled = 0f;
            }

            if (tp.Phase == TouchPhase.Ended || tp.Phase == TouchPhase.Canceled)
            {
                // The ending touch still applies its final movement below before tracking stops.
                this.fingerId = -1;
            }

            float deltaY = tp.Position.y - this.fingerLastPos.y;
            // Converts screen pixels to panel units. A 100 px drag on a 1920 px high screen, with
            // a panel 800 units tall, moves 100 / 1920 * 800, about 41.7 units.
            deltaY = (deltaY / Screen.height * this.rectTrans.rect.size.y);

            var posY = this.LevelListContainer.localPosition;
            posY.y += deltaY;
            posY.y = Mathf.Clamp(posY.y, 0, this.layoutSize);
            this.LevelListContainer.localPosition = posY;

            this.fingerLastPos = tp.Position;
            this.amountScrolled += Mathf.Abs(deltaY);
        }
    }
}
