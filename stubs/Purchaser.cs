// Stand-in for the store's billing service. There is no store here: every purchase fails and
// grants nothing.
using UnityEngine;

public class Purchaser
{
    public static Purchaser instance = new Purchaser();

    public void BuyNoAds()
    {
        Fail("NoAds");
    }

    public void Buy100()
    {
        Fail("100 coins");
    }

    public void Buy500()
    {
        Fail("500 coins");
    }

    public void Buy1500()
    {
        Fail("1500 coins");
    }

    void Fail(string product)
    {
        Debug.Log("Purchase of " + product + " failed: no store here, nothing granted.");
    }
}
