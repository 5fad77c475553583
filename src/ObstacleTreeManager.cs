using UnityEngine;
using System.Collections;

public class ObstacleTreeManager : MonoBehaviour {

    public exSprite m_Root;
    public exSprite m_Shadow;
    public exSprite m_ThisSprite;
    public ParticleEmitter m_CloudOfDustForward;
    public ParticleEmitter m_CloudOfDustBack;
    public GameObject m_StarSpawnPoint;
    private bool m_ChopAnimaFlag; //調子で何かしらのアニメーションをしているかどうか
    private float m_ChopAnimaDeltaTime;
    private float m_ToShear;//目的地
    private float m_TurnVal;
    private float m_AttenuationVal;
    private bool m_FallsDownAnimaFlag; //倒れるアニメーション
    private float m_FallsDownAnimaDeltaTime;
    private float m_ToAngle; //目的地
    private bool m_OppositeFlag; //倒れる方向、そういう訳なので木(オブジェクト)の正面が子供の方に向いてる必要がある
    private bool m_AlphaFlag;
    private bool m_RightFlag;

    private float m_ShakeDeltaTime; //木を叩かれると木が揺れる
    private Vector2 m_ShakeFromShear;
    private Vector2 m_ShakeToShear;
    private float m_ShakeRate = 10; //揺れる幅

    // Use this for initialization
    void Start() {
        // Reset here because the field initialiser value is not reapplied when debugging across
        // scenes.
        m_ShakeRate = 10;//シーンを超えてデバッグした時に初期化されないのでここで初期化
    }
	
    public void DestroyReserve() {
        // Marks the tree's single grid cell with -1004 while its removal is pending.
        MapController.SetObjectType(GetComponent<ObjectManager>().m_MapId, 1, -1004);
    }

    // Update is called once per frame
    void Update() {
        //調子で叩かれた時
        if (m_ChopAnimaFlag) {
            ChopAction();
            // Clamped to exactly 1 so the equality test below fires; each half-swing reverses
            // direction and shrinks by 0.9 until the amplitude drops under 0.01.
            if (m_ChopAnimaDeltaTime > 1) {
                m_ChopAnimaDeltaTime = 1;
            }
            if (m_ChopAnimaDeltaTime == 1) {
                m_ChopAnimaDeltaTime = 0;
                m_TurnVal *= -1;
                m_ToShear *= m_AttenuationVal;
                if (m_ToShear < 0.01f) {
                    m_ChopAnimaFlag = false;
                    m_ThisSprite.shear = new Vector2(0, 0);
                }

            }
        }

        if (m_FallsDownAnimaFlag) {
            // The speed factor starts at 0.05 and grows 10% per frame in FallsDownAction, so the
            // fall starts slow and accelerates.
            m_FallsDownAnimaDeltaTime += Time.deltaTime * m_AttenuationVal;

            // 倒れ始めたら砂煙像を再生
            if (m_FallsDownAnimaDeltaTime > 0.1f && !m_CloudOfDustForward.emit) {
                m_CloudOfDustForward.emit = true;
                m_CloudOfDustBack.emit = true;
            }

            if (m_FallsDownAnimaDeltaTime > 0.6f) {
                m_CloudOfDustForward.gameObject.SetActive(true);
                m_CloudOfDustBack.gameObject.SetActive(true);
            }

            if (m_FallsDownAnimaDeltaTime > 1) {
                m_FallsDownAnimaDeltaTime = 1;
            }
            
            FallsDownAction();
            
            // Once the fall completes: stars spawn, dust stops, the cell is cleared to -1, and the
            // fade starts a second later.
            if (m_FallsDownAnimaDeltaTime == 1) {
                m_FallsDownAnimaDeltaTime = 0;
                m_FallsDownAnimaFlag = false;

                StartCoroutine(CreateExpStar());

                m_CloudOfDustForward.emit = false;
                m_CloudOfDustBack.emit = false;
                
                var objectManager = GetComponent<ObjectManager>();
                if (objectManager != null) {
                    MapController.SetObjectType(objectManager.m_MapId, 1, -1);
                }

                StartCoroutine(Destroy());
            }
        }

        if (m_AlphaFlag) {
            AlphaAttenuation();
        }
    }

    //調子で叩いた時のセットアップ
    public void SetChopAction() {
        m_ChopAnimaDeltaTime = 0;
        m_ToShear = 0.02f;
        m_TurnVal = 1;
        m_AttenuationVal = 0.9f;
        m_ChopAnimaFlag = true;
    }

    //調子で叩いた時木がビビってちょちょちょちょちょちょちょちょちょちょちょちょちょとシェイクするやつ
    private void ChopAction() {
        // Scaled by 100 so one half-swing finishes in about a frame or two at normal frame rates.
        m_ChopAnimaDeltaTime += Time.deltaTime * 100;
        m_ThisSprite.shear = new Vector2(Mathf.Lerp(m_ThisSprite.shear.x, m_ToShear * m_TurnVal, m_ChopAnimaDeltaTime), m_ThisSprite.shear.y);
    }

    //倒れるときに何もない場所がイイのでFlagを渡して方向を決める必要がある
    public void SetFallsDownAction(bool oppositeFlag) {
        m_OppositeFlag = oppositeFlag;
        m_FallsDownAnimaFlag = true;
        m_AttenuationVal = 0.05f;

        if (oppositeFlag) {
            m_ToAngle = 80;
        } else {
            m_ToAngle = -80;
        }
	
    }

    private void FallsDownAction() {

        m_ThisSprite.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(m_ThisSprite.transform.localRotation.z, m_ToAngle, m_FallsDownAnimaDeltaTime)); //何十回も首かしげて木が倒れる
        // Root and shadow are held at zero world rotation so only the trunk tips over.
        m_Root.transform.rotation = Quaternion.Euler(0, 0, 0);
        m_Shadow.transform.rotation = Quaternion.Euler(0, 0, 0);

        m_AttenuationVal *= 1.1f;

    }

    private void AlphaAttenuation() {
        // Alpha moves 10% toward 0 each frame; the tree is destroyed once it drops below 0.01.
        m_ThisSprite.color = new Color(m_ThisSprite.color.r, m_ThisSprite.color.g, m_ThisSprite.color.b, Mathf.Lerp(m_ThisSprite.color.a, 0.0f, 0.1f));
        m_Root.color = new Color(m_ThisSprite.color.r, m_ThisSprite.color.g, m_ThisSprite.color.b, Mathf.Lerp(m_ThisSprite.color.a, 0.0f, 0.1f));
        m_Shadow.color = new Color(m_ThisSprite.color.r, m_ThisSprite.color.g, m_ThisSprite.color.b, Mathf.Lerp(m_ThisSprite.color.a, 0.0f, 0.1f));
        if (m_ThisSprite.color.a < 0.01f) {
            Destroy(gameObject);
        }

    }
    
    // 経験値を徐々に生成させる
    private IEnumerator CreateExpStar() {
        // Five stars, one every 0.1 seconds, so they appear in sequence rather than together.
        for (int i = 0; i < 5; i++) {
            yield return new WaitForSeconds(0.1f);
            GameController.CreateExpStar(m_StarSpawnPoint, ItemList.TREE1);
        }
    }

    private IEnumerator Destroy() {
        yield return new WaitForSeconds(1);
        m_AlphaFlag = true;

    }

    private void ShakeAnimation() {
        m_ThisSprite.shear = Vector2.Lerp(m_ShakeFromShear, m_ShakeToShear, m_ShakeDeltaTime);

    }
}
