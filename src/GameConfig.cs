/*
 * Holds tuning constants and coin rewards. Boat prices come from each boat prefab's
 * SailBoat.CoinPrice, looked up through BoatMap.
 */
using UnityEngine;

public class GameConfig
{
    public const bool ApplySailForceAtCenter = false;

    public const bool ShowDebugOptions = false;

    public const int CoinPrizeForRewardedAd = 75;
    public const int CoinPrizeForDailyLogin = 50;
    public const int CoinPrizeForTutorial = 100;


    public static int CoinPrizeForPlacement(int placement)
    {
        // Placement 0 pays the daily login amount (50), placement 1 pays 25, and any other
        // placement pays 10.
        switch(placement)
        {
            case 0:
                return CoinPrizeForDailyLogin;
            case 1:
                return 25;
        }
        return 10;
    }

    public static int BoatPrice(BoatType boat)
    {
        return Dependencies.Get<BoatMap>(false).Get(boat).GetComponent<SailBoat>().CoinPrice;
    }

    public static bool AllowNamelessPaths = false;
}
