/*
 * Runs the home menu screen and keeps the music setting in sync with the soundtrack and the
 * music-on button. The setting is an integer PlayerPrefs key "Music" (1 on, 0 off). Start creates
 * it as 1 on first run, and otherwise plays the soundtrack whose index equals the stored value. It
 * then sets the button's visibility from the same key. The other handlers change scenes or open an
 * external page, and Escape quits the app.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeManager : MonoBehaviour
{
    public Button  ButtonMusicOn;

    // Start is called before the first frame update
    void Start()
    {
        // Music
        if (! PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetInt("Music", 1);
        }
        else
        { 

            // The stored flag goes straight to PlaySoundtrack as 1 or 0. On a first run only the
            // key is written above, so no soundtrack call is made here.
            if (PlayerPrefs.GetInt("Music") == 1)
            {
                SoundManager.instance.PlaySoundtrack(1);
            }
            else
            {
                SoundManager.instance.PlaySoundtrack(0);
            }   
        }
        MusicButtonLoading();
    }

    // Update is called once per frame
    void Update()
    {
        // get the back button key on android
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    public void PlayButtonHandler()
    {
        SceneManager.LoadScene("LevelScene");
    }

    /// <summary>
    /// When reached from Start the key already exists, so only the else branch runs and the button
    /// is shown exactly when the flag is 1.
    /// </summary>
    private void MusicButtonLoading()
    {
        if (! PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetInt("Music", 1);
        }
        else
        { 
            if (PlayerPrefs.GetInt("Music") == 1)
            {
                ButtonMusicOn.gameObject.SetActive(true);
            }
            else
            {
                ButtonMusicOn.gameObject.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// A missing key reads as 0, so the first press stores 1 and turns music on. Flag, soundtrack
    /// and button always change together.
    /// </summary>
    public void MusicButtonHandler()
    {
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            PlayerPrefs.SetInt("Music", 0);
            SoundManager.instance.PlaySoundtrack(0);
            ButtonMusicOn.gameObject.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("Music", 1);
            SoundManager.instance.PlaySoundtrack(1);
            ButtonMusicOn.gameObject.SetActive(true);
        }
    }

    public void HelpButtonHandler()
    {
        SceneManager.LoadScene("HelpScene");
    }

    /// <summary>
    /// Opens an external store page and touches no saved data.
    /// </summary>
    public void ResetButtonHandler()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.solsalin.carrubba");
    }

}
