/*
 * Drives the menu flow by switching UI panels and music tracks through the shared SoundContainer
 * instance, reloading scene 0 to go back to the menu and quitting the application on request.
 */
using UnityEngine;
using UnityEngine.VFX;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject MainMenuUIGO;
    public GameObject SettingsUIGO;
    public GameObject PauseUIGO;
    public GameObject LoseMenu;
    public GameObject WinScreen;
    public GameObject Boss;
    public VisualEffect BossBody;
    // Start is called before the first frame update
    void Start()
    {
        // The menu track starts here, and StartGame later stops it by the same name before it
        // plays the game track.
        SoundContainer.ActiveInstance.PlayMusic("Music0");
    }

    public void StartGame()
    {
        MainMenuUIGO.SetActive(false);
        SoundContainer.ActiveInstance.StopMusic("Music0");
        SoundContainer.ActiveInstance.PlayMusic("Music1");
        Boss.SetActive(true);
    }

    public void ShowDeadScreen()
    {

    }

    public void SettingsButton()
    {
        MainMenuUIGO.SetActive(false);
        SettingsUIGO.SetActive(true);
    }

    public void SettingsBackButton()
    {
        MainMenuUIGO.SetActive(true);
        SettingsUIGO.SetActive(false);
    }
    public void ReturnToMenu()
    {
        // Build index 0 is loaded, so the menu scene has to be first in the build list.
        SceneManager.LoadScene(0);
    }

    public void ShowWinScreen()
    {
        // Only shows the panel and leaves the other panels and the boss as they are.
        WinScreen.SetActive(true);
    }

    public void ShowLoseScreen()
    {
        LoseMenu.SetActive(true);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
