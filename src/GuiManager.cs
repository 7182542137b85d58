/*
 * Runs the menus and the in-game HUD, reading and writing round and save state held on
 * GameManager.instance. Start resets the round fields each time the scene loads. The Play button
 * sets gameStarted, after which Update grows the score from elapsed time. GameOver later sets
 * gameOver, adds the floored score and the round's coins to the saved totals, and calls Save.
 * Every UI button routes through ButtonMethod with a string that picks the action, and other
 * scripts call the public update methods to refresh the coin and life displays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GuiManager : MonoBehaviour
{
    public static GuiManager instance;

    /// <summary>
    /// Life icons, shown from index 0 upward by ReduceLife and IncreaseLife.
    /// </summary>
    [SerializeField]
    private GameObject[] lives;

    [SerializeField]
    private GameObject gameMenu,
        mainMenu,
        shopPanel,
        coinsShopPanel;

    [SerializeField]
    private GameObject gameOverMenu;

    [SerializeField]
    private GameObject totalCoinsHolder;

    [SerializeField]
    private GameObject garageCamera;

    [SerializeField]
    private GameObject noAdsBtn;

    public Text totalCoins,
        gameCoins,
        scoreText,
        HighScoreText,
        goScoreText;

    [SerializeField]
    private Image soundImage;

    [SerializeField]
    private Sprite soundOff,
        soundOn;

    [SerializeField]
    private Image screenShotImg;

    [SerializeField]
    private Button rewardBtn;

    [SerializeField]
    private Animator totalCoinAnim;

    /// <summary>
    /// Loaded in Awake from a Resources asset; it supplies the URL opened by the Rate button.
    /// </summary>
    [HideInInspector]
    public managerVars vars;

    public Image ScreenShotImg
    {
        get
        {
            return screenShotImg;
        }
        set
        {
            screenShotImg = value;
        }
    }

    public GameObject NoAdsBtn
    {
        get
        {
            return noAdsBtn;
        }
        set
        {
            noAdsBtn = value;
        }
    }

    /// <summary>
    /// Points added per second of play; with 1, the score counts seconds.
    /// </summary>
    [SerializeField]
    private int scoreMultiplier = 1;
      

    /// <summary>
    /// Countdown to the next refresh of the score text, so the label changes every 0.25 seconds
    /// rather than every frame.
    /// </summary>
    float waitTime = 0.25f;

    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        vars = Resources.Load<managerVars>("managerVarsContainer");
    }

    public void Start()
    {
        if (GameManager.instance.canShowAds == false)
        {
            noAdsBtn.GetComponent<Button>().interactable = false;
        }

        // Round fields live on the persistent GameManager, so they are reset here each time the
        // scene loads, including after Home reloads it.
        GameManager.instance.gameOver = false;
        GameManager.instance.gameStarted = false;

        GameManager.instance.currentCoinsEarned = 0;
        GameManager.instance.currentScore = 0;

        scoreText.text = "" + GameManager.instance.currentScore;
        gameCoins.text = "" + 0;
        totalCoins.text = "" + GameManager.instance.coinAmmount;

        // The icon shows the sprite opposite to the current state: soundOff while music is on and
        // soundOn while it is muted. The Sound button keeps the same pairing.
        if (GameManager.instance.isMusicOn == true)
        {
            AudioListener.volume = 1;
            soundImage.sprite = soundOff;
        }
        else
        {
            AudioListener.volume = 0;
            soundImage.sprite = soundOn;
        }
    }

    void Update()
    {
        if (GameManager.instance.gameStarted && !GameManager.instance.gameOver)
        {
            // For example, at 60 frames per second with multiplier 1, each frame adds about
            // 0.0167. After 4.2 seconds the label shows 4, because the text is floored.
            GameManager.instance.currentScore += Time.deltaTime * scoreMultiplier;
            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {
                waitTime = 0.25f;
                scoreText.text = "" + Mathf.FloorToInt(GameManager.instance.currentScore);
            }
        }

        // The button is enabled while a rewarded ad is ready and disabled while none is.
        if (!AdsScript.advertise.IsRewardReady())
        {
            rewardBtn.interactable = false;
        }
        else
        {
            rewardBtn.interactable = true;
        }
    }

    public void ButtonMethod(string value)
    {
        // The click sound plays for every value, including ones that match no case. Each value is
        // compared separately, and since the strings are distinct, one call runs at most one
        // action.
        SoundFXController.instance.PlayClick();

        if (value == "Play")
        {
            mainMenu.SetActive(false);
            gameMenu.SetActive(true);
            totalCoinsHolder.SetActive(false);

            // gameStarted lets Update count the score and PickUpSpawner place pick-ups until
            // gameOver is set.
            GameManager.instance.gameStarted = true;

            EnemySpawner.instance.StartSpawn();
        }

        if (value == "Sound")
        {
            if (GameManager.instance.isMusicOn == true)
            {
                GameManager.instance.isMusicOn = false;
                AudioListener.volume = 0;
                soundImage.sprite = soundOn;
            }
            else
            {
                GameManager.instance.isMusicOn = true;
                AudioListener.volume = 1;
                soundImage.sprite = soundOff;
            }

            // Saved at once so the sound setting persists even if the round never ends.
            GameManager.instance.Save();
        }

        if (value == "NoAds")
        {
            Purchaser.instance.BuyNoAds();
        }

        if (value == "Buy100")
        {
            Purchaser.instance.Buy100();
        }

        if (value == "Buy500")
        {
            Purchaser.instance.Buy500();
        }

        if (value == "Buy1500")
        {
            Purchaser.instance.Buy1500();
        }

        if (value == "CarShop")
        {
            mainMenu.SetActive(false);
            shopPanel.SetActive(true);
            garageCamera.SetActive(true);
            ShopManager.instance.OpenShop();
        }

        if (value == "RewardAds")
        {
            // Disabled at once so a second tap cannot request another ad before Update re-checks
            // readiness.
            rewardBtn.interactable = false;
            AdsScript.advertise.ShowReward();
        }

        if (value == "CloseShop")
        {
            mainMenu.SetActive(true);
            shopPanel.SetActive(false);
            garageCamera.SetActive(false);

            // The car holder is shown by ShopManager.OpenShop, so it has to be hidden here along
            // with the panel.
            ShopManager.instance.carHolder.gameObject.SetActive(false);

            coinsShopPanel.SetActive(false);
        }

        if (value == "Home")
        {
            // Reloading the active scene restarts the UI. GameManager survives the reload, and
            // this class's Start resets its round fields.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        if (value == "Leaderboard")
        {
            GooglePlayManager.singleton.OpenLeaderboardsScore();
        }

        if (value == "Share")
        {
            ShareScreenShot.instance.ShareMethod();
        }

        if (value == "Rate")
        {
            Application.OpenURL(vars.rateButtonUrl);
        }

        if (value == "CoinsShop")
        {
            mainMenu.SetActive(false);
            coinsShopPanel.SetActive(true);
        }
    }

    public void UpdateTotalCoins()
    {
        totalCoins.text = "" + GameManager.instance.coinAmmount;
    }

    public void UpdateCoins()
    {
        // Counts only this round's coins; they are added to coinAmmount at game over.
        GameManager.instance.currentCoinsEarned++;
        gameCoins.text = "" + GameManager.instance.currentCoinsEarned;
    }

    public void GameOver()
    {
        StartCoroutine(GameOverCoroutine());
    }

    /// <summary>
    /// gameOver is set before the wait, so scoring in Update and pick-up spawning stop at once. The
    /// menus swap after 0.15 seconds.
    /// </summary>
    IEnumerator GameOverCoroutine()
    {
        SoundFXController.instance.StopGameMusic();

        GameManager.instance.gameOver = true;

        yield return new WaitForSeconds(.15f);

        gameMenu.SetActive(false);

        gameOverMenu.SetActive(true);
        totalCoinsHolder.SetActive(true);

        ShareScreenShot.instance.GetPhoto();

        // The best score is stored floored. A run of 57.8 over a best of 50 stores 57, and a run
        // of 50.4 over 50 stores 50 again.
        if (GameManager.instance.currentScore > GameManager.instance.bestScore)
        {
            GameManager.instance.bestScore = Mathf.FloorToInt(GameManager.instance.currentScore);
        }

        HighScoreText.text = "" + GameManager.instance.bestScore;
        goScoreText.text = "" + Mathf.FloorToInt(GameManager.instance.currentScore);

        // The round's coins are added once here, and Save then writes the new total and the best
        // score to disk.
        GameManager.instance.coinAmmount += GameManager.instance.currentCoinsEarned;
        UpdateTotalCoins();

        GameManager.instance.lastScore = Mathf.FloorToInt(GameManager.instance.currentScore);

        GameManager.instance.Save();
    }

    /// <summary>
    /// Hides every icon and then shows the first remainingLives of them. remainingLives must lie
    /// between 0 and lives.Length, because a larger value indexes past the array. With 5 icons and
    /// 3 lives, icons 0 to 2 stay visible.
    /// </summary>
    public void ReduceLife(int remainingLives)
    {
        for (int i = 0; i < lives.Length; i++)
        {
            lives[i].SetActive(false);
        }

        for (int j = 0; j < remainingLives; j++)
        {
            lives[j].SetActive(true);
        }
    }

    /// <summary>
    /// Uses the same display rule as ReduceLife: the count passed in decides the result, not the
    /// direction of the change.
    /// </summary>
    public void IncreaseLife(int remainingLives)
    {
        for (int i = 0; i < lives.Length; i++)
        {
            lives[i].SetActive(false);
        }

        for (int j = 0; j < remainingLives; j++)
        {
            lives[j].SetActive(true);
        }
    }

    public void RewardCoinEffect()
    {
        StartCoroutine(RewardCoinCoroutine());
    }

    /// <summary>
    /// Holds the animator's Rewarded flag true for one second, then clears it, so the coin total
    /// plays its reward animation once.
    /// </summary>
    IEnumerator RewardCoinCoroutine()
    {
        totalCoinAnim.SetBool("Rewarded", true);

        yield return new WaitForSeconds(1.0f);

        totalCoinAnim.SetBool("Rewarded", false);
    }
}
