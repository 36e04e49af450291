using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static StartTests;

// The daily dungeon as the player reaches it: the lobby's daily dungeon button against the server
// stand-in on loopback, DailyDungeonUI's buttons, the battle field with the daily dungeon's waves,
// the result popup and what the server then holds. The stand-in engine fires no animation events,
// so no hero attack lands: the boss is killed the way a meteor or a bomb does (PercentDamage).
[Collection("GameManager")]
public class DailyDungeonTests
{
	const string UI = "/UI Root/DailyDungeonUI/";

	// Runs frames of 0.05 s until bDone or the time is up (game time; the network gets real time).
	static void Run( float fSeconds, Func<bool> bDone = null )
	{
		for ( float t = 0; t < fSeconds && ( bDone == null || !bDone() ) && Engine.Exceptions.Count == 0; t += 0.05f )
		{
			Engine.Step( 0.05f );
			Thread.Sleep( 1 );
		}
		Assert.Empty( Engine.Exceptions );
		if ( bDone != null )
		{
			Assert.True( bDone() );
		}
	}


	static string Message()
	{
		return GameManager.Instance.mMsgPopup.transform.Find( "MsgLabel" ).GetComponent<UILabel>().text;
	}

	static List<Enemy> Monsters()
	{
		return GameManager.Instance.mHero.mEnemyList.FindAll( e => e.mMonsterData.meType != MonsterData.Type.MapObject );
	}

	// The game started for the data folder, in the lobby after its wait for an ad, with the server
	// day away from its reset time.
	static DailyDungeonUI Open( string sDataPath, int iChannelPort )
	{
		NetworkManager.Instance.CloseAll();
		StartTests.StartGame( sDataPath, iChannelPort );
		Run( 12f, () => !GameManager.Instance.mWaitingPopup );
		GameManager.Instance.mServerDateTime = GameManager.Instance.mServerDateTime.Date.AddHours( 12 );
		MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickDailyDungeonButton();
		return MainRootUI.mDailyDungeonUI.GetComponent<DailyDungeonUI>();
	}

	static void Game( Action<Account, RefData, string, int> Body )
	{
		string sDataPath = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
		Server oServer = new Server();
		int[] iaPort = oServer.Start( "127.0.0.1", 0, 0, 0 );
		try
		{
			StartTests.StartGame( sDataPath, iaPort[0] );
			Body( Assert.Single( oServer.mHandlers.mIDDic.Values ), oServer.mHandlers.mRefData, sDataPath, iaPort[0] );
		}
		finally
		{
			NetworkManager.Instance.CloseAll();
			oServer.Stop();
			Directory.Delete( sDataPath, true );
		}
	}

	// In the field after the start countdown: the opening waves of the daily dungeon's wave table
	// at its wave level.
	static GameManager InField( DailyDungeonData oData )
	{
		GameManager oGame = GameManager.Instance;
		Run( 10f, () => oGame.mHero && oGame.mfPlayTime > DEF.START_COUNTDOWN && oGame.miWaveIndex == 3 );
		Assert.Equal( BattleFieldType.DailyDungeon, oGame.meBattleFieldType );
		Assert.Same( oData, oGame.mCurDailyDungeonData );
		WaveData oRow = oGame.mDailyDungeonWaveTable.GetWave( 1 );
		Assert.Same( oRow, oGame.mCurWaveData );
		foreach ( Enemy oEnemy in Monsters() )
		{
			Assert.InRange( oEnemy.miLevel, oData.miWaveLevel, oData.miWaveLevel + 1 );
			int iPerWave = oEnemy.mMonsterData.meATKType == MonsterData.AttackType.Near ? oRow.miEnemyCount : oRow.miRangeEnemyCount;
			Assert.Equal( iPerWave, Monsters().FindAll( e => e.mMonsterData == oEnemy.mMonsterData && e.miLevel == oEnemy.miLevel ).Count );
		}
		return oGame;
	}

	// The waves up to the 10th, whose boss is the dungeon's; killed, it ends the dungeon as a clear.
	static void KillTheBoss( GameManager oGame )
	{
		while ( !Monsters().Exists( e => e.meGrade == EnemyGrade.Boss ) )
		{
			List<Enemy> OldList = Monsters();
			for ( int i = 3; i < OldList.Count; i++ )
			{
				OldList[i].PercentDamage( 100 );
			}
			oGame.mfTimeLimit = 60;
			Run( 1f );
		}
		Enemy oBoss = Assert.Single( Monsters(), e => e.meGrade == EnemyGrade.Boss );
		Assert.Equal( oGame.mCurDailyDungeonData.miBossCode, oBoss.mMonsterData.miCode );
		oBoss.PercentDamage( 100 );
		Run( 10f, () => oGame.mResultPopup && !oGame.mWaitingPopup );
		Run( 3.5f );
		Assert.Equal( GameManager.FieldResult.DailyDungeonClear, oGame.meFieldResult );
	}

	static void BackToLobby( GameManager oGame )
	{
		oGame.mResultPopup.GetComponent<ResultPopupUI>().ClickOKButton();
		Run( 3f, () => MainRootUI.mLobbyUI && MainRootUI.mLobbyUI.activeSelf );
	}

	// A new user (hero level 1, a ticket, 50 cubic): each difficulty's level and reward as the server
	// sent them and the ticket count; Normal is above the hero's level; Easy goes in with the ticket,
	// its boss is killed and the clear gives its gold, on the server too, and takes the ticket (the
	// clear's popup stays a clear past the time limit). With none, the recharge's OK takes the cubic
	// (the server gives the ticket) and goes in; the time limit ends it as a fail that gives nothing
	// and keeps the ticket. The back button leaves.
	[Fact]
	public void TheDailyDungeonIsClearedForItsRewardAndWithNoTicketRechargedForCubic()
	{
		Game( delegate( Account oAccount, RefData oRefData, string sDataPath, int iChannelPort )
		{
			DailyDungeonUI oUI = Open( sDataPath, iChannelPort );
			GameManager oGame = GameManager.Instance;
			for ( int i = 1; i <= 4; i++ )
			{
				DailyDungeonData oData = oGame.mDailyDungeonTable.Get( oGame.miDay, (DailyDungeonData.Difficulty)i );
				ReceiveRefDailyDungeon oRef = oRefData.mDailyDungeonDic[oData.miCode];
				string sButton = UI + "RightPanel/Diff0" + i + "Btn/";
				Assert.Equal( oRef.msLevel.ToString(), Label( sButton + "Level" ) );
				Assert.Equal( oRef.miRewardItem > 0, Engine.FindExisting( sButton + "ItemNameLabel" ).activeSelf );
				Assert.Equal( oRef.miRewardItem > 0 ? LM.GetDic( oGame.mItemTable.Get( oRef.miRewardItem ).mName ) : "G" + oRef.miRewardGold,
					Label( sButton + ( oRef.miRewardItem > 0 ? "ItemNameLabel" : "GoldLabel" ) ) );
			}
			Assert.Equal( "1/1", Label( UI + "RightPanel/TicketBack/TicketCountLabel" ) );
			DailyDungeonData oEasy = oGame.mDailyDungeonTable.Get( oGame.miDay, DailyDungeonData.Difficulty.Easy );
			Assert.Equal( oGame.mBossTable.Get( oEasy.miBossCode ).mEngName, Label( UI + "BossName" ) );

			oUI.ClickDiff02Button();
			oUI.ClickGoDungeonButton();
			Assert.Equal( LM.GetMsg( LM.DAILYDUNGEON_CANNOT_GOFIELD_LESSHEROLEVEL ), Message() );
			oGame.mMsgPopup.GetComponent<MsgPopupUI>().ClickOKButton();
			Run( 1f );
			Assert.True( MainRootUI.mDailyDungeonUI.activeSelf );
			Assert.False( oGame.mbBattleField );

			int iGold = oAccount.miGold;
			oUI.ClickDiff01Button();
			oUI.ClickGoDungeonButton();
			KillTheBoss( InField( oEasy ) );
			string sPopup = "/UI Root/" + oGame.mResultPopup.name;
			Assert.Equal( "G" + oEasy.miRewardGold, Label( sPopup + "/GoldBackSprite/GoldLabel" ) );
			// Left open past the field's time limit, the clear stays a clear.
			Run( 70f );
			Assert.Equal( GameManager.FieldResult.DailyDungeonClear, oGame.meFieldResult );
			Assert.Equal( "G" + oEasy.miRewardGold, Label( "/UI Root/" + oGame.mResultPopup.name + "/GoldBackSprite/GoldLabel" ) );
			Assert.Equal( iGold + oEasy.miRewardGold, oAccount.miGold );
			Assert.Equal( 0, oAccount.miTicket );
			Assert.Equal( 0, oGame.miDailyDungeonTicketCount );
			BackToLobby( oGame );
			Assert.Equal( oAccount.miGold.ToString(), Label( "/UI Root/ResourceUI/Gold/GoldLabel" ) );

			// No ticket: the recharge for the dungeon's cubic.
			MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickDailyDungeonButton();
			Assert.Equal( "0/1", Label( UI + "RightPanel/TicketBack/TicketCountLabel" ) );
			int iCubic = oAccount.miCubic;
			oUI.ClickGoDungeonButton();
			Assert.Equal( LM.GetMsg( LM.DAILYDUNGEON_RECHARGE_ENTER01 ) + oEasy.miCubic + LM.GetMsg( LM.DAILYDUNGEON_RECHARGE_ENTER02 ), Message() );
			oGame.mMsgPopup.GetComponent<MsgPopupUI>().ClickOKButton();
			InField( oEasy );
			Assert.Equal( iCubic - oEasy.miCubic, oGame.miCubic );
			Assert.Equal( iCubic - oEasy.miCubic, oAccount.miCubic );
			Assert.Equal( 1, oAccount.miTicket );

			// The time limit: a fail, with nothing given and the ticket kept.
			Run( 70f, () => oGame.mResultPopup && !oGame.mWaitingPopup );
			Run( 3.5f );
			Assert.Equal( GameManager.FieldResult.DailyDungeonFail, oGame.meFieldResult );
			sPopup = "/UI Root/" + oGame.mResultPopup.name;
			Assert.Equal( "G0", Label( sPopup + "/GoldBackSprite/GoldLabel" ) );
			Assert.Equal( 0, Engine.FindExisting( sPopup + "/ItemView/ScrollView/Grid" ).transform.childCount );
			Assert.Contains( SoundManager.Instance.GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "DailyD_Fail" );
			BackToLobby( oGame );
			Assert.Equal( 1, oGame.miDailyDungeonTicketCount );
			Assert.Equal( 1, oAccount.miTicket );
			Assert.Equal( iGold + oEasy.miRewardGold, oAccount.miGold );

			MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickDailyDungeonButton();
			Assert.True( oGame.mUIBossGObj.activeSelf );
			oUI.ClickBackButton();
			Assert.True( MainRootUI.mLobbyUI.activeSelf );
			Assert.False( MainRootUI.mDailyDungeonUI.activeSelf );
			Assert.False( oGame.mUIBossGObj.activeSelf );
		} );
	}

	// The entry rules for a hero of level 3 (as Normal asks) with 15 cubic: Hard is above the level;
	// Normal lets the equal level in, and its clear gives its item, in the inventory and on the
	// server. With no ticket, the recharge for more cubic than the user has gives the code's message,
	// takes nothing and goes nowhere, and its OK opens the cubic shop. In the server's reset minutes
	// nobody goes in; after them, the new day's dungeon is shown.
	[Fact]
	public void EntryAsksTheHeroLevelThenATicketOrTheCubicAndNotInTheResetMinutes()
	{
		Game( delegate( Account oAccount, RefData oRefData, string sDataPath, int iChannelPort )
		{
			oAccount.mHeroList[0].miExp = 360;
			oAccount.miCubic = 15;
			DailyDungeonUI oUI = Open( sDataPath, iChannelPort );
			GameManager oGame = GameManager.Instance;
			Assert.Equal( 3, oGame.mUIHero.miLevel );

			oUI.ClickDiff03Button();
			oUI.ClickGoDungeonButton();
			Assert.Equal( LM.GetMsg( LM.DAILYDUNGEON_CANNOT_GOFIELD_LESSHEROLEVEL ), Message() );
			oGame.mMsgPopup.GetComponent<MsgPopupUI>().ClickOKButton();
			Run( 1f );
			Assert.False( oGame.mbBattleField );

			DailyDungeonData oNormal = oGame.mDailyDungeonTable.Get( oGame.miDay, DailyDungeonData.Difficulty.Normal );
			Assert.Equal( 3, oNormal.miHeroLevel );
			Assert.True( oNormal.miRewardItem > 0 );
			oUI.ClickDiff02Button();
			oUI.ClickGoDungeonButton();
			KillTheBoss( InField( oNormal ) );
			string sPopup = "/UI Root/" + oGame.mResultPopup.name;
			Assert.Equal( 1, Engine.FindExisting( sPopup + "/ItemView/ScrollView/Grid" ).transform.childCount );
			Assert.Equal( "G0", Label( sPopup + "/GoldBackSprite/GoldLabel" ) );
			Assert.Equal( 1, oGame.GetInventoryItem( oNormal.miRewardItem ).miCount );
			Assert.Equal( 1, oAccount.GetItemCount( oNormal.miRewardItem ) );
			Assert.Equal( 0, oAccount.miTicket );
			BackToLobby( oGame );

			MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickDailyDungeonButton();
			oUI.ClickGoDungeonButton();
			Assert.Equal( LM.GetMsg( LM.DAILYDUNGEON_RECHARGE_ENTER01 ) + oNormal.miCubic + LM.GetMsg( LM.DAILYDUNGEON_RECHARGE_ENTER02 ), Message() );
			oGame.mMsgPopup.GetComponent<MsgPopupUI>().ClickOKButton();
			Assert.Equal( LM.GetMsg( LM.DAILYDUNGEON_RECHARGE_INSUFFICIENCY_CUBIC ), Message() );
			Run( 1f );
			Assert.False( oGame.mbBattleField );
			Assert.Equal( 15, oGame.miCubic );
			Assert.Equal( 15, oAccount.miCubic );
			Assert.Equal( 0, oAccount.miTicket );
			oGame.mMsgPopup.GetComponent<MsgPopupUI>().ClickOKButton();
			Assert.True( MainRootUI.mShopUI.activeSelf );
			Assert.False( MainRootUI.mDailyDungeonUI.activeSelf );

			MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickDailyDungeonButton();
			oGame.mServerDateTime = oGame.mServerDateTime.Date.AddMinutes( DEF.SERVER_DAYRESET_MINUTE - 2 );
			oUI.ClickGoDungeonButton();
			Assert.Equal( LM.GetMsg( LM.DAILYDUNGEON_CANNOT_GOFIELD_SERVER_DAYRESET ), Message() );
			Run( 0.1f );
			Assert.Equal( LM.GetMsg( LM.DAILYDUNGEON_SERVER_DAYRESET ), Label( UI + "RightPanel/RemainTimeLabel" ) );
			Assert.False( oGame.mbBattleField );

			oGame.mServerDateTime = oGame.mServerDateTime.AddDays( 2 ).AddMinutes( 3 );
			Run( 0.1f );
			DailyDungeonData oEasy = oGame.mDailyDungeonTable.Get( oGame.miDay, DailyDungeonData.Difficulty.Easy );
			Assert.Equal( oGame.mBossTable.Get( oEasy.miBossCode ).mEngName, Label( UI + "BossName" ) );
		} );
	}
}
