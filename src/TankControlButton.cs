/*
 * Toggles between tank and radial steering in the saved settings and shows the current mode on the
 * child Text. A click flips UseTankSteer, refreshes the label and marks the saved data Dirty
 * instead of saving right away. Start also sets the label once for the stored value.
 */
using UnityEngine;
using UnityEngine.UI;
using fenladex;

public class TankControlButton : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(
            delegate
            {
                GameSettings settings =  Dependencies.Get<Persistent>().SavedData.Settings;
                settings.UseTankSteer = !settings.UseTankSteer;
                this.UpdateText();
                Dependencies.Get<Persistent>().Dirty = true;
            }
        );
        
        this.UpdateText();
    }

    private void UpdateText() {

        GameSettings settings =  Dependencies.Get<Persistent>().SavedData.Settings;
        string tankOrRadial = Localization.Get(settings.UseTankSteer ? "tank" : "radial");
        GetComponentInChildren<Text>().text = Localization.Get( "steering_toogle_btn", tankOrRadial);
    }
}
