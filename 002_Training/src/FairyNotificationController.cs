using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FairyNotificationController : MonoBehaviour {

    [SerializeField]
    private GameObject SpeechBubble;

    // speech bubble de-activates after some secs if user does not interact with it
    public float SpeechBubbleDeactivateInterval;

    void Start ()
    {
        GetComponent<Animator>().SetTrigger("Idle");
	}
	
	void Update ()
    {

        // Read every frame, but only used on the frame of a click.
        Vector2 mousepoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
        if (Input.GetMouseButtonDown(0))
        {
            if (GetComponent<Collider2D>().bounds.Contains(mousepoint)) // mouse pos matches up with this collider 
            {
                SpeechBubble.SetActive(!SpeechBubble.activeSelf);
                // Each click restarts the timer, so an earlier timer cannot hide a bubble just
                // reopened.
                StopAllCoroutines();
                StartCoroutine(deactivateSpeechBubble(SpeechBubbleDeactivateInterval));
            }
        }
	}

    IEnumerator deactivateSpeechBubble(float interval)
    {
        yield return new WaitForSeconds(interval);
        SpeechBubble.SetActive(false);
    }
}
