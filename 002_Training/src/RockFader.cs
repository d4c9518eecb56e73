/*
 * Lets the rock's animation play until the current sprite's name ends in finalFrameID, then stops
 * the animator and lowers the sprite's alpha by ROCK_FADE_RATE each frame, destroying the object
 * once alpha falls below 0.02.
 */
using UnityEngine;

public class RockFader : MonoBehaviour {
    bool fading;
    string finalFrameID;
    SpriteRenderer spriteRenderer;

	// Use this for initialization
	void Start () {
        fading = false;
        finalFrameID = "12";
        spriteRenderer = transform.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
	    if (fading)
        {
            Color color = spriteRenderer.color;
            color.a = Mathf.Clamp(color.a - GameConstants.ROCK_FADE_RATE, 0, 1);
            spriteRenderer.color = color;
            if (color.a < 0.02f)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            string spriteName = transform.GetComponent<SpriteRenderer>().sprite.name;
            // Only the last two characters are compared, so sprite names need at least two.
            string spriteNumber = spriteName.Substring(spriteName.Length - 2, 2);
            if (spriteNumber == finalFrameID)
            {
                transform.GetComponent<Animator>().enabled = false;
                fading = true;
            }
        }


	}
}
