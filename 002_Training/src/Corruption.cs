/*
 * Destroys the GameObject of any object with a Resource component as soon as it enters this
 * enemy's trigger collider.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Corruption : Enemy
{
    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<Resource>() != null)
        {
            corruptResource(other.GetComponent<Resource>());
        }
    }
    private void corruptResource(Resource resource)
    {

        Destroy(resource.gameObject);
    }
}
