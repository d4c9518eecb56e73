/*
 * Builds one UI card per tree and keeps each card's water bars, smash count and growth bar in step
 * with that tree's ResourceManager and GrowHeight every frame. TreeUI finds its images, text,
 * animator and tree components by fixed child indices, so the prefab and tree hierarchies must
 * keep that order. Opening or closing a card sets Changed. LayoutChangedCards then recomputes the
 * position of every card and starts a Move coroutine for each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class TreeUI : ScriptableObject
{
    public UnityEngine.UI.Image[] TreeBar;
    public UnityEngine.UI.Image TreeNeedBar;
    public UnityEngine.UI.Image TreeGainBar;
    public Animator TreeCardAni;

    public GameObject TreeCard;
    public Text Smash;

    public ResourceManager TreeResource;
    public GrowHeight TreeGrow;

    public bool Changed = true;

    public float PercentMoved;
    public Vector3 OldPos;
    public Vector3 NewPos;

    public bool OpenCard;
    public Coroutine Moving;
    public TreeUI(GameObject tree, GameObject card)
    {
        TreeCard = card;

        // Each GetChild index depends on the card prefab's hierarchy order. Reordering children in
        // the prefab breaks these lookups.
        var meters = card.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        TreeGainBar = meters.GetChild(1).GetComponent<Image>();
        TreeNeedBar = meters.GetChild(2).GetChild(0).GetComponent<Image>();

        var waterBars = meters.GetChild(2).GetChild(1);
        Smash = card.transform.GetChild(1).GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>();

        TreeBar = new Image[waterBars.childCount];
        for (int i = 0;i<TreeBar.Length;i++)
        {
            TreeBar[i] = waterBars.GetChild(i).GetComponent<Image>();
        }

        TreeCardAni = card.GetComponent<Animator>();

        // The tree must have its ResourceManager on child 2 and an object named "GrowHeight" under
        // child 1.
        TreeResource = tree.transform.GetChild(2).GetComponent<ResourceManager>();
        TreeGrow = tree.transform.GetChild(1).Find("GrowHeight").GetComponent<GrowHeight>();

        var openButton = TreeCard.transform.GetChild(1).GetComponent<Button>();
        openButton.onClick.AddListener(ToggleCard);
    }

    public void ToggleCard()
    {
        Debug.Log(OldPos + " " + NewPos);

        OpenCard = !OpenCard;
        TreeCardAni.SetBool("T1", OpenCard);
        Changed = true;
    }

    public IEnumerator Move()
    {
        // At rate 2, a card finishes sliding in about half a second. Vector3.Lerp clamps at 1, so
        // overshooting the last frame leaves the card exactly at NewPos.
        float rate = 2f;
        while (PercentMoved < 1)
        {
            PercentMoved += Time.deltaTime * rate;
            TreeCard.transform.localPosition = Vector3.Lerp(OldPos, NewPos, PercentMoved);
            yield return null;
        }
    }

}

public class CardTokenController : MonoBehaviour
{
    private Color active;
    private Color used;
    private Color notavailable = Color.grey;

    public GameObject CardPrefab;

    public GameObject[] trees = new GameObject[1];

    private TreeUI[] treeCards;

    private void OnEnable()
    {
        if (trees[0]==null)
        {
            trees[0] = GameObject.Find("WholeTreeSystem");
        }

        if (treeCards == null)
            Setup();
    }

    public void LayoutChangedCards()
    {
        bool anyChanged = false;
        // The loop stops at the first changed card, so only that card's flag is cleared. Any other
        // flag that is still set triggers another relayout on a later frame.
        foreach (var c in treeCards)
        {
            if (c.Changed)
            {
                anyChanged = true;
                c.Changed = false;
                break;
            }
        }

        if (anyChanged)
        {
            
            int openCardsBefore = 0;
            int cardIndex = 0;

            Debug.Log("move4");

            foreach (TreeUI card in treeCards)
            {
                card.OldPos = card.TreeCard.transform.localPosition;
                // Cards are spaced 60 apart, plus 150 for each open card before this one. The
                // count goes up only after this card is placed. With card 0 open and card 1
                // closed, x is 0 and 210.
                card.NewPos = new Vector3(cardIndex * 60 + openCardsBefore*150,0,0);

                Debug.Log(card.NewPos + " " + card.TreeCard.name);

                card.PercentMoved = 0;
                cardIndex++; 
                if (card.OpenCard)
                {
                    openCardsBefore++;
                }

                Debug.Log("move1");

                // Any slide still running is stopped first, so two coroutines never move the same
                // card at once.
                if (card.Moving != null)
                    StopCoroutine(card.Moving);

                Debug.Log("move2");
                card.Moving = StartCoroutine(card.Move());
            }
        }
    }

    public void Setup()
    {
        treeCards = new TreeUI[trees.Length];

        for (int i = 0; i < treeCards.Length;i++)
        {
            var card = Instantiate(CardPrefab, transform);
            card.transform.localPosition = card.transform.localPosition + new Vector3(i *60, 0,0);
            treeCards[i] = new TreeUI(trees[i], card);

            Debug.Log(treeCards[i].TreeCard.transform.GetChild(1).name);
        }

        // The first card starts open, which also marks the layout as changed for the first Update.
        treeCards[0].ToggleCard();

        // The "active" colour is read from the prefab's first bar. The "used" colour keeps that
        // hue and value at 70% saturation.
        active = treeCards[0].TreeBar[0].color;

        float hue, sat, val;
        Color.RGBToHSV(active, out hue, out sat, out val);
        sat = sat * 0.7f;
        used = Color.HSVToRGB(hue, sat, val);
    }

    void Update()
    {
        
        foreach(TreeUI treeCard in treeCards)
        {
            UpdateTree(treeCard);
        }

        LayoutChangedCards();
    }

    private void UpdateTree(TreeUI treeUI)
    {
        int TokensLeft = treeUI.TreeResource.previewWaterTokensRemaining;
        int waterTokens = treeUI.TreeResource.waterTokens;
        treeUI.Smash.text = "" + treeUI.TreeResource.BreakRocksCountDown;

        // Bars below the preview count use the active colour, bars at or above waterTokens are
        // grey, and the rest use the used colour. With 2 left, 4 tokens and 6 bars, bars 0–1 are
        // active, 2–3 used and 4–5 grey.
        for (int i = 0; i < treeUI.TreeBar.Length; i++)
        {
            if (i<TokensLeft)
            {
                treeUI.TreeBar[i].color = active;
            }
            else if (i >= waterTokens )
            {
                treeUI.TreeBar[i].color = notavailable;
            }
            else 
            {
                treeUI.TreeBar[i].color = used;
            }
        }

        // The need bar fills as the cost to the next tier falls from 8. A cost of 2 gives 0.75.
        treeUI.TreeNeedBar.fillAmount = 1 - treeUI.TreeGrow.CostToNextTier / 8f;
    }
}
