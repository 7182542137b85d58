// Stand-in for the sign-in and leaderboard service. Nobody can sign in here.
using UnityEngine;

public class GooglePlayManager
{
    public static GooglePlayManager singleton = new GooglePlayManager();

    public void OpenLeaderboardsScore()
    {
        Debug.Log("Not signed in: the leaderboard cannot open.");
    }
}
