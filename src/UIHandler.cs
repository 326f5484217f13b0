/*
 * Starts tower placement for the tower picked by index from the configured list, typically from UI
 * buttons.
 */
using UnityEngine;

public class UIHandler : MonoBehaviour
{
    public PlacementSystem placementSystem;
    public TowerData[] towers;

    public void SelectTower(int index)
    {
        // An out-of-range index is ignored and no placement begins.
        if (index >= 0 && index < towers.Length)
        {
            placementSystem.StartPlacing(towers[index]);
        }
    }
}
