/*
 * Sells one stat upgrade. If the coins cover the price, the stat rises by statsAmount, the price
 * is deducted and the next purchase costs 50 more.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButton : MonoBehaviour
{
    private UpgradeButton instance;
    public Button upgradeBtn;
    public CoinController coinController;
    [SerializeField] private int statsAmount;
    [SerializeField] private int price;
    public PlayerController playerController;

    private void Awake() {
        instance = this;
    }
    public void AtkUp()
    {
        if(coinController.GetCurrentCoin() >= price)
        {
            playerController.IncreaseAtk(statsAmount);
            coinController.CurrentCoinAfterPurcharse(price);
            // With a price of 100 and 130 coins, the upgrade applies, 30 coins remain and the next
            // one costs 150.
            price += 50;
        }
    }
    public void HealthUp()
    {
        if(coinController.GetCurrentCoin() >= price)
        {
            playerController.IncreaseHealth(statsAmount);
            coinController.CurrentCoinAfterPurcharse(price);
            price += 50;
        }
    }
    /// <summary>
    /// Both getters return statsAmount, so which stat it means depends on whether AtkUp or HealthUp
    /// is wired to this instance.
    /// </summary>
    public int GetAtkUpAmount()
    {
        return statsAmount;
    }
    public int GetHealthUpAmount()
    {
        return statsAmount;
    }
    public int GetPrice()
    {
        return price;
    }
}
