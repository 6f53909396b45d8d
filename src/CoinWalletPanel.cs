/*
 * Shows the saved coin count in a UI Text and rewrites it only when the count changes. Pressing H
 * adds 200 coins through Persistent.
 */
using UnityEngine;

public class CoinWalletPanel : MonoBehaviour
{
    private SavedData data;
    public UnityEngine.UI.Text WalletAmount;
    /// <summary>
    /// The value -1 makes the first Update write the text.
    /// </summary>
    private int coinCache = -1;

    private void Start()
    {
        data = Dependencies.Get<Persistent>().SavedData;
    }

    private void Update()
    {
        if (data.Coins != coinCache)
        {
            WalletAmount.text = data.Coins.ToString();
            coinCache = data.Coins;
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            Dependencies.Get<Persistent>().AddCoins(200, "Test Data");
        }
    }
}
