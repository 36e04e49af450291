using UnityEngine;

/// <summary>
/// A new best score in this week's league (GameManager.ShowNewRecordPopup): the player's row and
/// the row just below it, the one the player passed. There is no row below the last place.
/// </summary>
public class NewRecordPopupUI : MonoBehaviour
{
	public void ClickOKButton()
	{
		GameManager.Instance.HideNewRecordPopup();
	}

	public void Show( LeagueRank oMyLeagueRank, LeagueRank oDownLeagueRank )
	{
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		SetRank( transform.FindChild( "MyRank" ), oMyLeagueRank );

		Transform DownRankTransform = transform.FindChild( "DownRank" );
		if ( oDownLeagueRank != null )
		{
			DownRankTransform.gameObject.SetActive( true );
			SetRank( DownRankTransform, oDownLeagueRank );
		}
		else
		{
			DownRankTransform.gameObject.SetActive( false );
		}
	}

	// Same layout as a RankItemUI row.
	void SetRank( Transform RankTransform, LeagueRank oLeagueRank )
	{
		UILabel oLabel = RankTransform.FindChild( "RankLabel" ).GetComponent<UILabel>();
		oLabel.text = oLeagueRank.miRank.ToString();

		HeroData oHeroData = GameManager.Instance.mHeroTable.Get( oLeagueRank.miHeroCode );
		UITexture oIcon = RankTransform.FindChild( "Icon" ).GetComponent<UITexture>();
		oIcon.mainTexture = Resources.Load<Texture>( "UI/Static Sprite/Unit_Photo/" + oHeroData.mPrefabName );

		oLabel = RankTransform.FindChild( "NickLabel" ).GetComponent<UILabel>();
		oLabel.text = oLeagueRank.mNick;

		oLabel = RankTransform.FindChild( "ScoreLabel" ).GetComponent<UILabel>();
		oLabel.text = oLeagueRank.miScore.ToString();
	}

	void Awake()
	{
		UILabel oLabel;

		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "신기록 달성" );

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
