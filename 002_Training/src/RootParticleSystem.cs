using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Manages the spawning of particles along the user's roots, usually to signify
// river flow, or that the player has enough resources to grow.
public class RootParticleSystem : MonoBehaviour {
    public GameObject ParticlePrefab;
    public Color[] Colors;
    // probability of particle being each color, as a float between [0, 1] (should sum to 1)
    [Tooltip("Likelihood of particle being each color, as a float between [0, 1] (should sum to 1)")]
    public float[] ColorProbabilities;
    public float FireInterval = 0.25f;
    // how much the time between firing particles can vary from the default, as a float between [0, 1)
    [Tooltip("How much the time between firing particles can vary from" +
        " the default, as a float between [0, 1)")]
    public float FireIntervalJitter = 0.4f;
    public float MovementSpeed = 7.5f;
    // how much each particle's speed can vary from the default, as a float between [0, 1)
    [Tooltip("How much each particle's speed can vary from the default, as" +
        " a float between [0, 1)")]
    public float MovementSpeedJitter = 0.4f;
    // how much each particle's size can vary from the default, as a float between [0, 1)
    [Tooltip("How much each particle's size can vary from the default, as" +
        " a float between [0, 1)")]
    public float SizeJitter = 0.2f;
    private bool spawningParticles;
    private Transform particleAutoGen;
    // Each entry in this list is an array of locations that will make up a particle's path
    private List<Vector3[]> particlePaths;
	private RootSystem rootSystem;

    void Start()
    {
		rootSystem = GetComponent<RootSystem>();
    }

    public void StopParticleEffect()
    {
        spawningParticles = false;
    }

    public void RestartParticleEffect()
    {
        spawningParticles = true;
        // A coroutine still waiting out its delay is stopped first, so only one spawns. It uses
        // the last particlePaths.
        StopAllCoroutines();
        StartCoroutine(handleParticleEffect());
    }

	/* Command for starting a particle effect to show tree growth. The arguments for this
	 * function must both have the same length. Each entry in startPoints must correspond
	 * to the respective entry in roots.
	 */
	public void StartNewParticleEffect(List<Vector3> startPoints, List<RootPath> roots)
	{
		if (startPoints.Count != roots.Count)
		{
			Debug.Log("ERROR: mismatch between arguments for StartParticleEffect");
			return;
		}

		particlePaths = new List<Vector3[]>();
		spawningParticles = true;
		for (int i = 0; i < startPoints.Count; i++)
		{
			particlePaths.Add(rootSystem.GetAllParentPoints(startPoints[i], roots[i]));
		}
		StopAllCoroutines();
		StartCoroutine(handleParticleEffect());
	}

	IEnumerator handleParticleEffect()
	{
		while (spawningParticles)
		{
			foreach (Vector3[] path in particlePaths)
			{
                RootParticle particle = Instantiate(ParticlePrefab).GetComponent<RootParticle>();
                particle.InitializeParticle(path, MovementSpeed, Colors, SizeJitter, MovementSpeedJitter, ColorProbabilities);
			}
			// With FireInterval 0.25 and jitter 0.4 the delay falls between 0.15 s and 0.35 s.
			float delay = FireInterval * Random.Range(1 - FireIntervalJitter, 1 + FireIntervalJitter);
			yield return new WaitForSeconds(delay);
		}
	}
}
