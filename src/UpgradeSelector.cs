/*
 * On a left click that is not over UI, finds a tower under the mouse on the tower layer and opens
 * the upgrade panel for it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UpgradeSelector : MonoBehaviour
{
    public LayerMask towerLayer;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks on UI elements, such as the panel's own buttons, are skipped so they don't
            // also select a tower behind them.
            if (EventSystem.current.IsPointerOverGameObject())
                return;
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // A zero-length raycast acts as a point test: it hits only a collider that contains
            // the mouse position.
            RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero, 0f, towerLayer);

            if (hit.collider != null)
            {
                TowerUpgrade tower = hit.collider.GetComponent<TowerUpgrade>();
                if (tower != null)
                {
                    UpgradePanel.Instance.Show(tower);
                }
            }
        }
    }
}
