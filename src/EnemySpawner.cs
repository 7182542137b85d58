using System.Collections;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public static EnemySpawner instance;

    [SerializeField]
    private float spawnInterval = 3;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void StartSpawn()
    {
        StartCoroutine(SpawnCoroutine());
    }

    /// <summary>
    /// One police car every spawnInterval seconds until the game is over.
    /// </summary>
    IEnumerator SpawnCoroutine()
    {
        while (!GameManager.instance.gameOver)
        {
            GameObject target = GameManager.instance.PlayerObject;

            if (target != null)
            {
                SpawnPolice(target.transform.position);
            }

            yield return new WaitForSeconds(spawnInterval);
        }
    }

    /// <summary>
    /// Placed as PickUpSpawner places pick-ups: both axes -40 to -21, or both 20 to 39, from the
    /// player.
    /// </summary>
    void SpawnPolice(Vector3 around)
    {
        GameObject police = ObjectPooling.instance.GetPooledObject("Police");

        float x = Random.Range(-40, -20);
        float z = Random.Range(-40, -20);

        if (Random.Range(0, 2) == 1)
        {
            x = Random.Range(20, 40);
            z = Random.Range(20, 40);
        }

        police.transform.position = new Vector3(around.x + x, 0, around.z + z);
        police.SetActive(true);
    }
}
