/*
 * Runs the car shop as a carousel: carHolder slides 8 units per step with a DOTween move, and the
 * scrolling flag blocks further steps until the half-second tween ends. OpenShop copies ownership
 * from GameManager.skinUnlocked into itemData, and BtnCode labels the action button for the car in
 * view. SelectBtn either buys that car with coins or selects it, then saves and respawns the
 * player's car.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ItemData
{
    public int cost;

    [HideInInspector]
    public bool unlocked;
}

public class ShopManager : MonoBehaviour
{
    public static ShopManager instance;

    public Transform carHolder;
    public Text selectBtnText;

    public float speed = 5;
    /// <summary>
    /// One entry per car, in the same order as skinUnlocked. It needs at least as many entries as
    /// skinUnlocked has.
    /// </summary>
    public ItemData[] itemData;

    /// <summary>
    /// Index of the car in view. It stays between 0 and itemData.Length - 1 and keeps its value
    /// while the shop is closed.
    /// </summary>
    int currentVehicle;

    bool scrolling;
    float nextPos;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void MoveRight()
    {
        if (!scrolling && currentVehicle < itemData.Length - 1)
        {
            currentVehicle += 1;
            scrolling = true;

            // Showing the next car moves the holder 8 units toward negative x; from x = 0 the
            // target is -8.
            nextPos = carHolder.position.x - 8;

            BtnCode();
            Move(false);
        }
        // The click plays even when the step is refused.
        SoundFXController.instance.PlayClick();
    }

    public void MoveLeft()
    {
        if (!scrolling && currentVehicle > 0)
        {
            currentVehicle -= 1;
            scrolling = true;

            nextPos = carHolder.position.x + 8;

            BtnCode();
            Move(true);
        }
        SoundFXController.instance.PlayClick();
    }

    void Move(bool leftSide)
    {
        if (scrolling)
        {
            // The move lasts 0.5 seconds, and SetScrolling on completion is the only place
            // scrolling is cleared.
            carHolder.transform
                .DOMove(new Vector3(nextPos, carHolder.position.y, carHolder.position.z), 0.50f)
                .OnComplete(() => SetScrolling());
        }
    }

    void SetScrolling()
    {
        scrolling = false;
    }

    public void OpenShop()
    {
        carHolder.gameObject.SetActive(true);
        // Ownership can change through a purchase or a reset, so it is copied afresh on every
        // opening.
        for (int i = 0; i < GameManager.instance.skinUnlocked.Length; i++)
        {
            itemData[i].unlocked = GameManager.instance.skinUnlocked[i];
        }

        BtnCode();
    }

    /// <summary>
    /// An unowned car with cost 250 shows "250 Coins". An owned car shows Select, or Selected if it
    /// is the current skin.
    /// </summary>
    void BtnCode()
    {
        if (itemData[currentVehicle].unlocked && currentVehicle != GameManager.instance.selectedSkin)
        {
            selectBtnText.text = "Select";
        }
        else if (
            itemData[currentVehicle].unlocked && currentVehicle == GameManager.instance.selectedSkin
        )
        {
            selectBtnText.text = "Selected";
        }
        else if (!itemData[currentVehicle].unlocked)
        {
            selectBtnText.text = itemData[currentVehicle].cost + " Coins";
        }
    }

    public void SelectBtn()
    {
        if (!itemData[currentVehicle].unlocked)
        {
            // With 1000 coins and a cost of 250, the balance drops to 750, and the car is owned
            // and selected at once.
            if (GameManager.instance.coinAmmount >= itemData[currentVehicle].cost)
            {
                GameManager.instance.coinAmmount -= itemData[currentVehicle].cost;

                itemData[currentVehicle].unlocked = true;
                // Both copies of the ownership flag are set so the shop and the saved data stay in
                // step.
                GameManager.instance.skinUnlocked[currentVehicle] = true;
                GameManager.instance.selectedSkin = currentVehicle;

                GameManager.instance.Save();

                selectBtnText.text = "Selected";

                GuiManager.instance.UpdateTotalCoins();

                SpawnPlayer.instance.SpawnSelectedCar();
            }
            else if (GameManager.instance.coinAmmount < itemData[currentVehicle].cost)
            {
                // Without enough coins nothing changes apart from this log.
                Debug.Log("Get more Coins");
            }
        }
        else if (itemData[currentVehicle].unlocked)
        {
            if (currentVehicle == GameManager.instance.selectedSkin)
            {
                // Returns before the click sound, so tapping the already selected car makes no
                // sound.
                return;
            }
            else if (currentVehicle != GameManager.instance.selectedSkin)
            {
                GameManager.instance.selectedSkin = currentVehicle;

                GameManager.instance.Save();

                selectBtnText.text = "Selected";

                SpawnPlayer.instance.SpawnSelectedCar();
            }
        }

        SoundFXController.instance.PlayClick();
    }
}
