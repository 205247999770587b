using UnityEngine;
using UnityEngine.SceneManagement;

public class HelpManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // get the back button key on android
        if (Input.GetKeyDown(KeyCode.Escape))
            SceneManager.LoadScene("HomeScene");
    }

    public void PlayButtonHandler()
    {
        // Marks help as seen, so LevelManager later loads GameScene directly instead of this
        // scene.
        if (! PlayerPrefs.HasKey("HelpSceneLoading"))
        {
            PlayerPrefs.SetString("HelpSceneLoading", "1");
        }
        // Opened without picking a level, play starts at level 1.
        if (! PlayerPrefs.HasKey("LevelSelected"))
        {
            PlayerPrefs.SetString("LevelSelected", "1");
        }

        SceneManager.LoadScene("GameScene");
    }
}
