using UnityEngine;
using System;

/// <summary>
/// This is a slot on the order dialog that takes dragged item icons of one kind and animates the
/// used items toward the basket.
/// </summary>
public class OrderChildHitCheck : MonoBehaviour
{
    private enum ObjState
    {
        NONE = -1,
        NOITEM,
    };

    public ShopOrderDialog m_Dialog;
    public int m_OrderId;
    public ItemList m_Item;
    public bool m_IsTen;
    public GameObject m_UseItemUISprite;

    public bool m_IsClear = false;
    public float m_AnimationTimer = 0.0f;
    public Transform m_Kago;
    private float m_RandomValue;
    private ObjState m_ObjState;
    private exSprite m_ThisSprite;
    private Vector3 m_DefaultPosition;
    private Vector3 m_DefaultLocalPosition;
    
    // Use this for initialization
    void Awake()
    {
        m_DefaultLocalPosition = transform.localPosition;
    }

    void Start()
    {
        m_ThisSprite = GetComponent<exSprite>();
        
        // This is drawn once per object, so the same slot always flies at the same speed.
        m_RandomValue = UnityEngine.Random.Range(0.5f, 1.0f);

        m_DefaultPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if ( m_IsClear )
        {
            ClearAnimation();
        }
    }

    public void SetDefaultParam()
    {
        transform.localPosition = m_DefaultLocalPosition;
        m_IsClear = false;
    }

    void ClearAnimation()
    {
        // The speed scale between 0.5 and 1 makes each icon take between 1 and 2 seconds to reach
        // the basket, so a group of icons lands staggered.
        m_AnimationTimer += Time.deltaTime * m_RandomValue;
        transform.position = Vector3.Lerp( 
            m_DefaultPosition,
            new Vector3( m_Kago.position.x, m_Kago.position.y+40, m_Kago.position.z + 3.0f ),
            m_AnimationTimer );

        if ( m_AnimationTimer >= 1.0f )
        {
            m_IsClear = false;
            m_AnimationTimer = 0.0f;
            // The world position is put back before hiding, so a reused slot starts from where it
            // was laid out.
            transform.position = m_DefaultPosition;
            gameObject.SetActive( false );
        }
    }

    // 子オブジェクトが当たり判定を持ってるので勝手に呼ばれます
    void OnTriggerStay( Collider other )
    {
        if ( other != null ) 
        {
            // リスト内のタグと比較する
            if ( other.tag == "UIObject" )
            {
                exSprite otherSprite = other.GetComponent<exSprite>();

                // 何番目にあるかを計算
                ItemList hitItem = (ItemList)(otherSprite.index - otherSprite.atlas.GetIndexByName( "Item000" ) );

                if ( hitItem == m_Item )
                {
                    // A white slot colour marks the slot as already filled, so a drag held over
                    // the slot is only counted once even though this runs every frame.
                    if ( m_ThisSprite.color != Color.white )
                    {
                        // アイテムを1つ減らす
                        if ( other.GetComponent<OrderUserItem>().DecrementCount( m_IsTen ? 10 : 1 ) ) 
                        {
                            m_ThisSprite.color = Color.white;
                            ShopOrderManager.sInstance.AddItem( m_OrderId, m_Item, m_IsTen ? 10 : 1 );

                            // アイテムのアニメーション作成
                            CreateUseItems();
                        }
                    }
                }
            }
        }
    }

    private void CreateUseItems()
    {
        // ゲームオブジェクトの作成
        GameObject itemObject = (GameObject)UnityEngine.Object.Instantiate(m_UseItemUISprite);
        exSprite itemSprite = itemObject.GetComponent<exSprite>();
        int itemstartIndex = itemSprite.atlas.GetIndexByName( "Item000" );
        // 適用する親の設定
        itemObject.transform.parent = transform;
        // スプライトの適用
        itemSprite.SetSprite( itemSprite.atlas, (itemstartIndex + (int)m_Item), false );
        // スケールの適用
        itemSprite.scale = new Vector2( 1, 1 );

        m_Dialog.m_UseItemObjList.Add( itemObject );
    }
}
