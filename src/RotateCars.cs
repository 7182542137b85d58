using System.Collections.Generic;
using UnityEngine;

public class RotateCars : MonoBehaviour
{
    public static RotateCars instance;

    [Header("Drag the children of CarHolder into the fields in sequence")]
    public float speed = 5;

    [SerializeField]
    private List<GameObject> cars;

    bool rotate;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Appends every child of this object that is not already in cars, so a repeated call or a
    /// list filled in the inspector adds no car twice.
    /// </summary>
    public void StartRotating()
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            if (!cars.Contains(gameObject.transform.GetChild(i).gameObject))
            {
                cars.Add(gameObject.transform.GetChild(i).gameObject);
            }
        }

        rotate = true;
    }

    void Update()
    {
        if (rotate == false) return;

        // Each car turns in place about its own up axis at speed degrees per second.
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].transform.RotateAround(
                cars[i].transform.position,
                cars[i].transform.up,
                Time.deltaTime * speed
            );
        }
    }
}
