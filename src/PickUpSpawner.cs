/*
 * Keeps coin and health pick-ups around the player while a round runs. Each frame it places one
 * pooled coin whenever fewer than four are counted. It places a health pick-up when another script
 * has set SpawnHealth and none is out. PickUpScript lowers the counts when a pick-up drifts too
 * far away. Positions are offsets from the player on the ground plane.
 */
using UnityEngine;

public class PickUpSpawner : MonoBehaviour
{
    public static PickUpSpawner instance;

    GameObject target;

    [HideInInspector]
    public int currentHealthPickUp,
        currentCoinPickUp;

    /// <summary>
    /// Caps on pick-ups out at once; the public counts above are compared against them.
    /// </summary>
    int maxHealthPickUp = 1,
        maxCoinPickUp = 4;

    bool spawnHealth;

    /// <summary>
    /// Request flag for a health pick-up. It is cleared only when one is actually spawned.
    /// </summary>
    public bool SpawnHealth
    {
        get { return spawnHealth; }
        set { spawnHealth = value; }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Update()
    {
        if (target == null)
        {
            target = GameManager.instance.PlayerObject;
        }
        else
        {
            if (GameManager.instance.gameOver || !GameManager.instance.gameStarted)
            {
                return;
            }
            else
            {
                if (currentCoinPickUp < maxCoinPickUp)
                {
                    // At most one coin is placed per frame, so four coins take four frames to
                    // appear.
                    SpawnCoin();
                }

                if (spawnHealth)
                {
                    if (currentHealthPickUp < maxHealthPickUp)
                    {
                        // If a health pick-up is already out, the flag stays set and the spawn
                        // happens once the count drops.
                        spawnHealth = false;
                        SpawnHealthObj();
                    }
                }
            }
        }
    }

    void SpawnHealthObj()
    {
        GameObject newHealthPickUp = ObjectPooling.instance.GetPooledObject("Health");

        // Random.Range with int bounds excludes the upper bound, so negative offsets run from -40
        // to -21 and positive ones from 20 to 39.
        float minX = Random.Range(-40, -20);
        float maxX = Random.Range(20, 40);
        float minZ = Random.Range(-40, -20);
        float maxZ = Random.Range(20, 40);

        float x = 0;
        float z = 0;

        // The choice is 0 or 1: both axes take the negative offset or both take the positive one,
        // never a mix. With the player at (10, 3, 5), choice 1, maxX 25 and maxZ 31, the pick-up
        // lands at (35, 0, 36).
        int int_Random = Random.Range(0, 2);

        if (int_Random == 0)
        {
            x = minX;
            z = minZ;
        }
        else if (int_Random == 1)
        {
            x = maxX;
            z = maxZ;
        }

        // Height is fixed at 0, whatever the player's y.
        newHealthPickUp.transform.position = new Vector3(
            target.transform.position.x + x,
            0,
            target.transform.position.z + z
        );

        newHealthPickUp.SetActive(true);

        // Counted as out until PickUpScript decrements it.
        currentHealthPickUp++;
    }

    void SpawnCoin()
    {
        // Uses the same placement as SpawnHealthObj, drawing from the Coin pool.
        GameObject newCoin = ObjectPooling.instance.GetPooledObject("Coin");

        float minX = Random.Range(-40, -20);
        float maxX = Random.Range(20, 40);
        float minZ = Random.Range(-40, -20);
        float maxZ = Random.Range(20, 40);

        float x = 0;
        float z = 0;

        int int_Random = Random.Range(0, 2);

        if (int_Random == 0)
        {
            x = minX;
            z = minZ;
        }
        else if (int_Random == 1)
        {
            x = maxX;
            z = maxZ;
        }

        newCoin.transform.position = new Vector3(
            target.transform.position.x + x,
            0,
            target.transform.position.z + z
        );

        newCoin.SetActive(true);

        currentCoinPickUp++;
    }
}
