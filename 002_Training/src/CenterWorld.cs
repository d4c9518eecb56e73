/*
 * On Awake, places its object at the world center from GameConstants.
 */
using UnityEngine;

public class CenterWorld : MonoBehaviour
{
    void Awake()
    {
        this.transform.position = GameConstants.WORLD_CENTER;
    }
}
