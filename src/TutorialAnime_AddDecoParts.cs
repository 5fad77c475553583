/*
 * Runs the tutorial for moving and lifting furniture. Animation events call DragStart and
 * DragStop, which make decoparts follow the hand in grid steps. They also call ActiveLift and
 * DeactiveLift for the squash-and-shake effect, and the assist UI methods to show or hide the
 * arrows and buttons. Each frame, Update moves the furniture while dragging and tints it red when
 * its x and y match rock. It also advances the lift effect. A reset puts the furniture back and
 * clears the lift progress, and it shows the assist UI without playing its open animation.
 */
using UnityEngine;


public class TutorialAnime_AddDecoParts : TutorialAnimeBase
{

	[SerializeField]
	private GameObject cautionTextPrefab;


	[SerializeField]
	private GameObject purchaseParticlePrefab;

	public void CreatePurchaseParticle()
	{
	}

	//カーソルが灰色オブジェクトにない時のテキスト作成処理
	public void CreateFieldCaution()
	{
		// The caution text is placed on the UI layer under assistButtons with a fixed local
		// position and scale.
		GameObject cautionText = (GameObject)Instantiate(cautionTextPrefab);
		cautionText.layer = LayerMask.NameToLayer("UI");
		cautionText.transform.parent = assistButtons;


		cautionText.transform.localPosition = new Vector3(0, 0, -100);
		cautionText.transform.localScale = new Vector3(45, 45, 1);

		FieldCautionText fct = cautionText.GetComponent<FieldCautionText>();
		fct.SetParam(GameString.GetString("FIELDCAUTION4"), UnityEngine.Color.black, -1, cautionText.transform.position);
	}

	/// <summary>
	/// アシストボタンの親子関係
	/// </summary>
	[SerializeField]
	private Transform assistButtons;

	/// <summary>
	/// アシストボタン（矢印）の親子関係
	/// </summary>
	[SerializeField]
	private Transform assistArrows;

	/// <summary>
	/// チュートリアル中動かす家具の親子関係
	/// </summary>
	[SerializeField]
	private Transform decoparts;

	/// <summary>
	/// チュートリアル中に動かす家具の色情報が入ったScript
	/// </summary>
	[SerializeField]
	private exSprite decopartsSprite;

	/// <summary>
	/// 持ち上げ操作中移動前の所定の位置を保存しておく座標
	/// </summary>
	private Vector3 m_DefaultPosition;

	/// <summary>
	/// 各ドラッグ操作中デバイスでの表示として表される手の親子関係
	/// </summary>
	[SerializeField]
	private Transform hand;

	/// <summary>
	/// 家具の配置先を示すオブジェクトの親子関係
	/// </summary>
	[SerializeField]
	private Transform rock;

	/// <summary>
	/// ドラッグ中かどうかの判定を行う
	/// </summary>
	private bool dragging;

	/// <summary>
	/// 持ち上げ演出中かどうかの判定を行う
	/// </summary>
	private bool liftAnime;

	/// <summary>
	/// 持ち上げ演出の経過量
	/// </summary>
	private float m_LiftingDeltaTime;

	/// <summary>
	/// ドラッグ開始時の手の座標
	/// </summary>
	private Vector3 handStartPosition = Vector3.zero;

	/// <summary>
	/// リセット時に戻す家具の初期座標
	/// </summary>
	private Vector3 decopartsStartLocalPosition = Vector3.zero;

	/// <summary>
	/// ドラッグ開始時の家具の座標
	/// </summary>
	private Vector3 decopartsLocalPosition = Vector3.zero;

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Awake()
    {
        base.Awake();
		// Captured once here and restored on every reset.
		decopartsStartLocalPosition = decoparts.localPosition;
    }

	protected override void ResetAnimation()
	{
		base.ResetAnimation();
		decoparts.localPosition = decopartsStartLocalPosition;
		m_LiftingDeltaTime = 0;
		ActiveAssistUINoPlayAnime();
	}

	public void DragStart()
	{
		Tap();
		// Both starting positions are recorded, so Update moves the furniture by the hand's offset
		// from this point.
		handStartPosition = hand.localPosition;
		decopartsLocalPosition = decoparts.localPosition;
		dragging = true;
	}

	/// <summary>
	/// Each assist animation's "OpenPopUp" state is rewound to time 0 and sampled, so its first
	/// frame is applied before the objects are shown or hidden.
	/// </summary>
	private void _SetActiveAssistUI(bool active, bool playAnime = true)
	{
		string key = "OpenPopUp";
		Animation[] anime = new Animation[]
		{
			assistArrows.animation,
			assistButtons.animation,
		};
		foreach (var an in anime)
		{
			AnimationState state = an[key];
			state.time = 0;
			state.enabled = true;
			an.Sample();
		}


		assistArrows.gameObject.SetActive(active);
		assistButtons.gameObject.SetActive(active);

		if (active && playAnime)
		{
			foreach (var an in anime)
			{
				// Play with no argument starts each component's default clip.
				an.Play();
			}
		}
	}

	public void ActiveAssistUINoPlayAnime()
	{
		_SetActiveAssistUI(true, false);
	}

	public void ActiveAssistUI()
	{
		_SetActiveAssistUI(true);
	}

	public void DeactiveAssistUI()
	{
		_SetActiveAssistUI(false);
	}

	public void TapAndSE()
	{
		Tap();
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap);
	}


	private void Update()
	{
		if (dragging)
		{
			const float ADJUSTMENT = 0.3125f;
			// The hand's offset is projected onto two diagonal axes and rounded to whole steps. An
			// aMove step moves (-2, 1) and a bMove step moves (2, 1). With diff = (10, 0): aMove =
			// floor(-8 × 0.3125 + 0.5) = -2 and bMove = floor(8 × 0.3125 + 0.5) = 3, which gives x
			// = 10 and y = 1. The z offset passes through unchanged.
			Vector3 diff = hand.localPosition - handStartPosition;
			Vector2 axisA = new Vector2(-0.8f, 1.6f);
			Vector2 axisB = new Vector2(0.8f, 1.6f);

			int aMove = Mathf.FloorToInt(Vector2.Dot(diff, axisA) * ADJUSTMENT + 0.5f);
			int bMove = Mathf.FloorToInt(Vector2.Dot(diff, axisB) * ADJUSTMENT + 0.5f);

			diff.x = (-aMove - aMove + bMove + bMove);
			diff.y = (aMove + bMove);


			decoparts.localPosition = decopartsLocalPosition + diff;
		}

		Vector3 decoparts_pos = decoparts.transform.localPosition;
		Vector3 rock_pos = rock.localPosition;
		// z is ignored, so only the x/y placement is compared with rock. Unity's Vector3 equality
		// allows a tiny tolerance.
		decoparts_pos.z = 0;
		rock_pos.z = 0;

		if (decoparts_pos == rock_pos)
		{
			decopartsSprite.color = UnityEngine.Color.red;
		}else
		{
			decopartsSprite.color = UnityEngine.Color.white;
		}

		//持ち上げボタンを押されたら
		if(liftAnime)
		{
			LiftAnimation();
		}
	}

	public void DragStop()
	{
		UnTap();
		dragging = false;
	}

	public void ActiveLift()
	{
		m_DefaultPosition = decoparts.localPosition;
		liftAnime = true;
	}

	public void DeactiveLift()
	{
		decoparts.localPosition = m_DefaultPosition;
		decoparts.localScale = Vector3.one;
		liftAnime = false;
	}

	/// <summary>
	/// Progress grows by a fixed 0.01 per call, which is once per frame. Lerp clamps at t = 1, so
	/// the squash reaches (0.9, 0.8) after 50 frames and stays there.
	/// </summary>
	public void LiftAnimation()
	{
		m_LiftingDeltaTime += 0.01f;
		decoparts.localScale = Vector3.Lerp(Vector3.one,new Vector3(0.9f,0.8f,1.0f),m_LiftingDeltaTime * 2.0f);

		// The offset flips sign about every two frames: progress 0.01 gives 0.5, so -0.05; 0.02
		// and 0.03 give +0.05; 0.04 wraps back to -0.05. Only x shakes, around the saved position.
		float shake = m_LiftingDeltaTime * 50.0f % 2 < 1.0f ? -0.05f : 0.05f;
		decoparts.localPosition = new Vector3(m_DefaultPosition.x + shake, m_DefaultPosition.y, m_DefaultPosition.z);

	}
}
