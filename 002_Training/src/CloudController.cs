using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spawns clouds at random inside the top, bottom, left and right markers and wraps them sideways
/// across that band.
/// </summary>
public class CloudController : MonoBehaviour
{
    public GameObject[] clouds; // the clouds the system will choose from
    public List<GameObject> spawnedclouds; // clouds on the screen
    public GameObject top; // helper positions for spawning
    public GameObject bottom;
    public GameObject left;
    public GameObject right;
    public int CloudCount = 10; // how many clouds can is on the screen max
    public float speed = 2f; // how fast the clouds move.
    public float minDistance = 2f; // the minimum distance between clouds they can pass randomly
    void Start()
    {
        spawnedclouds = new List<GameObject>();
        for (int i = 0; i < CloudCount; i++)
        { // spawn clouds to cloudcount
            // Parented to this object so the clouds move and get destroyed with it.
            GameObject spawning = Instantiate(clouds[Random.Range(0, clouds.Length)], transform); //spawn a random cloud
            // Random.Range takes its bounds in either order, so right may lie left of left.
            spawning.transform.position = new Vector3(Random.Range(right.transform.position.x, left.transform.position.x), Random.Range(top.transform.position.y, bottom.transform.position.y), 70); //randomize position
            bool overlaps = true;
            // Repeats until the cloud is minDistance from all others; if the area is too small for
            // CloudCount clouds this loop never ends.
            while (overlaps) // while they are overlapping, reposition until clear
            {
                overlaps = false;
                foreach (GameObject cloud in spawnedclouds)
                {
                    if (Vector3.Distance(spawning.transform.position, cloud.transform.position) < minDistance)
                    {
                        overlaps = true;
                        spawning.transform.position = new Vector3(Random.Range(right.transform.position.x, left.transform.position.x), Random.Range(top.transform.position.y, bottom.transform.position.y), 70); //reposition
                        break;
                    }
                }
            }
            spawnedclouds.Add(spawning);
        }
           
    }

    void Update()
    {
        foreach(GameObject current in spawnedclouds)
        {
            // Moves in units per second; a negative speed sends the clouds left.
            current.transform.position = new Vector3((speed * Time.deltaTime) + current.transform.position.x, current.transform.position.y, current.transform.position.z);
            //move them by speed
            //if off the screen depending on direction sent to opposite side.
            if (current.transform.position.x <= left.transform.position.x && speed <= 0f)
                current.transform.position = new Vector3(right.transform.position.x, current.transform.position.y, current.transform.position.z);
            else if (current.transform.position.x >= right.transform.position.x && speed >= 0f)
                current.transform.position = new Vector3(left.transform.position.x, current.transform.position.y, current.transform.position.z);
            
            
        }
    }
}
