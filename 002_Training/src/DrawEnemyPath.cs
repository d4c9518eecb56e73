/*
 * Records an enemy path by hand. With Drawing on, Start deletes the old child points, and while
 * the left button is held FixedUpdate drops a copy of the point prefab at the cursor, parented
 * here and appended to PathPoints. With Drawing off, both methods return at once and PathPoints
 * keeps its assigned contents.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawEnemyPath : MonoBehaviour {
	[Tooltip("This should be set to false. Only set to True when setting up the path")]
	public bool Drawing = false;
	public List<GameObject> PathPoints;
	public bool PathGoesLeftToRight = true;

	private Vector3 point;
	GameObject pointPrefab;

	void Start () {
		if (!Drawing) return;

		PathPoints = new List<GameObject>();

		// The prefab comes from the RootSystem on the object named "TreeSystem", and is looked up
		// only in drawing mode.
		pointPrefab = GameObject.Find("TreeSystem").GetComponent<RootSystem>().PointPrefab;

		// Destroy takes effect at the end of the frame, so childCount stays the same and every
		// index stays valid during this loop.
		for (int i = 0; i < transform.childCount; i++){
			// Clears the old point objects.
			Destroy(transform.GetChild(i).gameObject);
		}
	}

	void FixedUpdate () {
		if (!Drawing) return;

		if ( Input.GetMouseButton(0)){
			point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
			point.z = -.01f;
			// A new point is added only more than 0.5 units (x/y) from the last one. A cursor held
			// still adds nothing.
			if (PathPoints.Count == 0 || (PathPoints.Count > 0 && Vector2.Distance(point, PathPoints[PathPoints.Count - 1].transform.position) > .5f)){
				var newPoint = Instantiate(pointPrefab);
				newPoint.transform.position = point;
				newPoint.transform.parent = transform;
				PathPoints.Add(newPoint);
			}
		}
	}
}
