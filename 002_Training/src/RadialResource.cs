using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills a radial Image from StartPercent toward EndPercent in proportion to Amount over Max.
/// </summary>
public class RadialResource : MonoBehaviour
{
    public string Resource;
    public int Max = 100;
    public float StartPercent;
    public float EndPercent;
    public int Amount;
    public Image rad;

    ResourceManager manager;
    float angle;

   
    // Start is called before the first frame update
    void Start()
    {
        rad = GetComponent<Image>();
        manager = GameObject.Find("TreeSystem").GetComponent<ResourceManager>();
        // The fill span, e.g. 0.25 to 0.75 gives 0.5.
        angle = EndPercent - StartPercent;
    }

    // Update is called once per frame
    void Update()
    {
        // With Max 100, Amount 50 and span 0.5, adds 0.25 to the start; Max must not be 0.
        float amt = ((float)Amount/Max)*angle;
        rad.fillAmount = StartPercent + amt;
    }
}
