/*
 * In worlds 2 and 3, it swaps the tree's sprite for the fir or the cactus, turns off its Animator
 * and adds a TreeSquishy wobble. Other worlds keep the tree as it is.
 */
using UnityEngine;

public class TreeType : MonoBehaviour
{
    public Sprite cactus;
    public Sprite fir;
    void Start()
    {

        if (SaveScript.AMD.WhichWorld == 2)
        {
            gameObject.AddComponent<TreeSquishy>();
            GetComponent<Animator>().enabled = false;
            GetComponent<SpriteRenderer>().sprite = fir;
        }
        if (SaveScript.AMD.WhichWorld == 3)
        {
            gameObject.AddComponent<TreeSquishy>();
            GetComponent<Animator>().enabled = false;
            GetComponent<SpriteRenderer>().sprite = cactus;
        }
       
    }

    void Awake()
    {
        
    }

    void Update()
    {
        
    }
}
