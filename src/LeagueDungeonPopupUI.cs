using UnityEngine;

/// <summary>
/// This week's league before going into the league (infinity) dungeon: the time left until the
/// league resets, the player's best score and place.
/// </summary>
public class LeagueDungeonPopupUI : MonoBehaviour
{
	public void ClickCloseButton()
	{
		GameManager.Instance.HideLeagueDungeonPopup();
	}

	public void Show()
	{
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		UILabel oLabel = transform.FindChild( "RemainTimeLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "남은 시간" ) + " : " + GameManager.Instance.GetServerLeagueRemainTimeStr();

		oLabel = transform.FindChild( "ScoreLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "최고 점수" ) + " : " + GameManager.Instance.miScore;

		// The player's own row; none until the rank list has been received.
		LeagueRank oMyLeagueRank = GameManager.Instance.GetMyLeagueRank( 0 );
		oLabel = transform.FindChild( "RankLabel" ).GetComponent<UILabel>();
		if ( oMyLeagueRank != null )
		{
			oLabel.text = LM.GetDic( "순위" ) + " : " + oMyLeagueRank.miRank;
		}
		else
		{
			oLabel.text = LM.GetDic( "순위" ) + " : -";
		}
	}

	void Awake()
	{
		UILabel oLabel;

		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "리그 던전" );

		oLabel = transform.FindChild( "CloseButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "닫기" );
	}

	void Update()
	{
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickCloseButton();
		}
	}
}
