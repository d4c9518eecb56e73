/*
 * Shows three cost labels, copied from the parent GrowHeight's T1Cost, T2Cost and T3Cost, for
 * displayTime seconds after Start, then hides the banner. While the banner is up, Update turns off
 * the LineRenderer on the object tagged "RootCollider" every frame, and on the frame the time runs
 * out it turns that renderer back on.
 */
using UnityEngine;

public class Banner : MonoBehaviour
{
	private bool displayed;
	public float displayTime = 3.5f;
	private float startTime;
	private GameObject hud;
	private GameObject growCosts;
	private GameObject root;
	private GrowHeight growthInfo;

	// Use this for initialization
	void Start()
	{
		startTime = Time.time;
		growthInfo = GetComponentInParent<GrowHeight>();

		// Children 0 to 2 are taken to be the three cost labels, each carrying both a MeshRenderer
		// and a TextMesh; order 21 on the Default layer puts the text over lower-ordered renderers
		// there.
		transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().sortingLayerName = "Default";
		transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().sortingOrder = 21;
		transform.GetChild(1).gameObject.GetComponent<MeshRenderer>().sortingLayerName = "Default";
		transform.GetChild(1).gameObject.GetComponent<MeshRenderer>().sortingOrder = 21;
		transform.GetChild(2).gameObject.GetComponent<MeshRenderer>().sortingLayerName = "Default";
		transform.GetChild(2).gameObject.GetComponent<MeshRenderer>().sortingOrder = 21;

		transform.GetChild(0).gameObject.GetComponent<TextMesh>().text = growthInfo.T1Cost.ToString();
		transform.GetChild(1).gameObject.GetComponent<TextMesh>().text = growthInfo.T2Cost.ToString();
		transform.GetChild(2).gameObject.GetComponent<TextMesh>().text = growthInfo.T3Cost.ToString();
	}

	// Update is called once per frame
	void Update()
	{
		// After SetActive(false), Unity stops calling Update, so the else branch that keeps hiding
		// the line no longer runs.
		if (!displayed && (Time.time - startTime) > displayTime)
		{
			gameObject.SetActive(false);
			root = GameObject.FindGameObjectWithTag("RootCollider");
			if (root != null)
			{
				root.GetComponent<LineRenderer>().enabled = true;
			}
			displayed = true;
		}
		else
		{
			root = GameObject.FindGameObjectWithTag("RootCollider");
			if (root != null)
			{
				root.GetComponent<LineRenderer>().enabled = false;
			}
		}
	}

}
