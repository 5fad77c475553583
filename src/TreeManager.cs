using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives one planted tree through its growth stages from the plant time, shows fruit when grown,
/// and marks it dead after the third harvest.
/// </summary>
public class TreeManager : MonoBehaviour
{
    public enum TreeState
    {
        NONE = -1,
        Step1,
        Step2,
        Step3,
        FINISH,
        WAIT,
        DIE,
    }
    /// <summary>
    /// NONE, FINISH, WAIT and DIE are the states in which GetRemainingTime reports zero.
    /// </summary>
    public TreeState m_State;

    //木のId
    public int m_TreeId;
    bool m_CountDownStartFlag;
    float m_DeltaTime;
    public float m_GrowTime;
    public int m_HarvestCount;
    public int m_GrowCount;
    public float m_DivideGrowTime;
    public float m_FixedTime;
    bool m_GrowFlag;

    [EnumPropertyAttribute("ItemList")]
    public ItemListProperty m_GrowItem;
    public bool m_FruitTouchFlag;

    int m_StartTextureIndex;

    public exSprite[] m_Fruits = new exSprite[8];
    public exSprite m_ThisSprite;
    public exSprite m_Root;
    public exSprite m_Shadow;

    public Texture2D m_FruitTexture;
    public Texture2D m_FlowerTexture;
    public ObjectManager m_ThisObjectManager;

    public string m_Texture1Name;
    public string m_Texture2Name;
    public string m_Texture3Name;
    public string m_RootDieTextureName;

    /// <summary>
    /// Shadow tables are indexed by m_TreeId, so m_TreeId must be 0, 1 or 2.
    /// </summary>
    float[] m_BigTreeShadowScale = new float[] 
    {
        0.03f,
        0.05f, 
        0.04f, 
    };
   
    float[] m_SmallTreeShadowScale = new float[]
    {
        0.02f, 
        0.03f,
        0.03f,
    };
   
    Vector3[] m_BigTreeShadowPosition = new Vector3[]
    {
        new Vector3(-0.1f, -0.15f, 0.02f),
        new Vector3(0.0f, -0.8f, 0.02f), 
        new Vector3(0.0f, -0.7f, 0.02f),
    };
    
    Vector3[] m_SmallTreeShadowPosition = new Vector3[]
    {
        new Vector3(-0.1f, 0.15f, 0.02f),
        new Vector3(0.0f, -0.1f, 0.02f), 
        new Vector3(0.0f, -0.35f, 0.02f),
    };

    public float m_ParticleRate = 0.5f;
    float m_CheckAnimationTime;
    float m_LastAnimatedTime;
    float m_StarAnimationTime;

    public ParticleEmitter m_StarEmitter;
    bool m_EmittionFlag;

    /// <summary>
    /// Positive while growing, 0 while waiting to be planted again, and -1 once growth has
    /// finished.
    /// </summary>
    public long m_PlantTime;

    /// <summary>
    /// One slot per fruit in m_Fruits; 1 means the fruit is still on the tree.
    /// </summary>
    public int[] m_RemainingFruits;

    /// <summary>
    /// Trees currently growing, grouped by the item they produce; static, so it outlives a scene
    /// until ResetStaticValues clears it.
    /// </summary>
    static Dictionary<ItemList, HashSet<TreeManager>> item2growingTreeSet = new Dictionary<ItemList, HashSet<TreeManager>>();

    /// <summary>
    /// A positive plant time means growth was in progress when loaded, so it resumes at growth
    /// count 1 and catches up through Growth.
    /// </summary>
    void Start()
    {
        ItemListParam _itemListParam = GameController.sInstance.m_ItemList;
        if (m_PlantTime > 0)
        {
            m_GrowTime = _itemListParam.Param[(int)m_GrowItem].WaitTime;

            if (m_HarvestCount == 0)
            {
                SetTreeLooksSmall();
            }
            else
            {
                SetTreeLooksBig();
            }
            m_GrowCount = 1;
            m_GrowFlag = true;
        }
        else
        {
            // Not growing: either never planted, fully harvested, or grown with fruit still left.
            if (m_HarvestCount == 0 && m_PlantTime == 0)
            {
                SetTreeLooksSmall();
                m_State = TreeState.WAIT;
            }
            else if (m_HarvestCount == 3)
            {
                SetTreeLooksDie();
                m_State = TreeState.DIE;
            }
            else
            {
                SetTreeLooksBig();
                m_State = TreeState.WAIT;
                SetFruits();
            }
        }
    }

    void Update()
    {
        if (m_GrowFlag)
        {
            Growth();
        }

        if (m_State == TreeState.FINISH)
        {
            Animate();
        }

        if (m_EmittionFlag)
        {
            EmitterTimer();
        }
    }

    public void Growth()
    {
        // Both fields take the elapsed seconds since planting; m_FixedTime is what
        // GetRemainingTime uses.
        m_DeltaTime = GameController.GetDiffTime(m_PlantTime);
        m_FixedTime = GameController.GetDiffTime(m_PlantTime);

        // A plant time in the future is reset to now so growth never counts backwards.
        if (m_DeltaTime < 0)
        {
            m_PlantTime = GameController.GetNowTime();
        }

        // A first growth uses three stages over the wait time; regrowth after a harvest uses two.
        if (m_HarvestCount == 0)
        {
            // Stage thresholds are thirds of the wait time; with a wait of 90 seconds they fall at
            // 30, 60 and 90 seconds.
            if (m_DeltaTime > (m_GrowTime / 3) * m_GrowCount)
            {
                m_GrowCount++;

                switch (m_GrowCount)
                {
                    case 1:
                        m_State = TreeState.Step1;
                        break;

                    case 2:
                        m_State = TreeState.Step2;
                        SetTreeLooksBig();
                        break;

                    // Flowers show on the fruit slots with colliders off, so they cannot be picked
                    // before ripening.
                    case 3:
                        m_State = TreeState.Step3;
                        // Without a flower texture the fruit sprites are tinted green instead.
                        if(m_FlowerTexture != null)
                        {
                            for (int i = 0; i < m_Fruits.Length; i++)
                            {
                                m_Fruits[i].gameObject.SetActive(true);

                                BoxCollider col = m_Fruits[i].GetComponent<BoxCollider>();
                                if (col != null)
                                {
                                    col.enabled = false;
                                }

                                m_Fruits[i].SetSprite(
                                    m_Fruits[i].atlas, 
                                    m_Fruits[i].atlas.GetIndexByName(m_FlowerTexture.name));
                                
                            }
                        }
                        else
                        {
                             for (int i = 0; i < m_Fruits.Length; i++)
                            {
                                m_Fruits[i].gameObject.SetActive(true);

                                BoxCollider col = m_Fruits[i].GetComponent<BoxCollider>();
                                if (col != null)
                                {
                                    col.enabled = false;
                                }

                                m_Fruits[i].color = new Color(0.5f, 0.91f, 0.45f, 1);
                                            
                            }
                         
                        }
                        break;
                    // Ripening turns the colliders on and swaps to the fruit texture, or clears
                    // the green tint.
                    case 4:
                        if (m_FruitTexture != null)
                        {
                            for (int i = 0; i < m_Fruits.Length; i++)
                            {
                                BoxCollider col = m_Fruits[i].GetComponent<BoxCollider>();
                                if (col != null)
                                {
                                    col.enabled = true;
                                }

                                m_Fruits[i].SetSprite(
                                    m_Fruits[i].atlas,
                                    m_Fruits[i].atlas.GetIndexByName(m_FruitTexture.name));
                            }

                            SetFinish();
                        }
                        else
                        {
                            for (int i = 0; i < m_Fruits.Length; i++)
                            {
                                BoxCollider col = m_Fruits[i].GetComponent<BoxCollider>();
                                if (col != null)
                                {
                                    col.enabled = true;
                                }

                                m_Fruits[i].color = new Color(1, 1, 1, 1);

                            }

                            SetFinish();
                        }
                        break;
                }

            }

        }
        else
        {
            // Regrowth thresholds are halves of the wait time; with a wait of 90 seconds they fall
            // at 45 and 90 seconds.
            if (m_DeltaTime > (m_GrowTime / 2) * m_GrowCount)
            {
                m_GrowCount++;

                switch (m_GrowCount)
                {
                    case 1:
                        m_State = TreeState.Step2;

                        m_ThisSprite.collisionHelper.autoResizeCollision = true;
                        m_ThisSprite.SetSprite(m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName(m_Texture2Name));

                        m_Root.gameObject.SetActive(true);

                        m_Shadow.scale = new Vector2(
                            m_BigTreeShadowScale[m_TreeId],
                            m_BigTreeShadowScale[m_TreeId]);

                        m_Shadow.transform.localPosition = m_BigTreeShadowPosition[m_TreeId];

                        break;

                    case 2:
                        m_State = TreeState.Step3;

                        if (m_FlowerTexture != null)
                        {
                            for (int i = 0; i < m_Fruits.Length; i++)
                            {
                                m_Fruits[i].gameObject.SetActive(true);

                                BoxCollider col = m_Fruits[i].GetComponent<BoxCollider>();
                                if (col != null)
                                {
                                    col.enabled = false;
                                }

                                m_Fruits[i].SetSprite(
                                    m_Fruits[i].atlas,
                                    m_Fruits[i].atlas.GetIndexByName(m_FlowerTexture.name));

                            }
                        }
                        else
                        {
                            for (int i = 0; i < m_Fruits.Length; i++)
                            {
                                m_Fruits[i].gameObject.SetActive(true);

                                BoxCollider col = m_Fruits[i].GetComponent<BoxCollider>();
                                if (col != null)
                                {
                                    col.enabled = false;
                                }

                                m_Fruits[i].color = new Color(0.5f, 0.91f, 0.45f, 1);

                            }

                        }
                        break;
                    case 3:
                        if (m_FruitTexture != null)
                        {
                            for (int i = 0; i < m_Fruits.Length; i++)
                            {
                                BoxCollider col = m_Fruits[i].GetComponent<BoxCollider>();
                                if (col != null)
                                {
                                    col.enabled = true;
                                }

                                m_Fruits[i].SetSprite(
                                    m_Fruits[i].atlas,
                                    m_Fruits[i].atlas.GetIndexByName(m_FruitTexture.name));
                            }

                            SetFinish();
                        }
                        else
                        {
                            for (int i = 0; i < m_Fruits.Length; i++)
                            {
                                BoxCollider col = m_Fruits[i].GetComponent<BoxCollider>();
                                if (col != null)
                                {
                                    col.enabled = true;
                                }

                                m_Fruits[i].color = new Color(1, 1, 1, 1);
                                
                            }

                            SetFinish();

                        }
                        break;
                        
                }
            }
        }
    
    }

    /// <summary>
    /// Moves the plant time back by one full wait so the next Growth call completes the tree.
    /// </summary>
    public void SkipTime()
    {
        if (!m_GrowFlag)
        {
            return;
        }
        
        ItemListParam itemListParam = GameController.sInstance.m_ItemList;

        // The wait time is in seconds and plant times are in 100-nanosecond ticks, so one second
        // is 10,000,000 ticks.
        m_PlantTime = GameController.GetNowTime() - (((long)itemListParam.Param[(int)m_GrowItem].WaitTime) * 10000000);
    }

    /// <summary>
    /// Returns whole seconds left; a ripe (FINISH) tree reports 0, as a ripe field does.
    /// </summary>
    public int GetRemainingTime()
    {
        if (m_State != TreeState.NONE && m_State != TreeState.FINISH && m_State != TreeState.WAIT && m_State != TreeState.DIE)
        {
            int time = (int)(m_GrowTime - m_FixedTime);

            return time;
        }

        return 0;
    }

    /// <summary>
    /// Plants the tree: starts growth from now, clears all fruit slots and registers the tree as
    /// growing.
    /// </summary>
    public void SetGrowStart()
    {
        m_State = TreeState.Step1;
        m_GrowFlag = true;
        ItemListParam _itemListParam = GameController.sInstance.m_ItemList;
        m_GrowTime = _itemListParam.Param[(int)m_GrowItem].WaitTime;
        m_PlantTime = GameController.GetNowTime();
        m_RemainingFruits = new int[8];

        TutorialController.OnTreeGrowStart(this);

        _OnGrowStart();
    }

    /// <summary>
    /// Marks every fruit as present, stops growth and removes the tree from the growing set.
    /// </summary>
    public void SetFinish()
    {
        m_State = TreeState.FINISH;
        m_GrowFlag = false;

        m_FixedTime = 0;
        m_DeltaTime = 0;
        UIController.GetDialog<UseRubyDialog>().m_FinishTimerFlag = true;
        m_PlantTime = -1;
       
        for (int i = 0; i < m_RemainingFruits.Length; i++)
        {
            m_RemainingFruits[i] = 1;
        }

        _OnFinishedGrowth();

        TutorialController.OnGrowth(this);
    }

    public void SetWait()
    {
        m_State = TreeState.WAIT;
    }

    /// <summary>
    /// Records which fruits remain after a pick; once none remain it counts a harvest and either
    /// kills the tree or sets it to wait for regrowth.
    /// </summary>
    public void CheckFruit()
    {
        int fruitsCount = 0;
        m_FruitTouchFlag = true;

        for (int j = 0; j < m_Fruits.Length; j++)
        {
            if (m_Fruits[j].gameObject.activeSelf)
            {
                fruitsCount++;
                m_RemainingFruits[j] = 1;
            }
            else
            {
                m_RemainingFruits[j] = 0;
            }
        }

        if (fruitsCount == 0)
        {
            for (int i = 0; i < m_RemainingFruits.Length; i++)
            {
                m_RemainingFruits[i] = 0;
            }

            m_HarvestCount++;

            // Third harvest kills the tree; Start checks the same count of 3 on load.
            if (m_HarvestCount == 3)
            {
                SetTreeLooksDie();
                m_State = TreeState.DIE;
            }
            else
            {
                for (int i = 0; i < m_Fruits.Length; i++)
                {
                    m_Fruits[i].gameObject.SetActive(false);
                }

                ItemListParam _itemListParam = GameController.sInstance.m_ItemList;
                m_GrowTime = _itemListParam.Param[(int)m_GrowItem].WaitTime;

                m_State = TreeState.WAIT;

                // A plant time of 0 with harvests below 3 loads as a big tree waiting to be
                // planted again.
                m_PlantTime = 0;
                m_GrowCount = 1;
            }
        }
    }

    /// <summary>
    /// Roughly every two seconds, with chance m_ParticleRate, starts a star burst.
    /// </summary>
    public void Animate()
    {
        m_CheckAnimationTime += Time.deltaTime;

        // m_LastAnimatedTime keeps one burst check per even second, even across many frames within
        // that second.
        if ((int)m_CheckAnimationTime % 2 == 0 && m_LastAnimatedTime != (int)m_CheckAnimationTime)
        {
            m_LastAnimatedTime = (int)m_CheckAnimationTime;
            float value = Random.value;

            if(value < m_ParticleRate)
            {
                m_EmittionFlag = true;
                m_StarEmitter.emit = true;
                m_StarEmitter.gameObject.SetActive(true);
            }
           
        }
    }

    /// <summary>
    /// Emits for 3 seconds, then hides the emitter after 5 seconds and rearms.
    /// </summary>
    public void EmitterTimer()
    {
        m_StarAnimationTime += Time.deltaTime;

        if (m_StarAnimationTime >= 3 && m_StarEmitter.emit)
        {
            m_StarEmitter.emit = false;
        }
        else if (m_StarAnimationTime >= 5)
        {
            m_EmittionFlag = false;
            m_StarAnimationTime = 0;
            m_StarEmitter.gameObject.SetActive(false);
        }
    }

    void SetTreeLooksSmall()
    {
        m_Root.gameObject.SetActive(false);

        m_Shadow.scale = new Vector2(
                m_SmallTreeShadowScale[m_TreeId],
                m_SmallTreeShadowScale[m_TreeId]);

        m_Shadow.transform.localPosition = m_SmallTreeShadowPosition[m_TreeId];

        m_ThisSprite.SetSprite(m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName(m_Texture1Name));
        
        for (int i = 0; i < m_Fruits.Length; i++)
        {
            m_Fruits[i].gameObject.SetActive(false);
        }
    }

    void SetTreeLooksBig()
    {
        m_Root.gameObject.SetActive(true);

        m_Shadow.scale = new Vector2(
                m_BigTreeShadowScale[m_TreeId],
                m_BigTreeShadowScale[m_TreeId]);

        m_Shadow.transform.localPosition = m_BigTreeShadowPosition[m_TreeId];

        m_ThisSprite.SetSprite(m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName(m_Texture2Name));
        
        for (int i = 0; i < m_Fruits.Length; i++)
        {
            m_Fruits[i].gameObject.SetActive(false);
        }
    }

    void SetTreeLooksDie()
    {
        m_Root.gameObject.SetActive(true);
        m_Root.SetSprite(m_Root.atlas, m_Root.atlas.GetIndexByName(m_RootDieTextureName));
        m_ThisSprite.SetSprite(m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName(m_Texture3Name));
        m_Shadow.gameObject.SetActive(false);

        for (int i = 0; i < m_Fruits.Length; i++)
        {
            m_Fruits[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the fruits marked as present and sets FINISH if any remain.
    /// </summary>
    void SetFruits()
    {
        for (int i = 0; i < m_RemainingFruits.Length; i++)
        {
            if (m_RemainingFruits[i] == 1)
            {
                m_Fruits[i].gameObject.SetActive(true);
                m_State = TreeState.FINISH;
            }
        }

        if (m_FruitTexture != null)
        {
            for (int i = 0; i < m_Fruits.Length; i++)
            {
                BoxCollider col = m_Fruits[i].GetComponent<BoxCollider>();
                if (col != null)
                {
                    col.enabled = true;
                }

                m_Fruits[i].SetSprite(
                    m_Fruits[i].atlas,
                    m_Fruits[i].atlas.GetIndexByName(m_FruitTexture.name));
            }
        }
     
    }

    public static void ResetStaticValues()
    {
        item2growingTreeSet.Clear();
    }

    void _OnGrowStart()
    {
        _OnGrowStart(this);
    }

    static void _RegisterTreeManager(TreeManager tree)
    {
        ItemList item = (ItemList)tree.m_GrowItem;
        HashSet<TreeManager> treeSet;
        if (!item2growingTreeSet.TryGetValue(item, out treeSet))
        {
            treeSet = new HashSet<TreeManager>();
            item2growingTreeSet.Add(item, treeSet);
        }
        treeSet.Add(tree);
    }

    static void _OnGrowStart(TreeManager tree)
    {
        _RegisterTreeManager(tree);
        CatController.TreeGrow(tree.transform.localPosition, (ItemList)tree.m_GrowItem);
    }

    /// <summary>
    /// Rebuilds the growing set from the tree box after a load, then resumes cat behaviour once per
    /// grown item.
    /// </summary>
    public static void ReloadTreeList()
    {
        HashSet<ItemList> growingItems = new HashSet<ItemList>();

        foreach (Transform child in GameController.sInstance.m_ValuableTreeBox.transform)
        {
            TreeManager tree = child.GetComponent<TreeManager>();
            ItemListParam _itemListParam = GameController.sInstance.m_ItemList;
            // A tree counts as growing while elapsed time is below its item's wait time.
            if (GameController.GetDiffTime(tree.m_PlantTime) < _itemListParam.Param[(int)tree.m_GrowItem].WaitTime)
            {
                _RegisterTreeManager(tree);
                growingItems.Add((ItemList)tree.m_GrowItem);
            }
        }

        foreach (ItemList item in growingItems)
        {
            CatController.ResumeTreeGrow(item);
        }
    }

    void _OnFinishedGrowth()
    {
        ItemList item = (ItemList)m_GrowItem;
        HashSet<TreeManager> treeSet;
        if (!item2growingTreeSet.TryGetValue(item, out treeSet))
        {
            return;
        }
        treeSet.Remove(this);
    }

    /// <summary>
    /// Returns null, not an empty set, when no tree of this item has ever been registered.
    /// </summary>
    public static HashSet<TreeManager> GetGrowingTree(ItemList type)
    {
        HashSet<TreeManager> treeSet;
        if (!item2growingTreeSet.TryGetValue(type, out treeSet))
        {
            return null;
        }
        return treeSet;
    }

}
