/*
 * Fills in one entry of the level list and keeps the LevelInfo it shows and whether that level is
 * unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using fenladex;

public class LevelButton : MonoBehaviour {

    public Text LevelIndexText;
    public Text LevelNameText;
    public Text ResultText;
    public Image BoatIcon;
    public Sprite LargeBoat;
    public Sprite SmallBoat;

    bool currentlySelected;

    private void Start() {
        CurrentlySelected = false;
    }

    public bool Unlocked {
        get; private set;
    }

    public LevelInfo LevelInfo {
        get; private set;
    }

    /// <summary>
    /// presentationIndex is zero-based and shown one higher, so 0 becomes # followed by
    /// NumberFormatter.AddZero(1). A null result shows - instead of a time.
    /// </summary>
    public void SetData(int presentationIndex, LevelInfo level, LevelResult levelResult, bool unlocked) {
        this.LevelInfo = level;
        this.LevelIndexText.text = "#" + NumberFormatter.AddZero(presentationIndex + 1);

        this.Unlocked = unlocked;

        int stars = 0;

        if(levelResult != null) {
            this.ResultText.text = NumberFormatter.FormatTime((int)levelResult.Time);
            stars = levelResult.StarCount;
        }
        else {
            this.ResultText.text = "-";
        }

        bool isLargeCategory = level.Category == BoatCategory.Large;
        this.BoatIcon.sprite = isLargeCategory ? LargeBoat : SmallBoat;

        // Locked entries are dimmed and made non-clickable. The icon and result turn white at half
        // alpha, while the index text keeps its colour at half its alpha. The unlocked path
        // changes none of these, so it relies on the prefab's values.
        if(!unlocked) {
            var tmpCol = new Color(1f, 1f, 1f, 0.5f);
            this.BoatIcon.color = tmpCol;
            this.ResultText.color = tmpCol;

            tmpCol = this.LevelIndexText.color;
            tmpCol.a *= 0.5f;
            this.LevelIndexText.color = tmpCol;

            GetComponent<Button>().interactable = false;
        }
    }

    public bool CurrentlySelected
    {
        get
        {
            return currentlySelected;
        }
        set
        {
            currentlySelected = value;
        }
    }
}
