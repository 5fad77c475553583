using UnityEngine;

public class MiniGameTouchController : MonoBehaviour {

	private		Vector3			m_PrevInputPosition;

	public		Camera			m_MainCamera;

	private		Transform		m_HitObj;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if( MiniGameController.m_StartFlag == true )
		{
			TouchCheck();
		}
	}

	public void TouchCheck()
	{
		Vector3 position	=	Vector3.zero;
		
		TouchPhase phase	=	TouchPhase.Canceled;
		
		//タッチの情報取得
#if UNITY_EDITOR
		if( Input.touchCount > 0 )
		{
			position		=	Input.GetTouch(0).position;//Touchクラスから座標を取得
			
			phase			=	Input.GetTouch(0).phase;//Touchクラスからphaseを取得
		}
		else
		{	
			if (Input.GetMouseButtonDown(0))
			{
				phase				=	TouchPhase.Began;
				
				m_PrevInputPosition	=	Input.mousePosition;
			}
			else if( m_PrevInputPosition == Input.mousePosition && Input.GetMouseButton(0) ) 
			{
				phase				=	TouchPhase.Stationary;
				
				position			=	Input.mousePosition;
			}
			else if( m_PrevInputPosition != Input.mousePosition  && Input.GetMouseButton(0)) 
			{
				phase				=	TouchPhase.Moved;
				
				position			=	Input.mousePosition;
			}
			else if( Input.GetMouseButtonUp(0) ) 
			{
				phase				=	TouchPhase.Ended;
			}			
		}
#else
		if( Input.touchCount > 0 )
		{
			position		=	Input.GetTouch(0).position;//Touchクラスから座標を取得
			
			phase			=	Input.GetTouch(0).phase;//Touchクラスからphaseを取得
		}
		else
		{	
			if (Input.GetMouseButtonDown(0))
			{
				phase				=	TouchPhase.Began;
				
				m_PrevInputPosition	=	Input.mousePosition;
			}
			else if( m_PrevInputPosition == Input.mousePosition && Input.GetMouseButton(0) ) 
			{
				phase				=	TouchPhase.Stationary;
				
				position			=	Input.mousePosition;
			}
			else if( m_PrevInputPosition != Input.mousePosition  && Input.GetMouseButton(0)) 
			{
				phase				=	TouchPhase.Moved;
				
				position			=	Input.mousePosition;
			}
			else if( Input.GetMouseButtonUp(0) ) 
			{
				phase				=	TouchPhase.Ended;
			}			
		}
#endif
		
		//タッチ開始
		if( phase == TouchPhase.Began )
		{
			if( Input.touchCount > 0 )
			{
				m_PrevInputPosition	=	position;
			}

			//タッチしたオブジェクトを彷徨する
			Ray			ray			=	m_MainCamera.ScreenPointToRay( m_PrevInputPosition );
			RaycastHit	hit;
			if( Physics.Raycast( ray, out hit ) )
			{
				m_HitObj	=	hit.transform;
			}

			return;
		}
		
		//タッチ終了
		if( phase == TouchPhase.Ended )
		{
			if( m_HitObj != null )
			{
				MiniGameController.sInstance.CardOpen( m_HitObj );
				m_HitObj	=	null;
			}

			return;
		}
	}
}
