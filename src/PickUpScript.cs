/*
 * Makes a coin or health pick-up retire itself once it is more than 100 units from the player. It
 * deactivates itself back into the pool and lowers PickUpSpawner's count for its type, so the
 * spawner can place another.
 */
using UnityEngine;

public class PickUpScript : MonoBehaviour
{
    GameObject target;

    public PickUpType pickUpType;

    void Update()
    {
        if (target == null)
        {
            // Waits for GameManager to find the player; until then the pick-up never despawns.
            target = GameManager.instance.PlayerObject;
        }
        else
        {
            if (Vector3.Distance(transform.position, target.transform.position) > 100)
            {
                if (pickUpType == PickUpType.Coin)
                {
                    PickUpSpawner.instance.currentCoinPickUp--;
                }
                else if (pickUpType == PickUpType.Health)
                {
                    PickUpSpawner.instance.currentHealthPickUp--;
                }

                gameObject.SetActive(false);
            }
        }
    }
}
