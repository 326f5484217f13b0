/*
 * Menu button handlers that load the configured map scene or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class MainMenu : MonoBehaviour
{
    public string MapScene;

    public void PlayGame()
    {
        SceneManager.LoadScene(MapScene);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
