// Stand-in for the screen capture and the phone's share sheet, neither of which exists here.
using UnityEngine;

public class ShareScreenShot
{
    public static ShareScreenShot instance = new ShareScreenShot();

    public void GetPhoto()
    {
        Debug.Log("No screen capture here.");
    }

    public void ShareMethod()
    {
        Debug.Log("No share sheet here.");
    }
}
