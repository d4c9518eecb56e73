/*
 * Fires the animator's shine trigger after a random delay of up to ShineInterval, so rocks fall
 * out of step, then every ShineInterval until StopShining.
 */
using UnityEngine;
using System.Collections;

public class RockSmashShine : MonoBehaviour {
    public float ShineInterval = 4f;
    private bool isShining = true;
    private Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
        StartCoroutine(shine());
    }

    public void StopShining()
    {
        isShining = false;
    }

    IEnumerator shine()
    {
        yield return new WaitForSeconds(Random.Range(0,ShineInterval));

        anim.SetTrigger("shine");
        while (isShining)
        {
            // Stopping during this wait still lets the pending trigger fire.
            yield return new WaitForSeconds(ShineInterval);
            anim.SetTrigger("shine");
        }
    }
}
