/*
 * Sets the sprite of a faerie's head from FairyHeadSprites by index, either at Awake when
 * HeadToUse is preset or later through SetFairyHead. UI faeries use an Image, and world faeries
 * use a SpriteRenderer on the first child.
 */
using UnityEngine;
using UnityEngine.UI;

public class FaerieHeadSelector : MonoBehaviour
{
    public Sprite[] FairyHeadSprites;

    public bool UIFaerie = false;

    GameObject head;
    GameObject body;

    SpriteRenderer bodySprite;
    Image bodyImage;

    [Tooltip("Leave as -1 if the head will be assigned at runtime")]
    public int HeadToUse = -1;

    void Awake()
    {
        if (HeadToUse != -1)
        {
            SetFairyHead(HeadToUse);
        }
    }

    public void SetFairyHead(int headIndex)
    {
        HeadToUse = headIndex;
        if (UIFaerie)
        {
            // The nested Image is tried first. If that lookup throws, the Image on the first child
            // is used instead.
            try
            {
                transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = FairyHeadSprites[headIndex];
            }
            catch
            {
                transform.GetChild(0).GetComponent<Image>().sprite = FairyHeadSprites[headIndex];
            }
        }
        else
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = FairyHeadSprites[headIndex];

    }
    void LateUpdate()
    {
        if (UIFaerie)
        {
        }
    }
}
