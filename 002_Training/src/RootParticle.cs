using UnityEngine;

public class RootParticle : MonoBehaviour {
    private float speed;
    private float sizeJitter;
    private Vector3[] pathPoints;
    private int nextIndex;
    private Color[] colors;
    private float[] colorProbs;

    // Use this for initialization
    void Start () {
        // The jitter is squared on both sides. With SizeJitter 0.2 the scale multiplier ranges
        // from 0.64 to 1.44.
        float sizeMultiplier = Random.Range((1 - sizeJitter) * (1 - sizeJitter), (1 + sizeJitter) * (1 + sizeJitter));
        transform.localScale *= sizeMultiplier;  // apply local scale multiplier

        // select a random color based on the given probabilities
        float rng = Random.Range(0f, 1f);
        float probSum = 0f;
        // Roulette selection over colorProbs. If the probabilities add up to 1 or less and rng is
        // not reached, the prefab's color is kept.
        for (int i = 0; i < colors.Length; i++)
        {
            probSum += colorProbs[i];
            if (probSum > rng)
            {
                GetComponent<SpriteRenderer>().color = colors[i];
                break;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (pathPoints != null)
        {
            float distanceToTravel = speed * Time.deltaTime;

            // the distance traveled so far this update
            float traveled = 0f;
            // move the particle along the path points array
            // stop once it has the traveled its full distance this update, or if
            // it has reached the last path point
            while (traveled < distanceToTravel && nextIndex >= 0)
            {
                Vector3 next = Vector3.MoveTowards(transform.position, 
                                pathPoints[nextIndex], distanceToTravel - traveled+0.1f);
                traveled += Vector3.Distance(next, transform.position);
                transform.position = next;
                if (Vector3.Distance(transform.position, pathPoints[nextIndex]) == 0f)
                {
                    nextIndex--;
                }
            }
            if (nextIndex < 0)
            {
                Destroy(gameObject);
            }
        }
    }

    public void InitializeParticle(Vector3[] pathPoints, float speed, Color[] colors, float sizeJitter,
        float speedJitter, float[] colorProbs)
    {
        this.pathPoints = pathPoints;
        this.speed = speed * Random.Range(1 - speedJitter, 1 + speedJitter);
        this.colors = colors;
        this.sizeJitter = sizeJitter;
        this.colorProbs = colorProbs;
        // Particles start at the last point and walk backward to index 0, then destroy themselves.
        transform.position = pathPoints[pathPoints.Length - 1];
        nextIndex = pathPoints.Length - 2;
    }
}
