/*
 * Drives the water gauge UI, switching between four states: water gauge, play button, grow button
 * and idle. Tokens updates the count label and recomputes the fill from the registered
 * ResourceManager's previewDistRemaining. When that distance drops below 0.2, the gauge empties
 * and the play button shows. RegisterResourceManager must run before Tokens is set, because the
 * fill refresh reads rm.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonGauge : MonoBehaviour
{
    public int CurrentTokenPool;

    public Image Indicator;
    public Image FillLine;
    public Image WaterMeterCenter;

    public Text NumberTokens;

    public GameObject Idle;

    public Button PlayButton;
    public Button GrowButton;

    [HideInInspector]
    public bool IsLeftHanded;

    private ResourceManager rm;
    private int nextMedalIndex;
    private bool isIdle;

    private string[] animMedalStates = { "Silver", "Gold" };

    private int _Tokens;

    public int Tokens
    {
        get { return _Tokens; }
        set
        {
            // Tokens is an int, so every value of zero or below is stored as 0. In that case the
            // label shows empty text instead of "0".
            if(value < 0.25f)
            {
                value = 0;
            }

            if(value == 0)
            {
                NumberTokens.text = string.Empty;
            }
            else
            {
                NumberTokens.text = value.ToString();
            }

            _Tokens = value;
            refreshFillCircle();
        }
    }

    void Start()
    {
        GrowButton.onClick.AddListener(handleGrowButton);
        WaterMeterCenter.GetComponent<Button>().onClick.AddListener(handleGaugeButton);
        ShowWaterGauge();
    }

    void OnEnable()
    {
        if (IsLeftHanded)
            GetComponent<Animator>().SetBool("Left", true);
        else
            GetComponent<Animator>().SetBool("Left", false);
    }

    public void ShowPlayButton()
    {
        var paths = GameObject.FindGameObjectsWithTag("Trace Path");
        bool hasPath = false;

        // The play button only appears when at least one "Trace Path" object has a child.
        // Otherwise the current state stays as it is.
        foreach(var p in paths)
        {
            if(p.transform.childCount > 0)
            {
                hasPath = true;
            }
        }

        if (!hasPath)
            return;
        
        WaterMeterCenter.gameObject.SetActive(false);
        PlayButton.interactable = true;
        GrowButton.gameObject.SetActive(false);
        isIdle = false;
    }

    public void ShowIdle()
    {
        WaterMeterCenter.gameObject.SetActive(false);
        PlayButton.interactable = false;
        GrowButton.gameObject.SetActive(false);
        Idle.SetActive(true);
        isIdle = true;
    }

    public void ShowWaterGauge()
    {
        WaterMeterCenter.gameObject.SetActive(true);
        PlayButton.interactable = false;
        GrowButton.gameObject.SetActive(false);
        Idle.SetActive(false);
    }

    public void ShowGrowButton()
    {
        WaterMeterCenter.gameObject.SetActive(true);
        PlayButton.interactable = false;
        GrowButton.gameObject.SetActive(true);
        Idle.SetActive(false);
        isIdle = false;

        Animator anim = GrowButton.GetComponent<Animator>();

        // Medals below nextMedalIndex are switched on. An index of 1 shows Silver only, and 2
        // shows both Silver and Gold.
        for (int i = 0; i < animMedalStates.Length; i++)
        {
            if (i < nextMedalIndex)
            {
                anim.SetBool(animMedalStates[i], true);
            } else
            {
                anim.SetBool(animMedalStates[i], false);
            }
        }
    }

    public void CancelGrowButton()
    {
        if (!GrowButton.gameObject.activeSelf)
            return;
        // A gauge that still has fill goes back to the water view. An empty gauge shows the play
        // button instead.
        if (FillLine.fillAmount != 0)
            ShowWaterGauge();
        else
            ShowPlayButton();
    }

    public void IncrementGrowButtonMedal()
    {
        nextMedalIndex += 1;
    }

    public void ResetGrowButtonMedal()
    {
        nextMedalIndex = 0;
        Animator anim = GrowButton.GetComponent<Animator>();
        // Both flags are cleared as the index returns to 0, which shows no medals.
        anim.SetBool(animMedalStates[0], false);
        anim.SetBool(animMedalStates[1], false);
    }

    private void handleGrowButton()
    {
        rm.TryIncreaseTier();
    }

    private void handleGaugeButton()
    {
        ShowPlayButton();

        // Tapping the gauge shows the play button for 1.25 seconds. The coroutine then restores
        // the gauge, unless ShowIdle has run in the meantime.
        StartCoroutine(switchBackToWaterGauge());
    }

    private IEnumerator switchBackToWaterGauge()
    {
        yield return new WaitForSeconds(1.25f);
        if (!isIdle)
        {
            ShowWaterGauge();
        }
    }

    public void RegisterResourceManager(ResourceManager manager)
    {
        rm = manager;
    }

    private void refreshFillCircle()
    {
        // Fill is the remaining distance divided by five units per token in the pool. For example,
        // 7.5 remaining with CurrentTokenPool 3 gives 7.5 / 15 = 0.5.
        if (rm.previewDistRemaining >= 0.2f)
        {
            FillLine.fillAmount = rm.previewDistRemaining / (CurrentTokenPool * 5.0f);
        }
        else if(FillLine.fillAmount != 0)
        {
            FillLine.fillAmount = 0;
            Tokens = 0;
            ShowPlayButton();
        }
    }
}
