/*
 * Keeps the game's persistent settings and progress in one object that survives scene loads, and
 * writes them to a binary save file. On wake it loads the file. When nothing could be read, or the
 * stored first-start flag is set, it fills in defaults (totalMoney coins, only car 0 unlocked) and
 * writes them out. Other scripts change the public fields directly and then call Save, which
 * copies every field into the GameData object before serializing it. A field changed without a
 * later Save is therefore lost on the next launch. Loading goes through a binder that limits which
 * types the file may name.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first GameManager to wake. GuiManager, ShopManager and the pick-up scripts all
    /// reach the shared state through it.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// Holds the last data read from or written to the save file. It stays null when no file could
    /// be read at start.
    /// </summary>
    GameData data;

    public bool isGameStartedFirstTime,
        canShowAds;

    public bool gameOver, gameStarted;

    public int currentCoinsEarned;

    public int lastScore;

    public float currentScore;

#pragma warning disable CS0414 // The field 'GameManager.targetFrameRate' is assigned but its value is never used
    public int targetFrameRate = 60;
#pragma warning restore CS0414 // The field 'GameManager.targetFrameRate' is assigned but its value is never used

    [SerializeField]
    private GameObject playerObject;

    [HideInInspector]
    public bool isMusicOn;

    /// <summary>
    /// One entry per car, with each index matching the car's position in the shop. Index 0 is
    /// unlocked on a fresh start.
    /// </summary>
    public bool[] skinUnlocked;

    public int selectedSkin,
        gamesPlayed,
        coinAmmount,
        bestScore;

    /// <summary>
    /// Defaults for a fresh start or a reset: totalCar sizes skinUnlocked, and totalMoney is the
    /// starting coin balance.
    /// </summary>
    public int totalCar = 7,
        totalMoney = 1000;

    public GameObject PlayerObject
    {
        get
        {
            return playerObject;
        }
    }

    void Awake()
    {
        MakeSingleton();
        // Saved values are loaded in Awake so they are in place before GuiManager.Start reads
        // coinAmmount, canShowAds and isMusicOn.
        InitializeGameVariables();
    }

    void MakeSingleton()
    {
        if (instance != null)
        {
            // If an instance already exists, destroy this duplicate
            Destroy(gameObject);
        }
        else
        {
            // Set this instance as the singleton instance
            instance = this;
            // Keep this instance alive across scene loads
            DontDestroyOnLoad(gameObject);
        }
    }

    void Update()
    {
        // Looks the player up by its Player tag each frame until one is found, and again after it
        // is destroyed, but stops once the game is over. PickUpScript and PickUpSpawner read the
        // result through PlayerObject.
        if (playerObject == null && !gameOver)
        {
            playerObject = GameObject.FindGameObjectWithTag("Player");
        }
    }

    void InitializeGameVariables()
    {
        Load();
        // A null data means Load found no file or could not read it, and that is handled the same
        // as a first start.
        if (data != null)
            isGameStartedFirstTime = data.getIsGameStartedFirstTime();
        else{
            isGameStartedFirstTime = true;
        }

        if (isGameStartedFirstTime)
        {
            // Cleared before being stored, so the next launch takes the else branch and reads the
            // saved values.
            isGameStartedFirstTime = false;

            canShowAds = true;
            isMusicOn = true;

            bestScore = 0;

            

            coinAmmount = totalMoney;

            // With totalCar 7 this gives seven entries, and only the first car is owned.
            skinUnlocked = new bool[totalCar];
            skinUnlocked[0] = true;
            for (int i = 1; i < skinUnlocked.Length; i++)
            {
                skinUnlocked[i] = false;
            }

            selectedSkin = 0;

            data = new GameData();

            data.setIsGameStartedFirstTime(isGameStartedFirstTime);
            data.setCanShowAds(canShowAds);
            data.setMusicOn(isMusicOn);
            data.setBestScore(bestScore);
            data.setSkinUnlocked(skinUnlocked);
            data.setCoins(coinAmmount);
            data.setSelectedSkin(selectedSkin);

            // Save writes these defaults, and the Load after it reads them back from the file. If
            // that read fails, data keeps the object built above.
            Save();
            Load();
        }
        else
        {
            isGameStartedFirstTime = data.getIsGameStartedFirstTime();

            isMusicOn = data.getMusicOn();
            canShowAds = data.getCanShowAds();
            bestScore = data.getBestScore();

            coinAmmount = data.getCoins();
            selectedSkin = data.getSelectedSkin();
            // The array comes straight from the stored data, so its length is whatever was saved,
            // not totalCar.
            skinUnlocked = data.getSkinUnlocked();
        }
    }

    /// <summary>
    /// Copies the current field values into data and serializes it to GameData.dat under
    /// persistentDataPath, replacing the previous file. Any exception is caught and discarded, so
    /// callers get no sign of a failed write.
    /// </summary>
    public void Save()
    {
        FileStream file = null;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            file = File.Create(Application.persistentDataPath + "/GameData.dat");

            // After InitializeGameVariables, data is never null, because the first-start branch
            // creates it whenever Load read nothing.
            if (data != null)
            {
                data.setIsGameStartedFirstTime(isGameStartedFirstTime);
                data.setCanShowAds(canShowAds);
                data.setMusicOn(isMusicOn);
                data.setBestScore(bestScore);
                data.setSkinUnlocked(skinUnlocked);
                data.setCoins(coinAmmount);
                data.setSelectedSkin(selectedSkin);

                bf.Serialize(file, data);
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // Closing Stream if any
            if (file != null)
            {
                file.Close();
            }
        }
    }

    /// <summary>
    /// Reads GameData.dat back into data. A missing file, an unreadable stream or a type rejected
    /// by GameDataBinder raises an exception that is caught here, so data keeps whatever it held
    /// before the call.
    /// </summary>
    public void Load()
    {
        FileStream file = null;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder is consulted for each type name in the stream. Returning a type lets
            // deserialization continue, and throwing ends it.
            bf.Binder = new GameDataBinder();
            file = File.Open(
                Application.persistentDataPath + "/GameData.dat",
                FileMode.Open
            );
            data = (GameData)bf.Deserialize(file);
        }
        catch (Exception)
        {
        }
        finally
        {
            // Closing Stream if any
            if (file != null)
            {
                file.Close();
            }
        }
    }

    /// <summary>
    /// Puts every saved value back to the fresh-start defaults and stores them.
    /// isGameStartedFirstTime is saved as true, so the next launch also takes the first-start
    /// branch in InitializeGameVariables. gameOver, currentScore and lastScore are not touched.
    /// </summary>
    public void ResetGameManager()
    {
        isGameStartedFirstTime = true;

        bestScore = 0;

        coinAmmount = totalMoney;

        canShowAds = true;
        isMusicOn = true;

        skinUnlocked = new bool[totalCar];
        skinUnlocked[0] = true;

        for (int i = 1; i < skinUnlocked.Length; i++)
        {
            skinUnlocked[i] = false;
        }
        selectedSkin = 0;
        
        data = new GameData();

        // Set all values in the GameData object
        data.setIsGameStartedFirstTime(isGameStartedFirstTime);
        data.setCanShowAds(canShowAds);
        data.setMusicOn(isMusicOn);
        data.setBestScore(bestScore);
        data.setSkinUnlocked(skinUnlocked);
        data.setCoins(coinAmmount);
        data.setSelectedSkin(selectedSkin);

        Save(); // Save changes in the file
        Load(); // Load from the file
        Debug.Log("GameManager Reset");
    }

    // Only lets the save file resolve to the game's own data types and plain values
    sealed class GameDataBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves the type from the type and assembly names given by the stream. It throws
        /// SerializationException for a name that cannot be resolved or fails IsAllowed, which ends
        /// the whole Load.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Arrays are judged by their element type and generic types by each type argument,
        /// recursively. For example, bool[] passes because bool is primitive and List&lt;string&gt;
        /// passes, while a generic outside System.Collections.Generic, such as Nullable&lt;int&gt;,
        /// fails. Other types pass when they are primitive, an enum, string, or declared in
        /// GameData's assembly and not a delegate.
        /// </summary>
        static bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());

            if (type.IsGenericType)
            {
                if (type.Namespace != "System.Collections.Generic")
                    return false;
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                        return false;
                }
                return true;
            }

            return type.IsPrimitive
                || type.IsEnum
                || type == typeof(string)
                || (type.Assembly == typeof(GameData).Assembly && !typeof(Delegate).IsAssignableFrom(type));
        }
    }
}
