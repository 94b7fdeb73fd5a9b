/*
 * Stores settings, coins and a nine-entry high-score table in PlayerPrefs, and applies the stored
 * settings to Manager and Stickman at start. Scores live under keys "0" to "8" with names under
 * "0name" to "8name", rank 0 being the best. SetHighscore inserts a score by shifting lower
 * entries down, SetHighscoreText shows the table, and the settings methods keep the stored input
 * flag and volume in step with the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class Highscore : MonoBehaviour {
    [SerializeField] private GameObject[] HighscoreText;
    [SerializeField] private GameObject Volume;
    [SerializeField] private GameObject Textbox;
    [SerializeField] private GameObject SwitchObj;
    [SerializeField] private Sprite spritetrue, spritefalse;

    void Start ()
    {
        // GetInt returns 0 for a missing key, so this seeds defaults on first launch and again
        // after ResetData, which deletes "firstload".
        if (PlayerPrefs.GetInt("firstload") == 0)
        {
            for (int i = 0; i < 9; i++)
            {
                PlayerPrefs.SetInt(i.ToString(), 0);
                PlayerPrefs.SetString(i.ToString() + "name", "Stickman Jumper");
            }
            PlayerPrefs.SetInt("firstload", 1);
            PlayerPrefs.SetFloat("volume", 4);
            PlayerPrefs.SetInt("inputgyro", 1);
            PlayerPrefs.SetInt("coins", 0);           
            Debug.Log("First Run");            
        }      
        // Volume is stored on the slider's scale and divided by 10 for playback, so the default 4
        // gives 0.4.
        Manager.volume = PlayerPrefs.GetFloat("volume") / 10;
        Volume.GetComponent<Slider>().value = PlayerPrefs.GetFloat("volume");

        Manager.coins = PlayerPrefs.GetInt("coins");

        if (PlayerPrefs.GetInt("inputgyro") == 0)
        {
            SwitchObj.GetComponent<Image>().sprite = spritefalse;
            Stickman.InputTypeGyro = false;
        }
        else
        {
            SwitchObj.GetComponent<Image>().sprite = spritetrue;
            Stickman.InputTypeGyro = true;
        }
        PlayerPrefs.Save();
    }

    public void SetHighscore(int managerScore, string playername)
    {
        for (int i = 0; i < 9; i++)
        {
            // The first rank with a strictly lower score takes the new one, so ties rank below
            // older entries: with 50, 30, 10 a new 30 lands at rank 2. A score of 0 never enters a
            // table of zeros.
            if (PlayerPrefs.GetInt(i.ToString()) < managerScore)
            {
                VerschiebeHighscore(i);
                PlayerPrefs.SetInt(i.ToString(), managerScore);
                PlayerPrefs.SetString(i.ToString() + "name", playername);
                break;
            }           
        }
        PlayerPrefs.Save();
    }

    public void SetHighscoreText()
    {
        for (int i = 0; i < 9; i++)
        {
            HighscoreText[i].GetComponent<Text>().text = (i+1).ToString() + ". " + PlayerPrefs.GetString(i.ToString() + "name") + " : " + PlayerPrefs.GetInt(i.ToString());
        }
    }

    private void VerschiebeHighscore(int stelle)
    {
        // Swaps each adjacent pair from keys 8 and 9 up to stelle. Entries stelle to 8 each move
        // down one rank, the old rank 8 ends under key "9" outside the table, and slot stelle is
        // left for the caller to overwrite.
        for (int i = 9; i > stelle; i--)
        {
            int Temp1 = PlayerPrefs.GetInt((i - 1).ToString());
            string Temp2 = PlayerPrefs.GetString((i - 1).ToString() + "name");
            PlayerPrefs.SetInt((i - 1).ToString(), PlayerPrefs.GetInt(i.ToString()));
            PlayerPrefs.SetString((i - 1).ToString() + "name", PlayerPrefs.GetString(i.ToString() + "name"));
            PlayerPrefs.SetInt(i.ToString(), Temp1);
            PlayerPrefs.SetString(i.ToString() + "name", Temp2);
        }
    }

    public void ResetData()
    {
        PlayerPrefs.DeleteAll();
        for (int i = 0; i < 9; i++)
        {
            PlayerPrefs.SetInt(i.ToString(), 0);
            PlayerPrefs.SetString(i.ToString() + "name", "Stickman Jumper");
        }
        SwitchObj.GetComponent<Image>().sprite = spritetrue;
        Stickman.InputTypeGyro = true;
        Textbox.SetActive(false);
    }

    public void OpenTextbox()
    {
        Textbox.SetActive(true);
    }

    public void CloseTextbox()
    {
        Textbox.SetActive(false);
    }

    public int GetHighestScore()
    {
        return PlayerPrefs.GetInt("0");
    }

    public void SaveSettings()
    {
        PlayerPrefs.SetFloat("volume", Volume.GetComponent<Slider>().value);

        if (Stickman.InputTypeGyro)
            PlayerPrefs.SetInt("inputgyro", 1);
        else
            PlayerPrefs.SetInt("inputgyro", 0);
        PlayerPrefs.Save();
    }

    public void Switch()
    {
        // Flips only the stored flag; Manager.SwitchControl flips Stickman.InputTypeGyro alongside
        // it.
        if (PlayerPrefs.GetInt("inputgyro") == 0)
            PlayerPrefs.SetInt("inputgyro", 1);
        else
            PlayerPrefs.SetInt("inputgyro", 0);
    }

    public void AddCoin()
    {
        int coins = PlayerPrefs.GetInt("coins");
        PlayerPrefs.SetInt("coins", coins + 1);
    }

    public void Savecoins()
    {
        PlayerPrefs.SetInt("coins", Manager.coins);
    }
}
