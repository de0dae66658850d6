/*
 * Keeps one audio object alive across scene loads and plays background music and short effects
 * through two AudioSources; other scripts reach it through the static instance. Start applies the
 * saved Music and SFX settings, and MainMenu later changes them by writing the sources' volume
 * directly.
 */
using UnityEngine;


public class AudioManager : MonoBehaviour {

    [Header("Audio Srouce")]
    public AudioSource bakcgroundAudioSource;
    public AudioSource soundSource;


    [Header("Audio Clip")]
    public AudioClip backgroundMusic;
    public AudioClip buttonClick;
    public AudioClip deadSound;
    public AudioClip swoosh;
    public AudioClip crinkle;

    public static AudioManager instance { get; set; }


    void Awake()
    {
        // A copy arriving with a later scene destroys itself and returns before DontDestroyOnLoad,
        // so the first instance stays the only one.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // The saved 0/1 settings become volume 0 or 1 directly.
        bakcgroundAudioSource.volume = PlayerPrefs.GetInt("Music", 1);
        soundSource.volume = PlayerPrefs.GetInt("SFX", 1);
        if (PlayerPrefs.GetInt("Music", 1) == 1)
        {
            bakcgroundAudioSource.loop = true;
            bakcgroundAudioSource.clip = backgroundMusic;
            bakcgroundAudioSource.Play();
        }
    }

    public void PlayBackgroundSound()
    {
        bakcgroundAudioSource.loop = true;
        bakcgroundAudioSource.clip = backgroundMusic;
        bakcgroundAudioSource.Play();
    }

    public void PlayButtonClickSound()
    {
        // All effects share soundSource, so each Play call cuts off any effect that was still
        // playing.
        soundSource.clip = buttonClick;
        soundSource.Play();
    }

    public void PlayDeadSound()
    {
        soundSource.clip = deadSound;
        soundSource.Play();
    }

    public void PlaySwoosh()
    {
        soundSource.clip = swoosh;
        soundSource.Play();
    }

    public void PlayCrinkle()
    {
        soundSource.clip = crinkle;
        soundSource.Play();
    }


}
