/*
 * Handles a tap on a branch's delete button. It plays a sound and clears the root system's
 * HasDrawn flag when no object tagged Trace Path has children. It then either cancels a planned
 * branch, removing both spin particles and this button, or clears the drawn path and respawns its
 * tip particle.
 */
using UnityEngine;

public class DeleteSinglePath : MonoBehaviour {
  public RootPath thisRootPath;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
  void OnMouseDown() {
    if (Input.touchCount > 1) return; // do not interact on multi-touch input

    AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.DeletePath);

    // The traces are checked before this path is cleared, so this path's own trace still counts as
    // drawn.
    GameObject[] tracePaths = GameObject.FindGameObjectsWithTag("Trace Path");
    bool anyPathDrawn = false;
    foreach (GameObject tracePath in tracePaths) {
      if (tracePath.transform.childCount > 0) {
        anyPathDrawn = true;
      }
    }
    if (!anyPathDrawn) {
      thisRootPath.RootsRootSystem.HasDrawn = false;
    }

    if (thisRootPath.HasPlannedBranch) {
      thisRootPath.RootsRootSystem.CancelBranch(thisRootPath.PlannedBranch);
      Destroy(thisRootPath.ParticleSpin);
      Destroy(thisRootPath.PlannedBranch.NewRootBranch.ParticleSpin);
      Destroy(this.gameObject);
    } else {
      thisRootPath.ClearPath();
      thisRootPath.SpawnRootTipParticle();
    }
  }

}
