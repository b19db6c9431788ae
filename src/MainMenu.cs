/*
 * Sets up the saved player data and handles the main menu's buttons. On the first launch, Awake
 * writes default values to PlayerPrefs: coins, health, ball speed, attack delay, power-up
 * durations, and comma-separated price and stat-level strings that other scripts read. Other
 * methods reset that data to test values, load the game scene, or show and hide panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{

    public AdManager adManager;
    void Awake()
    {

        // keyFirstRun only marks that the defaults were written, so later launches keep any saved
        // progress.
        if (!PlayerPrefs.HasKey(PPKeys.keyFirstRun))
        {
            PlayerPrefs.SetInt(PPKeys.keyCoins, 0);
            PlayerPrefs.SetInt(PPKeys.keyHealth, 3);
            PlayerPrefs.SetInt(PPKeys.keyBallSpeed, 20);
            PlayerPrefs.SetFloat(PPKeys.keyAttackDelay, .4f);
            PlayerPrefs.SetInt(PPKeys.keyFirstRun, 1);
            PlayerPrefs.SetInt(PPKeys.keyBarrageDuration, 2);
            PlayerPrefs.SetInt(PPKeys.keyBallMass, 2);
            PlayerPrefs.SetInt(PPKeys.keySphereDuration, 3);
            PlayerPrefs.SetString(PPKeys.keyPrices, "50,50,50,50,50");
            PlayerPrefs.SetString(PPKeys.keyStatsLevels, "3,1,1,1,1");
        }
    }

    public void SetTestParameters()
    {
        // Every saved key is wiped first, and then the same defaults as a first run are written,
        // except that coins start at 500.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt(PPKeys.keyCoins, 500);
        PlayerPrefs.SetInt(PPKeys.keyHealth, 3);
        PlayerPrefs.SetInt(PPKeys.keyBallSpeed, 20);
        PlayerPrefs.SetFloat(PPKeys.keyAttackDelay, .4f);
        PlayerPrefs.SetInt(PPKeys.keyFirstRun, 1);
        PlayerPrefs.SetInt(PPKeys.keyBarrageDuration, 2);
        PlayerPrefs.SetInt(PPKeys.keyBallMass, 2);
        PlayerPrefs.SetInt(PPKeys.keySphereDuration, 3);
        PlayerPrefs.SetString(PPKeys.keyPrices, "50,50,50,50,50");
        PlayerPrefs.SetString(PPKeys.keyStatsLevels, "3,1,1,1,1");
    }

    public void StartGame()
    {
        // Loads the scene at build index 1.
        SceneManager.LoadScene(1);
    }

    public void OpenPanel(GameObject panel)
    {
        panel.SetActive(true);
    }

    public void ClosePanel(GameObject panel)
    {
        panel.SetActive(false);
    }

}
