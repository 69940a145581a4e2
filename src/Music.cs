/*
 * Starts the background track for the active scene, chosen by scene name; scenes other than the
 * main menu and main scene get no music from here.
 */
using UnityEngine;
using UnityEngine.UI;

public class Music : MonoBehaviour
{
    void Start()
    {
        UnityEngine.SceneManagement.Scene curScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        if (curScene.name == "MainMenuScene")
        {
            SoundContainer.ActiveInstance.PlayMusic("MainMenuMusic");
        }
        else if (curScene.name == "MainScene")
        {
            SoundContainer.ActiveInstance.PlayMusic("JungleLoop");
        }
    }

    void Update()
    {
    }
}
