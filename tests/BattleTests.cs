using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static StartTests;

// The infinity battle field as the player reaches it: the lobby's battle button against the server
// stand-in on loopback, the Field scene with its stage's spawn points, GameManager's waves, the end at
// the time limit, the result popup and its reward, the pause popup and the debug panel. The stand-in
// engine fires no animation events, so no hero attack lands: the tests kill enemies the way a bomb or
// a meteor does (PercentDamage) and walk the hero by setting its position.
[Collection("GameManager")]
public class BattleTests
{
	// Runs frames of 0.05 s until bDone or the time is up (game time; the network gets real time).
	static void Run( float fSeconds, Func<bool> bDone = null )
	{
		for ( float t = 0; t < fSeconds && ( bDone == null || !bDone() ); t += 0.05f )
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

	// The lobby's battle button: the league dungeon popup.
	static LeagueDungeonPopupUI OpenBattlePopup()
	{
		MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickBattleButton();
		return GameManager.Instance.mLeagueDungeonPopup.GetComponent<LeagueDungeonPopupUI>();
	}

	// The popup's start (from the lobby's battle button if no popup is given), up to the end of the
	// start countdown (the opening layout).
	static GameManager StartBattle( LeagueDungeonPopupUI oPopupUI = null )
	{
		GameManager oGame = GameManager.Instance;
		( oPopupUI ?? OpenBattlePopup() ).ClickStartButton();
		Run( 10f, () => oGame.mHero && oGame.mfPlayTime > DEF.START_COUNTDOWN && oGame.miWaveIndex == 3 && oGame.miRewardKey != 0 );
		return oGame;
	}


	// Looks without making the placeholder that Find makes under a scene object.
	static bool HasChild( Transform Parent, string sName )
	{
		foreach ( Transform Child in Parent )
		{
			if ( Child.name == sName )
			{
				return true;
			}
		}
		return false;
	}

	static List<Enemy> Monsters()
	{
		return GameManager.Instance.mHero.mEnemyList.FindAll( e => e.mMonsterData.meType != MonsterData.Type.MapObject );
	}

	// A new account's game in the lobby; Body gets the server, the account, the data folder and the
	// channel port (for a restart).
	static void Battle( Action<Server, Account, string, int> Body )
	{
		string sDataPath = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
		Server oServer = new Server();
		int[] iaPort = oServer.Start( "127.0.0.1", 0, 0, 0 );
		try
		{
			StartTests.StartGame( sDataPath, iaPort[0] );
			Body( oServer, Assert.Single( oServer.mHandlers.mIDDic.Values ), sDataPath, iaPort[0] );
		}
		finally
		{
			NetworkManager.Instance.CloseAll();
			oServer.Stop();
			Directory.Delete( sDataPath, true );
		}
	}

	// From the lobby to the field (hero, HUD, the opening waves of the wave table), a boss from the
	// debug panel killed and its drops walked over, the end at the time limit with the result popup's
	// figures, the reward on the server, and after OK the lobby with the new gold and the user level
	// that the exp reached; a restart shows the gold, exp and level that the server kept.
	[Fact]
	public void ABattleEndsAtItsTimeLimitAndItsRewardReachesTheServerAndTheLobby()
	{
		Battle( delegate( Server oServer, Account oAccount, string sDataPath, int iChannelPort )
		{
			UnityEngine.Random.seed = 9;
			int iStartGold = oAccount.miGold;
			// 2 short of level 5: the boss's user exp reaches it.
			int iStartUserExp = oAccount.miExp = GameManager.Instance.miUserExp = GameManager.Instance.mExpTable.Get( 4 ).miUserExp - 2;
			GameManager oGame = StartBattle();
			Hero oHero = oGame.mHero;
			AccountHero oAccountHero = oAccount.GetHero( oHero.mHeroData.mlHeroIndex );
			int iStartHeroExp = oAccountHero.miExp;

			Assert.Equal( oHero.mHeroData.mName, Label( "/UI Root/FieldUI/HeroInfo/NameLabel" ) );
			Assert.True( GameObject.Find( "/UI Root/FieldUI/Weapon02Button/SelectSprite" ).activeSelf );
			Assert.False( GameObject.Find( "/UI Root/FieldUI/Weapon01Button/SelectSprite" ).activeSelf );
			// The opening: a 3x3x3 box grid, 4 bombs and two monster waves of the first row.
			Assert.Equal( 3, oGame.miWaveIndex );
			Assert.Equal( 27, oHero.GetMapObjectCount( MapObjectType.BreakableBox ) );
			Assert.Equal( 4, oHero.GetMapObjectCount( MapObjectType.Bomb ) );
			WaveData oRow = oGame.mWaveTable.GetWave( 1 );
			Dictionary<MonsterData, int> CountDic = new Dictionary<MonsterData, int>();
			foreach ( Enemy oEnemy in Monsters() )
			{
				CountDic[oEnemy.mMonsterData] = ( CountDic.ContainsKey( oEnemy.mMonsterData ) ? CountDic[oEnemy.mMonsterData] : 0 ) + 1;
			}
			int iWaves = 0;
			foreach ( KeyValuePair<MonsterData, int> oPair in CountDic )
			{
				int iPerWave = oPair.Key.meATKType == MonsterData.AttackType.Near ? oRow.miEnemyCount : oRow.miRangeEnemyCount;
				Assert.Equal( 0, oPair.Value % iPerWave );
				iWaves += oPair.Value / iPerWave;
			}
			Assert.Equal( 2, iWaves );

			// Debug B1: the boss and its name on the HUD; killed, it drops an item box and gold.
			GameObject.Find( "/UI Root/DebugUI" ).GetComponent<DebugUI>().ClickB1Button();
			Enemy oBoss = Assert.Single( Monsters(), e => e.meGrade == EnemyGrade.Boss );
			Assert.Equal( oBoss.mMonsterData.mName, Label( "/UI Root/FieldUI/BossInfo/NameLabel" ) );
			oBoss.PercentDamage( 100 );
			Run( 0.2f );
			Assert.Equal( 1, oGame.miBossKillCount );
			oHero.transform.position = oBoss.transform.position;
			Run( 3f );
			Assert.True( oGame.miFieldGold > 0 );
			Assert.Single( oGame.mFieldEnemyDropItemList );

			// The time limit: the result popup counts up to the field's figures.
			Run( 70f, () => oGame.mResultPopup && oAccount.miRewardKey == 0 );
			Run( 3.5f );
			Assert.False( oGame.mFieldUI.gameObject.activeSelf );
			string sPopup = "/UI Root/" + oGame.mResultPopup.name;
			Assert.Equal( oGame.miFieldScore.ToString(), Label( sPopup + "/ScoreBackSprite/ScoreLabel" ) );
			Assert.Equal( "G" + oGame.miFieldGold, Label( sPopup + "/GoldBackSprite/GoldLabel" ) );
			Assert.Equal( "Lv." + oGame.mExpTable.GetHeroLevel( iStartHeroExp + oGame.miFieldExp ), Label( sPopup + "/HeroBackSprite/LevelLabel" ) );
			Assert.Equal( 1, GameObject.Find( sPopup + "/ItemView/ScrollView/Grid" ).transform.childCount );

			// The server took the reward: gold, hero exp, user exp (2 a boss) and the item.
			Assert.Equal( iStartGold + oGame.miFieldGold, oAccount.miGold );
			Assert.Equal( iStartHeroExp + oGame.miFieldExp, oAccountHero.miExp );
			Assert.Equal( iStartUserExp + 2, oAccount.miExp );
			Assert.Equal( oGame.miFieldScore, oAccount.miScore );

			oGame.mResultPopup.GetComponent<ResultPopupUI>().ClickOKButton();
			Run( 2f, () => MainRootUI.mLobbyUI && MainRootUI.mLobbyUI.activeSelf );
			Assert.Equal( oAccount.miGold.ToString(), Label( "/UI Root/ResourceUI/Gold/GoldLabel" ) );
			Assert.Equal( "Lv.5", Label( "/UI Root/LobbyUI/UserInfo/LevelLabel" ) );

			// With tutorial steps 1 and 2 done, the lobby at level 5 starts the daily dungeon's step.
			PlayerPrefs.SetInt( "TutorialStep", 2 );
			NetworkManager.Instance.CloseAll();
			StartTests.StartGame( sDataPath, iChannelPort );
			Assert.Equal( oAccount.miGold.ToString(), Label( "/UI Root/ResourceUI/Gold/GoldLabel" ) );
			Assert.Equal( "Lv.5", Label( "/UI Root/LobbyUI/UserInfo/LevelLabel" ) );
			Assert.True( GameManager.Instance.mTutorialPopup );
			Assert.Equal( oAccountHero.miExp, GameManager.Instance.mUIHero.mHeroData.miExp );
			Assert.Equal( oAccount.miExp, GameManager.Instance.miUserExp );
		} );
	}

	// The battle popup lists the instant items held and equips those held; the start takes them
	// from the inventory on both ends; in the battle the magnet triples the hero's item gain range, so
	// a boss's gold at twice the hero's own range reaches it, and the potion heals the hero once when
	// its HP falls below 5%.
	[Fact]
	public void TheBattlePopupEquipsTheInstantItemsHeldThatTheStartTakesAndTheBattleUses()
	{
		Battle( delegate( Server oServer, Account oAccount, string sDataPath, int iChannelPort )
		{
			UnityEngine.Random.seed = 9;
			oAccount.AddItem( ITEMCODE.MAGNET, 1 );
			oAccount.AddItem( ITEMCODE.HPPOTION, 3 );
			NetworkManager.Instance.CloseAll();
			StartTests.StartGame( sDataPath, iChannelPort );
			GameManager oGame = GameManager.Instance;
			LeagueDungeonPopupUI oPopupUI = OpenBattlePopup();
			string sItemList = "/UI Root/" + oGame.mLeagueDungeonPopup.name + "/InstantItem/";
			oPopupUI.ClickRelayBattleButton();
			oPopupUI.ClickMagnetButton();
			oPopupUI.ClickHPPotionButton();
			oPopupUI.ClickHPPotionButton();
			Assert.False( Engine.FindExisting( sItemList + "Item03/EquipSprite" ).activeSelf );
			oPopupUI.ClickHPPotionButton();
			Assert.Equal( "3", Label( sItemList + "Item03/CountLabel" ) );
			Assert.False( Engine.FindExisting( sItemList + "Item01/EquipSprite" ).activeSelf );
			Assert.True( Engine.FindExisting( sItemList + "Item02/EquipSprite" ).activeSelf );
			Assert.True( Engine.FindExisting( sItemList + "Item03/EquipSprite" ).activeSelf );

			StartBattle( oPopupUI );
			Assert.Equal( 0, oGame.GetUseItemTotalCount( ITEMCODE.MAGNET ) );
			Assert.Equal( 2, oGame.GetUseItemTotalCount( ITEMCODE.HPPOTION ) );
			Assert.Equal( 0, oAccount.GetItemCount( ITEMCODE.MAGNET ) );
			Assert.Equal( 2, oAccount.GetItemCount( ITEMCODE.HPPOTION ) );

			Hero oHero = oGame.mHero;
			Assert.Equal( oHero.mHeroData.mfItemGainRange * 3f, oHero.mfItemGainRange );
			GameObject.Find( "/UI Root/DebugUI" ).GetComponent<DebugUI>().ClickB1Button();
			Enemy oBoss = Assert.Single( Monsters(), e => e.meGrade == EnemyGrade.Boss );
			oBoss.PercentDamage( 100 );
			Run( 0.2f );
			oHero.transform.position = oBoss.transform.position + new Vector3( oHero.mHeroData.mfItemGainRange * 2f, 0f, 0f );
			Run( 3f );
			Assert.True( oGame.miFieldGold > 0 );

			oHero.DamageDirect( oHero.miHP - 1, 1f );
			Assert.Equal( oHero.miMaxHP / 2, oHero.miHP );
			oHero.DamageDirect( oHero.miHP - 1, 1f );
			Assert.Equal( 1, oHero.miHP );
		} );
	}

	// With the relay item and a second opened hero chosen in the popup, the hero's death brings in
	// the relay hero instead of the result.
	[Fact]
	public void TheRelayItemBringsInTheChosenRelayHeroWhenTheHeroDies()
	{
		Battle( delegate( Server oServer, Account oAccount, string sDataPath, int iChannelPort )
		{
			HeroData oRelayData = GameManager.Instance.mHeroTable.GetByIndex( 1 );
			ReceiveRefHero oRefHero = oServer.mHandlers.mRefData.mHeroRefDic[oRelayData.miCode];
			oAccount.mHeroList.Add( new AccountHero { mlHeroIndex = 1000, miCode = oRelayData.miCode, miaEquipCode = new uint[] { oRefHero.miWeapon01Item, oRefHero.miWeapon02Item, oRefHero.miWeapon03Item, 0, 0, 0 } } );
			oAccount.AddItem( ITEMCODE.RELAY_BATTLE, 1 );
			NetworkManager.Instance.CloseAll();
			StartTests.StartGame( sDataPath, iChannelPort );
			GameManager oGame = GameManager.Instance;
			LeagueDungeonPopupUI oPopupUI = OpenBattlePopup();
			oPopupUI.ClickRelayBattleButton();
			Assert.Equal( oRelayData.mName, Label( "/UI Root/" + oGame.mLeagueDungeonPopup.name + "/RelayHero/NameLabel" ) );

			StartBattle( oPopupUI );
			Assert.Equal( 0, oAccount.GetItemCount( ITEMCODE.RELAY_BATTLE ) );
			oGame.mHero.DamageDirect( oGame.mHero.miHP, 1f );
			Run( 4f, () => oGame.mHero && oGame.mHero.mHeroData.miCode == oRelayData.miCode );
			Run( 4f );
			Assert.False( oGame.mResultPopup );
			Assert.True( oGame.mHero.miHP > 0 );
		} );
	}

	// Losing focus in battle opens the pause popup and stops the field's clock; continue resumes it;
	// exit goes back to the lobby with no reward (the server's key stays unused).
	[Fact]
	public void LosingFocusPausesTheBattleContinueResumesAndExitLeavesWithNoReward()
	{
		Battle( delegate( Server oServer, Account oAccount, string sDataPath, int iChannelPort )
		{
			int iStartGold = oAccount.miGold;
			GameManager oGame = StartBattle();

			Engine.Focus( false );
			float fTimeLimit = oGame.mfTimeLimit;
			Run( 1f );
			Assert.True( oGame.mPausePopup );
			Assert.Equal( fTimeLimit, oGame.mfTimeLimit );

			oGame.mPausePopup.GetComponent<PausePopupUI>().ClickContinueButton();
			Run( 1f );
			Assert.False( oGame.mPausePopup );
			Assert.True( oGame.mfTimeLimit < fTimeLimit );

			Engine.Focus( false );
			oGame.mPausePopup.GetComponent<PausePopupUI>().ClickExitButton();
			Run( 2f, () => MainRootUI.mLobbyUI && MainRootUI.mLobbyUI.activeSelf );
			Assert.Equal( 1f, Time.timeScale );
			Assert.NotEqual( 0, oAccount.miRewardKey );
			Assert.Equal( iStartGold, oAccount.miGold );
			Assert.Equal( iStartGold.ToString(), Label( "/UI Root/ResourceUI/Gold/GoldLabel" ) );
		} );
	}

	// GameManager's waves: a new one when three or fewer monsters are left, every 5th an elite wave
	// of one larger monster, every 10th a boss after a 5 s warning; the enemy level and the
	// time limit go with the waves, and the boss moves at its speed times the wave's rate.
	[Fact]
	public void WavesComeWhenFewMonstersAreLeftEveryFifthIsEliteAndEveryTenthABossAfterAWarning()
	{
		Battle( delegate( Server oServer, Account oAccount, string sDataPath, int iChannelPort )
		{
			GameManager oGame = StartBattle();
			// Each time: down to 4 monsters (no wave), then to 3 (the next wave).
			while ( oGame.miWaveIndex < 10 )
			{
				int iWave = oGame.miWaveIndex;
				List<Enemy> OldList = Monsters();
				for ( int i = 4; i < OldList.Count; i++ )
				{
					OldList[i].PercentDamage( 100 );
				}
				Run( 0.3f );
				Assert.Equal( iWave, oGame.miWaveIndex );

				OldList[3].PercentDamage( 100 );
				oGame.mfTimeLimit = 30;
				Run( 0.3f, () => oGame.miWaveIndex == iWave + 1 );
				Assert.Equal( 60f, oGame.mfTimeLimit, 0 );
				Assert.Equal( iWave + 1, oGame.miWaveEnemyLevel );
				List<Enemy> NewList = Monsters().FindAll( e => !OldList.Contains( e ) );
				if ( iWave == 5 )
				{
					Enemy oElite = Assert.Single( NewList );
					Assert.Equal( EnemyGrade.Elite, oElite.meGrade );
					Assert.Equal( 1.3f, oElite.transform.localScale.x );
				}
				else
				{
					Assert.NotEmpty( NewList );
					Assert.All( NewList, e => Assert.Equal( EnemyGrade.Normal, e.meGrade ) );
				}
			}

			// Wave 10: the warning, and the boss 5 s later.
			List<Enemy> LastList = Monsters();
			for ( int i = 3; i < LastList.Count; i++ )
			{
				LastList[i].PercentDamage( 100 );
			}
			Run( 4.5f );
			Assert.Equal( 10, oGame.miWaveIndex );
			Assert.True( HasChild( oGame.mFieldUI.transform, "WarningBoss(Clone)" ) );
			Run( 1f, () => oGame.miWaveIndex == 11 );
			Enemy oBoss = Assert.Single( Monsters(), e => e.meGrade == EnemyGrade.Boss );
			Assert.False( HasChild( oGame.mFieldUI.transform, "WarningBoss(Clone)" ) );
			Assert.Equal( oBoss.mMonsterData.mName, Label( "/UI Root/FieldUI/BossInfo/NameLabel" ) );
			Assert.Equal( oBoss.mMonsterData.mfMoveSpeed * oGame.mCurWaveData.miMoveSpeedRate / 100f, oBoss.mfMoveSpeed, 3 );
		} );
	}

	// A knocked-back hero gets up when the knock-back's time is over, and a later launch lasts past
	// it; a ragdolled monster's root stays kinematic through a hit-stop.
	[Fact]
	public void AKnockBackEndsOnItsTimeAndAHitStopKeepsARagdollsRootStill()
	{
		Battle( delegate( Server oServer, Account oAccount, string sDataPath, int iChannelPort )
		{
			GameManager oGame = StartBattle();
			Hero oHero = oGame.mHero;
			Vector3 Pos = oHero.transform.position + Vector3.forward;
			oHero.KnockBack( Pos, 1f, 0.3f );
			Run( 0.5f, () => !oHero.mbPhysics );
			oHero.Airbone( Pos, 1f, 3f );
			Run( 1f );
			Assert.True( oHero.mbPhysics );

			Enemy oEnemy = Monsters()[0];
			oEnemy.SetPhysicsMode( true );
			oEnemy.StopMotion( 0.1f );
			Run( 0.2f );
			Assert.True( oEnemy.mRigidbody.isKinematic );
		} );
	}

	// The debug panel: Mn adds a wave of monster n-1, Bn boss n-1, and Sn makes every monster with
	// skill n-1 cast it, with its cast gauge on the HUD.
	[Fact]
	public void TheDebugPanelAddsAWaveABossAndSkillCasts()
	{
		Battle( delegate( Server oServer, Account oAccount, string sDataPath, int iChannelPort )
		{
			GameManager oGame = StartBattle();
			DebugUI oDebugUI = GameObject.Find( "/UI Root/DebugUI" ).GetComponent<DebugUI>();
			int iWave = oGame.miWaveIndex;
			MonsterData oMonsterData = oGame.mMonsterTable.GetByIndex( 1 );
			int iCount = Monsters().FindAll( e => e.mMonsterData == oMonsterData ).Count;

			// Monster 1 fights near, so the wave has the row's near count.
			oDebugUI.ClickM2Button();
			Assert.Equal( iWave + 1, oGame.miWaveIndex );
			Assert.Equal( iCount + oGame.mCurWaveData.miEnemyCount, Monsters().FindAll( e => e.mMonsterData == oMonsterData ).Count );

			oDebugUI.ClickB3Button();
			Enemy oBoss = Assert.Single( Monsters(), e => e.meGrade == EnemyGrade.Boss );
			Assert.Same( oGame.mBossTable.GetByIndex( 2 ), oBoss.mMonsterData );

			// A skill that follows skill 1 waits for it: the chase's check each frame casts nothing.
			EnemySkillData.SkillCondition oCondition = oBoss.mMonsterData.maEnemySkillData[1].maSkillCondition[1];
			EnemySkillData.SkillFireType eFireType = oCondition.meFireType;
			oCondition.meFireType = EnemySkillData.SkillFireType.AfterSkill;
			oCondition.miValue = 1;
			try { Run( 1f ); }
			finally { oCondition.meFireType = eFireType; oCondition.miValue = 0; }
			Assert.False( oBoss.mbPlaySkill );

			oDebugUI.ClickS1Button();
			List<Enemy> CastList = Monsters().FindAll( e => e.mbPlaySkill );
			Assert.Contains( oBoss, CastList );
			Assert.All( Monsters(), e => Assert.Equal( e.mMonsterData.maEnemySkillData[0] != null, CastList.Contains( e ) ) );
			Assert.True( GameObject.Find( "/UI Root/HUDUI" ).GetComponentsInChildren<Gauge>().Length >= CastList.Count );
		} );
	}
}
