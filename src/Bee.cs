using UnityEngine;

/// <summary>
/// Beehive with three bee sprites and a honey sprite; it swaps visuals on a state change, and its
/// walk and hungry updates do nothing.
/// </summary>
public class Bee : AnimalAction
{
	/// <summary>
	/// ハチミツ
	/// </summary>
	private exSprite m_Honey;

	/// <summary>
	/// ハチA
	/// </summary>
	private exSpriteAnimation m_Bee_A;

	/// <summary>
	/// ハチB
	/// </summary>
	private exSpriteAnimation m_Bee_B;

	/// <summary>
	/// ハチC
	/// </summary>
	private exSpriteAnimation m_Bee_C;

	protected override void Awake()
	{
		base.Awake();

		//取得
		m_Honey = transform.FindChild("Honey").GetComponent<exSprite>();

		m_Bee_A = transform.FindChild("BEE_A").GetComponent<exSpriteAnimation>();

		m_Bee_B = transform.FindChild("BEE_B").GetComponent<exSpriteAnimation>();

		m_Bee_C = transform.FindChild("BEE_C").GetComponent<exSpriteAnimation>();
	}

	protected override void StartHungry()
	{
		//ハチミツを消す
		m_Honey.gameObject.SetActive(false);

		//全てのハチを表示
		m_Bee_A.gameObject.SetActive(true);
		m_Bee_B.gameObject.SetActive(true);
		m_Bee_C.gameObject.SetActive(true);

		//各ハチを空腹にする
		m_Bee_A.Play("bee_a_hungry");
		m_Bee_B.Play("bee_b_hungry");
		m_Bee_C.Play("bee_c_hungry");

		//空のハチミツ箱に変更する
		sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("bee_box_empty"));

	}

	protected override void StartWalk()
	{
		//ハチミツを消す
		m_Honey.gameObject.SetActive(false);

		//ハチAを消す
		m_Bee_A.gameObject.SetActive(false);

		//ハチBのみを表示する
		m_Bee_B.gameObject.SetActive(true);


		//ハチCを消す
		m_Bee_C.gameObject.SetActive(false);

		//ハチBを歩かせる
		m_Bee_B.Play("bee_b_walk");

		//ハチミツの箱に変更する
		sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("bee_box"));
	}

	protected override void EndHungry()
	{
	}

	protected override void EndWalk()
	{
	}

	protected override void UpdateHungry()
	{
	}

	protected override void UpdateWalk()
	{
	}
}
