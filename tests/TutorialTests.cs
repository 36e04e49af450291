using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The tutorial as the player reaches it: the game started against the server stand-in on loopback,
// the lobby's opening (GameManager.PlayTutorial), TutorialPopupUI's buttons for the
// dialogue and user-input rows, and the "Function" rows of TutorialCommandCoroutine on their own
// timers; the step done is kept in PlayerPrefs "TutorialStep".
[Collection("GameManager")]
public class TutorialTests
{
	static void Frames( Func<bool> bDone )
	{
		for ( int i = 0; i < 1000 && !bDone() && Engine.Exceptions.Count == 0; i++ )
		{
			Engine.Step( 0.05f );
			Thread.Sleep( 2 );
		}
		Assert.Empty( Engine.Exceptions );
		Assert.True( bDone() );
	}

	static void Run( Action<string, int> test )
	{
		string sDataPath = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
		Server oServer = new Server();
		int[] iaPort = oServer.Start( "127.0.0.1", 0, 0, 0 );
		try
		{
			Restart( sDataPath, iaPort[0] );
			test( sDataPath, iaPort[0] );
		}
		finally
		{
			NetworkManager.Instance.CloseAll();
			oServer.Stop();
			Directory.Delete( sDataPath, true );
		}
	}

	// The game (re)started in the lobby, after the lobby's wait for an ad.
	static void Restart( string sDataPath, int iChannelPort )
	{
		NetworkManager.Instance.CloseAll();
		StartTests.StartGame( sDataPath, iChannelPort );
		Frames( () => !GameManager.Instance.mWaitingPopup );
	}

	static void OpenLobby()
	{
		MainRootUI.HideAllShowUI( MainRootUI.UIType.Lobby );
	}

	// The text that the popup shows for a dialogue or user-input row.
	static string Shown( TutorialData oData )
	{
		GameObject oPopup = GameManager.Instance.mTutorialPopup;
		string sPath = oData.mCommand == "Dialogue" ? "Dialogue/TextLabel" : "TouchInput/MsgBackSprite/MsgLabel";
		return oPopup && oPopup.transform.Find( sPath.Split( '/' )[0] ).gameObject.activeSelf ? oPopup.transform.Find( sPath ).GetComponent<UILabel>().text : null;
	}

	// Taps through the rows of the step from iFirst on: each dialogue or user-input row must show
	// its text, in table order, before its tap; onRow sees each row as it shows.
	static void Play( int iStep, int iFirst = 0, Action<TutorialData> onRow = null )
	{
		GameManager oGame = GameManager.Instance;
		int iFirstIndex = oGame.mTutorialTable.GetStepFirstIndex( iStep );
		for ( int i = iFirst; i < oGame.mTutorialTable.GetStepDataCount( iStep ); i++ )
		{
			TutorialData oData = oGame.mTutorialTable.Get( iFirstIndex + i );
			if ( oData.mCommand == "Function" )
			{
				continue;
			}
			Frames( () => Shown( oData ) == oData.mValue && !oGame.mTutorialPopupUI.mbNext );
			onRow?.Invoke( oData );
			TutorialPopupUI oPopupUI = oGame.mTutorialPopupUI;
			if ( oData.mCommand == "Dialogue" )
			{
				oPopupUI.ClickDialogueNextButton();
			}
			else if ( oData.mTargetObj == "Anywhere" )
			{
				oPopupUI.ClickAnywhere();
			}
			else
			{
				// A user-input row waits for its own button: a tap elsewhere does nothing.
				oPopupUI.ClickAnywhere();
				Assert.False( oPopupUI.mbNext );
				oPopupUI.ClickUserClickButton();
			}
		}
		Frames( () => !oGame.mTutorialPopup );
		Assert.Equal( iStep, PlayerPrefs.GetInt( "TutorialStep", 0 ) );
	}

	[Fact]
	public void TheTutorialRunsEachStepInOrderAndItsFunctionsAndKeepsTheStepDone()
	{
		Run( ( sDataPath, iPort ) =>
		{
			GameManager oGame = GameManager.Instance;
			Assert.Equal( 0, PlayerPrefs.GetInt( "TutorialStep", 0 ) );

			// 1, as the first lobby opens: the tutorial field, its buttons pressed for the player, then its waves.
			Play( 1, 0, oData =>
			{
				if ( oData.mCommand == "UserInput" )
				{
					Assert.Equal( BattleFieldType.Tutorial, oGame.meBattleFieldType );
					Assert.True( oGame.mFieldUI );
				}
			} );
			Assert.Equal( BattleFieldType.Infinity, oGame.meBattleFieldType );

			// 2: the ring equipped, enhanced with the claw, a skill levelled, then all undone.
			Restart( sDataPath, iPort );
			oGame = GameManager.Instance;
			uint iSkillCode = oGame.mUIHero.mHeroData.miaSkillCode[0];
			Play( 2, 0, oData =>
			{
				if ( oData.mTargetObj == "EnhanceButton" && oData.mfClickX == 0 )
				{
					Assert.True( MainRootUI.mHeroManageUI.transform.Find( "ItemUpgrade" ).gameObject.activeSelf );
				}
				else if ( oData.mValue == oGame.mTutorialTable.Get( oGame.mTutorialTable.GetStepFirstIndex( 2 ) + 16 ).mValue )
				{
					Assert.True( oGame.mUIHero.GetEquipItem( ItemType.Ring ).miEnhance > 0 );
					Assert.Null( oGame.GetInventoryItem( ITEMCODE.TUTORIAL_CLAW ) );
				}
			} );
			Assert.Null( oGame.mUIHero.GetEquipItem( ItemType.Ring ) );
			Assert.Equal( 0, oGame.mUIHero.mHeroData.miaSkillLevel[0] );
			Assert.True( MainRootUI.mLobbyUI.activeSelf );

			// Step 3 waits for the daily dungeon's level, step 4 for the explore dungeon's.
			Assert.False( oGame.PlayTutorial() );
			oGame.miUserLevel = DEF.DAILYDUNGEON_ENTERLEVEL;
			OpenLobby();
			Play( 3, 0, oData =>
			{
				if ( oData.mValue.Contains( "\n" ) )
				{
					Assert.True( MainRootUI.mDailyDungeonUI.activeSelf );
				}
			} );
			Assert.True( MainRootUI.mLobbyUI.activeSelf );

			oGame.miUserLevel = DEF.EXPLOREDUNGEON_ENTERLEVEL;
			bool bHeroOpen = oGame.mHeroTable.GetByIndex( 1 ).mbOpen;
			OpenLobby();
			Play( 4, 0, oData =>
			{
				if ( oData.mTargetObj == "Anywhere" )
				{
					Assert.True( oGame.mHeroTable.GetByIndex( 1 ).mbOpen );
					Assert.Equal( new uint[] { ITEMCODE.TUTORIAL_CLAW, ITEMCODE.EXPPOTION_LARGE }, oGame.mExploreDungeonReward.mItemList.ConvertAll( o => o.miCode ).ToArray() );
				}
			} );
			Assert.Equal( bHeroOpen, oGame.mHeroTable.GetByIndex( 1 ).mbOpen );
			Assert.True( MainRootUI.mLobbyUI.activeSelf );

			// Done: no step starts again.
			Assert.False( oGame.PlayTutorial() );
		} );
	}

	[Fact]
	public void SkipEndsAStepInTheLobbyKeepingItAndARestartInAStepStartsItOver()
	{
		Run( ( sDataPath, iPort ) =>
		{
			// Skip on step 1's first row: no field, no popup of step 1 left, the step kept, and
			// the lobby starts step 2.
			GameManager oGame = GameManager.Instance;
			TutorialData oStep1 = oGame.mTutorialTable.Get( oGame.mTutorialTable.GetStepFirstIndex( 1 ) );
			Frames( () => Shown( oStep1 ) == oStep1.mValue );
			oGame.mTutorialPopupUI.ClickSkipButton();
			TutorialData oFirst = oGame.mTutorialTable.Get( oGame.mTutorialTable.GetStepFirstIndex( 2 ) );
			Frames( () => Shown( oFirst ) == oFirst.mValue );
			Assert.Equal( 1, PlayerPrefs.GetInt( "TutorialStep", 0 ) );
			Assert.True( MainRootUI.mLobbyUI.activeSelf );
			Assert.False( oGame.mbBattleField );
			Assert.Null( Engine.FindExisting( "/UI Root/TutorialPopup(Clone)#2" ) );

			// Quit in the middle of step 2: the kept step is still 1, so step 2 starts over.
			oGame.mTutorialPopupUI.ClickDialogueNextButton();
			Frames( () => MainRootUI.mHeroManageUI.activeSelf );
			Restart( sDataPath, iPort );
			Assert.Equal( 1, PlayerPrefs.GetInt( "TutorialStep", 0 ) );
			Frames( () => Shown( oFirst ) == oFirst.mValue );

			// Skip: the step ends and is kept; a restart starts nothing by itself.
			GameManager.Instance.mTutorialPopupUI.ClickSkipButton();
			Frames( () => !GameManager.Instance.mTutorialPopup && MainRootUI.mLobbyUI.activeSelf );
			Assert.Equal( 2, PlayerPrefs.GetInt( "TutorialStep", 0 ) );
			Restart( sDataPath, iPort );
			Assert.False( GameManager.Instance.mTutorialPopup );
			Assert.False( GameManager.Instance.PlayTutorial() );
		} );
	}
}
