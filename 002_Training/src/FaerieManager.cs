using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FaerieManager : MonoBehaviour {
	public GameObject FaeriePrefab;
	public GameObject[] EntryPaths;

	private int spawnedSoFar = 0;
	private List<GameObject> faeries;
	private List<int> faerieIndices;
	private Transform faeriesFolder;
	// Use this for initialization
	void Start () {
		faeries = new List<GameObject>();
		// Index 1 is excluded from the pool, so that head is never picked at random.
		faerieIndices = new List<int>{ 0, 1, 2, 3, 4, 5, 6, 7 };
		faerieIndices.Remove(1);

		faeriesFolder = transform.Find("FaeriesFolder");
	}

	/// <summary>
	/// Selects a faerie sprite based on what index is available
	/// </summary>
	/// <returns> The selected Faerie</returns>
	private int selectFaerie()
	{
		// Generates a random number based on how many faeries that do not have a specific one are available
		int randFaerieIndex = Random.Range(0, faerieIndices.Count);
		
		
		// Indexes the available faeries array for the generated random number 
		int faerieSpawnIndex = faerieIndices[randFaerieIndex]; 

		// Removes the selected number from the selectable faeries indices
		faerieIndices.RemoveAt(randFaerieIndex);
		return faerieSpawnIndex; // This is the spawned faeries index
	}


	public void SpawnFaerie(){
		
		// Creates the prefab of the faerie
		var faerie = Instantiate(FaeriePrefab).GetComponent<MovingObject>();

		// Assigns the faerie a head
		faerie.GetComponent<FaerieHeadSelector>().SetFairyHead(selectFaerie());
		// Sets the faeries parent to the FaeriesFolder per level
		faerie.transform.SetParent(faeriesFolder);
		
		// The nth faerie takes the nth entry path, so EntryPaths needs at least as many entries as
		// spawns.
		faerie.SetPath(EntryPaths[faeries.Count]);
		var path = EntryPaths[faeries.Count].GetComponent<DrawEnemyPath>();
		// Faces the faerie along its first path segment; the path needs at least two points.
		faerie.transform.right = path.PathPoints[1].transform.position - path.PathPoints[0].transform.position;

		// Mirrors the sprite for right-to-left paths.
		if (!path.PathGoesLeftToRight) {
			var scale = faerie.transform.localScale;
			scale.x *= -1;
			faerie.transform.localScale = scale;
		}

		faeries.Add(faerie.gameObject);
		StartCoroutine(fadeInFaerie(faerie.gameObject));
	}

	public void StopFaerieWalking(GameObject faerie){
		faerie.GetComponent<Animator>().SetTrigger("Idle");
	}

	IEnumerator fadeInFaerie (GameObject faerie){
		var faerieSprite = faerie.GetComponent<SpriteRenderer>();
		Color startCol = new Color(1, 1, 1, 0);
		Color endCol = new Color(1, 1, 1, 1);

		float percent = 0;
		// At speed 1 the fade lasts about one second.
		float speed = 1;

		while (percent < 1){
			faerieSprite.color = Color.Lerp(startCol, endCol, percent);
			percent += Time.deltaTime * speed;
			yield return null;
		}

		// Sets alpha exactly to 1, since the loop stops before percent reaches it.
		faerieSprite.color = endCol;

		// Movement and the walk animation begin only after the fade ends; on arrival the faerie
		// goes idle.
		faerie.GetComponent<MovingObject>().TriggerSingleMovement(f => StopFaerieWalking(f), faerie);
		faerie.GetComponent<Animator>().SetTrigger("Walk");
	}
}
