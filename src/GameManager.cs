/*
 * Drives the shared game state across the menu, main and GameOver scenes, with most state
 * persisted through PlayerPrefs. Start publishes the static instance, creates one AudioSource and
 * sets up the UI for the active scene. Update runs every frame: it mirrors the mute flag, raises
 * the best score and writes the current score so the GameOver scene can show it. The public
 * methods are UI handlers for sounds, scene changes, ads, purchases and links.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so other objects must not read it before this component has started.
    /// </summary>
    public static GameManager instance { get; set; }

    [Header("Facebook and Instagram URL")]
    public string facebook;
    public string instagram;

    [HideInInspector]
    public int score;
    [HideInInspector]
    public static int bestScore;

    [Header("Game Objects")]
    public GameObject sound;
    public Text scoreText;
    public Text amoutMoney;
    public Text bestScoreText;

    [Header("Sounds")]
    public AudioClip shotGun;
    public AudioClip destrunction;
    public AudioClip click;

    AudioSource sounds;
    Scene currentScene;
    string sceneName;

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so sound starts enabled on a first run.
        int mute = PlayerPrefs.GetInt("mute");

        instance = this;
        sounds = gameObject.AddComponent<AudioSource>();

        bestScore = PlayerPrefs.GetInt("bestScore");

        currentScene = SceneManager.GetActiveScene();
        sceneName = currentScene.name;
        if (sceneName == "GameOver")
        {
            // Shows the values that Update stored on every frame while the previous scene was
            // running.
            scoreText.text = PlayerPrefs.GetInt("score").ToString();
            bestScoreText.text = PlayerPrefs.GetInt("bestScore").ToString();
        }
        else
        {
            score = 0;
        }

        if (mute == 0)
        {
            sound.SetActive(true);
        }
        else
        {
            sound.SetActive(false);
        }

        // noAds is 0 until NoAds records a successful purchase, so ads are enabled by default.
        if (PlayerPrefs.GetInt("noAds") == 0)
        {
            ServicesManager.instance.InitializeAdmob();
            ServicesManager.instance.InitializeUnityAds();
            ServicesManager.instance.ShowBannerUnityAds();
            ServicesManager.instance.ShowBannerAdmob();
        }
    }
    
    void Update()
    {
        // Checked every frame, so a change made by Sound takes effect on the next frame.
        if (PlayerPrefs.GetInt("mute") == 1)
        {
            sounds.mute = true;
        }
        else
        {
            sounds.mute = false;
        }

        amoutMoney.text = PlayerPrefs.GetInt("amountMoney").ToString();

        // Because the check is >=, an equal score also rewrites the saved best score.
        if (score >= bestScore)
        {
            bestScore = score;
            PlayerPrefs.SetInt("bestScore", bestScore);
        }

        if(sceneName == "main")
        {
            scoreText.text = score + "";
        }

        
        if(sceneName == "menu")
        {
            // Touch y is measured from the bottom of the screen; with a height of 1920 the
            // threshold is 480, so only a tap released in the bottom quarter starts the game.
            if(Input.touchCount > 0)
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    if(Input.GetTouch(0).position.y < Screen.height / 4f)
                        SceneManager.LoadScene("main");
        }
        
        // Saved every frame so that the GameOver scene can read the final score after the scene
        // change.
        PlayerPrefs.SetInt("score", score);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// All three sound methods share one AudioSource, so a new clip cuts off the one that is
    /// playing.
    /// </summary>
    public void ShootSound()
    {
        sounds.clip = shotGun;
        sounds.Play();
    }
    public void Destrunction()
    {  
        sounds.clip = destrunction;
        sounds.Play();
    }
    public void CLick()
    {
        sounds.clip = click;
        sounds.Play();
    }

    public void Replay()
    {
        SceneManager.LoadScene("main");
    }
    public void GameOver()
    {
        if (PlayerPrefs.GetInt("noAds") == 0)
        {
            ServicesManager.instance.ShowInterstitialAdmob();
            ServicesManager.instance.ShowInterstitialUnityAds();
        }

        // Resets the spawn counter and the health bar before leaving the scene.
        InstantiateObjects.instance.objectNumber = 0;
        HealthBar.instance.content.fillAmount = 1f;
        SceneManager.LoadScene("GameOver");
    }

    public void Back()
    {
        SceneManager.LoadScene("menu");
    }

    public void Shop()
    {
        SceneManager.LoadScene("shop");
    }

    public void Settings()
    {
        SceneManager.LoadScene("settings");
    }

    public void Sound()
    {
        // Flips the persisted mute flag and shows or hides the sound object to match.
        if (PlayerPrefs.GetInt("mute") == 0)
        {
            PlayerPrefs.SetInt("mute", 1);
            sound.SetActive(false);
        }   
        else
        {
            PlayerPrefs.SetInt("mute", 0);
            sound.SetActive(true);
        }
        PlayerPrefs.Save();
        Debug.Log(PlayerPrefs.GetInt("mute"));
    }

    ////////////////////////////
    ////////Social Links////////
    ////////////////////////////
    public void Instagram()
    {  
        Application.OpenURL(instagram);  
    }
    public void Facebook()
    {
        Application.OpenURL(facebook);
    }
    public void AddMoneyForAds()
    {
        if (PlayerPrefs.GetInt("noAds") == 0)
        {
            ServicesManager.instance.ShowRewardedVideoAdAdmob();
            ServicesManager.instance.ShowRewardedVideoUnityAds();
        }
    }
    public void NoAds()
    {
        // The flag is stored only when Purchase reports success, so a failed purchase leaves ads
        // on.
        if (ServicesManager.instance.Purchase("noAds"))
        {
            PlayerPrefs.SetInt("noAds", 1);
            PlayerPrefs.Save();
        }
    }
}
