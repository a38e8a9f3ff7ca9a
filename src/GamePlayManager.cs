/*
 * Restores saved progress and the music setting from PlayerPrefs in Awake, then Start mutes or
 * unmutes the first AudioSource it finds and opens the saved level. Awake has to run first because
 * Start reads the music and currentLevel fields it fills. levelSelected is the central path: it
 * saves the chosen index and hides every other level. It also disables locked level buttons, puts
 * the ball back at its start point and calls the ball's NewLevel. StartBtnFunc then sets the
 * static startGame flag that the ball's Update reads, while the other buttons swap panels, reload
 * the scene or change the sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GamePlayManager : MonoBehaviour
{
    public GameObject player;
    public Button[] levelBtn;
    public GameObject[] levels;
    public Image[] lockImg;
    public Image levelPanal;
    public Image Ball_Panel;

    public Image startPanel;

    public Image gameOverpanel;


    public GameObject GamePlay;
    public boll ball;

    public int currentLevel;
    int levelUnlocked;

    public static bool startGame;

    public Text Levels_Bar;

    boll myboll;

    public Button volumeOnBtn;
    public Button volumeOffBtn;

    AudioSource audio;
    string music;

    public int count;
    private void Awake()
    {

        // On first run the key is created as 0 but currentLevel keeps the value it already holds.
        if (!PlayerPrefs.HasKey("currentlevel"))
        {
            PlayerPrefs.SetInt("currentlevel", 0);
           
        }
        else
        {
            currentLevel = PlayerPrefs.GetInt("currentlevel");
            
        }

        // levelUnlocked counts unlocked levels from 1, so index 0 is always playable.
        if (!PlayerPrefs.HasKey("levelunlocked"))
        {
            PlayerPrefs.SetInt("levelunlocked", 1);
            levelUnlocked = PlayerPrefs.GetInt("levelunlocked");
        }
        else
        {
            levelUnlocked = PlayerPrefs.GetInt("levelunlocked");
            
        }
        if (!PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetString("Music", "on");
            music = PlayerPrefs.GetString("Music");
        }
        else
        {
            music = PlayerPrefs.GetString("Music");
        }


    }

    void Start()
    {

        // Start assumes an AudioSource exists in the scene; only the first one found is muted.
        audio = FindObjectOfType<AudioSource>();

        // The visible button is the one that switches to the other state, so with music on the off
        // button is shown.
        if (music == "on")
        {
          
            audio.mute = false;
            volumeOnBtn.gameObject.SetActive(false);
            volumeOffBtn.gameObject.SetActive(true);
        }
        else
        {
           
            audio.mute = true;
            volumeOnBtn.gameObject.SetActive(true);
            volumeOffBtn.gameObject.SetActive(false);
        }
       
        // Being static, the flag must be cleared here on each scene load, which keeps the ball
        // still until StartBtnFunc.
        startGame = false;

        myboll = player.GetComponent<boll>();
        levelSelected(currentLevel);
       
    }

    public void StartBtnFunc()
    {
        startPanel.gameObject.SetActive(false);

        startGame = true;

        Time.timeScale = 1f;
    }
    /// <summary>
    /// Rerunning levelSelected after the skin change resets the panels and the ball for the current
    /// level.
    /// </summary>
    public void Ball_Select(int ball)
    {
        boll.ball_number = ball;
        // Saved for the next load, which boll.Awake reads back, and shown at once.
        PlayerPrefs.SetInt("balls", ball);
        myboll.ballShifter(ball);
        Ball_Panel.gameObject.SetActive(false);

        levelSelected(currentLevel);
    }

    public void levelSelected(int levelNo)
    {

        currentLevel = levelNo;
        PlayerPrefs.SetInt("currentlevel", currentLevel);
        startPanel.gameObject.SetActive(true);
        currentLevel = levelNo;
        // count is the 1-based label, so index 2 shows "3".
        count = currentLevel;
        count++;
        Levels_Bar.text = count.ToString();
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].SetActive(false);
        }

        // Every index from levelUnlocked upward is locked, and lock images are offset by one
        // because index 0 never locks: with levelUnlocked 2 and five levels, buttons 2 to 4 are
        // disabled and lock images 1 to 3 shown.
        for (int i = levelUnlocked; i < levels.Length; i++)
        {
            levelBtn[i].enabled = false;
            lockImg[i - 1].gameObject.SetActive(true);

        }


        levels[currentLevel].SetActive(true);
      
        // Each level starts the ball from this same fixed point.
        ball.transform.position = new Vector3(0f, 9.901f, -316.97f);

      
        ball.gameObject.SetActive(true);

        GamePlay.SetActive(true);

        levelPanal.gameObject.SetActive(false);
        Ball_Panel.gameObject.SetActive(false);
        gameOverpanel.gameObject.SetActive(false);
        startPanel.gameObject.SetActive(true);
        // NewLevel freezes the ball's rigidbody until startGame becomes true.
        myboll.NewLevel();
       
    }

    public void RetryFunc()
    {
        // A reload runs Awake and Start again, so the static startGame flag is cleared and the
        // saved level is reopened.
        SceneManager.LoadScene("GamePlay");
    }

    public void ChooseLevelFunc()
    {
        levelPanal.gameObject.SetActive(true);
        startPanel.gameObject.SetActive(false);
        // Gameplay stays hidden until a level button calls levelSelected, which turns it back on.
        GamePlay.SetActive(false);

    }

    public void ChooseBallFunc()
    {
        Ball_Panel.gameObject.SetActive(true);
        startPanel.gameObject.SetActive(false);
        GamePlay.SetActive(false);

    }

    public void VolumeOnFunc()
    {
        audio.mute = false;
        // Saved so the next Start restores the same mute state.
        PlayerPrefs.SetString("Music", "on");
        volumeOffBtn.gameObject.SetActive(true);
        volumeOnBtn.gameObject.SetActive(false);
    }
    public void VolumeOffFunc()
    {
        audio.mute = true;
        PlayerPrefs.SetString("Music", "off");
        volumeOffBtn.gameObject.SetActive(false);
        volumeOnBtn.gameObject.SetActive(true);

    }

    public void RateUs() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
}
