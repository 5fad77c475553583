using UnityEngine;
using System.Collections.Generic;

public class ObjectManager : MonoBehaviour {
    
    [HideInInspector]
    public int m_ObjectType;
    
    [HideInInspector]
    public int m_MapId;
    
    [HideInInspector]
    public int m_OldMapId = -1;
    
    [HideInInspector]
    public int m_SideDiamond;
    
    public float m_offsetZ;
    
    public ItemList m_Item;
    
    private exSprite m_Sprite;
    
    [HideInInspector]
    public bool m_IsBlink;
    
    [HideInInspector]
    public bool m_BlinkSwitcher;
    
    private float m_BlinkDeltaTime;
    
    [HideInInspector]
    public bool m_BlinkColorFlag;
    
    [HideInInspector]
    public bool m_StartLifting;
    
    public Vector2 m_DefaultScale;
    
    public Vector2 m_DefaultOffset;
    
    public Vector2 m_TransformedOffset;
    
    private float m_FlipFlag;
    
    private float m_LiftingDeltaTime;
    
    private Vector3 m_DefaultPosition;
    
    [HideInInspector]
    public bool m_PutAnimationFlag;
    
    private float m_PuttingScaleDeltaTime;
    
    private float m_PuttingOffsetDeltaTime;
    
    private Vector2 m_OldScale;
    
    private float m_TargetHeightScale;
    
    private int m_AnimationCounter;
    
    [HideInInspector]
    public bool m_CommonAnimationFlag;
    
    public bool m_MoveObjectFlag;
    
    private float[] m_TargetHeightScaleList = new float[] {0.9f, 1.05f, 1f};
    
    public List<exSprite> m_ObjectAllSprite;
    
    public bool m_ObjectTurnFlag;
    
    public GameObject m_GetItem;
    
    public static HashSet<ObjectManager> m_AllObject = new HashSet<ObjectManager>();
    
    public static ObjectManager m_MovingObject = null;
    
    public GameObject m_ShopExperiencePointPrefab;
    
    private float m_ShopExperienceTimer;
    
    private GameObject m_ShopExperienceTextObj;

    /// <summary>
    /// Clears the static registry and moving-object reference; statics outlive a scene reload, so
    /// stale destroyed objects would otherwise stay in m_AllObject.
    /// </summary>
    public static void ResetStaticValues() {
        m_AllObject.Clear();
        m_MovingObject = null;
    }

    public bool TurnFlag
    {
        get { return m_ObjectTurnFlag; }
    }
    
    /// <summary>
    /// Derives m_Item from the GameObject name, stripping "(Clone)" so instantiated copies resolve
    /// to the same enum name; if the name is not a known item, the Inspector value of m_Item is
    /// kept.
    /// </summary>
    private void Start() {
		string name = this.name;
        if (name.IndexOf("(Clone)")>0) {
            name = name.Replace("(Clone)", string.Empty);
        }
        
        if (GameController.IsExistItem(name)) {
            this.m_Item = (ItemList)System.Enum.Parse(typeof(ItemList), name);	
        }
        
        this.m_ObjectType = (int)this.m_Item;
        m_SideDiamond = GameController.GetDiamondSide(m_Item);
        m_Sprite = GetComponent<exSprite>();
        
        this.m_ObjectAllSprite = new List<exSprite>();
        this.m_ObjectAllSprite.Add(this.m_Sprite);

        // The root sprite is added first, then every descendant sprite, so blink and tap colouring
        // cover the whole object tree.
        this.SetAllSprite(this.transform);

		// Registration happens only in Start, so an object destroyed before its first frame never
		// enters m_AllObject.
		m_AllObject.Add (this);
    }
  
    private void Update() {
        if (m_StartLifting) {
            LiftAnimation();    // 持ち上げるアニメーション
        }
        if (m_IsBlink) {
            SetBlink();    

        }
        if (m_PutAnimationFlag) {
            PutAnimation();
        }
    }
    
    // 点滅させる
    private void SetBlink() {
        if (m_BlinkColorFlag) {
            for (int i = 0; i < m_ObjectAllSprite.Count; i++) {
                if (m_ObjectAllSprite[i] != null) {
                    // Sprites tagged as excluded are tinted only when they carry a NonColorChange
                    // component, so they can return to its m_DefaultColor instead of white.
                    if (m_ObjectAllSprite[i].tag != "NonColorChange" && m_ObjectAllSprite[i].tag != "OrderChara" && m_ObjectAllSprite[i].tag != "NonColorChangGameObject") {
                        m_ObjectAllSprite[i].color = new Color(1, 0.4f, 0.4f, 1);
                    } else {
                        NonColorChange nonColor = m_ObjectAllSprite[i].GetComponent<NonColorChange>();
                        if (nonColor != null) {
                            m_ObjectAllSprite[i].color = new Color(1, 0.4f, 0.4f, 1);
                        }

                    }
                }

            }
        } else {
            // 設置可能時の点滅
            m_BlinkDeltaTime += (m_BlinkSwitcher) ? 0.05f : -0.1f;
            for (int i = 0; i < m_ObjectAllSprite.Count; i++) {
                if (m_ObjectAllSprite[i] != null) {
                    if (m_ObjectAllSprite[i].tag != "NonColorChange" && m_ObjectAllSprite[i].tag != "OrderChara" && m_ObjectAllSprite[i].tag != "NonColorChangGameObject") {
                        m_ObjectAllSprite[i].color = Color.Lerp(Color.white, new Color(0.3f, 0.3f, 0.3f, 1), m_BlinkDeltaTime);
                    } else {
                        NonColorChange nonColor = m_ObjectAllSprite[i].GetComponent<NonColorChange>();
                        if (nonColor != null) {
                            m_ObjectAllSprite[i].color = Color.Lerp(nonColor.m_DefaultColor, new Color(0.3f, 0.3f, 0.3f, 1), m_BlinkDeltaTime);
                        }
                        
                    }
                }
                
            }
            
            // The switch flips only past 1 or 0, so the lerp factor may overshoot slightly;
            // Color.Lerp clamps it.
            if (m_BlinkSwitcher && m_BlinkDeltaTime >= 1) {
                m_BlinkSwitcher = false;
            } else if (!m_BlinkSwitcher && m_BlinkDeltaTime <= 0) {
                m_BlinkSwitcher = true;
            }

        }
    }
    
    // 点滅を解除
    public void RemoveBlink() {
        m_BlinkDeltaTime = 0;
        m_IsBlink = false;
        for (int i = 0; i < m_ObjectAllSprite.Count; i++) {
            if (m_ObjectAllSprite[i] != null) {
                if (m_ObjectAllSprite[i].tag != "NonColorChange" && m_ObjectAllSprite[i].tag != "OrderChara" && m_ObjectAllSprite[i].tag != "NonColorChangGameObject") {
                    m_ObjectAllSprite[i].color = Color.white;
                } else {
                    NonColorChange nonColor = m_ObjectAllSprite[i].GetComponent<NonColorChange>();
                    if (nonColor != null) {
                        m_ObjectAllSprite[i].color = nonColor.m_DefaultColor;
                    }
                }
            }
            
        }
    }

    public void TapDark() {
        for (int i = 0; i < m_ObjectAllSprite.Count; i++) {
            if (m_ObjectAllSprite[i] != null) {
                if (m_ObjectAllSprite[i].tag != "NonColorChange" && m_ObjectAllSprite[i].tag != "OrderChara" && m_ObjectAllSprite[i].tag != "NonColorChangGameObject") {
                    m_ObjectAllSprite[i].color = new Color(0.4f, 0.4f, 0.4f, 1);
                } else {
                    NonColorChange nonColor = m_ObjectAllSprite[i].GetComponent<NonColorChange>();
                    if (nonColor != null) {
                        m_ObjectAllSprite[i].color = new Color(0.4f, 0.4f, 0.4f, 1);
                    }
                }
            }
            
        }
    }

    public void TapRed() {
        for (int i = 0; i < m_ObjectAllSprite.Count; i++) {
            if (m_ObjectAllSprite[i] != null) {
                if (m_ObjectAllSprite[i].tag != "NonColorChange" && m_ObjectAllSprite[i].tag != "OrderChara" && m_ObjectAllSprite[i].tag != "NonColorChangGameObject") {
                    m_ObjectAllSprite[i].color = new Color(1, 0.4f, 0.4f, 1);
                } else {
                    NonColorChange nonColor = m_ObjectAllSprite[i].GetComponent<NonColorChange>();
                    if (nonColor != null) {
                        m_ObjectAllSprite[i].color = new Color(1, 0.4f, 0.4f, 1);
                    }
                }
            }
            
        }
    }
    
    public void TapWhite() {
        for (int i = 0; i < m_ObjectAllSprite.Count; i++) {
            if (m_ObjectAllSprite[i] != null) {
                if (m_ObjectAllSprite[i].tag != "NonColorChange" && m_ObjectAllSprite[i].tag != "OrderChara" && m_ObjectAllSprite[i].tag != "NonColorChangGameObject") {
                    m_ObjectAllSprite[i].color = Color.white;
                } else {
                    NonColorChange nonColor = m_ObjectAllSprite[i].GetComponent<NonColorChange>();
                    if (nonColor != null) {
                        m_ObjectAllSprite[i].color = nonColor.m_DefaultColor;
                    }
                }
            }
            
        }
    }

    
    // 大きさを元に戻す
    public void SetDefaultScale() {
        transform.localScale = Vector3.one;
        m_LiftingDeltaTime = 0;
    }
    
    // 持ち上げるアニメーション
    public void LiftAnimation() {
        // The rest position is captured only on the first lift frame, so the jitter always
        // oscillates around where the object stood.
        if (m_LiftingDeltaTime == 0) {
            m_DefaultPosition = transform.localPosition;
        }
        m_LiftingDeltaTime += 0.01f;
        // Factor is delta*30, so the squash reaches 0.95 x 0.9 after about 4 frames (0.01 * 30 * 4
        // > 1).
        transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.95f, 0.9f, 1), m_LiftingDeltaTime * 30);
        
        // (delta*50) % 2 flips every 2 frames, shaking the object 0.05 left and right of its rest
        // position.
        m_FlipFlag = ((m_LiftingDeltaTime * 50) % 2) < 1 ? -1 : 1;
        transform.localPosition = new Vector3(m_DefaultPosition.x + 0.05f * m_FlipFlag, m_DefaultPosition.y, m_DefaultPosition.z);
    }
    
    // 選択しない
    public void IsLifted() {
        m_StartLifting = false;
        m_LiftingDeltaTime = 0;
        transform.localPosition = m_DefaultPosition;
        transform.localScale = Vector3.one;
        
    }
    
    
    // 設置の際のアニメーション
    public void PutAnimation() {
        
        // Putting down cancels any lift in progress so both animations never drive the transform
        // together.
        if (m_StartLifting) {
            m_StartLifting = false;
        }
        exSprite objectSprite = GetComponent<exSprite>();
        // First call sets up the drop: the sprite starts 2 units above its default offset; without
        // m_CommonAnimationFlag it snaps straight into place and stops.
        if (!m_PutAnimationFlag) {    
            m_OldScale = m_DefaultScale;
            m_TransformedOffset = new Vector2(m_DefaultOffset.x, m_DefaultOffset.y + 2);
        
            m_PutAnimationFlag = true;
            m_LiftingDeltaTime = 0;
            m_StartLifting = false;
            m_TargetHeightScale = m_TargetHeightScaleList[0];
            if (!m_CommonAnimationFlag) {
                transform.localScale = Vector3.one;
                objectSprite.offset = m_DefaultOffset;
                m_PutAnimationFlag = false;
                return;
            }
        }
        
        m_PuttingScaleDeltaTime += 0.1f;
        m_PuttingOffsetDeltaTime += 0.1f;
        
        transform.localScale = Vector3.Lerp(m_OldScale, Vector3.one, m_PuttingScaleDeltaTime);
        // The offset factor rises to 0.5 then falls symmetrically, e.g. 0.3 gives 0.3 and 0.7
        // gives 0.3, so the sprite goes up and comes back down.
        objectSprite.offset = Vector2.Lerp(m_DefaultOffset, m_TransformedOffset, (m_PuttingOffsetDeltaTime < 0.5f) ? m_PuttingOffsetDeltaTime : (0.5f - (m_PuttingOffsetDeltaTime - 0.5f)));
        
        // Each pass beyond 0.8 counts one bounce; after m_TargetHeightScaleList.Length passes the
        // animation finishes once the scale factor exceeds 0.99.
        if (m_PuttingScaleDeltaTime > 0.8f) {
            
            m_AnimationCounter++;
            
            if (m_AnimationCounter >= m_TargetHeightScaleList.Length) {
                
                if (m_PuttingScaleDeltaTime > 0.99f) {
                    m_AnimationCounter = 0;
                    transform.localScale = Vector3.one;
                    objectSprite.offset = m_DefaultOffset;
                    m_PuttingScaleDeltaTime = 0;
                    m_PuttingOffsetDeltaTime = 0;
                    m_PutAnimationFlag = false;

                }
            } else {
                m_PuttingScaleDeltaTime = 0;
                m_OldScale = new Vector2(Mathf.Abs(objectSprite.scale.x), objectSprite.scale.y);
                m_TargetHeightScale = m_TargetHeightScaleList[m_AnimationCounter];
            }

        }
    }
    
    // 子以下のスプライトをすべて取得
    // 入れ子構造なので再起
    public void SetAllSprite(Transform child) {
        
        foreach (Transform childChild in child) {
            if (childChild != null) {
                exSprite sprite = childChild.GetComponent<exSprite>();

                if (sprite != null && childChild.tag != "OrderChara") {
                    m_ObjectAllSprite.Add(sprite);
                }
            }
            if (childChild.childCount > 0) {
                SetAllSprite(childChild);
            }
        }
    }
    
    // オブジェクトの向きを変える
    public void ObjectTurn() {
        exSprite[] spriteArray = GetComponentsInChildren<exSprite>(true);
        foreach (exSprite sprite in spriteArray) {
            _SpriteTurn(sprite);
        }
        
        Transform[] tfArray = GetComponentsInChildren<Transform>(true);
        foreach (Transform tf in tfArray) {
            if (tf == this.transform) {
                continue;
            }

            Vector3 pos = tf.localPosition;
            // The root transform is skipped so only the contents mirror, not the object's
            // placement on the map.
            tf.localPosition = Vector3.Scale(pos, new Vector3(-1, 1, 1));
            Quaternion ang = tf.localRotation;
            // Negating only the quaternion z component mirrors a rotation about the z axis, which
            // is the only rotation these 2D children are expected to use.
            ang.z = -ang.z;
            tf.localRotation = ang;
        }

        this.m_ObjectTurnFlag = !this.TurnFlag;

        ProcessingFacilityManager pf = GetComponent<ProcessingFacilityManager>();
        if (pf != null) {
            pf.ObjectTurn();
        }
    }
    
    // オブジェクトの向きを左右反対にする
    private void _SpriteTurn(exSprite sprite) {
        // Sprites whose name starts with "CompletionItem" keep their facing.
        if (sprite.name.IndexOf("CompletionItem") == 0) {
            return;
        }

        Vector2 turn = new Vector2(-1, 1);
        sprite.offset = Vector2.Scale(sprite.offset, turn);
        sprite.scale = Vector2.Scale(sprite.scale, turn);
        sprite.shear = Vector2.Scale(sprite.shear, new Vector2(1, -1));
    }

    // オブジェクトを下げる
    // 店に戻置くは地味に処理の重い処理なので無駄にメモリ食わないように
    // インスタンス化して元あった場所演出入れてる
    public void ObjectPutAway() {
        GameObject getItem = (GameObject)Instantiate(m_GetItem);
        getItem.transform.parent = UIController.sInstance.m_ShopIcon.transform;
        // Converts world position to screen coordinates with the main camera, then back into world
        // space with the UI camera, so the icon appears over the object.
        Vector3 viewObjectPoint = GameController.sInstance.m_MainCamera.WorldToScreenPoint(transform.position);
        getItem.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(viewObjectPoint.x, viewObjectPoint.y, 0));

        UIGetItemAnimation getItemAnimation = getItem.GetComponent<UIGetItemAnimation>();
        ItemListParam itemParam = GameController.sInstance.m_ItemList;
        ItemList release =  itemParam.Param[m_ObjectType].ObjectName;
        if (getItemAnimation != null) {
            getItemAnimation.SetItemSprite(release);
        }
    }
    
    // 回収/木を踏みつけるなど固定したいオブジェクトかどうか
    public bool IsFixed() {
        AssistButtons ast = AssistButtons.sInstance;
        if (ast == null) {
            return true;
        } else if (ast.TargetObject != this) {
            return true;
        }
        return false;
    }
    
    // 幅が何マスあるか
    public int EdgeLength() {
        int s = this.m_SideDiamond;
        int e = 1;
        for (; e * e < s; e++);
        return e;
    }
    
    // オブジェクトを破棄
    public void Destroy() {
        // Unregisters before destroying so m_AllObject never holds a destroyed object.
        m_AllObject.Remove(this);
        Destroy(this.gameObject);
    }
    
    // オブジェクトをセットする
    public void SetOnMap(int mapid, int? objType = null) {
        m_MapId = mapid;
        int el = this.EdgeLength();
        MapController.SetObjectType(mapid, el, objType.HasValue ? (int)objType : this.m_ObjectType);

        // 現在地を算出し、そこに設置する
        Vector3 setPoint = MapController.m_MapGrid[mapid].m_MapPoint;
        // z grows with y and footprint size so objects further up the map and larger objects sort
        // behind; m_offsetZ fine-tunes each object.
        transform.localPosition = new Vector3(setPoint.x, setPoint.y - 1, (setPoint.y + (el - 1)) + m_offsetZ);
    }

    // オブジェクト中心点を算出する
    public Vector3 GetCenter() {
        int el = EdgeLength();
        return transform.localPosition + new Vector3(0, el, el);
    }
    
    public void SetShopPointAnimation() {
    }
    
    private void ExpOnStart() {
        TextMeshHelper shopExp = m_ShopExperienceTextObj.transform.FindChild("ShopExp").GetComponent<TextMeshHelper>();
        exSprite sprite = m_ShopExperienceTextObj.transform.FindChild("Icon").GetComponent<exSprite>();
        shopExp.SetAlpha(1);
        sprite.color = Color.white;
        
        m_ShopExperienceTimer = 0;
    }
    
    private void ExpOnUpdate() {
        m_ShopExperienceTimer += Time.deltaTime;
        // Text and icon stay opaque for the first second, then alpha falls linearly from 1 to 0
        // over the next second.
        if (m_ShopExperienceTimer > 1) {
            float alpha = 2 - m_ShopExperienceTimer;
            TextMeshHelper shopExp = m_ShopExperienceTextObj.transform.FindChild("ShopExp").GetComponent<TextMeshHelper>();
            exSprite sprite = m_ShopExperienceTextObj.transform.FindChild("Icon").GetComponent<exSprite>();
            shopExp.SetAlpha(alpha);
            sprite.color = new Color(1, 1, 1, alpha);
        }
    }
    
    
    private void ExpOnCompleate() {
        Destroy(m_ShopExperienceTextObj);
    }
    
}
