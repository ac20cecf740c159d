using UnityEngine;

public class DamagePopUpGenerator : MonoBehaviour
{   
    public static DamagePopUpGenerator Instance;
    public GameObject Prefab;
    void Awake() {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Creates a short-lived text popup; the prefab's first child must carry a TextMeshProUGUI.
    /// </summary>
    public void CreatePopUp(Vector2 position, string text)
    {
        var instance = Instantiate(Prefab, position, Quaternion.identity);
        instance.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = text;
        // Each popup is destroyed after half a second, so popups do not pile up.
        Destroy(instance, 0.5f);
    }
}
