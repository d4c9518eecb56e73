/*
 * In-scene level editor. At Start it clears the icon layout and creates one button per entry in
 * Icons, wrapping each with its token prefab and value in a LevelEditorObject. Clicking a button
 * instantiates that token under resourceHolder, and Update keeps the new object at the mouse until
 * the right button is pressed. RandomGen drops a random token at random spots between the tree
 * base and the resource holder until one overlaps an object named PlaceAbleArea.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorObject
{
	/// <summary>
	/// Set in Awake, before Start creates any button, so SelectToken can reach the editor when
	/// clicked.
	/// </summary>
	public static LevelEditor levelEditor;

	public GameObject Token;
	public GameObject Button;
	public int Value;

	public LevelEditorObject(GameObject token, GameObject button, int value)
	{
		Token = token;
		Button = button;
		Value = value;

		Button.GetComponent<Button>().onClick.AddListener(SelectToken);
	}

	public void SelectToken()
	{
		levelEditor.SelectObject(Token);
	}
}

public class LevelEditor : MonoBehaviour
{
	[SerializeField]
	private Transform resourceHolder;
	[SerializeField]
	private Transform treeBase;
	
	private GameObject SelectedObject;
	private LevelEditorObject[] LevelEditorObjects;

	public GameObject LayoutPrefab;
	public Sprite[] Icons;
	public GameObject[] Tokens;
	/// <summary>
	/// Indexed in parallel with Icons, so Tokens and TokenValue need at least Icons.Length entries.
	/// </summary>
	public int[] TokenValue;

	private Transform layout;

	private Vector3 mousePosition;
	
	private void Awake()
	{		
		// Expects the layout container four levels down the first-child chain.
		layout = gameObject.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0);

		LevelEditorObject.levelEditor = this;
	}
	
	private void Start()
	{
		CleanLayout();

		LevelEditorObjects = new LevelEditorObject[Icons.Length];

		for (int i = 0; i < Icons.Length; i++)
		{
			Sprite icon = Icons[i];

			GameObject layoutObj = Instantiate(LayoutPrefab, layout);
			layoutObj.name = i + "";
			layoutObj.GetComponent<Image>().sprite = icon;

			LevelEditorObjects[i] = new LevelEditorObject(Tokens[i], layoutObj, TokenValue[i]);
		}
	}

    public void SelectObject(GameObject token)
    {
		// Only the newest instance is tracked; an earlier selection stays where it was left.
		SelectedObject = Instantiate(token, resourceHolder);
	}

	private void CleanLayout()
	{
		foreach (Transform tf in layout)
		{
			Destroy(tf.gameObject);
		}
	}

	//Random Generator for final demo
	public void RandomGen()
	{
		Debug.Log("random");
		GameObject resourceGO = Instantiate(Tokens[Random.Range(0, Tokens.Length)], resourceHolder);

		bool Valid = false;
		bool first = true;
		// The first flag forces at least one placement attempt.
		while (!Valid || first)
		{
			first = false;
			Valid = false;

			// The int overload of Random.Range gives whole-unit x offsets from -10 to 9.
			// Random.value picks a height anywhere between the tree base and the resource holder.
			resourceGO.transform.position = new Vector3(treeBase.position.x + Random.Range(-10,10), Mathf.Lerp(treeBase.position.y, resourceHolder.position.y, Random.value));

			// A zero direction and distance turn the cast into an overlap test of radius 0.1 at
			// the chosen point.
			RaycastHit2D[] hit = Physics2D.CircleCastAll(new Vector2(resourceGO.transform.position.x, resourceGO.transform.position.y), 0.1f, Vector2.zero, 0);

			foreach (RaycastHit2D h in hit)
			{
				if (h.transform.name == "PlaceAbleArea")
				{
					Valid = true;
				}
				if (h.transform.parent == resourceHolder)
				{
				}
			}
		}
	}
	
	public void DeleteSelectedOobbject()
    {
		Destroy(SelectedObject);
		SelectedObject = null;
	}

    private void Update()
    {
		if (SelectedObject != null)
		{
			mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mousePosition.z = 0;

			SelectedObject.transform.position = mousePosition;

			// The right button drops the object at its current position by releasing the
			// reference.
			if (Input.GetMouseButton(1))
			{
				SelectedObject = null;
			}
		}
    }
}
