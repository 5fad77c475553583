/*
 * Runs a timed pair-matching card game. Start counts the cards, shows the tries counter and, after
 * a two-second start animation, sets the static m_StartFlag. CardOpen stores up to two opened
 * cards; on the second it clears the flag and, two seconds later, TurnResult removes a matching
 * pair or closes a mismatched one and spends a try.
 */
using UnityEngine;
using System.Collections;

public class MiniGameController : MonoBehaviour {
	public	static	MiniGameController	sInstance;

	public	ItemListParam				m_ItemList;

	public	CardManager					m_Card;



//カウントダウン用
	public	exSpriteFont				m_Font;

	private	int							m_Count;
	public static	bool				m_StartFlag = false;



//一度に開くカード用
	private	CardManager					m_OpenCard_1;
	private	CardManager					m_OpenCard_2;

	private	int							m_OpenCount = 0;



//ゲームの流れ関係
	public	Transform					m_CardBox;
	public	GameObject					m_StartSprite;
	public	GameObject					m_Congratulation;
	public	GameObject					m_NotClear;
	public	exSpriteFont				m_CardCountFont;

	private	int							m_CardCount;



	// Use this for initialization
	void Awake () {
		sInstance = this;
	}

	void Start () {
		// Starts at 11 because SetCount decrements before displaying, so the first value shown is
		// 10.
		m_Count = 11;
		SetCount();

		// Every child of the card box counts as a card; TurnResult subtracts two per matched pair
		// and calls GameClear at zero.
		m_CardCount	=	m_CardBox.childCount;
		SetCardCount();

		m_StartSprite.SetActive( true );

		Debug.Log( "Start!!!" );

		// The coroutine is started by its name string, so renaming StartAnim or ResstartGame
		// breaks these calls without a compile error.
		StartCoroutine( "StartAnim" );
	}
	
	// Update is called once per frame
	void Update () {
	}



//カウントダウンをスタートする
	public void CountDownStart()
	{

	}

	public void SetCount()
	{
		m_Count--;

		m_Font.text = m_Count.ToString();

		if( m_Count == 0 )
		{
			// Once this runs, TurnResult does not set m_StartFlag back to true, because m_Count is
			// no longer above zero.
			GameFinish();

		}
	}

	public void SetCardCount()
	{
		m_CardCountFont.text	=	m_CardCount.ToString();
	}

//失敗！！！
	public void GameFinish()
	{
		m_StartFlag	= false;

		m_NotClear.SetActive( true );

		Debug.Log( "Finish!!!" );
	}

//成功!!!
	public void GameClear()
	{
		m_Congratulation.SetActive( true );
	}

	public void CardOpen( Transform card )
	{
		CardManager	cardManager	=	card.GetComponent<CardManager>();

		if( cardManager != null )
		{
			m_OpenCount++;

			cardManager.CardOpen();

			if( m_OpenCount == 1 )
			{
				m_OpenCard_1	= cardManager;
			}
			else if( m_OpenCount == 2 )
			{
				m_OpenCard_2	= cardManager;
			}
		}

//２枚カードをめくったら判定を見る
		if( m_OpenCount == 2 )
		{
//触れないようにする
			m_StartFlag		= false;
			StartCoroutine( "ResstartGame" );
		}
	}

	public void TurnFinish()
	{

	}

	public void TurnResult()
	{
		// Both cards are set here, because this only runs after the second card is opened.
		if( m_OpenCard_1.m_ItemKind == m_OpenCard_2.m_ItemKind)
		{
			Debug.Log( "Success!!!" );
			m_OpenCard_1.CardDestroy();
			m_OpenCard_2.CardDestroy();

			m_CardCount	-= 2;
			SetCardCount();
		}
		else
		{
			Debug.Log( "Failure!!!" );
			m_OpenCard_1.CardClose();
			m_OpenCard_2.CardClose();
			SetCount();
		}

//判定が終わったら再び２枚開くための設定を行う
		m_OpenCount = 0;

		m_OpenCard_1	=	null;
		m_OpenCard_2	=	null;

		if( m_CardCount == 0 )
		{
			GameClear();
		}
		else if( m_Count > 0 )
		{
			// Skipped after a clear or when no tries remain, so play stays stopped.
			m_StartFlag	= true;
		}
	}

//タイマーセット
	IEnumerator ResstartGame()
	{
		yield return new WaitForSeconds( 2 );

		TurnResult();
	}

	IEnumerator StartAnim()
	{
//タイマーセット
		yield return new WaitForSeconds( 2 );

		m_StartSprite.SetActive( false );

		m_StartFlag	= true;
	}
}
