/*
 * Base enemy behaviour that changes the enemy's size by one step in the world phase of each turn.
 * Start finds the TurnController three parents up and subscribes changeEnemySize to its
 * StartWorldPhase event. Each step registers the enemy as growing, computes the bounded next scale
 * with calculateNewScale and animates to it with the lerpSize coroutine, whose callback
 * updateShadowSize reports the enemy done moving. A fungus also keeps child 0 as a shadow preview,
 * sized relative to its parent to show the scale after the next step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Enemy : MonoBehaviour
{
    public enum EnemyTypes
    {
        Mole,
        Fungus
    };

    public EnemyTypes EnemyType;

    /// <summary>
    /// Added to the local scale on each world phase. A zero vector turns growth off, and a negative
    /// component shrinks that axis.
    /// </summary>
    public Vector2 GrowthRate = Vector2.zero;
    public Vector2 MinSize = Vector2.zero;
    /// <summary>
    /// Defaults to int.MaxValue on both axes, so growth is effectively unbounded. The z component
    /// is zero and never read.
    /// </summary>
    public Vector3 MaxSize = new Vector2(Int32.MaxValue, Int32.MaxValue);


    protected Button playButton;
    protected List<ResourceManager> resourceMans;

    /// <summary>
    /// MinSize and MaxSize multiplied by the starting local scale, so the limits are relative to
    /// the authored size. For example, MaxSize (2,2) on a starting scale of (1.5,1.5) caps growth
    /// at (3,3).
    /// </summary>
    protected Vector2 minSizeScaled, maxSizeScaled;

    protected SpriteRenderer sp;

    protected TurnController turnController;
    protected Transform shadowPreview;
    protected GameObject treeSystem;

    protected virtual void Start()
    {
        // Expects child 0 of the object three levels up to hold the TurnController; the same
        // object is read again below as treeSystem.
        turnController = transform.parent.parent.parent.GetChild(0).GetComponent<TurnController>();
        turnController.StartWorldPhase.AddListener(changeEnemySize);

        minSizeScaled = new Vector2(MinSize.x * transform.localScale.x, MinSize.y * transform.localScale.y);
        maxSizeScaled = new Vector2(MaxSize.x * transform.localScale.x, MaxSize.y * transform.localScale.y);

        treeSystem = transform.parent.parent.parent.GetChild(0).gameObject;

        if (EnemyType == EnemyTypes.Fungus)
        {
            shadowPreview = transform.GetChild(0); // Assumes child 0 is the dark shadow preview

            Vector3 newScale = calculateNewScale(transform.localScale);

            // The preview is a child, so its local scale is the next scale divided by the current
            // one. Scale 1 with growth 0.5 gives 1.5, so the preview is 1.5 times its parent.
            newScale.x /= transform.localScale.x;
            newScale.y /= transform.localScale.y;
            
            shadowPreview.transform.localScale = newScale;
        }

        // Set randomized starting animation time
        Animator anim = GetComponent<Animator>();

        if (anim != null)
        {
            // Restarts the current layer-0 state at a random normalized time between 0 and 1, so
            // instances of the same animation are out of phase.
            anim.Play(anim.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, UnityEngine.Random.Range(0.0f, 1.0f));
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<RootCollider>() != null)
        {
            // Turning the own collider off stops any further trigger contacts for this enemy.
            gameObject.GetComponent<Collider2D>().enabled = false;
            RootCollider rootCol = other.GetComponent<RootCollider>();
            RootPath path = rootCol.getRoot();
        }
    }

    private void changeEnemySize()
    {
        // In this case the enemy is never registered with the TurnController for this phase.
        if (!treeSystem.activeInHierarchy || GrowthRate == Vector2.zero)
        {
            return;
        }

        // Paired with RegisterEnemyDoneMoving in updateShadowSize, which runs when the body lerp
        // ends.
        turnController.RegisterGrowingEnemy(this);
        Vector3 newScale = calculateNewScale(transform.localScale);

        if (EnemyType == EnemyTypes.Fungus)
        {
            Vector3 newScaleProgressIndicator = new Vector3();

            // Current parent scale times preview scale, divided by the new parent scale, keeps the
            // preview's world size equal at both ends of the lerp. With parent 1 growing to 1.5
            // and preview 1.5: 1 × 1.5 / 1.5 = 1, and 1.5 × 1 is still 1.5.
            newScaleProgressIndicator.x = transform.localScale.x * shadowPreview.transform.localScale.x / newScale.x;
            newScaleProgressIndicator.y = transform.localScale.y * shadowPreview.transform.localScale.y / newScale.y;

            // Lerp the shadow preview separately, because the lerp path is different
            StartCoroutine(lerpSize(shadowPreview.transform.localScale, newScaleProgressIndicator, shadowPreview, null));
        }

        StartCoroutine(lerpSize(transform.localScale, newScale, transform, updateShadowSize));
    }

    private IEnumerator lerpSize (Vector3 originalScale, Vector3 targetScale, Transform subject, Action callback)
    {
        // t rises by three times the frame time, so a lerp takes about a third of a second of
        // scaled time and stalls while timeScale is zero.
        int speed = 3;
        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * speed;
            // Clamping makes the last frame land exactly on targetScale.
            if (t > 1)
            {
                t = 1;
            }

            subject.localScale = Vector3.Lerp(originalScale, targetScale, t);
            yield return null;
        }

        if(callback != null)
        {
            callback();
        }
    }

    private void updateShadowSize()
    {
        // Reported as soon as the body reaches its size, before the preview's own lerp finishes.
        turnController.RegisterEnemyDoneMoving(this);
        if (EnemyType == EnemyTypes.Fungus)
        {
            // Update shadow preview to new size
            Vector3 newScale = calculateNewScale(transform.localScale);

            newScale.x /= transform.localScale.x;
            newScale.y /= transform.localScale.y;

            StartCoroutine(lerpSize(shadowPreview.transform.localScale, newScale, shadowPreview, null));
        }
    }

    /// <summary>
    /// An axis changes only if the stepped value stays strictly inside the scaled bounds; otherwise
    /// it keeps its current value, with no partial step up to the limit. With x 1, growth 0.5 and
    /// max 3, x becomes 1.5. At 2.8, the result 3.3 is not below 3, so x stays 2.8.
    /// </summary>
    private Vector3 calculateNewScale (Vector3 originalScale)
    {
        Vector3 newScale = originalScale;

        if ((GrowthRate.x < 0 && originalScale.x + GrowthRate.x > minSizeScaled.x) ||
            (GrowthRate.x > 0 && originalScale.x + GrowthRate.x < maxSizeScaled.x))
        {
            // Dividing by the current scale and multiplying by originalScale gives originalScale +
            // GrowthRate when both are the same scale.
            float xScaleFactor = (originalScale.x + GrowthRate.x) / transform.localScale.x;
            newScale.x *= xScaleFactor;
        }

        if ((GrowthRate.y < 0 && originalScale.y + GrowthRate.y > minSizeScaled.y) ||
            (GrowthRate.y > 0 && originalScale.y + GrowthRate.y < maxSizeScaled.y))
        {
            float yScaleFactor = (originalScale.y + GrowthRate.y) / transform.localScale.y;
            newScale.y *= yScaleFactor;
        }

        return newScale;
    }
}
