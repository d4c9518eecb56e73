using UnityEngine;

public class RecenterGradient : MonoBehaviour
{
    public Material GradientLine;
    public Material MoleTunnel;

    // Use this for initialization
    void Start ()
    {
        // This writes to the material assets, so it affects every renderer that uses these
        // materials.
        GradientLine.SetVector("_WorldCenter", transform.position);
        MoleTunnel.SetVector("_WorldCenter", transform.position);
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
