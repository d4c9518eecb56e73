/*
 * Makes the object wobble by growing or shrinking its x and y scale by bouncSpeed every frame.
 * Each axis reverses once it leaves a band of ScaleMax around the starting x scale.
 */
using UnityEngine;

public class TreeSquishy : MonoBehaviour
{
    private float scaleStart;
    private bool increaseX = true;
    /// <summary>
    /// Y starts out shrinking while x grows, so the two axes move in opposite phase. With a start
    /// of 1 and the default values, x climbs until it passes 1.02, then falls until it drops below
    /// 0.98.
    /// </summary>
    private bool increaseY;
    public float bouncSpeed = 0.003f;
    public float ScaleMax = .02f;
    void Start()
    {
        scaleStart = transform.localScale.x;
    }

    // Update is called once per frame
    void Update()
    {
        if (increaseX)
        {
            transform.localScale = transform.localScale + (bouncSpeed * Vector3.right);
        }
        else
        {
            transform.localScale = transform.localScale - (bouncSpeed * Vector3.right);
        }
        if (increaseY)
        {
            transform.localScale = transform.localScale + (bouncSpeed * Vector3.up);
        }
        else
        {
            transform.localScale = transform.localScale - (bouncSpeed * Vector3.up);
        }
        if (transform.localScale.x > ScaleMax + scaleStart)
        {
            increaseX = false;
        }
        else if (transform.localScale.x < scaleStart - ScaleMax)
        {
            increaseX = true;
        }
        if (transform.localScale.y > ScaleMax + scaleStart)
        {
            increaseY = false;
        }
        else if (transform.localScale.y < scaleStart - ScaleMax)
        {
            increaseY = true;
        }
    }
}
