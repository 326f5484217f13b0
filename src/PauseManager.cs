/*
 * Toggles pause with Escape by setting the time scale to 0 and showing a panel, with buttons wired
 * in Start to resume or leave for the "MapSelect" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseManager : MonoBehaviour
{
    public GameObject pausePanel;
    public Button resumeButton;
    public Button exitButton;
    private bool isPaused = false;

    void Start()
    {
        pausePanel.SetActive(false);
        resumeButton.onClick.AddListener(Resume);
        exitButton.onClick.AddListener(ExitToMap);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isPaused)
                Pause();
            else
                Resume();
        }
    }

    public void Pause()
    {
        Time.timeScale = 0f;
        isPaused = true;
        pausePanel.SetActive(true);
    }

    public void Resume()
    {
        Time.timeScale = 1f;
        isPaused = false;
        pausePanel.SetActive(false);
    }

    public void ExitToMap()
    {
        // Time scale is global and outlives scene loads, so it is reset before leaving or the next
        // scene would stay frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene("MapSelect");
    }
}
