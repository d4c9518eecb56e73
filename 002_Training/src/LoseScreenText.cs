/*
 * Each time it is enabled, it shows a random message from TextOptions and sets the tree and grass
 * animators to the current world, which is stored one-based and passed zero-based. AddText appends
 * AddableText to the options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LoseScreenText : MonoBehaviour
{
    public Text TextBox;
    public Animator grassAnimator;
    public Animator tree;
    public List<string> TextOptions = new List<string>();
    public string AddableText;
    public bool ShowInputs;


    private void OnEnable()
    {
        TextBox.text = TextOptions[Random.Range(0, TextOptions.Count)];
        tree.SetInteger("tree", SaveScript.AMD.WhichWorld - 1);
        grassAnimator.SetInteger("tree", SaveScript.AMD.WhichWorld - 1);
    }

    void Update()
    {
    }

    public void AddText()
    {
        TextOptions.Add(AddableText);
    }
}
