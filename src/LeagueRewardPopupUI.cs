using UnityEngine;

/// <summary>
/// Last week's league result (GameManager.ShowLeagueRewardPopup): the player's place and score
/// in mLastLeagueRankList.
/// </summary>
public class LeagueRewardPopupUI : MonoBehaviour
{
	public void ClickOKButton()
	{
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
		foreach ( LeagueRank oLeagueRank in GameManager.Instance.mLastLeagueRankList )
		{
			if ( oLeagueRank.mNick == GameManager.Instance.mUserNick )
			{
				oRankLabel.text = oLeagueRank.miRank.ToString();
				oScoreLabel.text = oLeagueRank.miScore.ToString();
			}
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
			ClickOKButton();
		}
	}
}
