/*
 * Button handler that loads the scene named by its string argument.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageSelector : MonoBehaviour
{
    public void LoadStage(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
