/*
 * Turns a left click inside this object's 2D collider into a request to grow the tree, made
 * through the ResourceManager found on the parent or one of its ancestors.
 */
using UnityEngine;

public class TreeGrowthTrigger : MonoBehaviour
{

    private ResourceManager resourceManager;

    void Start()
    {
        resourceManager = transform.parent.GetComponentInParent<ResourceManager>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 mousepoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
            if (GetComponent<Collider2D>().bounds.Contains(mousepoint)) // mouse pos matches up with this collider 
                resourceManager.TryIncreaseTier();
        }
    }
}
