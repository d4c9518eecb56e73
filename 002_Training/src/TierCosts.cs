using UnityEngine;

/// <summary>
/// Holds per-level cost values set in the Inspector; it has no behaviour of its own.
/// </summary>
public class TierCosts : MonoBehaviour
{
    public int T1Cost;
    public int T2Cost;
    public int T3Cost;
    public int TiersToWin;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
