/*
 * Keeps the coin count and writes it into a text label after every change. Awake publishes the
 * component through a static field, and Start resets the count to zero.
 */
using UnityEngine;
using TMPro;

public class CoinController : MonoBehaviour
{   
    public static CoinController instance;
    int coinIncrease;
    int currentCoin;
    public TextMeshProUGUI coinText;
    // Start is called before the first frame update
    void Awake() {
        instance = this;
    }
    void Start()
    {
        currentCoin = 0;
        coinText.text = currentCoin.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void IncreaseCoin(int coin)
    {
        currentCoin += coin;
        coinText.text = currentCoin.ToString();
    }

    public int GetCurrentCoin()
    {
        return currentCoin;
    }
    public void CurrentCoinAfterPurcharse(int price)
    {
        // No balance check here; callers compare GetCurrentCoin against the price first.
        currentCoin -= price;
        coinText.text = currentCoin.ToString();
    }
}
