/*
 * Runs the baccarat sub-frame. OnInit caches the table, the background sprite and the table cover.
 * OnEnter tints the background and shows or hides the cover based on the player's class uid,
 * resets win animations and enables sitting. OnLeave puts every card back face down, and sliding
 * in sets the sound tag and requests the IAM popup.
 */
using UnityEngine;

public class FrameSubBaccaract : FrameBase
{
	private BaccaractTable m_Table;
	private UISprite   m_BackgroundTexture;
	private GameObject m_TableCover;

	/// <summary>
	/// Background tint for each class uid from 0 to 4; any other uid falls back to the entry for 0.
	/// </summary>
	System.Collections.Generic.Dictionary<int,Color> m_DicBackgroundColor;

	public FrameSubBaccaract():base(){
		m_DicBackgroundColor = new System.Collections.Generic.Dictionary<int, Color>(){
			{0,new Color(0.2549019607843137f, 0.3137254901960784f, 0.2156862745098039f)},
			{1,new Color(0.3137254901960784f, 0.392156862745098f, 0f)},
			{2,new Color(0.03921568627450981f, 0.3529411764705882f, 0.4313725490196078f)},
			{3,new Color(0.3529411764705882f, 0.07843137254901959f, 0.3137254901960784f)},
			{4,new Color(0.3333333333333333f, 0f, 0f)},
		};
	}


	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		
		m_Name = FRAME_NAME.SubBaccarat;
		m_Type = FRAME_TYPE.Sub;
		
		m_Table = this.transform.FindChild("Table").GetComponent<BaccaractTable>();
		m_BackgroundTexture = this.transform.FindChild("background_color").GetComponent<UISprite>();
		m_TableCover = this.transform.FindChild("background_tablecover").gameObject;
	}
	
	
	public override void OnEnter()
	{
		base.OnEnter ();
		
		if(m_DicBackgroundColor.ContainsKey(UserData.instance.MyClassTableData.uid)){
			m_BackgroundTexture.color = m_DicBackgroundColor[UserData.instance.MyClassTableData.uid];
		}else{
			m_BackgroundTexture.color = m_DicBackgroundColor[0];
		}
		
		// The cover is shown for odd uids: uid 3 gives 3 % 2 = 1, so it is shown, while uid 2
		// gives 0, so it is hidden. A negative odd uid gives -1 in C#, so it is hidden too.
		if (1.Equals(UserData.instance.MyClassTableData.uid % 2)){
			m_TableCover.SetActive(true);
		}else{
			m_TableCover.SetActive(false);
		}
		
		this.transform.FindChild("AnimationManager").GetComponent<BaccaratAnimationManager>().ResetWinAnimation();
		
		m_Table.m_isSitAvaible = true;
		m_Table.gameObject.SetActive(true);
	}
	
	
	public override void OnLeave()
	{
		base.OnLeave ();
		
		// Each card is reset to its hidden pose: Front turned 90 degrees on Y so it is edge-on,
		// Back flat at the local origin, both at depth 32, and the card at unit scale.
		for(int i = 0 ; i < m_Table.m_listCard.Count ; i++)
		{
			m_Table.m_listCard[i].SetState(Card.CardState.Hide);
			m_Table.m_listCard[i].transform.FindChild("Front").localRotation = Quaternion.Euler(new Vector3(0,90,0));
			m_Table.m_listCard[i].transform.FindChild("Back").localRotation = Quaternion.Euler(new Vector3(0,0,0));
			
			m_Table.m_listCard[i].transform.FindChild("Front").GetComponent<UISprite>().depth = 32;
			m_Table.m_listCard[i].transform.FindChild("Back").GetComponent<UISprite>().depth = 32;
			
			m_Table.m_listCard[i].transform.FindChild("Back").localPosition = Vector3.zero;
			m_Table.m_listCard[i].transform.localScale = Vector3.one;
		}
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	public bool isPlaying
	{
		get{return m_Table.m_IsNBetted;}
	}
	/// <summary>
	/// The sound tag and the popup request apply only when sliding in; sliding out just runs the
	/// base behaviour.
	/// </summary>
	public override void SlideInOut (bool In)
	{
		base.SlideInOut (In);
		if(In){
			BaseSingleton<MgrSound>.Instance.SetVolumeGameTag(SoundTag.Baccarat);
			
			m_Root.Notify(NOTIFICATION_TYPE.ShowIAMPopup,POSITION_KEYWORD.BACCARAT_GAME,null);
		}
		
	}
}
