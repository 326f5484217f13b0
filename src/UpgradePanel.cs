/*
 * Single shared panel that shows a clicked tower's two upgrade paths and lets the player upgrade
 * or sell it. Show stores the tower and fills the labels, and the button handlers act on that
 * stored tower. Selecting an upgrade, selling or closing then hides the panel and clears the
 * reference.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach the panel only after this object has woken.
    /// </summary>
    public static UpgradePanel Instance;

    public GameObject panel;

    public Button button1;
    public Button button2;

    public TextMeshProUGUI path1Name;
    public TextMeshProUGUI path2Name;
    public TextMeshProUGUI desc1;
    public TextMeshProUGUI desc2;
    public TextMeshProUGUI cost1;
    public TextMeshProUGUI cost2;

    public Button sellButton;

    TowerUpgrade currentTower;

    void Awake()
    {
        Instance = this;
        // The lambdas pass fixed path numbers, so button1 always maps to upgrade1 and button2 to
        // upgrade2.
        button1.onClick.AddListener(() => SelectUpgrade(1));
        button2.onClick.AddListener(() => SelectUpgrade(2));
        panel.SetActive(false);
        sellButton.onClick.AddListener(SellTower);
    }

    public void Show(TowerUpgrade tower)
    {
        currentTower = tower;

        // Both upgrade1 and upgrade2 must be assigned on the tower, or filling the labels throws.
        path1Name.text = tower.upgrade1.upgradeName;
        cost1.text = tower.upgrade1.cost.ToString();
        desc1.text = tower.upgrade1.description;

        path2Name.text = tower.upgrade2.upgradeName;
        cost2.text = tower.upgrade2.cost.ToString();
        desc2.text = tower.upgrade2.description;

        panel.SetActive(true);
    }

    void SelectUpgrade(int path)
    {
        if (currentTower == null) return;

        // Any path other than 1 selects upgrade2.
        TowerData upgrade = path == 1 ? currentTower.upgrade1 : currentTower.upgrade2;

        currentTower.ApplyUpgrade(upgrade);

        // The panel closes even when ApplyUpgrade did nothing for lack of money.
        panel.SetActive(false);
        currentTower = null;
    }

    public void Close()
    {
        panel.SetActive(false);
        currentTower = null;
    }

    void SellTower()
    {
        if (currentTower == null) return;

        // The player gets sellPrice back regardless of what was spent on the tower.
        MoneyManager.Instance.AddMoney(currentTower.sellPrice);

        Destroy(currentTower.gameObject);

        panel.SetActive(false);
        currentTower = null;
    }
}
