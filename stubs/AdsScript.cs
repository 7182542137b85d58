// Stand-in for the rewarded-ad service. There is no ad network here, so no ad is ready unless a
// test sets rewardReady.
using UnityEngine;

public class AdsScript
{
    public static AdsScript advertise = new AdsScript();

    public bool rewardReady;

    public bool IsRewardReady()
    {
        return rewardReady;
    }

    public void ShowReward()
    {
        Debug.Log("No ad network here: no rewarded ad to show.");
    }
}
