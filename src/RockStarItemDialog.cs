using UnityEngine;

public class RockStarItemDialog : PanelManager {
	public ItemIconSprite		m_ItemSprite;
	public Transform			m_Crackers;
	public BoxCollider			m_CloseButton;
	public TextMeshHelper		m_ItemCountFont;
	public exSpriteBorder		m_ItemCountBg;
	
	private ItemList			m_Item;
    private int                 m_ItemCount;

	/// <summary>
	/// Close stays disabled until FinishEffects runs, so the reward cannot be claimed before the
	/// effects end.
	/// </summary>
	protected override void StartOpen() 
	{		
		m_CloseButton.enabled = false;
	}

	protected override void Open() 
	{
	}

	protected override void FinishOpen() 
	{
	}

	protected override void Opened() 
	{
		CheckTouch();
	}

	protected override void StartClose() 
	{
        HideClackerParticle();
	}

	protected override void Close() 
	{
	}

	protected override void FinishClose() 
	{
	}
	
	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name) {
		case "CloseButton":
			// The reward is granted only on a close while enabled, once per enabled close.
			if (m_CloseButton.enabled) {
                switch (m_Item) {
                    case ItemList.COIN:
                        PlayerController.AddDummyMoney(m_ItemCount, true);
                        LogController.I.SendCoinLogData(0, m_ItemCount, "RockStar", null);
                        break;
                    
                    case ItemList.RUBY:
                        // A gem reward is not added here; user data is fetched again from the
                        // server instead.
                        WebRequest.sInstance.GetUserData(true);
                        break;
                }
                
				UIController.CloseDialog(name, null);
			}
			break;
		}
	}
	
	public void SetItemInfo(RockManager rockStar) {
        m_Item                  = rockStar.m_PresentItem;
        m_ItemCount             = rockStar.m_PresentItemCount;
        
        m_ItemCountFont.SetText(m_ItemCount.ToString());
        // Background widens 20 per digit past two: "5" gives 100, "250" gives 140.
        m_ItemCountBg.width     = 120 + (m_ItemCount.ToString().Length - 2) * 20;
        
		m_ItemSprite.SetSprite(m_Item, null);
		
		StartAnimation(this.transform);
	}
	
	public void FinishEffects() {
		m_CloseButton.enabled = true;
	}
    
    private void ShowClackerParticle() {
        UIController.sInstance.ShowClackerParticle();
    }
    
    private void HideClackerParticle() {
        UIController.sInstance.HideClackerParticle();
    }
	
	/// <summary>
	/// Plays each descendant's default clip depth-first and skips clips already playing, so a
	/// second call does not restart them.
	/// </summary>
	public void StartAnimation(Transform obj)
	{
		foreach (Transform child in obj)
		{
			if(child.animation != null)
			{
				AnimationClip clip = child.animation.clip;
				
				if(!child.animation.isPlaying)
				{
					child.animation.Play( clip.name );
				}
			}
			
			StartAnimation(child);
		}
	}
}
