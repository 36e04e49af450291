/*
 * Show reads the nick, exp, gold, cubic and league rank from GameManager once, so the labels keep
 * those values until Show is called again. Closing by button or back key hides the popup through
 * GameManager, and Awake sets the fixed localized labels.
 */
using UnityEngine;

/// <summary>
/// The player's own info (GameManager.ShowUserInfoPopup): nick, level and exp, gold and cubic,
/// and this week's league score.
/// </summary>
public class UserInfoPopupUI : MonoBehaviour
{
	public void ClickCloseButton()
	{
		GameManager.Instance.HideUserInfoPopup();
	}

	public void Show()
	{
		// The popup is parented under the UI root at its origin with unit scale, so the prefab
		// shows at its own size.
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		GameManager oGameManager = GameManager.Instance;

		UILabel oLabel = transform.FindChild( "NickLabel" ).GetComponent<UILabel>();
		oLabel.text = oGameManager.mUserNick;

		oLabel = transform.FindChild( "LevelLabel" ).GetComponent<UILabel>();
		oLabel.text = "Lv." + oGameManager.mExpTable.GetUserLevel( oGameManager.miUserExp );

		// Same gauge and percent as the result popup's user exp.
		UIProgressBar oExpGauge = transform.FindChild( "ExpGauge" ).GetComponent<UIProgressBar>();
		oExpGauge.value = oGameManager.mExpTable.GetUserExpGauge( oGameManager.miUserExp );
		oLabel = transform.FindChild( "ExpGauge/Thumb/Label" ).GetComponent<UILabel>();
		// The percent is floored, so a gauge of 0.999 reads 99%, never 100% before it is full.
		oLabel.text = Mathf.FloorToInt( oExpGauge.value * 100.0f ) + "%";

		oLabel = transform.FindChild( "GoldLabel" ).GetComponent<UILabel>();
		oLabel.text = oGameManager.miGold.ToString();

		oLabel = transform.FindChild( "CubicLabel" ).GetComponent<UILabel>();
		oLabel.text = oGameManager.miCubic.ToString();

		// 이번 주 최고 점수 ( 내 줄 )
		LeagueRank oMyLeagueRank = oGameManager.GetMyLeagueRank( 0 );
		oLabel = transform.FindChild( "ScoreLabel" ).GetComponent<UILabel>();
		// GetMyLeagueRank may give null, and then the score reads 0.
		oLabel.text = LM.GetDic( "최고 점수" ) + " : " + ( ( oMyLeagueRank != null ) ? oMyLeagueRank.miScore : 0 );
	}

	void Awake()
	{
		UILabel oLabel;

		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "유저 정보" );

		oLabel = transform.FindChild( "CloseButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "닫기" );
	}

	void Update()
	{
		// The back key takes the same path as the close button.
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickCloseButton();
		}
	}
}
