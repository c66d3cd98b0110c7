using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{

    [HideInInspector]
    public Image content;

    float t;


    public static HealthBar instance { get; set;}

    // Use this for initialization
    void Start()
    {
        instance = this;
        content = GetComponent<Image>();
        t = 0.25f;
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame closes a quarter of the gap to health/100. From a full bar at health 50, the
        // fill goes 0.875, then 0.78.
        GetComponent<Image>().fillAmount = Mathf.Lerp(content.fillAmount, InstantiateObjects.instance.health / 100.0f, t);
        
    }
}
