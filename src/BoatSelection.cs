/*
 * Runs the boat picker screen in two states: a category view where the player picks small or large
 * boats, and a carousel view that shows one boat at a time on a rotating pan. The field boats
 * doubles as the state flag: it is null in the category view, and Update, ChangeBoat and the Back
 * button branch on it. Switching boats runs a coroutine that slides the old pan out, slides the
 * pan back in from the other side and drops in a new boat instance. The changeInProgress flag
 * guards that coroutine so swipes and clicks can't overlap it. Buying and selecting write to the
 * saved data through Persistent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using fenladex;
using fenladex.input;

public class BoatSelection : MonoBehaviour
{
    [System.Serializable]
    public class PanInfo {
        public Transform Pan;
        public Transform BoatContainer;
        public Transform PanWater;

        public Vector3 PanOrgPos;
        public Vector3 WaterOrgRot;
    }

    [Space]
    public GameObject CategoryRoot;
    public Button LargeBoatBtn;
    public Button SmallBoatBtn;
    public Button BackBtn;
    public Button SelectBoatBtn;
    public Text SillyBoatDescription;

    [Space]
    public Button BuyBoatBtn;
    public GameObject RewardedAdPrefab;

    [Space]

    public Button LeftBtn;
    public Button RightBtn;

    [Space]
    public float RotationSpeed = 25f;

    [Space]
    public PanInfo SmallPan;
    public PanInfo LargePan;

    [Space]
    public AnimationCurve BoatFallCurve;
    
    private BoatMap boatMap;
    private TouchInputV2 input;
    private Persistent persistent;
    private GameObject rewardedAdPanel;
    /// <summary>
    /// Seconds accumulated while the carousel is shown. It is never reset, so the boat spin resumes
    /// from its previous angle.
    /// </summary>
    private float time;

    private PanInfo currentPan;
    private SailBoat currentBoat;
    private IList<BoatType> boats;
    /// <summary>
    /// Position of the shown boat in boats, stepped and wrapped by ChangeBoat(int).
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Stays set for the whole ChangeBoat coroutine, including the slide-out and the 0.3 second
    /// wait. Back, arrow presses and swipes are ignored while it is set.
    /// </summary>
    private bool changeInProgress;

    private void Start()
    {
        boatMap = Dependencies.Get<BoatMap>();
        input = Dependencies.Get<TouchInputV2>();
        persistent = Dependencies.Get<Persistent>();

        // The rest poses must be captured before the first state change, because every later
        // animation moves the pans away from them and tweens back to these values.
        SmallPan.PanOrgPos = SmallPan.Pan.position;
        SmallPan.WaterOrgRot = SmallPan.PanWater.localEulerAngles;
        LargePan.PanOrgPos = LargePan.Pan.position;
        LargePan.WaterOrgRot = LargePan.PanWater.localEulerAngles;
        
        BackBtn.onClick.AddListener(() => {
            if(changeInProgress) {
                return;
            }

            // boats is null only in the category view, so Back leaves the screen from there and
            // otherwise returns from the carousel to the category view.
            if(boats == null) {
                // Save everything in case the user rapidly clicked on a lot of stuff
                persistent.Save();
                Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.MainMenu);
            }
            else {
                StateChooseClass();
            }
        });
        SelectBoatBtn.onClick.AddListener(() => {
            // Stores the choice in the slot for the boat's size, then goes back to the category
            // view.
            SetBoat(boats[currentIndex]);
            StateChooseClass();
        });

        BuyBoatBtn.onClick.AddListener(() => {
            BuyBoat(boats[currentIndex]);
        });

        LeftBtn.onClick.AddListener(() => {
            ChangeBoat(-1);
        });
        RightBtn.onClick.AddListener(() => {
            ChangeBoat(1);
        });
        SmallBoatBtn.onClick.AddListener(() => {
            StateChooseBoat(BoatCategory.Small);
        });
        // The large category gets a listener only when it is unlocked. Otherwise the button is
        // disabled and every Graphic under it is dimmed to half alpha.
        if(persistent.SavedData.HasUnlockedLargeBoat) {
            LargeBoatBtn.onClick.AddListener(() => {
                StateChooseBoat(BoatCategory.Large);
            });
        }
        else {
            LargeBoatBtn.interactable = false;
            var portraits = LargeBoatBtn.GetComponentsInChildren<Graphic>();
            foreach(var portrait in portraits) {
                portrait.color = new Color(1f, 1f, 1f, 0.5f);
            }
        }
        
        StateChooseClass();
    }

    /// <summary>
    /// Deducts the price, records ownership and saves at once. It then swaps Buy for Select and
    /// makes the bought boat the selected one for its size, staying in the carousel. ChangeBoat
    /// only shows Buy for boats the saved data does not report as owned.
    /// </summary>
    private void BuyBoat(BoatType boat) {
        int price = GameConfig.BoatPrice(boat);
        var canvas = Dependencies.Get<GenericDialogManager>().Canvas.transform;

        persistent.SavedData.Coins -= price;
        persistent.SavedData.AddBoat(boat);
        persistent.Save();

        BuyBoatBtn.gameObject.SetActive(false);
        SelectBoatBtn.gameObject.SetActive(true);

        var go = GameObject.Instantiate(Dependencies.Get<GenericDialogManager>().FancyTextPrefab, canvas, false);
        var comp = go.GetComponent<TextEffectAnimator>();
        comp.OverrideText = Localization.Get("new_boat_bought");

        Dependencies.Get<AudioPlayer>().Play(AudioMap.ID.NewBoatUnlock);
        
        SetBoat(boat);
    }

    /// <summary>
    /// Small and large selections are stored separately, so choosing a boat of one size leaves the
    /// other size's choice untouched.
    /// </summary>
    private void SetBoat(BoatType boat) {
        if(BoatTypeHelper.IsLarge(boat)) {
            persistent.SavedData.SelectedLargeBoat = boat;
        }
        else {
            persistent.SavedData.SelectedSmallBoat = boat;
        }
    }

    /// <summary>
    /// Shared by both state entries. Category anims play In for the category view and Out for the
    /// carousel, and the arrows do the opposite. Buy, Select and any rewarded ad panel are cleared
    /// so ChangeBoat can show the right one again.
    /// </summary>
    private void ChangeState(bool isCategory)
    {
        var anims = CategoryRoot.GetComponentsInChildren<fenladex.gui.Anim>();
        foreach(var anim in anims) {
            anim.StartAnim(isCategory ? fenladex.gui.Anim.InOut.In : fenladex.gui.Anim.InOut.Out);
        }

        LeftBtn.GetComponent<fenladex.gui.Anim>().StartAnim(!isCategory ? fenladex.gui.Anim.InOut.In : fenladex.gui.Anim.InOut.Out);
        RightBtn.GetComponent<fenladex.gui.Anim>().StartAnim(!isCategory ? fenladex.gui.Anim.InOut.In : fenladex.gui.Anim.InOut.Out);

        BuyBoatBtn.gameObject.SetActive(false);
        SelectBoatBtn.gameObject.SetActive(false);
        
        if(rewardedAdPanel != null) {
            GameObject.Destroy(rewardedAdPanel);
        }
    }

    private void StateChooseClass() {
        ChangeState(true);

        // StartCoroutine runs RemovePan up to its first yield at once, so it reads currentBoat and
        // currentPan before the lines below null them. If the clearing came first, AnimPanOut
        // would find currentPan null.
        if(currentBoat != null) {
            StartCoroutine(RemovePan());
        }
        else {
            // No boat is shown, for example on the first call from Start, so the pans are hidden
            // without animation.
            SmallPan.Pan.gameObject.SetActive(false);
            LargePan.Pan.gameObject.SetActive(false);
        }

        boats = null;
        currentPan = null;
        currentBoat = null;

        SillyBoatDescription.text = string.Empty;
    }

    private void StateChooseBoat(BoatCategory category) {
        ChangeState(false);

        var savedData = persistent.SavedData;
        // The saved selection for the category decides which boat the carousel opens on.
        var boat = (category == BoatCategory.Large ? savedData.SelectedLargeBoat : savedData.SelectedSmallBoat);

        var isLarge = category == BoatCategory.Large;
        boats = isLarge ? BoatTypeHelper.SortedLargeBoats : BoatTypeHelper.SortedSmallBoats;
        currentPan = isLarge ? LargePan : SmallPan;

        SmallPan.Pan.gameObject.SetActive(!isLarge);
        LargePan.Pan.gameObject.SetActive(isLarge);

        currentIndex = boats.IndexOf(boat);
        // Direction 1 brings the pan in from the +x side. currentBoat was cleared by the category
        // state, so no slide-out runs first.
        StartCoroutine(ChangeBoat(boat, 1));
    }

    /// <summary>
    /// The boat is captured before the first yield because StateChooseClass nulls currentBoat right
    /// after starting this coroutine. The pans are hidden only after the slide-out has finished.
    /// </summary>
    private IEnumerator RemovePan() {
        
        var boat = currentBoat;
        yield return AnimPanOut(SideOffset, 1);
        if(boat != null) {
            GameObject.Destroy(boat.gameObject);
        }
        
        SmallPan.Pan.gameObject.SetActive(false);
        LargePan.Pan.gameObject.SetActive(false);
    }

    /// <summary>
    /// Steps through the list with wraparound. With 5 boats, index 4 plus 1 gives 5 % 5 = 0. Index
    /// 0 minus 1 gives -1 % 5 = -1 in C#, which the check below turns into 4. The guard runs before
    /// the index moves, so a blocked press leaves it unchanged.
    /// </summary>
    private void ChangeBoat(int direction) {
        if(boats == null || changeInProgress) {
            /* We're not in choose boat state, or the last change still runs */
            return;
        }

        currentIndex = (currentIndex + direction) % boats.Count;
        if(currentIndex < 0) {
            currentIndex = boats.Count - 1;
        }
        StartCoroutine(ChangeBoat(boats[currentIndex], direction));
    }

    /// <summary>
    /// Slide distance along world x, scaled by screen aspect and clamped. A 16:9 landscape screen
    /// gives 17.8, clamped to 14; 4:3 gives 13.3; a 9:16 portrait screen gives 5.6, raised to 7.
    /// </summary>
    private Vector3 SideOffset {
        get {
            var screenAspect = (float)Screen.width / Screen.height;
            return Vector3.right * Mathf.Clamp(screenAspect * 10f, 7f, 14f);
        }
    }

    /// <summary>
    /// Tilts the water, turns the pan and moves it to orgPos minus sideOffset times animDir, so a
    /// forward change (1) leaves towards -x while ChangeBoat brings the next pan in from +x. Only
    /// the last tween, the 0.5 second move, is returned to wait on. The other tweens last 0.5
    /// seconds or less, so they have ended by then too.
    /// </summary>
    private YieldInstruction AnimPanOut(Vector3 sideOffset, int animDir) {
        Dependencies.Get<AudioPlayer>().Play(AudioMap.ID.BoatSelectionSwitch);
        var orgPos = currentPan.PanOrgPos;
        var orgRotWater = currentPan.WaterOrgRot;
        var panWaterRot = orgRotWater;
        panWaterRot.z = 10f * animDir;
        
        Tweener tween = currentPan.PanWater.DORotate(panWaterRot, 0.4f);
        tween = currentPan.Pan.DOLocalRotate(new Vector3(0f, -40f, 0f), 0.5f);
        tween.SetEase(Ease.InCubic);
        tween = currentPan.Pan.DOMove(orgPos + sideOffset * -animDir, 0.5f);
        tween.SetEase(Ease.InCubic);

        SillyBoatDescription.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.Out);

        return tween.WaitForCompletion();
    }

    /// <summary>
    /// Runs the full switch: the slide-out of any current boat, the slide-in of the pan, then after
    /// 0.3 seconds a new boat with its buttons. The flag check here also covers the StateChooseBoat
    /// path, which does not go through ChangeBoat(int).
    /// </summary>
    private IEnumerator ChangeBoat(BoatType selectedBoat, int animDir) {
        if(changeInProgress) {
            yield break;
        }
        changeInProgress = true;

        if(rewardedAdPanel != null) {
            GameObject.Destroy(rewardedAdPanel);
        }

        var sideOffset = SideOffset;
        var orgPos = currentPan.PanOrgPos;

        /* Stop water tween */
        DOTween.Kill(currentPan.PanWater, false);

        BuyBoatBtn.gameObject.SetActive(false);
        SelectBoatBtn.gameObject.SetActive(false);

        // Waits for the old pan to leave before destroying its boat, so the boat goes out with the
        // pan.
        if(currentBoat != null) {
            yield return AnimPanOut(sideOffset, animDir);
            GameObject.Destroy(currentBoat.gameObject);
        }

        Dependencies.Get<AudioPlayer>().Play(AudioMap.ID.BoatSelectionSwitch);

        // Jumps the pan to the side opposite to where the old one left, then slides it back to its
        // rest position.
        currentPan.Pan.position = orgPos + sideOffset * animDir;

        Tweener tween = currentPan.Pan.DOMove(orgPos, 0.6f);
        tween.SetEase(Ease.OutCubic);

        currentPan.Pan.localEulerAngles = new Vector3(0f, 0f, 0f);
        tween = currentPan.Pan.DOLocalRotate(new Vector3(0f, UnityEngine.Random.Range(10f, 80f), 0f), 0.75f);
        tween.SetEase(Ease.OutCubic);

        var rot = currentPan.WaterOrgRot;
        // The water starts tilted 30 degrees against the motion (z = -30 for a forward change) and
        // springs back to rest over 2 seconds with an elastic ease.
        rot.z = 30f * -animDir;
        currentPan.PanWater.localEulerAngles = rot;

        tween = currentPan.PanWater.DORotate(currentPan.WaterOrgRot, 2f);
        tween.SetEase(Ease.OutElastic);
        
        // The localization key is boatdescr_ followed by the boat's enum name.
        SillyBoatDescription.text = Localization.Get("boatdescr_" + selectedBoat.ToString());
        SillyBoatDescription.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.In);

        yield return new WaitForSeconds(0.3f);

        var prefab = boatMap.Get(selectedBoat);
        var go = GameObject.Instantiate(prefab, currentPan.BoatContainer, false);
        
        // This copy is for display only. Its racing component and WindFlow object are switched
        // off, and the body is made kinematic so physics doesn't move it out of the container.
        go.GetComponent<TrackRacer>().enabled = false;
        go.GetComponentInChildren<WindFlow>().gameObject.SetActive(false);
        
        currentBoat = go.GetComponent<SailBoat>();

        currentBoat.Body.isKinematic = true;
        currentBoat.SailPos = 0.5f;
        if(BoatTypeHelper.IsLarge(selectedBoat)) {
            go.GetComponentInChildren<Spinnaker>().SailPos = 1f;
        }

        // The boat rises from 2.5 units below into the container along BoatFallCurve over 1
        // second, while pitching from -50 degrees to level in half a second.
        go.transform.localPosition = new Vector3(0f, -2.5f, 0f);
        tween = go.transform.DOLocalMoveY(0f, 1f);
        tween.SetEase(BoatFallCurve);
        go.transform.localEulerAngles = new Vector3(-50f, 0f, 0f);
        go.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f);

        // Owned boats get Select. Others get Buy, labelled with the price, plus a rewarded ad
        // panel that ChangeState and the next change destroy.
        if(persistent.SavedData.OwnBoat(selectedBoat)) {
            SelectBoatBtn.gameObject.SetActive(true);
        }
        else {
            BuyBoatBtn.gameObject.SetActive(true);
            BuyBoatBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.In);
            BuyBoatBtn.GetComponentInChildren<Text>().text = GameConfig.BoatPrice(selectedBoat).ToString();
            rewardedAdPanel = Instantiate(RewardedAdPrefab, Dependencies.Get<GenericDialogManager>().Canvas.transform, false);
        }

        changeInProgress = false;
    }

    /// <summary>
    /// In the carousel, spins the boat container around world Y at RotationSpeed degrees per second
    /// and turns finished horizontal swipes into boat changes.
    /// </summary>
    private void Update() {
        if(boats == null) {
            /* Not in boat state */
            return;
        }

        time += Time.deltaTime;
        currentPan.BoatContainer.transform.eulerAngles = new Vector3(0f, time * RotationSpeed, 0f);

        for(int i = 0; i < input.TouchCount; ++i) {
            TouchPoint2 tp = input.GetTouch(i);
            if(tp.Phase != UnityEngine.TouchPhase.Ended) {
                continue;
            }
            if(tp.StartedOnGui) {
                continue;
            }

            // A swipe counts only if it is mostly horizontal, with |y| no more than half of |x|,
            // and at least a fifth of the screen width long (integer division: 1080 px gives 216).
            // For example, a drag of x -300, y 100 passes both tests and, being leftward, moves
            // forward with ChangeBoat(1).
            Vector2 distVec = tp.DistFromStart;
            if(Math.Abs(distVec.y) > Mathf.Abs(distVec.x * 0.5f)) {
                continue;
            }

            if(Mathf.Abs(distVec.x) < Screen.width / 5) {
                continue;
            }

            ChangeBoat(distVec.x < 0f ? 1 : -1);
        }
    }
}
