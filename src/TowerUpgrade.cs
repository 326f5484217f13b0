/*
 * Describes the two upgrade paths and the sell price of a placed tower, and replaces the tower
 * with the chosen upgrade's prefab when enough money is available.
 */
using UnityEngine;

public class TowerUpgrade : MonoBehaviour
{
    public TowerData upgrade1;
    public TowerData upgrade2;
    public int sellPrice; 

    public void ApplyUpgrade(TowerData upgrade)
    {
        // If there is too little money, nothing happens and the caller gets no signal.
        if (MoneyManager.Instance.money >= upgrade.cost)
        {
            MoneyManager.Instance.AddMoney(-upgrade.cost);

            Instantiate(upgrade.towerPrefab, transform.position, Quaternion.identity);

            // The new tower keeps this position but takes identity rotation.
            Destroy(gameObject);
        }
    }
}
