/*
 * Drives the example program through text commands and checks the resulting scene, one test per
 * job a player can see. Each test starts from the reset engine and private save folder that the
 * base class provides, and then the constructor starts the program. The helpers run commands in
 * order, capture console output, restart to test persistence, and find objects by name. Commands
 * such as "wait 0.6" let timed effects progress, so each assertion reads positions, labels and
 * flags at a chosen moment.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Quaternion = System.Numerics.Quaternion;

/// <summary>
/// Each job played through the example program's scene and commands.
/// </summary>
public class JobTests : EngineTest
{
    public JobTests()
    {
        Program.Start();
    }

    static GameManager Game
    {
        get { return GameManager.instance; }
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Execute(command);
        }
    }

    /// <summary>
    /// Runs the commands with Console redirected and returns what they printed; the finally block
    /// restores the old writer even when a command throws, so later output is not lost.
    /// </summary>
    static string Output(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Run(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Simulates closing and relaunching: anything still visible after this must have come back
    /// from the save file.
    /// </summary>
    static void Restart()
    {
        Engine.Reset();
        Program.Start();
    }

    /// <summary>
    /// First throws if no object has the name, so a missing object fails the test at lookup.
    /// </summary>
    static GameObject Find(string name)
    {
        return Engine.Objects.First(o => o.name == name);
    }

    static string Label(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    static GameObject[] Active(string name)
    {
        return Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).ToArray();
    }

    /// <summary>Both axes 20 to 40 units from the player, as PickUpSpawner places things.</summary>
    static void AssertAroundPlayer(GameObject go)
    {
        // Only x and z are checked; an offset of (-25, 9, 33) passes, while one of (10, 0, 30)
        // fails on x.
        Vector3 offset = go.transform.position - GameObject.FindGameObjectWithTag("Player").transform.position;
        Assert.InRange(Math.Abs(offset.x), 20, 40);
        Assert.InRange(Math.Abs(offset.z), 20, 40);
    }

    /// <summary>Degrees turned between two rotations, about the given axis (z = 2, y = 1).</summary>
    static float Turned(Quaternion from, Quaternion to, int axis)
    {
        // The relative rotation from the first to the second angle is 2 * atan2(axis component,
        // w); a 90 degree turn about z gives d = (0, 0, 0.707, 0.707), atan2 gives 45, and
        // doubling gives 90.
        Quaternion d = Quaternion.Inverse(from) * to;
        return 2 * MathF.Atan2(axis == 2 ? d.Z : d.Y, d.W) * 180 / MathF.PI;
    }

    [Fact]
    public void PlayShowsTheHudScoresAndSpawnsCoinsAndPolice()
    {
        Run("GuiManager ButtonMethod Play", "wait 3.3");

        Assert.False(Find("MainMenu").activeSelf);
        Assert.True(Find("GameMenu").activeSelf);
        // After 3.3 seconds of play the score must be about 3.3, so it grows by about one point a
        // second, and the label shows only its whole part.
        Assert.InRange(Game.currentScore, 3.25f, 3.35f);
        Assert.Equal("3", Label("Score"));
        Assert.Equal(4, Active("Coin").Length);
        Assert.Equal(2, Active("Police").Length);
        Array.ForEach(Active("Coin").Concat(Active("Police")).ToArray(), AssertAroundPlayer);
    }

    [Fact]
    public void SoundTogglesVolumeAndIconAndSurvivesARestart()
    {
        Run("GuiManager ButtonMethod Sound");
        Restart();

        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("soundOn", Find("SoundButton").GetComponent<Image>().sprite.name);

        Run("GuiManager ButtonMethod Sound");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("soundOff", Find("SoundButton").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void CarShopBrowsesBuysSelectsAndCloses()
    {
        Transform holder = Find("CarHolder").transform;
        // Two steps right are asked for at once; 0.25 s in, the holder must be halfway to -8,
        // checked to one decimal place.
        Run("GuiManager ButtonMethod CarShop", "ShopManager MoveRight", "ShopManager MoveRight", "wait 0.25");
        Assert.Equal(-4, holder.position.x, 1);
        Run("wait 0.3");
        Assert.Equal(-8, holder.position.x, 3);
        // Two cars right of the start, 8 units apart, stands a locked car priced at 300.
        Assert.Equal("300 Coins", Label("SelectButton"));

        Run("ShopManager SelectBtn", "wait 0.1");
        Assert.Equal("Selected", Label("SelectButton"));
        // The purchase takes 300 from the 1000 starting coins.
        Assert.Equal("700", Label("TotalCoins"));
        Assert.Equal("Car1", GameObject.FindGameObjectWithTag("Player").name);
        // Only the bought car may be an active Player.
        Assert.Single(Engine.Objects, o => o.tag == "Player" && o.activeInHierarchy);

        Run("ShopManager MoveLeft", "wait 0.6");
        // A car that is owned but not selected shows "Select" rather than a price.
        Assert.Equal("Select", Label("SelectButton"));
        Run("ShopManager SelectBtn", "wait 0.1", "GuiManager ButtonMethod CloseShop");
        Assert.Equal("Car0", GameObject.FindGameObjectWithTag("Player").name);
        Assert.True(Find("MainMenu").activeSelf);
        Assert.False(Find("CarHolder").activeSelf);

        // After the restart, the purchase, the coin balance and the switch back to the first car
        // must all come from the save.
        Restart();
        Assert.Equal(700, Game.coinAmmount);
        Assert.True(Game.skinUnlocked[1]);
        Assert.Equal(0, Game.selectedSkin);
    }

    [Fact]
    public void ShopStopsAtItsEndsAndRefusesACarTooDear()
    {
        Transform holder = Find("CarHolder").transform;
        // Moving left from the first car must leave the holder at 0.
        Run("GuiManager ButtonMethod CarShop", "ShopManager MoveLeft", "wait 0.6");
        Assert.Equal(0, holder.position.x, 3);
        // Seven steps right from the first of seven cars try to go one past the last, which sits
        // at -48 (index 6 times -8).
        for (int i = 0; i < 7; i++)
        {
            Run("ShopManager MoveRight", "wait 0.6");
        }
        Assert.Equal(-48, holder.position.x, 3);

        // The last car costs 5000, more than the 1000 coins held, so it is refused with a printed
        // message and no coins or unlock change.
        Assert.Contains("Get more Coins", Output("ShopManager SelectBtn"));
        Assert.Equal(1000, Game.coinAmmount);
        Assert.False(Game.skinUnlocked[6]);
        Assert.Equal("5000 Coins", Label("SelectButton"));
    }

    [Fact]
    public void CoinsShopAndServiceButtonsGrantNothingAndRateOpensTheStorePage()
    {
        string output = Output(
            "GuiManager ButtonMethod CoinsShop",
            "GuiManager ButtonMethod Buy100",
            "GuiManager ButtonMethod Buy500",
            "GuiManager ButtonMethod Buy1500",
            "GuiManager ButtonMethod NoAds",
            "GuiManager ButtonMethod RewardAds",
            "GuiManager ButtonMethod Leaderboard",
            "GuiManager ButtonMethod Share",
            "GuiManager ButtonMethod Rate"
        );

        Assert.True(Find("CoinsShopPanel").activeSelf);
        // None of the purchase or ad buttons may add coins or turn ads off.
        Assert.Equal(1000, Game.coinAmmount);
        Assert.True(Game.canShowAds);
        Assert.False(Find("RewardButton").GetComponent<Button>().interactable);
        // The reward flag is raised only during the 0.1 s wait and cleared before the check, so
        // the button must keep the interactable state it picked up while the flag was set.
        AdsScript.advertise.rewardReady = true;
        Run("wait 0.1");
        AdsScript.advertise.rewardReady = false;
        Assert.True(Find("RewardButton").GetComponent<Button>().interactable);
        Assert.Contains("Opening URL: https://play.google.com/store/apps/details?id=com.example.carchase", output);
    }

    [Fact]
    public void HudShowsCoinsLivesAndTheRewardFlagForOneSecond()
    {
        // Two coin updates give a count of 2, and after ReduceLife 1 only the first life icon
        // stays on.
        Run("GuiManager ButtonMethod Play", "GuiManager UpdateCoins", "GuiManager UpdateCoins", "GuiManager ReduceLife 1");
        Assert.Equal("2", Label("Coins"));
        Assert.Equal(new[] { true, false, false }, new[] { "Life0", "Life1", "Life2" }.Select(n => Find(n).activeSelf));

        // The reward flag must still be set at 0.9 s and cleared by 1.1 s, which sets its lifetime
        // at about one second.
        Run("GuiManager IncreaseLife 3", "GuiManager RewardCoinEffect", "wait 0.9");
        Assert.Equal(3, Active("Life0").Concat(Active("Life1")).Concat(Active("Life2")).Count());
        Animator animator = Find("TotalCoinsHolder").GetComponent<Animator>();
        Assert.True(animator.GetBool("Rewarded"));
        Run("wait 0.2");
        Assert.False(animator.GetBool("Rewarded"));
    }

    [Fact]
    public void GameOverShowsItsMenuBanksCoinsAndSaves()
    {
        // The menu is hidden 0.1 s after GameOver and shown by 0.2 s, so it appears after a short
        // delay.
        Run("GuiManager ButtonMethod Play", "wait 2.5", "GuiManager UpdateCoins", "GuiManager GameOver", "wait 0.1");
        Assert.False(Find("GameOverMenu").activeSelf);
        Run("wait 0.1");

        Assert.True(Find("GameOverMenu").activeSelf);
        Assert.False(Find("GameMusic").GetComponent<AudioSource>().isPlaying);
        // A 2.5 s run scores 2, which is the first and so the best score; the one coin collected
        // is added to the 1000 already held.
        Assert.Equal("2", Label("BestScore"));
        Assert.Equal("2", Label("FinalScore"));
        Assert.Equal("1001", Label("TotalCoins"));

        Restart();
        Assert.Equal(2, Game.bestScore);
        Assert.Equal(1001, Game.coinAmmount);
    }

    [Fact]
    public void HomeReloadsTheSceneAndKeepsGameManager()
    {
        // A reference held across the Home reload shows that the same GameManager instance
        // survives and that no second one is created.
        GameManager kept = Game;
        Run("GuiManager ButtonMethod Play", "wait 1.5", "GuiManager UpdateCoins", "GuiManager GameOver", "wait 0.2");
        Run("GuiManager ButtonMethod Home", "wait 0.1");

        Assert.Same(kept, Game);
        Assert.Single(Engine.Objects, o => o.name == "GameManager");
        Assert.Equal(1001, Game.coinAmmount);
        Assert.False(Game.gameOver);
        Assert.False(Game.gameStarted);
        Assert.Equal(0, Game.currentScore);
        Assert.True(Find("MainMenu").activeSelf);
        Assert.Equal("1001", Label("TotalCoins"));
        Assert.NotNull(Game.PlayerObject);
    }

    [Fact]
    public void HealthPickUpSpawnsOncePerRequestAndOneAtMost()
    {
        Run("GuiManager ButtonMethod Play", "PickUpSpawner SpawnHealth true", "wait 0.2");
        AssertAroundPlayer(Assert.Single(Active("Health")));
        // The request flag is cleared once the pick-up spawns.
        Assert.False(PickUpSpawner.instance.SpawnHealth);

        // A second request while one Health pick-up is still active leaves the flag set and spawns
        // nothing, so there is at most one.
        Run("PickUpSpawner SpawnHealth true", "wait 0.2");
        Assert.Single(Active("Health"));
        Assert.True(PickUpSpawner.instance.SpawnHealth);
    }

    [Fact]
    public void PickUpsFarFromThePlayerAreRecycledNearIt()
    {
        Run("GuiManager ButtonMethod Play", "wait 0.2");
        GameObject[] before = Active("Coin");
        // After moving 300 units away, every coin lies outside the 20 to 40 band until it is
        // recycled.
        Run("move 300 0", "wait 0.2");

        Assert.Equal(4, Active("Coin").Length);
        Array.ForEach(Active("Coin"), AssertAroundPlayer);
        // Comparing the sorted sets shows the same four objects were moved, not replaced.
        Assert.Equal(before.OrderBy(o => o.GetHashCode()), Active("Coin").OrderBy(o => o.GetHashCode()));
    }

    [Fact]
    public void PoliceLightsBlinkAndPowerUpsAndGarageCarsSpin()
    {
        Run("GuiManager ButtonMethod Play", "wait 0.1");
        Transform police = Active("Police")[0].transform;
        // Child 0 is the red light and child 1 the blue one; they must swap every 0.5 s, starting
        // with blue.
        GameObject red = police.GetChild(0).gameObject, blue = police.GetChild(1).gameObject;
        Assert.True(blue.activeSelf && !red.activeSelf);
        Run("wait 0.5");
        Assert.True(red.activeSelf && !blue.activeSelf);
        Run("wait 0.5");
        Assert.True(blue.activeSelf && !red.activeSelf);

        Transform coin = Active("Coin")[0].transform;
        Quaternion start = coin.rotation;
        // At 90 degrees a second, reversed, one second turns the coin -90 degrees about z.
        Run("Coin SetRotationSpeed 90", "Coin SetReverse true", "wait 1");
        Assert.Equal(-90, Turned(start, coin.rotation, 2), 1);

        Transform car = Find("GarageCar1").transform;
        Run("GuiManager ButtonMethod CarShop", "CarHolder StartRotating", "wait 1");
        // The second garage car turns 5 degrees about y in one second and stays in its slot at x =
        // 8.
        Assert.Equal(5, Turned(Quaternion.Identity, car.rotation, 1), 1);
        Assert.Equal(8, car.position.x, 3);
    }

    [Fact]
    public void PoolReusesGrowsAndRunsOut()
    {
        ObjectPooling pool = ObjectPooling.instance;
        // Renaming the prefab shows that pooled copies are named by their pool tag, not after the
        // prefab.
        pool.itemsToPool[0].poolObject.name = "CoinPrefab";
        // An inactive pooled object is handed out again until something activates it.
        Assert.Same(pool.GetPooledObject("Coin"), pool.GetPooledObject("Coin"));

        for (int i = 0; i < 4; i++)
        {
            pool.GetPooledObject("Coin").SetActive(true);
        }
        // With four coins active, the next request must create a fifth child under the pool.
        GameObject grown = pool.GetPooledObject("Coin");
        Assert.Equal("Coin", grown.name);
        Assert.Equal(5, Engine.Objects.Count(o => o.name == "Coin" && o.transform.parent == pool.transform));

        pool.GetPooledObject("Health").SetActive(true);
        // Health does not grow: once its one object is active, the pool returns null.
        Assert.Null(pool.GetPooledObject("Health"));
    }
}
