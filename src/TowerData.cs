/*
 * Holds what is needed to place or upgrade into a tower: its prefab, preview object, cost,
 * placement type and the name and description shown on upgrade buttons.
 */
using UnityEngine;

[System.Serializable]
public class TowerData
{
    public GameObject towerPrefab;
    public GameObject placementPreview;
    public int cost;
    public PlacementType placementType;

    public string upgradeName;
    [TextArea]
    public string description;
}
