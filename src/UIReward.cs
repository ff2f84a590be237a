/*
 * Shows the reward panel after a stage or quest, filling up to five fixed reward slots and
 * spreading the visible ones evenly across a container. ShowReward wraps one reward panel, finding
 * its box, label base, label and picture children by name. Show rebuilds the ShowReward list from
 * the rewards panels, hides them all, then calls UpdateUI. UpdateUI fills either the quest's money
 * and feat or the stage bonus's money, feat, role, army and angel pictures. Each setter adds its
 * panel to m_showObjs when it is visible, and layout then places the panels in the order the
 * setters ran.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowReward
{
	public UIPanel	m_main;
	public UISprite	m_box;
	public UISprite m_labelBase;
	public UILabel	m_label;
	public UISprite	m_pic;

	public ShowReward()
	{
	}

	/// <summary>
	/// A null panel returns early and leaves the fields null. Otherwise each named child must exist
	/// under the panel.
	/// </summary>
	public void SetGameObject(UIPanel main)
	{
		if(main == null)
			return;

		m_main			= main;

		Transform trans	= m_main.transform.FindChild( "Sprite(Box)" );
		m_box			= trans.GetComponent<UISprite>();

		trans			= m_main.transform.FindChild( "Sprite(Label)" );
		m_labelBase		= trans.GetComponent<UISprite>();

		// The label is found under the label base sprite, not directly under the panel.
		trans			= m_labelBase.transform.FindChild("Label" );
		m_label			= trans.GetComponent<UILabel>();

		trans			= m_main.transform.FindChild( "Sprite(Pic)" );
		m_pic			= trans.GetComponent<UISprite>();
	}
}

public class UIReward : NGUIChildGUI 
{
	/// <summary>
	/// UI 實例名稱
	/// </summary>
	private const string	GUI_SMARTOBJECT_NAME		= "UIStageClear";
	/// <summary>
	/// 介面容器
	/// </summary>
	public UIWidget		container;
	/// <summary>
	/// 完成任務Title
	/// </summary>
	public UISprite		completedTitle;
	/// <summary>
	/// Slots are fixed by position: 0 is money, 1 feat, 2 role, 3 army and 4 angel pictures, so at
	/// least five panels are needed.
	/// </summary>
	public UIPanel[] rewards;

	/// <summary>
	/// 奖励信息
	/// </summary>
	private StageBonusData	m_BonusInfo;
	/// <summary>
	/// 任務獎勵的GUID
	/// </summary>
	private int m_QuestGUID;
    /// <summary>
	/// 獎勵項目列表
	/// </summary>
	private List<ShowReward> m_showRewards = new List<ShowReward>();

	/// <summary>
	/// Visible reward panels in display order, rebuilt on each UpdateUI.
	/// </summary>
	private List<Transform> m_showObjs = new List<Transform>();
	
	private UIReward() : base( "UIStageClear" ) {}

	/// <summary>
	/// 打開UI
	/// </summary>
	public override void Show()
	{
		base.Show();
		m_showRewards.Clear();
		// 拿取所有項目
		for(int i = 0; i<rewards.Length; i++)
		{
			ShowReward reward = new ShowReward();
			reward.SetGameObject(rewards[i]);
			reward.m_main.gameObject.SetActive(false);
			m_showRewards.Add(reward);
		}

		UpdateUI();
	}

	/// <summary>
	/// 關閉UI
	/// </summary>
	public override void Hide()
	{
		base.Hide();
	}

	/// <summary>
	/// 配合關卡打開
	/// </summary>
	public void OpenUIForStage()
	{
		// A GUID of 0 selects the stage branch in UpdateUI.
		m_QuestGUID =0;
		Show();
	}

	/// <summary>
	/// 配合任務打開
	/// </summary>
	public void OpenUIForQuest(int GUID)
	{
		// The GUID is stored before the check, so a non-positive value is kept even though the UI
		// is not shown.
		m_QuestGUID =GUID;

		if(GUID<=0)
		{
			Debug.LogError("任務獎勵GUID錯誤");
			return;
		}
		Show();
	}

	/// <summary>
	/// 更新UI
	/// </summary>
	public void UpdateUI()
	{
		m_showObjs.Clear();

		int titleType;
		// Quest rewards show only money and feat. The stage branch also fills role, army and angel
		// pictures.
		if(m_QuestGUID>0)
		{
			QuestDBF	Data		= GameDataDB.QuestDB.GetData(m_QuestGUID);
			//金钱(m_QuestGUID开头的都是任务Data)
			SetMoney(Data.Money);
			//战功
			SetFeat(Data.Feat);
			if(Data.Type == QuestDBF.MissionType.TYPE_SUB_STORY)
				titleType = 2202;
			else
				titleType = 2201;
		}
		else
		{
			// 金錢
			m_BonusInfo = EOA4Application.instance.m_StageSystem.getStageBonus();
			// m_BonusInfo is assigned here because SetRole and SetArmy read it to decide their
			// visibility.
			SetMoney(m_BonusInfo.Money);
			// 功勛
			SetFeat(m_BonusInfo.Feat);
			// 角色
			SetRole(m_BonusInfo.RoleGUID);
			// 兵種
			SetArmy(m_BonusInfo.ArmyGUID);
			// 天使畫
			SetAngelPicture(m_BonusInfo.AngelPictureGUID);

			// 完成任務標題
			titleType = 2203;
		}

		// 完成任務標題
		if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
		{
			// The title sprite follows the language. Other languages keep the current sprite.
			switch(titleType)
			{
			case 2201:
				Utility.ChangeAtlasSprite(completedTitle,"Atlas_Reward01","RewardTitle1(GBK)");
				break;
			case 2202:
				Utility.ChangeAtlasSprite(completedTitle,"Atlas_Reward01","RewardTitle2(GBK)");
				break;
			case 2203:
				Utility.ChangeAtlasSprite(completedTitle,"Atlas_Reward01","RewardTitle3(GBK)");
				break;
			}
		}
		else if(EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.TraditionalChinese)
		{
			switch(titleType)
			{
			case 2201:
				Utility.ChangeAtlasSprite(completedTitle,"Atlas_Reward01","RewardTitle1");
				break;
			case 2202:
				Utility.ChangeAtlasSprite(completedTitle,"Atlas_Reward01","RewardTitle2");
				break;
			case 2203:
				Utility.ChangeAtlasSprite(completedTitle,"Atlas_Reward01","RewardTitle3");
				break;
			}
		}
		// 設置位子
		float attachX				= container.drawingDimensions.x;
		float distanceUnit			= container.drawingDimensions.z;
		float[] rewardXs			= new float[9];		//設定9等份
		for(int i=0; i<9; i++)
		{
			// Nine evenly spaced X positions from the container's left edge to its right edge; for
			// example, edges -400 and 400 give -400, -300 and so on up to 400.
			rewardXs[i]				= attachX + (distanceUnit - attachX) / 8 * i;
		}

		for(int i=0; i<m_showObjs.Count; i++)
		{
			// Takes every second position, centred on the middle one. One visible panel uses
			// position 4; three use 2, 4 and 6; five use 0, 2, 4, 6 and 8.
			m_showObjs[i].localPosition		= new Vector3( rewardXs[(5-m_showObjs.Count)+i * 2], 0.0f, 0.0f );
		}
	}

	private void SetMoney(int iMoney)
	{
		m_showRewards[0].m_label.text	= GameDataDB.GetString(5060) +  iMoney.ToString();
		// The label is written even when the amount is zero, but the panel is only shown for a
		// positive amount.
		m_showRewards[0].m_main.gameObject.SetActive((iMoney > 0));
		if(m_showRewards[0].m_main.gameObject.activeSelf)
		{
			m_showObjs.Add(m_showRewards[0].m_main.transform);
		}
	}

	private void SetFeat(int iFeat)
	{
		m_showRewards[1].m_label.text	= GameDataDB.GetString(5061) + iFeat.ToString();
		m_showRewards[1].m_main.gameObject.SetActive((iFeat > 0));
		if(m_showRewards[1].m_main.gameObject.activeSelf)
		{
			m_showObjs.Add(m_showRewards[1].m_main.transform);
		}
	}

	private void SetRole(int iGUID)
	{
		RoleDBF data				= GameDataDB.RoleDB.GetData( iGUID );
		if( data != null )
		{
			string strName			= GameDataDB.GetString( data.RoleName );
			m_showRewards[2].m_label.text = GameDataDB.GetString(5062) + strName;
		}
		// Visibility comes from m_BonusInfo.RoleGUID, so a positive GUID without a RoleDBF row
		// shows the panel with its existing label.
		m_showRewards[2].m_main.gameObject.SetActive( (m_BonusInfo.RoleGUID > 0) );
		if(m_showRewards[2].m_main.gameObject.activeSelf)
		{
			m_showObjs.Add(m_showRewards[2].m_main.transform);
		}
	}

	private void SetArmy(int iGUID)
	{
		ArmyDBF data				= GameDataDB.ArmyDB.GetData( iGUID );
		if( data != null )
		{
			ArmyAbilityDBF ability	= GameDataDB.ArmyAbilityDB.GetData( data.ArmyAbility );
			string strName			= GameDataDB.GetString( ability.ArmyName );
			m_showRewards[3].m_label.text = GameDataDB.GetString(5063) + strName;
		}
		m_showRewards[3].m_main.gameObject.SetActive( (m_BonusInfo.ArmyGUID > 0) );
		if(m_showRewards[3].m_main.gameObject.activeSelf)
		{
			m_showObjs.Add(m_showRewards[3].m_main.transform);
		}
	}

	private void SetAngelPicture(int[] iGUIDs)
	{
		m_showRewards[4].m_label.text	= GameDataDB.GetString(5064);
		string split					= string.Empty;
		// The separator becomes a newline after the first GUID whether or not that GUID resolved.
		// For example, two found names give the header, the first name, a newline, then the second
		// name.
		foreach( int iGUID in iGUIDs )
		{
			AngelPictureDBF data	= GameDataDB.AngelPictureDB.GetData( iGUID );
			if( data != null )
			{
				string strName		= GameDataDB.GetString( data.PictureName );
				m_showRewards[4].m_label.text = m_showRewards[4].m_label.text + split + strName;
			}
			split					= "\n";
		}
		// Shown whenever the array is non-empty, even if no GUID resolved.
		m_showRewards[4].m_main.gameObject.SetActive( (iGUIDs.Length > 0) );
		if(m_showRewards[4].m_main.gameObject.activeSelf)
		{
			m_showObjs.Add(m_showRewards[4].m_main.transform);
		}
	}
}
