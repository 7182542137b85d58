// Does the engine's part: builds the game scene in code, runs frames and takes typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Start must come first so that the scene and its first frame exist before any command. The
    /// loop ends when standard input closes and ReadLine returns null.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // As in Unity, a script's exception is reported and the game goes on.
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }

    /// <summary>
    /// Registers the scene's builder, loads the scene and runs its first frame.
    /// </summary>
    public static void Start()
    {
        SceneManager.RegisterScene("Game", BuildScene);
        SceneManager.LoadScene("Game");
        Engine.Frame();
    }

    /// <summary>
    /// wait S | move X Z | show | OBJECT METHOD [ARG]
    /// </summary>
    public static void Execute(string line)
    {
        // Runs of spaces count as one separator, so "  wait   2 " gives ["wait", "2"]. A blank
        // line gives no words and returns at once.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "wait")
        {
            // Engine.Run turns the seconds into whole frames: "wait 0.5" runs Round(0.5 × 60) = 30
            // frames. The invariant culture makes the period the decimal point whatever the
            // machine's locale.
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else if (words[0] == "move")
        {
            // Only an active object tagged Player is found, so the car templates under the
            // inactive Prefabs holder are passed over and the spawned car moves. Y is always set
            // to 0.
            GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(
                float.Parse(words[1], CultureInfo.InvariantCulture),
                0,
                float.Parse(words[2], CultureInfo.InvariantCulture)
            );
        }
        else if (words[0] == "show")
        {
            Show();
        }
        else
        {
            // Any other first word is taken as an object name, and ARG is null when the line has
            // only two words.
            Call(words[0], words[1], words.Length > 2 ? words[2] : null);
        }
    }

    /// <summary>
    /// Calls the public method on the components of every GameObject so named, as a button or an
    /// event bound in the inspector would.
    /// </summary>
    static void Call(string objectName, string methodName, string argument)
    {
        bool called = false;
        // The list is copied first because a called method can create objects (Instantiate adds to
        // it), and changing a List while enumerating it throws.
        foreach (GameObject go in Engine.Objects.Where(o => o.name == objectName).ToArray())
        {
            // Every component is tried, the Transform included, and a match does not stop the
            // search, so each component that has the method is called, on each object of that
            // name.
            foreach (Component c in go.GetComponents<Component>())
            {
                // A name that is not a public method falls back to a public property's setter, so
                // "OBJECT PROPERTY VALUE" assigns the property.
                MethodInfo method = c.GetType().GetMethod(methodName) ?? c.GetType().GetProperty(methodName)?.SetMethod;
                if (method == null)
                {
                    continue;
                }
                // Every parameter gets the same argument, converted to its type: "3" becomes 3 for
                // an int and "true" becomes true for a bool. A parameterless method gets an empty
                // array.
                object[] arguments = method.GetParameters()
                    .Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture))
                    .ToArray();
                // DoNotWrapExceptions lets the method's own exception reach Main as thrown, not
                // inside a TargetInvocationException.
                method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                called = true;
            }
        }
        if (!called)
        {
            Console.WriteLine("No " + objectName + " with a method " + methodName);
        }
    }

    /// <summary>
    /// Prints what the screen would show: every active GameObject by its path, then the volume.
    /// </summary>
    static void Show()
    {
        // A walk starts only at root objects and the recursion prints the children, so each shown
        // object appears once.
        foreach (GameObject go in Engine.Objects.Where(o => o.transform.parent == null).ToArray())
        {
            Show(go, "");
        }
        Console.WriteLine("AudioListener.volume " + AudioListener.volume);
    }

    /// <summary>
    /// path holds the parent's path with a trailing slash, so MainMenu under GuiManager prints as
    /// "GuiManager/MainMenu".
    /// </summary>
    static void Show(GameObject go, string path)
    {
        // Returning here skips the children too, so a whole inactive subtree is hidden, such as
        // Prefabs and every template under it.
        if (!go.activeSelf)
        {
            return;
        }
        path += go.name;
        string text = path + " " + go.transform.position;
        System.Numerics.Quaternion q = go.transform.rotation;
        // Unrotated objects show only path and position; others add the quaternion's four parts to
        // three decimals.
        if (!q.IsIdentity)
        {
            text += FormattableString.Invariant($" rotation ({q.X:0.###}, {q.Y:0.###}, {q.Z:0.###}, {q.W:0.###})");
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            // Each listed component type appends its state in component order, and any other type
            // adds nothing. An Animator adds a name and value for each flag set.
            text += c switch
            {
                Text label => " text \"" + label.text + "\"",
                Image image => " sprite " + image.sprite?.name,
                Button button => " interactable " + button.interactable,
                Animator animator => string.Concat(animator.flags.Select(f => " " + f.Key + " " + f.Value)),
                AudioSource audio => " playing " + audio.isPlaying,
                _ => "",
            };
        }
        Console.WriteLine(text);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject, path + "/");
        }
    }

    /// <summary>
    /// The game scene. Templates for the pool and the player's cars wait under the inactive
    /// Prefabs holder.
    /// </summary>
    public static void BuildScene()
    {
        // Its defaults are the example's values: totalCar 7, totalMoney 1000.
        Make("GameManager").AddComponent<GameManager>();

        GameObject sound = Make("SoundFXController");
        AudioSource music = Add<AudioSource>("GameMusic", sound);
        // This is read in time because LoadScene keeps Engine.Wake idle until the builder returns.
        // The AudioSource's Awake then sees true and starts the music.
        music.playOnAwake = true;
        // The names must match SoundFXController's field names exactly, since Set finds them by
        // reflection.
        Set(sound.AddComponent<SoundFXController>(), ("clickSound", Add<AudioSource>("ClickSound", sound)), ("gameMusic", music));

        // Inactive, so nothing under it gets Awake, Start or Update. Instantiate puts copies at
        // the root with their own active flag, so the copies run.
        GameObject prefabs = Make("Prefabs", null, false);
        GameObject coin = PickUp(PickUpType.Coin, prefabs);
        GameObject health = PickUp(PickUpType.Health, prefabs);
        GameObject police = Make("Police", prefabs);
        Set(police.AddComponent<PoliceLight>(), ("redLight", Make("RedLight", police)), ("blueLight", Make("BlueLight", police)), ("blinkTime", 0.5f));
        // There are seven cars, one for each of the seven prices in shop.itemData, so a skin index
        // fits both arrays.
        GameObject[] cars = new GameObject[7];
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i] = Make("Car" + i, prefabs);
            cars[i].tag = "Player";
        }

        // Health sets no shouldExpland, so it keeps that field's default.
        Make("ObjectPooling").AddComponent<ObjectPooling>().itemsToPool = new List<ObjectPoolItems>
        {
            new ObjectPoolItems { name = "Coin", poolAmount = 4, poolObject = coin, shouldExpland = true },
            new ObjectPoolItems { name = "Health", poolAmount = 1, poolObject = health },
            new ObjectPoolItems { name = "Police", poolAmount = 3, poolObject = police, shouldExpland = true },
        };
        Make("PickUpSpawner").AddComponent<PickUpSpawner>();
        Make("EnemySpawner").AddComponent<EnemySpawner>();
        Set(Make("SpawnPlayer").AddComponent<SpawnPlayer>(), ("cars", cars));

        // The garage: one car a slot, 8 units apart; ShopManager slides the whole holder.
        GameObject carHolder = Make("CarHolder", null, false);
        Set(carHolder.AddComponent<RotateCars>(), ("cars", new List<GameObject>()));
        for (int i = 0; i < cars.Length; i++)
        {
            // Slot i sits at X = 8·i, so GarageCar3 is at (24, 0, 0). The holder is unrotated at
            // the origin, so world and local positions agree.
            Make("GarageCar" + i, carHolder).transform.position = new Vector3(8 * i, 0, 0);
        }

        GameObject gui = Make("GuiManager");
        GameObject mainMenu = Make("MainMenu", gui);
        // Of the GUI panels only MainMenu and TotalCoinsHolder start active.
        GameObject gameMenu = Make("GameMenu", gui, false);
        GameObject shopPanel = Make("ShopPanel", gui, false);
        GameObject gameOverMenu = Make("GameOverMenu", gui, false);
        GameObject totalCoinsHolder = Make("TotalCoinsHolder", gui);

        ShopManager shop = Make("ShopManager").AddComponent<ShopManager>();
        shop.carHolder = carHolder.transform;
        shop.selectBtnText = Add<Text>("SelectButton", shopPanel);
        // Costs are in car order: car 0 costs 0 and car 6 costs 5000.
        shop.itemData = new[] { 0, 300, 600, 900, 1500, 2500, 5000 }
            .Select(cost => new ItemData { cost = cost })
            .ToArray();

        GuiManager g = gui.AddComponent<GuiManager>();
        g.totalCoins = Add<Text>("TotalCoins", totalCoinsHolder);
        g.gameCoins = Add<Text>("Coins", gameMenu);
        g.scoreText = Add<Text>("Score", gameMenu);
        g.HighScoreText = Add<Text>("BestScore", gameOverMenu);
        g.goScoreText = Add<Text>("FinalScore", gameOverMenu);
        // Private fields of GuiManager are set by name. The sprites are names only, which Show
        // prints for an Image.
        Set(
            g,
            ("lives", new[] { Make("Life0", gameMenu), Make("Life1", gameMenu), Make("Life2", gameMenu) }),
            ("gameMenu", gameMenu),
            ("mainMenu", mainMenu),
            ("shopPanel", shopPanel),
            ("coinsShopPanel", Make("CoinsShopPanel", gui, false)),
            ("gameOverMenu", gameOverMenu),
            ("totalCoinsHolder", totalCoinsHolder),
            ("garageCamera", Make("GarageCamera", gui, false)),
            ("noAdsBtn", Add<Button>("NoAdsButton", mainMenu).gameObject),
            ("soundImage", Add<Image>("SoundButton", mainMenu)),
            ("soundOff", new Sprite { name = "soundOff" }),
            ("soundOn", new Sprite { name = "soundOn" }),
            ("screenShotImg", Add<Image>("ScreenShot", gameOverMenu)),
            ("rewardBtn", Add<Button>("RewardButton", mainMenu)),
            ("totalCoinAnim", totalCoinsHolder.AddComponent<Animator>())
        );
    }

    static GameObject PickUp(PickUpType type, GameObject parent)
    {
        GameObject go = Make(type.ToString(), parent);
        go.AddComponent<PickUpScript>().pickUpType = type;
        go.AddComponent<PowerUpRotation>();
        return go;
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent property keeps the world position (the origin here) and calls Engine.Wake,
        // which does nothing during the scene build.
        go.transform.parent = parent?.transform;
        // SetActive runs after parenting, so Wake judges activeInHierarchy under the right parent.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Sets serialized fields, private ones too, as Unity's inspector would.
    /// </summary>
    static void Set(Component target, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            // If no field has this name, GetField gives null and SetValue throws, which stops the
            // build. The search uses target's runtime type.
            target.GetType()
                .GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, value);
        }
    }
}
