/*
 * Runs a coin reward popup. After half a second it plays a sound and counts the shown number up
 * from zero to Coins over one second. It then flashes the background from white back to its color,
 * fades the group out and destroys its own GameObject.
 */
using System.Collections;
using DG.Tweening;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class CoinsGainedPopup : MonoBehaviour
{
    public Image BgImg;
    public UnityEngine.UI.Text CoinsText;
    public CanvasGroup Group;
    public Transform CustomMessageContainer;

    /// <summary>
    /// Coins and CustomMessage are read when the Start coroutine runs, so set them right after
    /// instantiating the popup, before its first frame.
    /// </summary>
    public int Coins { get; set; }
    public string CustomMessage { get; set; }

    private IEnumerator Start()
    {
        CoinsText.text = string.Empty;

        if (CustomMessage == null)
        {
            CustomMessageContainer.gameObject.SetActive(false);
        }
        else
        {
            CustomMessageContainer.GetComponentInChildren<Text>().text = CustomMessage;
        }

        yield return new WaitForSecondsRealtime(.5f);

        Dependencies.Get<AudioPlayer>().Play(AudioMap.ID.CoinsGained, .5f);

        int coin = 0;
        int coinTarget = Coins;

        var tween = DOTween.To(() => coin, x => coin = x, coinTarget, 1);
        tween.SetEase(Ease.Linear);

        while (tween.IsPlaying())
        {
            CoinsText.text = "+" + coin;
            yield return null;
        }
        // The exact final value is written here because the loop can stop before it shows the
        // tween's last step.
        CoinsText.text = "+" + Coins;

        var col = BgImg.color;

        BgImg.color = Color.white;
        tween = BgImg.DOColor(col, .33f);

        yield return tween.WaitForCompletion();

        tween = Group.DOFade(0, 1);

        yield return tween.WaitForCompletion();

        Destroy(gameObject);
    }
}
