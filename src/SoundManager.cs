using UnityEngine;

/// <summary>
/// Single persistent sound player. It survives scene loads, and duplicates created by later scenes
/// are destroyed.
/// </summary>
public class SoundManager : MonoBehaviour
{

    public AudioSource musicSource;
    public AudioSource efxSource;
    public AudioSource efxSource2;
    public static SoundManager instance = null;


    void Awake()
    {
        //Check if instance already exists
        if (instance == null)
        //if not, set instance to this
        {
            instance = this;
        }
        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a SoundManager.
            Destroy(gameObject);
        }
        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);
    }

    public void PlaySingle(AudioClip clip)
    {
        // Plays only when the "Music" pref is 1. A missing key reads as 0, so effects stay silent
        // until that pref is set.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            efxSource.clip = clip;
            efxSource.Play();
        }
    }
    /// <summary>
    /// Second effect source, so two clips can overlap without cutting each other off.
    /// </summary>
    public void PlaySingle2(AudioClip clip)
    {
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            efxSource2.clip = clip;
            efxSource2.Play();
        }
    }

    /// <summary>
    /// Only zero versus non-zero matters for volume. A track that is already playing is not
    /// restarted, so repeated calls keep its position.
    /// </summary>
    public void PlaySoundtrack(int volume)
    { 
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            musicSource.Stop();
        }
        else if (volume == 0)
        {
            musicSource.Stop();
        }
        else
        {
            if (!musicSource.isPlaying)
            {
                musicSource.time = 0;
                musicSource.Play();
            }
        }
    }

    void Update()
    {

    }
}
