// Stand-in for the rewarded-ad service. There is no ad network here, so no ad is ever ready.
using UnityEngine;

public class AdsScript
{
    public static AdsScript advertise = new AdsScript();

    public bool IsRewardReady()
    {
        return false;
    }

    public void ShowReward()
    {
        Debug.Log("No ad network here: no rewarded ad to show.");
    }
}
