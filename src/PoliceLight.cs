/*
 * Blinks a red and a blue light in turn, each lit for blinkTime seconds. After each full cycle the
 * coroutine starts a fresh copy of itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoliceLight : MonoBehaviour
{
    [SerializeField]
    private GameObject redLight,
        blueLight;

    [SerializeField]
    private float blinkTime;

    void Start()
    {
        blueLight.SetActive(false);
        StartCoroutine(LightEffect());
    }

    IEnumerator LightEffect()
    {
        redLight.SetActive(false);
        blueLight.SetActive(true);

        yield return new WaitForSeconds(blinkTime);

        redLight.SetActive(true);
        blueLight.SetActive(false);

        yield return new WaitForSeconds(blinkTime);

        // Each cycle starts the next, so the blinking never ends on its own.
        StartCoroutine(LightEffect());
    }
}
