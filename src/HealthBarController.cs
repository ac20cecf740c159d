/*
 * Draws a value against its maximum as an image fill fraction plus "current / max" text; for
 * example, 75 of 100 gives a fill of 0.75.
 */
using UnityEngine;
using TMPro;

public class HealthBarController : MonoBehaviour
{
    private HealthBarController instance;
    public UnityEngine.UI.Image fillBar;
    public TextMeshProUGUI valueText;

    
    public void updateBar(int currentValue, int maxValue)
    {
        fillBar.fillAmount = (float)currentValue / maxValue;
        valueText.text = currentValue.ToString() + " / " + maxValue.ToString();
    }

}
