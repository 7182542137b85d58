using UnityEngine;

public class SoundFXController : MonoBehaviour
{
    public static SoundFXController instance;

    [SerializeField]
    private AudioSource clickSound,
        gameMusic;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void PlayClick()
    {
        clickSound.Play();
    }

    /// <summary>
    /// The game music plays while a run lasts and stops at game over.
    /// </summary>
    public void StopGameMusic()
    {
        gameMusic.Stop();
    }
}
