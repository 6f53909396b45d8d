/*
 * Drives a scene transition through a float shader property and a sliding text, and keeps the
 * object alive across scene loads. AnimIn and AnimOut each return a promise that resolves when the
 * material tween finishes.
 */
using DG.Tweening;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour {
    [Header("New")] public Material TransitionMat;
    public GameObject Bg;
    public Transform Text;

    [Space] 
    public float Duration = 1f;

    public string TransitionMatPropName = "_Progress";

    private void Start() {
        DontDestroyOnLoad(gameObject);
    }

    public bool EnableBackground {
        set { Bg.SetActive(value); }
    }

    public float SetShaderTransition {
        set { TransitionMat.SetFloat(TransitionMatPropName, value); }
    }

    public Promise AnimIn() {
        var def = new Deferred();

        var ease = Ease.OutCubic;

        // Resets to 1 first so the wipe always runs from 1 to 0, whatever the current value.
        TransitionMat.SetFloat(TransitionMatPropName, 1);
        var tweener = TransitionMat.DOFloat(0, TransitionMatPropName, Duration).SetEase(ease);
        tweener.OnComplete(() => {
            def.Resolve();
        });

        // Text
        var front = Text.localPosition;
        Text.localPosition += -Vector3.right * 700;
        tweener = Text.DOLocalMove(front, Duration).SetEase(ease);
        return def.Promise();
    }

    public Promise AnimOut() {
        var def = new Deferred();

        var ease = Ease.InCubic;

        TransitionMat.SetFloat(TransitionMatPropName, 0);

        var tweener = TransitionMat.DOFloat(1, TransitionMatPropName, Duration).SetEase(ease);
        tweener.OnComplete(() => { def.Resolve(); });

        // Text
        var front = Text.localPosition;
        // The text slides 700 units right and snaps back afterwards, so the next AnimIn starts
        // from the same place.
        tweener = Text.DOLocalMove(front + Vector3.right * 700, Duration).SetEase(ease)
            .OnComplete(() => Text.localPosition = front);

        return def.Promise();
    }
}
