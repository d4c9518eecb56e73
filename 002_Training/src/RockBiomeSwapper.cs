using UnityEngine;

/// <summary>
/// Swaps the Forest art for the selected biome's art at start-up. Forest needs no change.
/// </summary>
public class RockBiomeSwapper : MonoBehaviour {

    public enum rockVariations {
        Forest, Tundra, Desert
    }
    public rockVariations RockType;
    public GameObject DesertVersion;
    public GameObject TundraVersion;

	// Use this for initialization
	void Start () {
        if (rockVariations.Forest == RockType) return;  // All good to go!

        // Get the components of the rock
        Animator anim = GetComponent<Animator>();
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        // The object stays inactive while the controller and sprite are replaced, then is
        // re-enabled. This restarts the Animator with the new controller.
        gameObject.SetActive(false);

        // To avoid odd Unity issues, it's best
        // not to reload the animation into the controller, but
        // rather have an alternate version of that object loaded in
        // and copy it.
        if (rockVariations.Tundra == RockType)
        {
            anim.runtimeAnimatorController = TundraVersion
                .GetComponent<Animator>().runtimeAnimatorController;
            sr.sprite = TundraVersion.GetComponent<SpriteRenderer>().sprite;
        }
        else if (rockVariations.Desert == RockType)
        {
            anim.runtimeAnimatorController = DesertVersion
                .GetComponent<Animator>().runtimeAnimatorController;
            sr.sprite = DesertVersion.GetComponent<SpriteRenderer>().sprite;
        }
        gameObject.SetActive(true);

	}
}
