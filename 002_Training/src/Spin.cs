using UnityEngine;

public class Spin : MonoBehaviour
{
    /// <summary>
    /// Degrees per frame, so the turn rate depends on frame rate.
    /// </summary>
    public float SpinSpeed = 5f; //The degrees per frame that the leaf should turn this is a number around 4-6
    public bool Isleaf;
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(transform.position, Vector3.forward, SpinSpeed);
        if (Isleaf == false)
        {
            // Non-leaf objects grow by 0.1 on each axis per frame until X reaches at least 1.7, so
            // they can stop just past it.
            if (transform.localScale.x < 1.7)
            {
                transform.localScale = new Vector3(transform.localScale.x + .1f, transform.localScale.y + .1f, transform.localScale.z + .1f);
            }
        }
    }
}
