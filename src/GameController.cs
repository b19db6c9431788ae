/*
 * Holds the run's score and kill count, updates the HUD and game-over texts, and routes restart
 * and menu actions through the ads. Other scripts reach it through the static instance, which is
 * set in Start. EndGame adds the score to the coins in PlayerPrefs, and the pause panel controls
 * Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GameController : MonoBehaviour {

    public static GameController instance;
    public int score;
    public int enemiesKilled;

    public static Text txtScore;
    public Text txtEnemies;
    public Text txtEnemiesGO;
    public Text txtScoreGO;
    public Text txtCoinAmmount;

    public AdManager ads;

    public GameObject pnlGameOver;


    void Start() {

        // Resets time because a scene loaded while paused would otherwise keep a timeScale of 0.
        Time.timeScale = 1;
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }

        pnlGameOver.SetActive(false);
        // txtScore is static and found by the object name "TextScore", so the scene must contain
        // an object with that name.
        txtScore = GameObject.Find("TextScore").GetComponent<Text>();

        ads.ShowBanner();
    }


    public void EndGame() {
        pnlGameOver.SetActive(true);

        PlayerPrefs.SetInt(PPKeys.keyCoins, PlayerPrefs.GetInt(PPKeys.keyCoins) + score);

         txtEnemiesGO.text = "Enemies downed: " +  enemiesKilled;
         txtScoreGO.text = " X " +  score;
    }

    public void RestartLevel() {
        // The interstitial is shown and the banner destroyed right before the scene changes.
        ads.ShowInterstital();
        ads.DestroyAds();
        SceneManager.LoadScene(1);

    }

    public void MainMenu()
    {

        ads.ShowInterstital();
        ads.DestroyAds();

        SceneManager.LoadScene(0);
    }



    

    public void IncreaseScore(int ammount)
    {
        score += ammount;
        txtScore.text = score.ToString();
        ShowCoinAmmountText(ammount);
    }


    /// <summary>
    /// Each call schedules a hide one second later. For example, with gains 0.6 seconds apart, the
    /// first hide fires 0.4 seconds into the second label.
    /// </summary>
    void ShowCoinAmmountText(int ammount)
    {
        txtCoinAmmount.gameObject.SetActive(true);
        txtCoinAmmount.text = "+" + ammount;
        Invoke("ShowCoinAmmountText", 1);
    }

    void ShowCoinAmmountText()
    {
        txtCoinAmmount.gameObject.SetActive(false);
    }

    public void IncreaseEnemies()
    {
        enemiesKilled++;
        txtEnemies.text = string.Empty + enemiesKilled;
    }


    public void ShowPanel(GameObject panel)
    {
        panel.SetActive(true);
        // Only a panel named exactly "PauseMenu" freezes time, and HidePanel restores it for that
        // name only.
        if(panel.name == "PauseMenu")
        {
            Time.timeScale = 0;
        }
    }



    public void HidePanel(GameObject panel)
    {
        panel.SetActive(false);
        if (panel.name == "PauseMenu")
        {
            Time.timeScale = 1;
        }

    }
}
