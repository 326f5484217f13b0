/*
 * Lets the player place a tower, unit or spell described by TowerData. StartPlacing creates a
 * preview that follows the mouse and is tinted green or red by the placement check; a left click
 * on a valid spot with enough money spawns the prefab and deducts the cost. Q or a right click
 * cancels placing.
 */
using UnityEngine;

public class PlacementSystem : MonoBehaviour
{
    public LayerMask noBuildMask;
    public LayerMask buildMask;
    public LayerMask buildStopperMask;
    public Camera cam;

    private GameObject preview;
    private TowerData currentData;

    public void StartPlacing(TowerData data)
    {
        currentData = data;
        if (preview != null) Destroy(preview);
        preview = Instantiate(data.placementPreview);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Destroy(preview);
            preview = null;
            currentData = null;
        }

        if (preview == null) return;

        Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
        pos.z = 0;
        preview.transform.position = pos;

        bool canPlace = CheckPlacement(pos);
        SetPreviewColor(preview, canPlace ? Color.green : Color.red);

        if (Input.GetMouseButtonDown(0) && canPlace)
        {
            // Without enough money the click is ignored and the preview stays.
            if (MoneyManager.Instance.money >= currentData.cost)
            {
                Instantiate(currentData.towerPrefab, pos, Quaternion.identity);
                MoneyManager.Instance.AddMoney(-currentData.cost);

                Destroy(preview);
                preview = null;
                currentData = null;
            }
        }

        if (Input.GetMouseButtonDown(1))
        {
            Destroy(preview);
            preview = null;
            currentData = null;
        }
    }

    bool CheckPlacement(Vector3 pos)
    {
        // The preview's local scale is used as the test box size, so the preview's scale sets the
        // checked footprint.
        Vector2 size = preview.transform.localScale;
        switch (currentData.placementType)
        {
            // Towers need build ground under them and no overlap with no-build or stopper layers;
            // units need ground touching neither no-build nor build layers; spells can go
            // anywhere.
            case PlacementType.Tower:
                return
                    !Physics2D.OverlapBox(pos, size, 0, noBuildMask) &&
                        Physics2D.OverlapBox(pos, size, 0, buildMask) &&
                    !Physics2D.OverlapBox(pos, size, 0, buildStopperMask);
            case PlacementType.Unit:
                return
                    !Physics2D.OverlapBox(pos, size, 0, noBuildMask) &&
                    !Physics2D.OverlapBox(pos, size, 0, buildMask);
            case PlacementType.Spell:
                return true;
            default:
                return false;
        }
    }

    void SetPreviewColor(GameObject obj, Color color)
    {
        SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
        // The later loop covers this object too, since GetComponentsInChildren includes the object
        // itself.
        if (sr) sr.color = color;

        foreach (SpriteRenderer child in obj.GetComponentsInChildren<SpriteRenderer>())
            child.color = color;
    }
}
