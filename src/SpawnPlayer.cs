using UnityEngine;

public class SpawnPlayer : MonoBehaviour
{
    public static SpawnPlayer instance;

    /// <summary>
    /// One car prefab per skin, in shop order, each tagged "Player".
    /// </summary>
    [SerializeField]
    private GameObject[] cars;

    GameObject currentCar;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        SpawnSelectedCar();
    }

    /// <summary>
    /// Removes the current player car and puts the selected skin's car in its place.
    /// </summary>
    public void SpawnSelectedCar()
    {
        Vector3 position = new Vector3(0, 0, 0);

        if (currentCar != null)
        {
            position = currentCar.transform.position;
            Destroy(currentCar);
        }

        currentCar = Instantiate(cars[GameManager.instance.selectedSkin]);
        currentCar.transform.position = position;
    }
}
