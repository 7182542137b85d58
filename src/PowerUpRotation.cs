/*
 * Spins the object about its local z axis at rotationSpeed degrees per second, turning in the
 * negative direction while reverse is set. Both values can be changed at runtime through the
 * setters.
 */
using UnityEngine;

public class PowerUpRotation : MonoBehaviour
{
    public float rotationSpeed = 99;

    public bool reverse;

    void Update()
    {
        if (reverse == true)
        {
            transform.Rotate(new Vector3(0f, 0f, -1f) * Time.deltaTime * rotationSpeed);
        }
        else
        {
            transform.Rotate(new Vector3(0f, 0f, 1f) * Time.deltaTime * rotationSpeed);
        }
    }

    public void SetRotationSpeed(float speed)
    {
        rotationSpeed = speed;
    }

    public void SetReverse(bool reverse)
    {
        this.reverse = reverse;
    }
}
