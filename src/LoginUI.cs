using UnityEngine;
using System;

/// <summary>
/// The Login scene: asks the channel server for the game server, registers this device's account
/// on the first start (its id is kept in PlayerPrefs) or logs in, loads the reference data, the
/// heroes, the items, the explore dungeons, the missions, the mails and the league ranks, then goes
/// to the lobby.
/// </summary>
public class LoginUI : MonoBehaviour
{
	const string PLATFORM = "AOS";
	const string VERSION = "1.0.0";

	void Start()
	{
		NetworkManager.Instance.mPlatform = PLATFORM;
		NetworkManager.Instance.mServerVersion = VERSION;

		NetworkInGame.AddSendPacket( PacketType.PT_L_TCP_CHANNEL_INFO, new SendChannelInfo( PLATFORM, VERSION ) );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_L_TCP_CHANNEL_INFO, EndChannelInfo );
	}

	void EndChannelInfo()
	{
		if ( PlayerPrefs.HasKey( "UserID" ) )
		{
			NetworkManager.Instance.mUserId = PlayerPrefs.GetString( "UserID" );
			Login();
		}
		else
		{
			Register();
		}
	}

	// 첫 실행, 또는 서버가 계정을 모를 때 : 기기의 계정을 등록한다
	void Register()
	{
		NetworkManager.Instance.mUserId = Guid.NewGuid().ToString( "N" );
		string Nick = "Guest" + UnityEngine.Random.Range( 1000, 10000 );
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_ACCOUNT_REGID, new SendRegID( NetworkManager.Instance.mUserId, VERSION, Nick ) );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_ACCOUNT_REGID, EndRegID );
	}

	void EndRegID()
	{
		PlayerPrefs.SetString( "UserID", NetworkManager.Instance.mUserId );
		Login();
	}

	void Login()
	{
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_ACCOUNT_LOGIN, new SendLogin( PLATFORM, NetworkManager.Instance.mUserId, VERSION ) );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_ACCOUNT_LOGIN, LoadUserData, Register );
	}

	void LoadUserData()
	{
		foreach ( DEF.REF_TABLE_TYPE eTableType in Enum.GetValues( typeof( DEF.REF_TABLE_TYPE ) ) )
		{
			NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_REFDATA, new SendRefData( (byte)eTableType ) );
		}
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_HERO_LIST, null );
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_ITEM_LIST, null );
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_EXPLOREDUNGEON_LIST, null );
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_MISSION_LIST, null );
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_MAIL_LIST, null );
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_LEAGUERANK_LIST, new SendLeagueRankList( GameManager.Instance.miLeagueIndex, GameManager.Instance.miLeagueGroup, (byte)LeagueWeekType.ThisWeek ) );
		GameManager.Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_LEAGUERANK_LIST, EndLoadUserData );
	}

	void EndLoadUserData()
	{
		GameManager.Instance.UpdateUserData();
		GameManager.Instance.LoadUIHero();
		GameManager.Instance.LoadUIBoss();
		GameManager.Instance.LoadMain( MainRootUI.UIType.Lobby );
	}
}
