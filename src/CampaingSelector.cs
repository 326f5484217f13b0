/*
 * Shows one panel from the list at a time; all start hidden, and an index outside the list hides
 * them all.
 */
using UnityEngine;

public class CampaingSelector : MonoBehaviour
{
    public GameObject[] panels;

    void Start()
    {
        foreach (var p in panels)
            p.SetActive(false);
    }

    public void ShowPanel(int index)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(i == index);
        }
    }
}
