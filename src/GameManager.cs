/*
 * Runs the in-game UI and round flow: it shows the help panel briefly, handles pause, resume and
 * scene changes, and shows the game-over panel with the final score. Restart and Menu add that
 * score to the saved Cash total. It also adds up play time across rounds to decide when to show a
 * plain ad. It works with AdController on the rewarded ad: RewardedAd sets adPlaying, and Update
 * waits for ads.finished before doubling the score if the ad was watched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public static GameManager instance;

    public RectTransform pausePanel;
    public RectTransform gameOverPanel;
    public GameObject helpPanel;
    public Text scoreText;
    public Text levelText;
    public Text gameOverScore;
    public int score;
    public bool paused;

    public AdController ads;
    public Button rewardedAdButton;
    public bool rewarded = false;
    public bool adPlaying = false;

    /// <summary>
    /// Seconds played, carried between scenes through the Playtime pref; paused time does not count
    /// because deltaTime is 0 while timeScale is 0.
    /// </summary>
    float playTime;

    AudioSource sound;

    void Start()
    {
        instance = null;

        if (instance)
        {
            instance = this;
        }

        playTime = PlayerPrefs.GetFloat("Playtime", 0);

        rewarded = false;
        adPlaying = false;
        score = 0;

        //Cashed Componenet
        sound = GetComponent<AudioSource>();

        //Show Help Panel briefly
        StartCoroutine(HelpToPlay());
    }

    void Update()
    {
        playTime += Time.deltaTime;

        //Pause Game
        if (Input.GetKeyDown(KeyCode.Escape) && !paused)
        {
            Pause();
        }

        // Polled every frame because the ad result arrives later; a score of 15 with a finished ad
        // becomes 30, while a skip or failure only clears adPlaying.
        if (adPlaying && ads.finished)
        {
            if (rewarded)
            {
                score *= 2;
                rewarded = false;
            }
            adPlaying = false;
            gameOverScore.text = "$" + score.ToString();
        }
    }

    //Game Over
    public void GameOver(int finalScore)
    {
        //Show Gameover Panel
        gameOverPanel.gameObject.SetActive(true);

        score = finalScore;
        gameOverScore.text = "$ " + score;

        //Display Ads after 30 SEC.
        PlayerPrefs.SetFloat("Playtime",playTime);
        // Play time builds up over rounds: 25 s saved, then a 10 s round gives 35. That shows an
        // ad if the Ads pref is still 1 and resets the saved total to 0.
        if (playTime >= 30)
        {
            PlayerPrefs.SetFloat("Playtime", 0);
            if(PlayerPrefs.GetInt("Ads",1) == 1)
                ads.ShowNormalAd();
        }
    }

    public void Resume()
    {
        AudioManager.instance.PlayButtonClickSound();
        paused = false;
        pausePanel.gameObject.SetActive(paused);
        Time.timeScale = 1;
    }

    public void QuitRestart()
    {
        AudioManager.instance.PlayButtonClickSound();
        // timeScale carries over between scenes, so it is set back to 1 before any load to undo a
        // pause.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void QuitMenu()
    {
        AudioManager.instance.PlayButtonClickSound();
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }

    public void Restart()
    {
        // Only Restart and Menu bank the round's score into Cash; QuitRestart and QuitMenu leave
        // it unbanked.
        SaveScore();
        AudioManager.instance.PlayButtonClickSound();
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Menu()
    {
        SaveScore();
        AudioManager.instance.PlayButtonClickSound();
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }

    public void Pause()
    {
        AudioManager.instance.PlayButtonClickSound();
        paused = true;
        Time.timeScale = 0;
        pausePanel.gameObject.SetActive(paused);
    }

    public void UpdateUI(int score,int level)
    {
        scoreText.text ="$ " + score.ToString();
        // level is what the next grab will pay, so after the first grab this reads "$ 1" and "+
        // $2".
        levelText.text ="+ $"+ level.ToString();
    }

    IEnumerator HelpToPlay()
    {
        helpPanel.SetActive(true);
        // A scaled wait, so pausing during it keeps the panel up longer.
        yield return new WaitForSeconds(3);
        helpPanel.SetActive(false);
    }

    public void RewardedAd()
    {
        AudioManager.instance.PlayButtonClickSound();
        // Set before showing so Update starts watching ads.finished; the button is then disabled,
        // and nothing in this class enables it again.
        adPlaying = true;
        ads.ShowRewardedAd();
        rewardedAdButton.interactable = false;
    }

    public void SaveScore()
    {
        int tmp = PlayerPrefs.GetInt("Cash", 0);
        tmp += score;
        PlayerPrefs.SetInt("Cash", tmp);
        PlayerPrefs.Save();
    }
}
