/*
 * Tracks the water, protection and rock-breaking resources the roots reach, and turns collected
 * water into a token budget measured as root length. Roots report hits through AddResource. At
 * each world phase end the new resources join the active lists and are counted, and the preview
 * distance is rebuilt as waterTokens times RootGrowthPerToken. While the player draws,
 * TryPreviewPath spends that distance, CancelPath gives it back and restores waters, and
 * TryIncreaseTier spends whole tokens on the tree's next tier. When the world phase starts,
 * HandlePlay consumes unspent resources and zeroes the turn's counters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class ResourceManager : MonoBehaviour
{
    [Tooltip("An instance of the type of resource obtained when persistent tokens are used")]
    public GameObject PersistentTokenObj;
    private GameObject persistentTokenCount_BTN;
    /// <summary>
    /// Root length bought by one water token; previewDistRemaining is kept in these units, so with
    /// 5, three tokens give 15.
    /// </summary>
    public float RootGrowthPerToken = 5f;
    public int FreeBranchesPerTurn = 1;
    /// <summary>
    /// When set, the fail check also fires once fewer waters are counted on screen than the next
    /// tier costs.
    /// </summary>
    public bool EarlyFail;
    public int RockSmashBuffLength = 1;

    /// <summary>
    /// Resources collected in earlier world phases; collectResources counts each entry again at
    /// every world phase end.
    /// </summary>
    private List<Resource> activeResources;
    /// <summary>
    /// Resources reached during the current drawing turn; they move into activeResources at the
    /// next world phase end.
    /// </summary>
    private List<Resource> newResources;
    private List<Resource> activeWaters;
    /// <summary>
    /// Waters spent this turn, in the order spent; CancelPath restores from the end and HandlePlay
    /// clears it.
    /// </summary>
    private List<Resource> usedWaters;
    /// <summary>
    /// Per root, the resources that root reached, so RemoveRootResources can release them and
    /// TransferResources can hand them to another root.
    /// </summary>
    private Dictionary<RootPath, List<Resource>> rootsResourcesDict;
    /// <summary>
    /// Resources that depleteResources drops from the active lists at the start of the next world
    /// phase.
    /// </summary>
    private List<Resource> flaggedForRemove;
    private int freeBranchesUsed;
    private bool hitDeathResource;
    private FailScreen failScreen;
    private GrowHeight tierTracking;
    /// <summary>
    /// Waters spent on tier growth this turn; CancelPath never shrinks usedWaters below this count.
    /// </summary>
    private int tokensPermanentlySpent;
    private TurnController turnController;
    /// <summary>
    /// Starts as the child count of WaterFolder and drops for each flagged water removed; only the
    /// EarlyFail check reads it.
    /// </summary>
    private int waterOnScreen;
    private ParticleSystem[] glowEffects;

    /// <summary>
    /// First collected water, if RegisterFirstCollect found one; tier growth only soft-consumes it,
    /// and restoreInitialWater brings it back.
    /// </summary>
    private Resource initialWater;

    private CameraController cameraController;
    [HideInInspector]
    public int BreakRocksCountDown;

    /// <summary>
    /// True when the whole preview tokens left cover the next tier's cost.
    /// </summary>
    public bool CanGrow
    {
        get
        {
            return tierTracking.CostToNextTier <= previewWaterTokensRemaining;
        }
    }
    public int waterTokens { get; private set; }
    public bool isProtected { get; private set; }
    public ButtonGauge WaterIndicator { get; private set; }
    public float previewDistRemaining { get; private set; }   // Water remaining before growth
    /// <summary>
    /// Whole tokens left, floored: with RootGrowthPerToken 5 and 12 left this is 2. The setter
    /// moves the distance by one token's length per unit of change and keeps the fraction, so a
    /// decrement takes 12 to 7 and an increment takes it to 17.
    /// </summary>
    public int previewWaterTokensRemaining
    {
        get
        {
            return (int) (previewDistRemaining/RootGrowthPerToken);
        }
        set
        {
            previewDistRemaining -= RootGrowthPerToken*(previewWaterTokensRemaining - value);

        }
    }

    /// <summary>
    /// waterTokens is still 0 here, so the preview distance starts at 0 until the first world phase
    /// end.
    /// </summary>
    void Start()
    {
        cameraController = GameObject.Find ("Main Camera").GetComponent<CameraController>();
        newResources = new List<Resource>();
        activeResources = new List<Resource>();
        activeWaters = new List<Resource>();
        usedWaters = new List<Resource>();
        flaggedForRemove = new List<Resource>();
        rootsResourcesDict = new Dictionary<RootPath, List<Resource>>();
        failScreen = GameObject.Find("WinFailScreensCanvas").transform.GetChild(2).GetComponent<FailScreen>();
        isProtected = false;
        tierTracking = GetComponentInChildren<GrowHeight>();
        persistentTokenCount_BTN = GameObject.Find("PersistentTokenButton");
        UpdatePersistentTokenButton();

        previewDistRemaining = RootGrowthPerToken * waterTokens;
        WaterIndicator = GameUtilities.GetButtonGauge();
        WaterIndicator.RegisterResourceManager(this);
        WaterIndicator.ResetGrowButtonMedal();

        waterOnScreen = GameObject.Find("WaterFolder").transform.childCount;

        glowEffects = GetComponentsInChildren<ParticleSystem>();

        // The world phase end collects resources; the world phase start runs HandlePlay, which
        // spends them and resets the turn.
        GetComponent<TurnController>().EndWorldPhase.AddListener(EndWorldPhase);
        GetComponent<TurnController>().StartWorldPhase.AddListener(HandlePlay);
    }

    /// <summary>
    /// Records a resource a root reached. It is always appended to that root's list, while
    /// newResources keeps one entry per resource; counting waits for the world phase end.
    /// </summary>
    public void AddResource(Resource resource, RootPath root)
    {
        addResourcetoDict(resource, root);

        if (!newResources.Contains(resource))
        {
            newResources.Add(resource);
        }

        if (resource.Type == ResourceTypes.Water)
        {
            AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.RootHittingWater);
        }
        else if (resource.Type == ResourceTypes.BreakRock)
        {
            AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.RootHittingPowerup);
            resource.transform.GetComponent<SpriteRenderer>().color = Color.white;
        }
    }

    // adds resource to the correct root
    void addResourcetoDict(Resource resource, RootPath root)
    {
        // A resource already in the root's list is appended again.
        if (rootsResourcesDict.ContainsKey(root))
        {
            rootsResourcesDict[root].Add(resource);
        }
        else
        {
            List<Resource> resourceList = new List<Resource>();
            resourceList.Add(resource);
            rootsResourcesDict.Add(root, resourceList);
        }
    }

    public void FlagForRemove(Resource resource)
    {
        if (!flaggedForRemove.Contains(resource))
        {
            flaggedForRemove.Add(resource);
        }
    }

    /// <summary>
    /// Gives back one free branch taken by TryBranch; the count is not floored at zero, and
    /// HandlePlay resets it each turn.
    /// </summary>
    public void ResetBranch()
    {
        freeBranchesUsed--;
    }

    public void PanToTree(bool earlyBanner)
    {
        StartCoroutine(cameraController.GoToTree(tierTracking,earlyBanner, false));
    }

    #region Button Handlers;
    /// <summary>
    /// Spends CostToNextTier unused waters from activeWaters in list order. i counts waters taken,
    /// and tokenIndex walks the list, skipping entries already in usedWaters; running off the end
    /// returns before the tier changes. Each taken water except initialWater is consumed and lowers
    /// the preview tokens by one. The initial water is only soft-consumed, so it counts toward the
    /// cost without being spent. Example: a cost of 3 that includes the initial water spends two
    /// tokens.
    /// </summary>
    public void TryIncreaseTier()
    {
        if (CanGrow)
        {
            int tokensNeeded = tierTracking.CostToNextTier;
            if (tokensNeeded > 0) 
            {
                AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.WaterDepleting);
            }

            int i = 0;
            // Freeze these resources
            for (int tokenIndex = 0; i < tokensNeeded; tokenIndex++)
            {
                // Try to protect against index out of bounds exception
                if (tokenIndex >= activeWaters.Count)
                {
                    Debug.Log("Not enough non-used active waters, yet CanGrow was true.");
                    return;
                }

                if (usedWaters.Contains(activeWaters[tokenIndex]))
                {
                    continue;
                }

                i++;
                Resource token = activeWaters[tokenIndex];
                token.SetHighlightShown(false);

                // If this is not the first water collected, consume it. Otherwise store it in the 
                // initialWater field and soft consume to disable CircleCollider
                if (token != initialWater)
                {
                    token.ConsumeResource();
                    usedWaters.Add(token);
                    previewWaterTokensRemaining--;
                    tokensPermanentlySpent++;
                }
                else 
                { 
                    token.SoftConsume();
                }
            }

            tierTracking.IncreaseTier();
            PanToTree(false);
            // Restores the initial water 0.4 seconds later, after the camera pan has started.
            Invoke("restoreInitialWater", 0.4f);

            WaterIndicator.IncrementGrowButtonMedal();
            WaterIndicator.Tokens = previewWaterTokensRemaining;
            // The glow stays on only if the tokens left already cover the following tier.
            changeGlowingStatus(previewWaterTokensRemaining >= tierTracking.CostToNextTier);
        }
    }

    /// <summary>
    /// Run through Invoke. The initial water rejoins the active lists and is counted again only if
    /// it had left activeResources, for example through RemoveRootResources.
    /// </summary>
    private void restoreInitialWater()
    {
        if (initialWater != null)
        {
            initialWater.RestoreResource();
            initialWater.SetHighlightShown(true);
            if (!activeResources.Contains(initialWater))
            {
                activeResources.Add(initialWater);
                activeWaters.Add(initialWater);
                collectResource(initialWater);
            }
        }
        WaterIndicator.Tokens = previewWaterTokensRemaining;
        changeGlowingStatus(previewWaterTokensRemaining >= tierTracking.CostToNextTier);
    }
  /* Attempts to use up a branch, and returns
   * whether or not the branch was used */
  public bool TryBranch()
    {
        // The count is reset to 0 in HandlePlay, giving FreeBranchesPerTurn branches each turn.
        if (freeBranchesUsed < FreeBranchesPerTurn)
        {
            freeBranchesUsed++;
            return true;
        }
        return false;
    }
    #endregion //Button Handlers

    #region Game_Logic
    // Returns whether or not the preview path is possible.
    public bool TryPreviewPath(float pathLength)
    {
        // Fits a path of pathLength into the remaining distance. If it does not fit, or nothing is
        // left, every unused active water is consumed and added to usedWaters, and false is
        // returned with the distance unchanged.
        if (previewDistRemaining == 0 || pathLength > previewDistRemaining)
        {
            bool used = false;
            for (int i = 0; i < activeWaters.Count; i++)
            {
                if (usedWaters.Contains(activeWaters[i]))
                {
                    continue;
                }
                
                used = true;
                Resource token = activeWaters[i];
                token.ConsumeResource();
                token.SetHighlightShown(false);
                usedWaters.Add(token);
                WaterIndicator.Tokens = previewWaterTokensRemaining;
            }
            if (used) 
            {
                AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.WaterDepleting);
            }
            return false;
        }

        // Example: with 12 left, a path of 4 leaves 8; the gauge shows the rounded-up 2 while
        // previewWaterTokensRemaining floors to 1.
        previewDistRemaining -= pathLength;
        WaterIndicator.Tokens = Mathf.CeilToInt(previewDistRemaining / RootGrowthPerToken);
        // The glow is only turned off here; CancelPath, TryIncreaseTier and restoreInitialWater
        // turn it back on.
        if (tierTracking.CostToNextTier > previewWaterTokensRemaining)
        {    
            changeGlowingStatus(false);
        }
        return true;
    }

    /// <summary>
    /// Starts or stops the root particles, the glow particles and the grow button together.
    /// </summary>
    private void changeGlowingStatus(bool status)
        {
            if (status) // Tree is ready to grow
            {
                GetComponent<RootParticleSystem>().RestartParticleEffect();
                foreach (ParticleSystem p in glowEffects)
                {
                    p.Play();
                }
                WaterIndicator.ShowGrowButton();
            }
            else // Tree is not ready to grow - can cancel paths
            {
                GetComponent<RootParticleSystem>().StopParticleEffect();
                foreach (ParticleSystem p in glowEffects)
                {
                    p.Stop();
                    p.Clear();
                }
                WaterIndicator.CancelGrowButton();
            }
        }

    /// <summary>
    /// Gives back the length of a cancelled path. The distance is rounded and capped at the
    /// collected budget, waterTokens times RootGrowthPerToken. Each whole token gained restores the
    /// last entry of usedWaters, but never below tokensPermanentlySpent entries. Example: with 5
    /// per token, 7 left plus 4 returned gives 11, so tokens go from 1 to 2 and one water is
    /// restored.
    /// </summary>
    public void CancelPath(float pathLength)
    {
        int tempWater = previewWaterTokensRemaining;
        previewDistRemaining += pathLength;
        previewDistRemaining = GameUtilities.RoundFloat(previewDistRemaining);
        if (previewDistRemaining > waterTokens*RootGrowthPerToken)
        {
            previewDistRemaining = waterTokens*RootGrowthPerToken;
        }

        int restoresNeeded = previewWaterTokensRemaining - tempWater;
        for (int i = 0; i < restoresNeeded; i++)
        {
            if (usedWaters.Count <= 0) break;
            if (usedWaters.Count <= tokensPermanentlySpent) break;
            Resource water = usedWaters[usedWaters.Count - 1];
            usedWaters.RemoveAt(usedWaters.Count - 1);
            water.RestoreResource();
            water.SetHighlightShown (true);
        }

        WaterIndicator.Tokens = Mathf.CeilToInt(previewDistRemaining/RootGrowthPerToken);
        WaterIndicator.ShowWaterGauge();
        if (CanGrow)
        {
            changeGlowingStatus(true);
        }
        GetComponent<RootSystem>().SetAllRootTipParticlesShown(true);
    }
    #endregion //Game_Logic

    /// <summary>
    /// Sets the initial water if an initial water has been placed
    /// This should be called after any load logic has taken place
    /// </summary>
    public void RegisterFirstCollect()
    {
        // Only activeResources[0] is checked; if it is not water, initialWater is left unchanged.
        if (activeResources.Count > 0 && activeResources[0].Type == ResourceTypes.Water)
        {
            initialWater = activeResources[0];
        }
    }

    /// <summary>
    /// Runs at the world phase start. It consumes resources not yet spent, zeroes the turn's
    /// budget, branch count and spent lists, then turns highlights back on for every active
    /// resource.
    /// </summary>
    public void HandlePlay()
    {
        depleteResources();
        waterTokens = 0;
        previewDistRemaining = 0;
        freeBranchesUsed = 0;
        usedWaters.Clear();
        tokensPermanentlySpent = 0;
        WaterIndicator.Tokens = 0;
        WaterIndicator.ShowIdle();
        changeGlowingStatus(false);
        foreach (Resource resource in activeResources)
        {
            resource.SetHighlightShown(true);
        }
    }

    public void EndWorldPhase()
    {
        StartCoroutine("handleEndWorldPhase");
    }

    /// <summary>
    /// The buff countdown drops before collecting, so a rock-break resource collected now keeps its
    /// full RockSmashBuffLength. The preview distance is rebuilt from waterTokens only after
    /// collection.
    /// </summary>
    IEnumerator handleEndWorldPhase()
    {
        isProtected = false;
        DecrementRockBreakCountdown();
        collectResources();
        previewDistRemaining = waterTokens * RootGrowthPerToken;
        WaterIndicator.CurrentTokenPool = previewWaterTokensRemaining;
        WaterIndicator.Tokens = previewWaterTokensRemaining;
        if (CanGrow)
        {
            signalTreeCanGrow();
            WaterIndicator.ShowGrowButton(); 
        }
        else
        {
            WaterIndicator.ShowWaterGauge();
        }

        // On failure, after half a second, the fail screen appears at tier index 0; at later tiers
        // banners are tried instead.
        if (CheckFailState())
        {
            yield return new WaitForSeconds(0.5f);
            if (tierTracking.currTierIndex == 0)
            {
                failScreen.SetFailScreenActive();
            }
            else
            {
                tierTracking.TryShowBanners(false, true);
            }
        }


    }

    /// <summary>
    /// Draws one particle stream per water the next tier needs, from each water's pickup collider
    /// back along its root. It reads the first CostToNextTier entries of activeWaters, so that list
    /// must hold at least that many.
    /// </summary>
    private void signalTreeCanGrow()
    {
        // Highlight root particle effects
        List<Vector3> startPoints = new List<Vector3>();
        List<RootPath> roots = new List<RootPath>();
        for (int i = 0; i < tierTracking.CostToNextTier; i++)
        {
            Resource token = activeWaters[i];
            startPoints.Add (GameUtilities.RoundVec (token.PickupCollider.transform.position));
            roots.Add(token.PickupCollider.getRoot());
        }
        GetComponent<RootParticleSystem>().StartNewParticleEffect (startPoints, roots);

        foreach (ParticleSystem p in glowEffects)
        {
            p.Play();
        }
    }

    /// <summary>
    /// Releases every resource the root reached: colliders are re-enabled, highlights turned off,
    /// and each one is removed from the active, water and new lists. The root's entry in
    /// rootsResourcesDict is kept.
    /// </summary>
    public void RemoveRootResources(RootPath root)
    {
        if (rootsResourcesDict.ContainsKey(root))
        {
            foreach (Resource resource in rootsResourcesDict[root])
            {
                if (null != resource)
                {
                    // re-enabled the colliders of the resources in this root's rootsResourceDict
                    foreach (Collider2D c in resource.GetComponents<Collider2D>())
                    {
                        c.enabled = true;
                    }
                    
                    resource.SetHighlightShown(false);

                    bool isRemoved = activeResources.Remove(resource);

                    if (resource.Type == ResourceTypes.Water)
                    {
                        activeWaters.Remove(resource);
                    }

                    if (newResources.Contains(resource))
                    {
                        newResources.Remove(resource);
                    }

                    if (!isRemoved)
                    {
                        Debug.Log("Error in ResourceManager:RemoveRootResources - Could not find resource");
                    }
                }
            }
        }
    }
    
    #region Persistent Tokens

    public void UsePersistentToken()
    {
        // A result above zero means a stored token was taken; the prefab's Resource is then
        // counted at once like a collected resource of its Type.
        if (SaveScript.AMD.TakeToken(ResourceTypes.Persistent) > 0)
        {
            collectResource(PersistentTokenObj.GetComponent<Resource>());

            // Update token button
            UpdatePersistentTokenButton();
        }
    }

    /// <summary>
    /// Adjusts the int and visibility of the persistent token button
    /// </summary>
    public void UpdatePersistentTokenButton()
    {
        // Any exception is discarded, leaving the button as it was.
        try {
            int numTokens = SaveScript.AMD.GetTokenCount(ResourceTypes.Persistent);
            Text numTokens_Text = persistentTokenCount_BTN.GetComponentInChildren<Text>();

            numTokens_Text.text = numTokens.ToString();
            persistentTokenCount_BTN.SetActive(numTokens > 0);
        } catch {}
        
    }

    #endregion

    #region Private_Methods
    /// <summary>
    /// Counts the earlier active resources again, then counts each new one and moves it into
    /// activeResources, and into activeWaters if it is water.
    /// </summary>
    private void collectResources()
    {
        foreach (Resource resource in activeResources)
        {
            collectResource(resource);
        }

        foreach (Resource resource in newResources)
        {
            collectResource(resource);
            activeResources.Add(resource);

            if (resource.Type == ResourceTypes.Water)
            {
                activeWaters.Add(resource);
            }
        }
        newResources.Clear();
    }

    /// <summary>
    /// Water adds one token and one token's length of preview distance; protection and
    /// rock-breaking only set flags. Other types add nothing here.
    /// </summary>
    private void collectResource(Resource resource)
    {
        if (resource.Type == ResourceTypes.Water)
        {
            waterTokens++;
            previewWaterTokensRemaining++;
        }
        else if (resource.Type == ResourceTypes.Protect)
        {
            isProtected = true;
        }
        else if (resource.Type == ResourceTypes.BreakRock)
        {
            BreakRocksCountDown = RockSmashBuffLength;
        } 

    }

    /// <summary>
    /// Consumes every active resource not in usedWaters, water or not, then drops the flagged ones
    /// from the active lists; each flagged water also lowers waterOnScreen.
    /// </summary>
    private void depleteResources()
    {
        bool used = false;
        foreach (Resource resource in activeResources)
        {
            if (!usedWaters.Contains(resource))
            {
                used = true;
                resource.ConsumeResource();
                resource.SetHighlightShown(false);
            }
        }
        if (used) 
        {
            AudioPlayer.instance.PlaySFX(AudioPlayer.InGameSFX.WaterDepleting);
        }

        foreach (Resource flagged in flaggedForRemove)
        {
            activeResources.Remove(flagged);
            if (flagged.Type == ResourceTypes.Water)
            {
                activeWaters.Remove(flagged);
                waterOnScreen--;
            }
        }
        flaggedForRemove.Clear();
    }

    private void DecrementRockBreakCountdown()
    {
        if (BreakRocksCountDown > 0)
        {
            BreakRocksCountDown--;
        }
    }


    /*
     * Checks for a fail condition. The player loses if either does not have enough tokens to grow or if the death
     * resource is collected. 
     */
    private bool CheckFailState()
    {
        // Example: with EarlyFail on, 2 waters on screen and a cost of 3 fail even while tokens
        // remain.
        return waterTokens == 0 || hitDeathResource
            || (waterOnScreen < tierTracking.CostToNextTier && EarlyFail);
    }

    /*
     * Moves the resources of the old root that now belong to another root over to that root
     */
    public void TransferResources(RootPath oldRoot, RootPath heir)
    {
        // Reads each resource's current root through its pickup collider; a resource now on
        // another root moves into that root's list, which is created if needed.
        if (!rootsResourcesDict.ContainsKey(oldRoot))
        {
            return;
        }

        // iterates backwards due to deleting from list
        for (int i = rootsResourcesDict[oldRoot].Count - 1; i >= 0; i--)
        {
            RootPath resourceRoot = rootsResourcesDict[oldRoot][i].PickupCollider.getRoot();
            if (resourceRoot != oldRoot)
            {
                addResourcetoDict(rootsResourcesDict[oldRoot][i], resourceRoot);
                rootsResourcesDict[oldRoot].RemoveAt(i);
            }
        }
    }
    #endregion
}
