/*
 * A pickup that a root claims on contact: when a root that is not frozen touches it, its colliders
 * are disabled, it is registered with that root's ResourceManager and its highlight is shown. Each
 * consume lowers SizeOfResource by one and passes the new size to the Animator "WaterSize"
 * parameter with a trigger. At zero, every registered manager is flagged to remove it and the
 * object deactivates after 0.6 seconds. RestoreResource cancels that pending deactivation and adds
 * one back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Resource : MonoBehaviour
{

	//This is just to track the "perma-ness" of a reource, for stuff like WaterCans and WaterDrops
	public bool Persists = false;
	public int SizeOfResource;
	protected List<ResourceManager> resourceManagers;
	public RootCollider PickupCollider { get; private set; }

	public ResourceTypes Type;

	protected Vector2 minSizeScaled;
	protected Vector2 maxSizeScaled;

	//Color stuff
	protected SpriteRenderer sp;
	protected int currSpriteIndex;
	protected Color normalColor;
	protected Color highlightColor;
	protected Animator WaterTransitions;

	protected int MaxResourceSize;


	// Use this for initialization
	protected virtual void Start()
	{
		resourceManagers = new List<ResourceManager>();
		WaterTransitions = GetComponent<Animator>();
		sp = GetComponent<SpriteRenderer>();

		// Child index 1 must hold the highlight sprite and animator; with fewer children the
		// highlight calls do nothing.
		if (transform.childCount > 1)
		{
			highlightSprite = transform.GetChild(1).GetComponent<SpriteRenderer>();
			highlightAnim = transform.GetChild(1).GetComponent<Animator>();
		}

		MaxResourceSize = SizeOfResource;
	}

	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (other.GetComponent<RootCollider>() != null)
		{

			PickupCollider = other.GetComponent<RootCollider>();

			RootCollider rootCol = other.GetComponent<RootCollider>();
			RootPath rootPath = rootCol.getRoot();

			/// Only deal with the logic if the player can pick it up
			if (!rootPath.IsFrozen)
			{
				// Disable all the components while waiting.
				foreach (Collider2D col in gameObject.GetComponents<Collider2D>())
				{
					// With every collider off, no further trigger entries fire while the manager
					// holds this resource.
					col.enabled = false;
				}

				rootPath.RootsResourceManager.AddResource(this, rootPath);
				// The manager is kept so that ConsumeResource can flag removal in each manager
				// that picked this up.
				resourceManagers.Add(rootPath.RootsResourceManager);

				pickupEffect();
			}
		}
	}

	protected SpriteRenderer highlightSprite;
	protected Animator highlightAnim;

	public void SetHighlightShown(bool val)
	{
		if (highlightSprite == null)
		{
			return;
		}

		if (val)
		{
			highlightSprite.enabled = true;
		}
		else
		{
			highlightSprite.enabled = false;
		}
	}

	public void RestoreResource(){

		CancelInvoke("deactivate");
		this.gameObject.SetActive (true);

		SizeOfResource += 1;
		if(currSpriteIndex >= -1){
			changeResourceSprite ("RestoreWater");
		}
	}

	public void ConsumeResource()
	{
		SizeOfResource -= 1;
		// Example: at size 1 a consume gives 0, so SipWater still plays and removal is also
		// scheduled; at size 0 it gives -1 and no animation plays.
		if (SizeOfResource >= 0)
		{
			changeResourceSprite("SipWater");
		}

		if (SizeOfResource <= 0)
		{
			foreach (ResourceManager resManager in resourceManagers)
			{
				resManager.FlagForRemove(this);
			}

			// The delay gives the sip animation time to play before the object hides;
			// RestoreResource cancels it.
			Invoke("deactivate", .6f);
		}
	}

	/// <summary>
	/// Same decrement and animation as ConsumeResource, but it never flags removal or deactivates,
	/// even at zero or below.
	/// </summary>
	public void SoftConsume()
	{
		SizeOfResource -= 1;
		if (SizeOfResource >= 0)
		{
			changeResourceSprite("SipWater");
		}
	}

	private void deactivate()
	{
		this.gameObject.SetActive(false);
	}

	private void changeResourceSprite(string waterTransitionAnimation){
		// The size is set before the trigger so that the transition reads the updated value.
		WaterTransitions.SetInteger("WaterSize", SizeOfResource);
		WaterTransitions.SetTrigger(waterTransitionAnimation);

		if (highlightAnim != null)
		{
			highlightAnim.SetInteger("WaterSize", SizeOfResource);
			highlightAnim.SetTrigger(waterTransitionAnimation);
		}

		ParticleSystem parts = GetComponent<ParticleSystem>();

		ParticleSystem.ShapeModule sh = parts.shape;
	}

	//Right now, this is the same as SetHighlightShown
	private void pickupEffect()
	{
		SetHighlightShown(true);
	}
}
