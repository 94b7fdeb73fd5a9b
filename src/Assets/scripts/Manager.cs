/*
 * Runs the game: menu and endscreen UI, height-based score, coin counts, pause, restarts and the
 * endless spawning of pad rows ahead of the stickman. Play, or Start in a restarted scene, calls
 * InitPlayground, which seeds rows through CreateNewPad; more rows come from later CreateNewPad
 * calls, such as Enemy's when it is removed below the player. Static fields carry volume, coins,
 * gameStarted and the restart flag across scene reloads and are read or set by Boost, Enemy and
 * Highscore. Highscore on the same object persists scores, coins and settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Manager : MonoBehaviour
{
    [SerializeField] private GameObject StickmanObject, Pad, PadParent, ScoreText, Feder, Trampolin, MenuButtons, Menu, Settings, Switch, Endscreen, YourScoreText, HighestScoreText, Highscores, PlayerNameInputField, Slider, Coin, CoinText,MovingPad,Breakstone,PauseOverlay,Pausebutton,CreditsObj, DoubleButton,EnemyObj, Shoptextsoon;
    [SerializeField] private Sprite SwitchImage1, SwitchImage2;
    [SerializeField] private AudioClip Paper1Sound, Paper2Sound, Paper3Sound, ClickSound, CoinSound;

    public static float volume = 0.4f;
    public static int coins;
    public static bool leftClicked, rightClicked;
    /// <summary>
    /// Holds the y of the highest row spawned so far; each CreateNewPad places its row a random gap
    /// above it.
    /// </summary>
    private float layer;
    private int score;
    private string playername = "Stickman Jumper";
    public static bool gameStarted;
    /// <summary>
    /// Set by RestartLevel just before reloading, so the next Start skips the menu; Start clears it
    /// again.
    /// </summary>
    private static bool restarted = false;
    private float stonedistance = 0.25f;
    private int coinscollected;

    void Start()
    {
        Application.targetFrameRate = 60;
        // timeScale persists across scene loads, so a reload made while paused would otherwise
        // stay frozen.
        Time.timeScale = 1;
        if (!restarted)
        {
            // gameStarted is static; on the restarted path it keeps its value from the previous
            // scene.
            gameStarted = false;
        }
        else
        {
            CoinText.SetActive(true);
            Pausebutton.SetActive(true);
            CoinText.GetComponent<Text>().text = coins.ToString();
            ScoreText.SetActive(true);
            MenuButtons.SetActive(false);
            Menu.SetActive(false);
            InitPlayground();
        }  
        restarted = false;
    }

    void Update()
    {
        // Score only rises. The check uses y*5 unrounded, but the stored value truncates y before
        // multiplying, so y 3.7 gives 15 and scores move in steps of 5.
        if (StickmanObject.transform.position.y * 5 > score)
        {
            score = (int)StickmanObject.transform.position.y * 5;
            ScoreText.GetComponent<Text>().text = score.ToString();
        }
    }

    public void CreateNewPad()
    {
        // The minimum gap follows height: at layer 250 it becomes 0.5, provided that exceeds 0.25
        // and stays under jumpheigth/150 - 2; otherwise the last value is kept.
        if (layer / 500 < StickmanObject.GetComponent<Stickman>().jumpheigth / 150 - 2 && layer / 500 > 0.25f)
        {
            stonedistance = layer / 500;
        } 

        // x is drawn between the right screen edge minus 0.5 and its negation plus 0.5.
        float randx = Random.Range(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 0.5f, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x * -1 + 0.5f);
        // Gap above the previous row, from stonedistance up to jumpheigth/150 - 1.
        float layery = Random.Range(stonedistance, StickmanObject.GetComponent<Stickman>().jumpheigth / 150 - 1);
        // Rolls 0–999. Above 900 (about 10%) gives a moving pad at x 0; 851–900 and 801–850 give a
        // pad on one side with a Breakstone mirrored on the other; 751–800 gives a red pad tagged
        // onetrypad; the rest give a normal pad plus a second roll for an item.
        int randomSpawn = Random.Range(0, 1000);

        if (randomSpawn > 900)
        {
            Instantiate(MovingPad, new Vector2(0, layer + layery), Quaternion.identity, PadParent.transform);
        }
        else if (randomSpawn > 850)
        {
            Instantiate(Pad, new Vector2(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 2, layer + layery), Quaternion.identity, PadParent.transform);
            Instantiate(Breakstone, new Vector2(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x * -1 + 2, layer + layery), Quaternion.identity, PadParent.transform);        
        }
        else if (randomSpawn > 800)
        {
            Instantiate(Pad, new Vector2(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x * -1 + 2, layer + layery), Quaternion.identity, PadParent.transform);
            Instantiate(Breakstone, new Vector2(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 2, layer + layery), Quaternion.identity, PadParent.transform);
        }
        else if (randomSpawn > 750)
        {
            GameObject temp = Instantiate(Pad, new Vector2(randx, layer + layery), Quaternion.identity, PadParent.transform);
            temp.GetComponent<SpriteRenderer>().color = new Color(255, 0, 0);
            temp.tag = "onetrypad";
        }
        else
        {
            Instantiate(Pad, new Vector2(randx, layer + layery), Quaternion.identity, PadParent.transform);
            // The second roll places an item at its own height above the pad: 926–975 Trampolin,
            // 801–925 Feder, 751–800 EnemyObj, 601–750 Coin, anything else nothing.
            randomSpawn = Random.Range(0, 1000);
            if (randomSpawn > 600 && randomSpawn <= 975)
            {
                if (randomSpawn > 925)
                    Instantiate(Trampolin, new Vector2(randx, layer + layery + 0.25f), Quaternion.identity, PadParent.transform);
                else if (randomSpawn > 800)
                    Instantiate(Feder, new Vector2(randx, layer + layery + 0.2f), Quaternion.identity, PadParent.transform);
                else if(randomSpawn > 750)
                    Instantiate(EnemyObj, new Vector2(randx, layer + layery + 0.825f), Quaternion.identity, PadParent.transform);
                else
                    Instantiate(Coin, new Vector3(randx, layer + layery + 0.5f,-1f), Quaternion.identity, PadParent.transform);
            }
        }
        // Advancing layer makes the next call build above this row.
        layer += layery;

    }

    public void InitPlayground()
    {
        // Rows start 5 units above the negated top-edge y. A fixed pad at x 0 goes 1 above that,
        // then 15 random rows follow.
        layer = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y * -1 + 5;
        Instantiate(Pad, new Vector2(0, layer + 1), Quaternion.identity, PadParent.transform);
        for (int i =0; i < 15; i++)
            CreateNewPad();
    }

    public void Setting()
    {
        MenuButtons.SetActive(false);
        Settings.SetActive(true);
    }

    public void Highscore()
    {
        MenuButtons.SetActive(false);
        Highscores.SetActive(true);
    }

    public void Play()
    {
        CoinText.GetComponent<Text>().text = coins.ToString();
        Pausebutton.SetActive(true);
        coinscollected = 0;
        CoinText.SetActive(true);
        ScoreText.SetActive(true);
        MenuButtons.SetActive(false);
        Menu.SetActive(false);
        InitPlayground();
        CoinText.GetComponent<Text>().text = coins.ToString();
        gameStarted = true;        
    }

    public void BackButton()
    {
        MenuButtons.SetActive(true);
        Settings.SetActive(false);
        Highscores.SetActive(false);         
        CreditsObj.SetActive(false);
    }

    public void OpenEndscreen()
    {
        Pausebutton.SetActive(false);
        DoubleButton.SetActive(true);
        // coins already includes this run's coinscollected, which is shown in brackets.
        CoinText.GetComponent<Text>().text = " " + coins.ToString() + " (+" + coinscollected.ToString() + ")";
        ScoreText.SetActive(false);
        Endscreen.SetActive(true);
        YourScoreText.GetComponent<Text>().text = "Your score: " + score.ToString();
        HighestScoreText.GetComponent<Text>().text = "Highest Score: " + gameObject.GetComponent<Highscore>().GetHighestScore().ToString();
    }

    public void SwitchControl()
    {
        if (Stickman.InputTypeGyro)
        {
            Switch.GetComponent<Image>().sprite = SwitchImage1;
            Stickman.InputTypeGyro = false;
        }
        else
        {
            Switch.GetComponent<Image>().sprite = SwitchImage2;
            Stickman.InputTypeGyro = true;
        }
        // The stored flag in Highscore is flipped separately and must stay in step with
        // Stickman.InputTypeGyro.
        gameObject.GetComponent<Highscore>().Switch();
    }

    /// <summary>
    /// Both restarts save the score first; RestartScene returns to the menu, while RestartLevel
    /// sets restarted so play resumes straight away.
    /// </summary>
    public void RestartScene()
    {
        SetHighscore();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void RestartLevel()
    {
        SetHighscore();
        restarted = true; 
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void SetPlayerName()
    {
        playername = PlayerNameInputField.GetComponent<Text>().text;
    }

    public void SetHighscore()
    {
        gameObject.GetComponent<Highscore>().SetHighscore(score, playername);
    }

    public void PlayPaperSound()
    {
        switch (Random.Range(0, 3))
        {
            case 0:
                AudioSource.PlayClipAtPoint(Paper1Sound, Camera.main.transform.position, volume);
                break;
            case 1:
                AudioSource.PlayClipAtPoint(Paper2Sound, Camera.main.transform.position, volume);
                break;
            case 2:
                AudioSource.PlayClipAtPoint(Paper3Sound, Camera.main.transform.position, volume);
                break;
            default:
                break;
        }
    }

    public void PlayClickSound()
    {
        AudioSource.PlayClipAtPoint(ClickSound, Camera.main.transform.position, volume);
    }

    public void SetVolume()
    {
        // The slider value is divided by 10, the same scale Highscore uses for the stored volume.
        volume = Slider.GetComponent<Slider>().value / 10;
        PlayClickSound();
    }

    public void AddCoin()
    {
        coinscollected++;
        coins++;
        AudioSource.PlayClipAtPoint(CoinSound, Camera.main.transform.position, volume);
        CoinText.GetComponent<Text>().text = coins.ToString();
    }

    public void InitBreakstone(Vector2 pos)
    {
        StartCoroutine(InitBreakstoneCor(pos));
    }

    /// <summary>
    /// Runs on the Manager after a 0.1 s wait in scaled time, so it continues even if the caller's
    /// object is destroyed, and it does not advance while paused.
    /// </summary>
    IEnumerator InitBreakstoneCor(Vector2 pos)
    {
        yield return new WaitForSeconds(0.1f);
        Instantiate(Breakstone, pos, Quaternion.identity, PadParent.transform);
    }

    public void Shop()
    {
        Shoptextsoon.SetActive(true);
        StartCoroutine(DisableText());
    }
    public void Pause()
    {
        Time.timeScale = 0;
        PauseOverlay.SetActive(true);
    }

    public void Unpause()
    {
        PauseOverlay.SetActive(false);
        Time.timeScale = 1;
    }

    public void Credits()
    {
        Settings.SetActive(false);
        CreditsObj.SetActive(true);
    }

    /// <summary>
    /// AddCoin has already added this run's coins, so adding them again doubles them: 20 before a
    /// run with 5 collected gives 25, then 30, shown as "30 (+10)". Savecoins then writes the new
    /// total to PlayerPrefs.
    /// </summary>
    public void Doublecoins()
    {
        DoubleButton.SetActive(false);
        coins += coinscollected;
        coinscollected *= 2;
        CoinText.GetComponent<Text>().text = coins.ToString() + " (+" + coinscollected.ToString() + ")";
        gameObject.GetComponent<Highscore>().Savecoins();
    }

    /// <summary>
    /// Waits 1.5 s of scaled time before hiding the shop text, so a pause keeps it on screen.
    /// </summary>
    IEnumerator DisableText()
    {
        yield return new WaitForSeconds(1.5f);
        Shoptextsoon.SetActive(false);

    }
}
