/*
 * Acts as a draggable handle at the tip of a root path. A press turns off camera controls and
 * records the last trace points and the pivot point just before them. Each drag turns those points
 * around the pivot toward the pointer, unless an impassable collider lies in the way, and then
 * moves the handle and reports the new tip to the RootPath. Releasing gives control back to the
 * camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrajectoryControl : MonoBehaviour
{
    public RootPath ThisRootPath;
    public GameObject ParticleSpin;
    
    private Transform pivotPoint;
    private List<Transform> lastPoints;

    /// <summary>
    /// With one end point, lastPoints holds the last trace child and the pivot is the one before
    /// it: with 5 children these are child 4 and child 3.
    /// </summary>
    private int numEndPoints = 1;

    private void OnMouseDown()
    {
        // Don't manipulate trajectory if another input is present
        if (Input.touchCount > 1)
        {
            // Clearing the pivot makes the drag handler ignore this press, so a multi-finger touch
            // never bends the root.
            pivotPoint = null;
            return;
        }

        Camera.main.GetComponent<CameraController>().cameraControls = false;
        ThisRootPath.RootsRootSystem.DrawingFromRootTip = true;
        int pointCount = ThisRootPath.tracePath.transform.childCount;
        
        lastPoints = new List<Transform>();
        int i;
        for (i = 1; i < numEndPoints + 1; i++) {
            lastPoints.Add(ThisRootPath.tracePath.transform.GetChild(pointCount - i).transform);
        }
        pivotPoint = ThisRootPath.tracePath.transform.GetChild(pointCount - i).transform;
    }
    
    private void OnMouseDrag() {
        // A press refused by OnMouseDown has no pivot to turn around.
        if (pivotPoint == null)
            return;
        float prevAngle = this.transform.eulerAngles.z;

        Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The world point is moved onto the collider plane so the linecast and the distances stay
        // in that plane.
        target = new Vector3(target.x, target.y, GameConstants.COLLIDER_Z_POSITION);

        // only move the end points away from the point we're pivoting around
        Vector3 dir = Vector3.Normalize(target - pivotPoint.position);
        // The target is pinned at numEndPoints trace spacings from the pivot (0.3 units for one
        // point), so dragging sets only a direction, not a length.
        target = pivotPoint.position + dir * (this.numEndPoints*GameConstants.DIST_BETWEEN_ROOT_TRACE_POINTS);

        
        //return if within boulder
        var hits = Physics2D.LinecastAll(target, pivotPoint.position, LayerMask.GetMask("Impassable"));
        // Any hit on the Impassable layer cancels the move unless it is tagged Breakable and the
        // resource manager still has at least one rock break left.
        foreach(var hit in hits) {
            if(hit.collider)
                if(hit.collider.gameObject.tag != "Breakable" || ThisRootPath.RootsResourceManager.BreakRocksCountDown < 1)
                    return;
        }
        

        this.transform.eulerAngles = GameUtilities.EulersFromVect3(dir);

        // The handle sits 1.5 units beyond the current tip along the drag direction and keeps its
        // own z.
        Vector3 newPos = lastPoints[0].position + dir * GameConstants.TRAJECTORY_CONTROL_DIST;
        newPos.z = this.transform.position.z;
        this.transform.position = newPos;

        // The handle's change in angle is the turn applied to the end points; eulerAngles reports
        // 0 to 360, so a wrap can give a value near ±360, which lands in the same place.
        float dAngle = this.transform.eulerAngles.z - prevAngle;

        foreach(var endPoint in lastPoints) {
            endPoint.RotateAround(pivotPoint.position, Vector3.forward, dAngle);
        }

        // move spin tip
        if(this.ParticleSpin != null) {
            this.ParticleSpin.transform.position = lastPoints[0].position;
        }

        
        // Reports the tip only after the trace points have been rotated, so the path reads their
        // new positions.
        ThisRootPath.MoveRootHandle(lastPoints[0].position);
    }
        
    private void OnMouseUp()
    {
        // Runs on every release, including one for a press that OnMouseDown refused, so camera
        // controls always come back on.
        Camera.main.GetComponent<CameraController>().cameraControls = true;
        ThisRootPath.RootsRootSystem.DrawingFromRootTip = false;
    }
}
