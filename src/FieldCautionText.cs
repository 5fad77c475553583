using UnityEngine;

/// <summary>
/// Floating notice that rises from its spawn point and fades, then destroys itself about three
/// seconds after it appears.
/// </summary>
public class FieldCautionText : MonoBehaviour {

    /// <summary>文字表示クラス</summary>
	public TextMeshHelper m_TextMeshHelper;

    /// <summary>オブジェクトアイコン</summary>
    public exSprite m_Icon;

    /// <summary>定時間</summary>
    float       m_DeltaTime;

    /// <summary>生成位置</summary>
    Vector3     m_FirstPos =  new Vector3 (0, 0, -40);

    /// <summary>生成終了位置</summary>
    Vector3     m_LastPos =  new Vector3 (0, 3, -40);
    
    /// <summary>
    /// 初期化
    /// </summary>
    void Start () 
    {
        m_TextMeshHelper = GetComponent<TextMeshHelper>();

        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Seeding, -1);
	}

    /// <summary>
    /// 更新
    /// </summary>
	void Update () 
    {
        // スクロールアウト
        Animate();
	}

    /// <summary>
    /// 表示文字のパラメータを設定
    /// </summary>
    /// <param name="text">文字</param>
    /// <param name="color">文字色</param>
    /// <param name="iconCount">アイコンの残り個数</param>
    /// <param name="pos">生成位置</param>
    public void SetParam(string text, Color color, int iconCount, Vector3 pos)
    {
        // 文字を設定
        m_TextMeshHelper.Color = color;
        m_TextMeshHelper.SetText(text);
        if ( iconCount > 0) m_Icon.gameObject.SetActive(true);
        else m_Icon.gameObject.SetActive(false);

        // 生成位置
        m_FirstPos = pos + new Vector3(0, 0, -100);
        transform.position = m_FirstPos;
        // Rise height scales with the object's x scale, e.g. scale 2 rises 6 units above the spawn
        // point.
        m_LastPos = new Vector3 (m_FirstPos.x, m_FirstPos.y + (3.0f * transform.localScale.x), m_FirstPos.z);
    }

    /// <summary>
    /// 動作(上に移動しながらフェードアウトさせてます)
    /// </summary>
    void Animate()
    {
        // Dividing by 3 makes the normalized time reach 1 after three seconds.
        m_DeltaTime += Time.deltaTime / 3.0f;
        transform.position = Vector3.Lerp(m_FirstPos, m_LastPos, m_DeltaTime);

        //スクロールアウト
        if (m_DeltaTime > 0.7f)
        {
            // Fading starts at 0.7 and reaches zero at 0.9, e.g. 0.8 gives alpha 0.5; after that
            // alpha goes negative until destruction at 1.0.
            float a = 1.0f - (m_DeltaTime - 0.7f) / 0.2f;
            m_TextMeshHelper.SetAlpha(a);
            m_Icon.color = new UnityEngine.Color(1, 1, 1, a);
        }
        if( m_DeltaTime > 1.0f)
        {
            Destroy(gameObject);
        }
    }
}
