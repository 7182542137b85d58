/*
 * Gives every test a reset engine and its own save folder, then checks how GameManager saves and
 * loads progress. The tests check that a later launch reads back saved progress, that a save file
 * holding an unexpected type gives first-launch values, and that a reset restores and rewrites the
 * defaults. Each launch resets the engine and creates a new GameManager, so values reach it only
 * through the save file.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test an empty engine and its own save folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string saveFolder = Directory.CreateTempSubdirectory().FullName;

    protected EngineTest()
    {
        Engine.Reset();
        // Points the persistent data path at this test's folder, so each test starts without a
        // save file.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
    }

    protected string SaveFile
    {
        get { return Path.Combine(saveFolder, "GameData.dat"); }
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(saveFolder, true);
    }
}

[Serializable]
public class ForeignData : GameData
{
}

public class SaveTests : EngineTest
{
    static GameManager Launch()
    {
        Engine.Reset();
        return new GameObject("GameManager").AddComponent<GameManager>();
    }

    /// <summary>A launch that then earns progress away from every first-launch value and saves it.</summary>
    static GameManager LaunchAndSaveProgress()
    {
        // Each value differs from its first-launch default, so reading back any default would fail
        // the assertions in the test.
        GameManager gm = Launch();
        gm.coinAmmount = 420;
        gm.bestScore = 17;
        gm.skinUnlocked[3] = true;
        gm.selectedSkin = 3;
        gm.isMusicOn = false;
        gm.Save();
        return gm;
    }

    static void AssertFirstLaunchValues(GameManager gm)
    {
        Assert.Equal(1000, gm.coinAmmount);
        Assert.Equal(new[] { true, false, false, false, false, false, false }, gm.skinUnlocked);
        Assert.Equal(0, gm.selectedSkin);
        Assert.Equal(0, gm.bestScore);
        Assert.True(gm.isMusicOn);
        Assert.True(gm.canShowAds);
    }

    [Fact]
    public void FirstLaunchStartsWithDefaultsAndWritesTheSave()
    {
        AssertFirstLaunchValues(Launch());
        Assert.True(new FileInfo(SaveFile).Length > 0);
    }

    [Fact]
    public void LaterLaunchReadsBackWhatSaveWrote()
    {
        LaunchAndSaveProgress();

        GameManager gm = Launch();

        Assert.Equal(420, gm.coinAmmount);
        Assert.Equal(17, gm.bestScore);
        Assert.True(gm.skinUnlocked[3]);
        Assert.Equal(3, gm.selectedSkin);
        Assert.False(gm.isMusicOn);
        Assert.False(gm.isGameStartedFirstTime);
    }

    [Fact]
    public void SaveHoldingAForeignTypeIsRefusedAndTakenAsFirstLaunch()
    {
        ForeignData foreign = new ForeignData();
        foreign.setCoins(5);
        foreign.setSkinUnlocked(new bool[7]);
        // The file is written and closed before the launch reads it.
        using (FileStream file = File.Create(SaveFile))
        {
            new BinaryFormatter().Serialize(file, foreign);
        }

        AssertFirstLaunchValues(Launch());
    }

    [Fact]
    public void ResetGameManagerRestoresAndWritesFirstLaunchValues()
    {
        GameManager gm = LaunchAndSaveProgress();

        gm.ResetGameManager();
        AssertFirstLaunchValues(gm);

        AssertFirstLaunchValues(Launch());
    }
}
