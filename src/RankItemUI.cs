/*
 * Fills one row of a reusable ranking scroll list. RankItemCellData carries a LeagueRank, the
 * lobby and an index. UpdateData writes the rank, hero icon, present marker, nickname, own-row
 * highlight and score into the row, and keeps the lobby and index so that a click can open that
 * entry's hero info.
 */
using UnityEngine;


public class RankItemCellData : IReuseCellData
{
    /// <summary>
    /// Backs the Index property; miIndex is a separate field, and miIndex is the one the row stores
    /// for clicks.
    /// </summary>
    private int _mIndex;
    public int miIndex;

    public LeagueRank mLeagueRank;
    public LobbyUI mLobbyUI;

    public int Index
    {
        get
        {
            return _mIndex;
        }

        set
        {
            _mIndex = value;
        }
    }
}

public class RankItemUI : UIReuseScrollViewCell
{
    private LobbyUI mLobbyUI;
    private int miIndex;

    /// <summary>
    /// Does nothing until UpdateData has set mLobbyUI; Unity's bool conversion is also false for a
    /// destroyed lobby object.
    /// </summary>
    public void ClidkRankItem()
    {
        if( mLobbyUI )
            mLobbyUI.ShowRankHeroInfo( miIndex );
    }

    /// <summary>
    /// Rows are reused for different ranks, so each marker is switched on or off explicitly to
    /// clear what the previous entry showed.
    /// </summary>
    public void SetRankItem( LeagueRank oLeagueRank )
    {
        UILabel oLabel = transform.FindChild( "RankLabel" ).GetComponent< UILabel >();

        oLabel.text = ( oLeagueRank.miRank ).ToString();

        HeroData oCacheHero = GameManager.Instance.mHeroTable.Get( oLeagueRank.miHeroCode );
        
        UITexture oIcon = transform.FindChild( "Icon" ).GetComponent< UITexture >();

        // Resources.Load returns null when no texture sits at that path, which leaves the icon
        // blank.
        oIcon.mainTexture = Resources.Load< Texture >( "UI/Static Sprite/Unit_Photo/" + oCacheHero.mPrefabName );

        // PresentBox
        GameObject oPresentGObj = transform.FindChild( "PresentBoxSprite" ).gameObject;

        if( GameManager.Instance.IsSendPresentLeagueUser( oLeagueRank.mNick ) == true )
            oPresentGObj.SetActive( true );
        else
            oPresentGObj.SetActive( false);

        UILabel oNickLabel = transform.FindChild( "NickLabel" ).GetComponent< UILabel >();

        oNickLabel.text = oLeagueRank.mNick;

        // Highlights the row whose nickname equals the current user's.
        if( oLeagueRank.mNick == GameManager.Instance.mUserNick )
            transform.FindChild( "Select" ).gameObject.SetActive( true );
        else
            transform.FindChild( "Select" ).gameObject.SetActive( false );

        UILabel oScoreLabel = transform.FindChild( "ScoreLabel" ).GetComponent< UILabel >();

        oScoreLabel.text = oLeagueRank.miScore.ToString();
    }

    public override void UpdateData(IReuseCellData CellData)
    {
        // The cast throws if another cell data type is passed in.
        RankItemCellData data = ( RankItemCellData)CellData;
        SetRankItem( data.mLeagueRank);
        mLobbyUI = data.mLobbyUI;
        miIndex = data.miIndex;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
