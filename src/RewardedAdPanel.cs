/*
 * Offers a rewarded ad for coins; the title shows the prize amount. The button logs a tracking
 * event and shows the ad. When the promise completes, it adds the prize coins only if the result
 * is Finished, and otherwise posts a failure message.
 */
using UnityEngine;
using UnityEngine.UI;
using fenladex;
using UnityEngine.Advertisements;
using Promises;

public class RewardedAdPanel : MonoBehaviour {
    public Text TitleText;
    public Button PlayAdBtn;

    private void Start() {
        TitleText.text = Localization.Get("rewarded_ad_panel", GameConfig.CoinPrizeForRewardedAd);
        PlayAdBtn.onClick.AddListener(() => {
            Dependencies.Get<TrackingWrapper>().LogEvent("ad", "rewarded", "btn_clicked");

            var promise = Dependencies.Get<InterstitialHelper>().ShowRewarded();
            promise.Done((res) => {
                if(res == ShowResult.Finished) {
                    Dependencies.Get<Persistent>().AddCoins(GameConfig.CoinPrizeForRewardedAd);
                } else {
                    Dependencies.Get<GenericDialogManager>().AddMessage("Failed to complete ad.");
                }
            });
        });
    }
}
