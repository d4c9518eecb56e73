/*
 * Grows a trigger area each time a root collider enters it. Each hit sends ExpandBoundaries with
 * expandBy to the camera's CameraController, then enlarges this object's scale by the same amount
 * on the x and y axes.
 */
using UnityEngine;

public class BoundaryExpander : MonoBehaviour
{
    public Camera camera;

    private CameraController controller;
    private GameObject[] boundaries;
    public float expandBy = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        controller = camera.GetComponent<CameraController>();
        boundaries = GameObject.FindGameObjectsWithTag("Boundary");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "RootCollider")
        {
            controller = camera.GetComponent<CameraController>();
            controller.SendMessage("ExpandBoundaries",expandBy);
            // The new vector leaves z at 0, so z scale is not changed. With expandBy at 0.5, a
            // scale of (1,1,1) becomes (1.5,1.5,1).
            gameObject.transform.localScale = gameObject.transform.localScale + new Vector3(expandBy, expandBy);
        }
    }
}
