/*
 * Shows the end-of-game panel with a victory or loss message and freezes time. A loss is triggered
 * when no object tagged "Target" remains, and victory comes from the wave system. ReturnToMap
 * restores time and loads the map selection scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinLose : MonoBehaviour
{
    public static WinLose Instance;

    public GameObject finishPanel;
    public TextMeshProUGUI resultText;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        finishPanel.SetActive(false);
    }

    void Update()
    {
        // Checked every frame with no guard, so once the targets are gone TriggerLose runs on
        // every later frame.
        if (GameObject.FindGameObjectsWithTag("Target").Length == 0)
        {
            TriggerLose();
        }
    }

    public void TriggerVictory()
    {
        finishPanel.SetActive(true);
        resultText.text = "VICTORY";
        // A time scale of 0 halts time-scaled movement, cooldowns and WaitForSeconds coroutines.
        Time.timeScale = 0;
    }

    public void TriggerLose()
    {
        finishPanel.SetActive(true);
        resultText.text = "YOU LOST";
        Time.timeScale = 0;
    }

    public void ReturnToMap()
    {
        // Time is restored before loading, because the time scale persists across scene loads.
        Time.timeScale = 1;
        SceneManager.LoadScene("MapSelect");
    }
}
