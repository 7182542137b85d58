/// <summary>
/// What GameManager writes to GameData.dat.
/// </summary>
[System.Serializable]
public class GameData
{
    /// <summary>
    /// Each of the seven fields is private and reached only through its get and set pair. A new
    /// GameData holds false, 0 and a null skinUnlocked until set.
    /// </summary>
    private bool isGameStartedFirstTime;
    private bool canShowAds;
    private bool musicOn;
    private int bestScore;
    private bool[] skinUnlocked;
    private int coins;
    private int selectedSkin;

    public void setIsGameStartedFirstTime(bool value)
    {
        isGameStartedFirstTime = value;
    }

    public bool getIsGameStartedFirstTime()
    {
        return isGameStartedFirstTime;
    }

    public void setCanShowAds(bool value)
    {
        canShowAds = value;
    }

    public bool getCanShowAds()
    {
        return canShowAds;
    }

    public void setMusicOn(bool value)
    {
        musicOn = value;
    }

    public bool getMusicOn()
    {
        return musicOn;
    }

    public void setBestScore(int value)
    {
        bestScore = value;
    }

    public int getBestScore()
    {
        return bestScore;
    }

    /// <summary>
    /// The array is kept as passed, not copied, so a caller's later changes show in
    /// getSkinUnlocked, which returns that same array.
    /// </summary>
    public void setSkinUnlocked(bool[] value)
    {
        skinUnlocked = value;
    }

    public bool[] getSkinUnlocked()
    {
        return skinUnlocked;
    }

    public void setCoins(int value)
    {
        coins = value;
    }

    public int getCoins()
    {
        return coins;
    }

    public void setSelectedSkin(int value)
    {
        selectedSkin = value;
    }

    public int getSelectedSkin()
    {
        return selectedSkin;
    }
}
