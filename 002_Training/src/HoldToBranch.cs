/*
 * Lets the player start a branch from an existing root by holding the primary mouse button or a
 * single touch. It fires once the hold lasts longer than holdDelay, while more than one generated
 * root collider exists and no drawing from a root tip is in progress. It then takes the nearest
 * object tagged RootCollider within 0.7 world units of the pointer, sets its IsDrawing flag and
 * disables camera controls. Releasing the button re-enables them. Locked controls, the world phase
 * or more than one touch cancel the hold.
 */
using UnityEngine;

public class HoldToBranch : MonoBehaviour {

    bool holding = false;
    float holdDelay = 0.6f;
    float holdTime;

    RootCollider rootc;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if(GameUtilities.GameControlsLocked || TurnController.WorldPhase || Input.touchCount > 1)
        {
            // Clearing the flag makes a full new hold necessary once the block lifts.
            holding = false;
            return;
        }

        if (Input.GetMouseButton(0))
        {
            if(!holding)
            {
                holding = true;
                // holdTime is recorded on the first frame of a hold only.
                holdTime = Time.time;
            }

            float holdDuration = Time.time - holdTime;
            
            //check if the point is a draw point
            if (holdDuration > holdDelay && transform.Find("RootColliders_auto_gen").childCount > 1 && !GetComponent<RootSystem>().DrawingFromRootTip)
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
                // Sets z to the collider depth constant before the 3D distances below are
                // compared.
                mousePos.z = GameConstants.COLLIDER_Z_POSITION;

                // Find closest root collider
                Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(mousePos.x, mousePos.y), 0.7f, 1);

                // Start value above the search radius, so the first tagged collider found within
                // it is accepted and only nearer ones replace it.
                float closestDistance = 99;
                rootc = null;
                foreach(Collider2D col in colliders)
                {
                    if (col.gameObject.tag == "RootCollider" && Vector3.Distance(col.gameObject.transform.position, mousePos) < closestDistance)
                    {
                        rootc = col.gameObject.GetComponent<RootCollider>();
                        closestDistance = Vector3.Distance(col.gameObject.transform.position, mousePos);
                    }
                }
                
                if (rootc != null)
                {
                    rootc.IsDrawing = true;
                    Camera.main.GetComponent<CameraController>().cameraControls = false;
                }
                // Restarting the hold means the next frame times a fresh hold, so another branch
                // start needs another 0.6 seconds.
                holding = false;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            holding = false;
            Camera.main.GetComponent<CameraController>().cameraControls = true;
        }
    }
}
