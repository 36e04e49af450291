/*
 * Shows last week's rank, score and reward, and claims the reward on OK. Show looks in
 * mLastLeagueRankList for the row whose nick equals the user's nick. It builds mRewardData from
 * that rank's row in the reward table for miLastLeagueIndex, then fills the labels. OK queues the
 * reward packet; when the waiting popup ends, EndReceiveLeagueReward adds the reward locally,
 * zeroes miLeagueRewardCount and hides the popup.
 */
using UnityEngine;

/// <summary>
/// Last week's league result (GameManager.ShowLeagueRewardPopup): the player's place and score
/// in mLastLeagueRankList, and the LeagueReward row of that place, which OK takes from the server
/// (PT_G_TCP_LEAGUE_REWARD).
/// </summary>
public class LeagueRewardPopupUI : MonoBehaviour
{
	/// <summary>
	/// This stays null unless Show finds the user's row with a matching reward row, and then
	/// EndReceiveLeagueReward adds nothing.
	/// </summary>
	RewardData mRewardData;

	public void ClickOKButton()
	{
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_LEAGUE_REWARD, null );
		// The reward is added only in the callback after the reply, not at the click.
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_LEAGUE_REWARD, EndReceiveLeagueReward );
	}

	public void EndReceiveLeagueReward()
	{
		if ( mRewardData != null )
		{
			GameManager.Instance.AddReward( mRewardData );
		}
		// With the count at 0, LobbyUI.Init no longer asks for the reward list or opens this
		// popup.
		GameManager.Instance.miLeagueRewardCount = 0;
		GameManager.Instance.HideLeagueRewardPopup();
	}

	public void Show()
	{
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		UILabel oRankLabel = transform.FindChild( "RankLabel" ).GetComponent<UILabel>();
		UILabel oScoreLabel = transform.FindChild( "ScoreLabel" ).GetComponent<UILabel>();

		// A player who did not play last week has no row.
		oRankLabel.text = "-";
		oScoreLabel.text = "0";
		// The loop does not stop at a match, so if the nick appears twice the last matching row
		// wins.
		foreach ( LeagueRank oLeagueRank in GameManager.Instance.mLastLeagueRankList )
		{
			if ( oLeagueRank.mNick == GameManager.Instance.mUserNick )
			{
				oRankLabel.text = oLeagueRank.miRank.ToString();
				oScoreLabel.text = oLeagueRank.miScore.ToString();

				// Example: rank 5 with a row covering ranks 1 to 10 for this league gives that
				// row. A rank outside every range leaves the rank and score shown but no reward.
				LeagueRewardData oLeagueRewardData = GameManager.Instance.mLeagueRewardTable.Get( GameManager.Instance.miLastLeagueIndex, oLeagueRank.miRank );
				if ( oLeagueRewardData != null )
				{
					mRewardData = new RewardData();
					mRewardData.meRewardType = oLeagueRewardData.meRewardType;
					mRewardData.miItemCode = oLeagueRewardData.miItemCode;
					mRewardData.miValue = oLeagueRewardData.miValue;
				}
			}
		}

		// 보상 : 골드, 큐빅 또는 아이템과 그 수
		UILabel oRewardLabel = transform.FindChild( "RewardLabel" ).GetComponent<UILabel>();
		oRewardLabel.text = string.Empty;
		if ( mRewardData == null )
		{
			return;
		}
		// Every type other than gold or cubic is shown as an item: its name and then the count.
		if ( mRewardData.meRewardType == RewardType.AddGold )
		{
			oRewardLabel.text = mRewardData.miValue + " " + LM.GetDic( "골드" );
		}
		else if ( mRewardData.meRewardType == RewardType.AddCubic )
		{
			oRewardLabel.text = mRewardData.miValue + " " + LM.GetDic( "큐빅" );
		}
		else
		{
			oRewardLabel.text = LM.GetDic( GameManager.Instance.mItemTable.Get( mRewardData.miItemCode ).mName ) + " x" + mRewardData.miValue;
		}
	}

	void Awake()
	{
		UILabel oLabel;

		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "리그 보상" );

		oLabel = transform.FindChild( "RankNameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "순위" );

		oLabel = transform.FindChild( "ScoreNameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "점수" );

		oLabel = transform.FindChild( "OKButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "확인" );
	}

	void Update()
	{
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			// The back key claims the reward like OK, so the popup cannot be closed without
			// sending the request.
			ClickOKButton();
		}
	}
}
