/*
 * Keeps the game's long-lived state and services in one singleton that survives scene loads:
 * player currencies and progress, data tables, inventory, league ranking, mail and options, plus
 * helpers for popups, scene loading and battle spawning. Instance finds or creates the object and
 * runs Init, which loads the Korean base tables, applies the saved language and resets the player
 * fields. Many counters are stored bit-permuted through Shuffle and read back through Unshuffle,
 * so the raw fields never hold the plain number. LoadBattleField and LoadMain swap scenes,
 * InitField must run before Update starts spawning waves by miWaveIndex, and each popup's Show
 * pushes onto a focus stack that its Hide pops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

/// <summary>
/// Receives the banner-finish callbacks from WeldatoSolution: cancel does nothing and exit quits
/// the application.
/// </summary>
public class GameManager : MonoBehaviour, WeldatoSolution.FinishBannerCallback
{
	//==============================================
	// static
	//==============================================
	static private GameManager sInstance = null;
	/// <summary>
	/// Holds the object Instance creates when none exists in the scene; OnApplicationQuit clears
	/// both statics.
	/// </summary>
	static private GameObject sGameObject = null;
	
	
	
	//==============================================
	// common
	//==============================================
	//localization
	public string mCountryStr;
	
	//User
	public OptionData mOptionData;
	
	/// <summary>
	/// Each shuffled property stores Shuffle(value) in its private backing field and returns
	/// Unshuffle of it on every read, so a compound update such as miGold += 5 unshuffles, adds and
	/// reshuffles. A backing field that was never assigned holds 0, which reads back as 0x0000FFFF
	/// (65535), not 0.
	/// </summary>
	public int miUserLevel { get { return Unshuffle( _miUserLevel ); } set { _miUserLevel = Shuffle( value ); } }
	private int _miUserLevel;
	public string mUserNick;
	public int miUserExp { get { return Unshuffle( _miUserExp ); } set { _miUserExp = Shuffle( value ); } }
	private int _miUserExp;
	public int miCubic { get { return Unshuffle( _miCubic ); } set { _miCubic = Shuffle( value ); } }
	private int _miCubic;
	public int miBuyCubic { get { return Unshuffle( _miBuyCubic ); } set { _miBuyCubic = Shuffle( value ); } }
	private int _miBuyCubic;
	public int miGold { get { return Unshuffle( _miGold ); } set { _miGold = Shuffle( value ); } }
	private int _miGold;
	public int miDailyDungeonTicketCount { get { return Unshuffle( _miDailyDungeonTicketCount ); } set { _miDailyDungeonTicketCount = Shuffle( value ); } }
	private int _miDailyDungeonTicketCount;
	
	//Server
	public DateTime mServerDateTime;
	public DateTime mServerLeagueResetDateTime;
	/// <summary>
	/// Seconds in one, three and seven days (86400, 259200 and 604800), used as local-notification
	/// delays in OnApplicationFocus.
	/// </summary>
	static readonly private int OneDay = (24 * (60 * 60));
	static readonly private int ThreeDay = (3 * (24 * (60 * 60)));
	static readonly private int SevenDay = (7 * (24 * (60 * 60)));
	
	/// <summary>
	/// Set while the server clock is inside the daily reset window; Update does the day-change work
	/// once, on the first frame after the window ends, and then clears it.
	/// </summary>
	public bool mbServerDayReset;
    /// <summary>
    /// Update sets this to DayOfWeek + 1, so Sunday is 1 and Saturday is 7; it keys the daily
    /// present bookkeeping and the daily dungeon lookup in LoadUIBoss.
    /// </summary>
    public int miDay;
	public ServerValue mServerValue;
	public int miLoginGold;
	public bool mbLoginNotice;
	
	//Hero
	public uint miHeroCode;
	public GameObject mUIHeroGObj;
	public Hero mUIHero;
	public Hero mHero;
	
	//Boss
	public GameObject mUIBossGObj;
	
	//Prefab
	protected List<GameObject> mDropItemPrefabList;
	protected List<GameObject> mShotObjectPrefabList;
	protected List<GameObject> mSkillThrowObjectPrefabList;
	protected List<GameObject> mWaveThrowObjectPrefabList;
	protected List<GameObject> mEnemyPrefabList;
	protected List<GameObject> mMapObjectPrefabList;
	
	public GameObject mShadowPrefab;
	public GameObject mGenMonsterEffectPrefab;
	/// <summary>
	/// Pools of ten pre-made effect objects filled in InitField; AddGenMonsterEffect and
	/// AddHitEffect reuse them instead of instantiating one per hit.
	/// </summary>
	protected RingBuffer<GameObject> mGenMonsterEffectGObjRingBuffer;
	public GameObject mHitEffectPrefab;
	protected RingBuffer<GameObject> mHitEffectGObjRingBuffer;
	public GameObject mBombEffectPrefab;
	
	protected GameObject mDamageAreaCirclePrefab;
	protected GameObject mDamageAreaBoxPrefab;
	protected GameObject mDamageAreaArc45Prefab;
	protected GameObject mDamageAreaArc90Prefab;
	protected GameObject mDamageAreaArc135Prefab;
	
	protected GameObject mWarningBossPrefab;
	public GameObject mHPPotionEffectPrefab;
	/// <summary>
	/// Indexed by EffectWaveType; InitField creates it with five slots, so PlayEffectWave works
	/// only after InitField.
	/// </summary>
	protected AudioClip[] maEffectWaveAudioClip;
	
	protected Camera mMainCamera;
	protected FollowTarget mFollowTargetCamera;
	protected Camera mUICamera;
	protected GameObject mHUDUI;
	protected GameObject mTextPanel01Prefab;
	protected GameObject mTextPanel02Prefab;
	protected GameObject mTextPanel03Prefab;
	protected GameObject mGauge01Prefab;
	protected GameObject mGauge02Prefab;
	
	//Table
	public LanguageType meCurLanguageType;
	public DictionaryTable mDictionaryTable;
	public MessageTable mMessageTable;
	
	public HeroTable mHeroTable;
	public ItemTable mItemTable;
	public EnemySkillTable mEnemySkillTable;
	public MonsterTable mMonsterTable;
	public BossTable mBossTable;
	public ExpTable mExpTable;
	public ItemGradeTable mItemGradeTable;
	public ItemOptionTable mItemOptionTable;
	public ComboTable mComboTable;
	public SkillTable mSkillTable;
	public MissionGroupTable mMissionGroupTable;
	public MissionTable mMissionTable;
	public ShopTable mShopTable;
	public ShopItemTable mShopItemTable;
	public TreasureBoxTable mTreasureBoxTable;
	public DailyDungeonTable mDailyDungeonTable;
	public ExploreDungeonDropTable mExploreDungeonDropTable;
	public ExploreDungeonTable mExploreDungeonTable;
	public LeagueTable mLeagueTable;
	public LeagueRewardTable mLeagueRewardTable;
	public WaveTable mWaveTable;
	/// <summary>
	/// A separate wave table for daily dungeons; GetWaveData picks between the two by
	/// meBattleFieldType.
	/// </summary>
	public WaveTable mDailyDungeonWaveTable;
	public TutorialTable mTutorialTable;
	
	//Inventory
	public int miInventoryMaxCount;
	public List<Item> mInvenItemList;
	
	//Popup
	public GameObject mMsgPopup; //MsgPopupUI
	public GameObject mRewardPopup; //RewardPopupUI 
	public GameObject mNewRecordPopup; //NewRecordPopupUI
	public GameObject mLeagueRewardPopup; //LeagueRewardPopupUI
	public GameObject mSelectItemPopup; //SelectItemPopupUI 
	public GameObject mItemPopup; //ItemPopupUI
	public GameObject mItemUpgradePopup; //ItemUpgradePopupUI
	public GameObject mResultPopup; //ResultPopupUI
	public FieldResult meFieldResult;
	public float mfResultPopupStartDelay;
	
	public GameObject mExploreRewardPopup; //ExploreRewardPopupUI
	public GameObject mLeagueDungeonPopup; //LeagueDungeonPopupUI
	public GameObject mUseExpPotionPopup; //UseExpPotionPopupUI
	public GameObject mTutorialPopup; //TutorialPopupUI
	public TutorialPopupUI mTutorialPopupUI;
	
	public GameObject mOptionPopup; //OptionPopupUI
	public GameObject mUserInfoPopup; //UserInfoPopupUI
	public GameObject mMailPopup; //MailPopupUI
	public GameObject mPausePopup; //PausePopupUI
	public GameObject mNoticePopup; //NoticePopupUI
	public GameObject mMaintainancePopup; //MaintainancePopupUI
	public GameObject mExitPopup; //ExitPopupUI
	
	//Waiting Popup
	public GameObject mWaitingPopup; //WaitingPopupUI
	/// <summary>
	/// The packet type passed to the most recent ShowWaitingPopup call.
	/// </summary>
	public PacketType meWaitingPacketType;
	/// <summary>
	/// Stored by ShowWaitingPopup and run by HideWaitingPopup, depending on whether the wait ended
	/// with a reply or an error.
	/// </summary>
	private WaitingPopupCallback mEndWaitingPopupCallback;
	private WaitingPopupCallback mErrorWaitingPopupCallback;
	
	// Escape Focus
	private Stack<GameObject> mUIFocusStack;
	
	//League
	public int miLeagueIndex;
	public int miLeagueGroup;
	public int miScore;
	public int miLeagueRewardCount;
	public LeagueWeekType meLeagueWeekType;
	/// <summary>
	/// This week's ranking; SortLeagueRankList orders it by score and assigns ranks, and the lookup
	/// methods find the player by nickname.
	/// </summary>
	public List<LeagueRank> mLeagueRankList;
	/// <summary>
	/// Index into mLeagueRankList, or -1 for no selection, which is the value Init sets.
	/// </summary>
	public int miSelectLeagueRankIndex;
	
	//League User Present
	public int miLeagueUserPresentCount;
	public int miLastLeagueIndex;
	public int miLastLeagueGroup;
	public List<LeagueRank> mLastLeagueRankList;
	
	//Mail
	public List<Mail> mMailList;

	public int miRewardKey;
	
	//Shop
	public int miBattleFieldPlayCount;
	/// <summary>
	/// True from LoadBattleField until LoadMainSub has restored the main screen; OnApplicationFocus
	/// pauses the game only while it is set.
	/// </summary>
	public bool mbBattleField;
	public BattleFieldType meBattleFieldType;
	//Daily Dungeon
	public DailyDungeonData mCurDailyDungeonData;
	
	//Infinity Dungeon
	public bool mbRecevieShopItemList;
	public uint[] miaTreasureBoxItem;
	
	//BattleField UI
	public FieldUI mFieldUI;
	
	//Field
	public List<Item> mInstantUseItemList;
	
	//Combo
	public int miCombo { get { return Unshuffle( _miCombo ); } set { _miCombo = Shuffle( value ); } }
	private int _miCombo;
	/// <summary>
	/// Time.time of the last AddCombo call, compared with DEF.COMBO_VALIDTIME to decide whether the
	/// combo continues.
	/// </summary>
	public float mfLastComboTime;
	
	//Wave
	public int miWaveIndex { get { return Unshuffle( _miWaveIndex ); } set { _miWaveIndex = Shuffle( value ); } }
	private int _miWaveIndex;
	public int miWaveEnemyLevel { get { return Unshuffle( _miWaveEnemyLevel ); } set { _miWaveEnemyLevel = Shuffle( value ); } }
	private int _miWaveEnemyLevel;
	public WaveData mCurWaveData;
	/// <summary>
	/// How many 30% health steps of the current boss have already summoned a wave; reset to 0 when
	/// a boss spawns.
	/// </summary>
	public int miBossWaveIndex;
	protected GameObject mWarningBossGObj;
	/// <summary>
	/// Countdown in seconds from the boss warning to the boss spawn; above 0 only while the warning
	/// is showing.
	/// </summary>
	protected float mfBossWarningTime;
	/// <summary>
	/// One flag per boss table row, set once that boss has been picked at random, so random picks
	/// go through every boss before any repeats.
	/// </summary>
	protected bool[] mbaAddBossFlag;
	
	//Field info
	public int miMonsterKillCount;
	public int miEliteMonsterKillCount;
	public int miBossKillCount;
	public int miFieldScore { get { return Unshuffle( _miFieldScore ); } set { _miFieldScore = Shuffle( value ); } }
	private int _miFieldScore;
	public int miFieldGold { get { return Unshuffle( _miFieldGold ); } set { _miFieldGold = Shuffle( value ); } }
	private int _miFieldGold;
	public int miFieldExp { get { return Unshuffle( _miFieldExp ); } set { _miFieldExp = Shuffle( value ); } }
	private int _miFieldExp;
	public List<EnemyDropItem> mFieldEnemyDropItemList;
	/// <summary>
	/// Stored through ShuffleF, which shuffles the float's raw bit pattern; reset to 60 each time a
	/// wave advances the wave counter.
	/// </summary>
	public float mfTimeLimit { get { return UnshuffleF( _miTimeLimit ); } set { _miTimeLimit = ShuffleF( value ); } }
	private int _miTimeLimit;
	public float mfPlayTime;
	public int miTotalDamage;
	public uint miRelayHeroCode;
	public uint miCombineEvolveItemCode;
	public ExploreDungeonReward mExploreDungeonReward; 
	
	public bool mbApplicationStart;
	public bool mbDebug;
	
	//admob
	private GoogleMobileAds.Api.InterstitialAd mInterstitialAd;
	
	//Ads
	public float mfAdRemainTime { get { return UnshuffleF( _miAdRemainTime ); } set { _miAdRemainTime = ShuffleF( value ); } }
	/// <summary>
	/// Backing field for mfAdRemainTime, holding the shuffled bit pattern of a float; Update counts
	/// it down in unscaled seconds.
	/// </summary>
	public int _miAdRemainTime;
	
	//RandomBox
	public RewardData mRandomBoxRewardData;
	
	//Check User
	public ulong mlCheckKey;
	public int miCheckIntervalTime;
	public int miCheckPayState;
	public uint miCheckOK_Cubic;
	
	//==============================================
	// method
	//==============================================
	public static GameManager Instance
	{
		// Resolves the singleton lazily: an existing GameManager in the scene is used first,
		// otherwise a new GameObject with the component is created, and Init runs on whichever is
		// picked. The negated test uses Unity's object comparison, so a destroyed instance also
		// counts as missing.
		get
		{
			if ( !sInstance )
			{
				// sInstance is assigned before Init runs, so code inside Init that reads Instance
				// gets this same object and does not start another lookup.
				sInstance = FindObjectOfType( typeof( GameManager ) ) as GameManager;
				
				if ( sInstance )
				{
					sInstance.Init();
				}
			}
			
			if ( !sInstance )
			{
				sGameObject = new GameObject( "GameManager Instance" );
				sInstance = sGameObject.AddComponent<GameManager>();
				sInstance.Init();
			}
			
			return sInstance;
		}
	}
		
	/// <summary>
	/// Starts the Unity Ads, AdMob interstitial and Vungle SDKs before any show call and keeps the
	/// object across scene loads. Init does not run here; the Instance getter runs it.
	/// </summary>
	void Awake()
	{
		if( Advertisement.isSupported )
		{
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		}
		
		mInterstitialAd = new GoogleMobileAds.Api.InterstitialAd("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");
		
		VungleAndroid.init("YOUR_VUNGLE_APP_ID");
		
		DontDestroyOnLoad(this);
	}
	
	/// <summary>
	/// Drops the static references so they do not point at an object being torn down.
	/// </summary>
	void OnApplicationQuit()
	{
		sInstance = null;
		sGameObject = null;
	}
	
	public void onFinishBannerCancel()
	{
	}

	public void onFinishBannerExit()
	{
		Application.Quit();
    }
	
	/// <summary>
	/// Reports whether the singleton already exists, without creating one as Instance would.
	/// </summary>
	static public bool IsValid()
	{
		if ( sInstance )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Loads the Login scene only on the first call after Init, which resets mbApplicationStart.
	/// </summary>
	public void ApplicationStart()
	{
		if ( !mbApplicationStart )
		{
			Application.LoadLevel("Login");
			mbApplicationStart = true;
		}	
	}
	
	public void UnityAdShow()
	{
		Advertisement.Show();
	}
	
	public void VungleAdShow()
	{
		VungleAndroid.playAd(false, string.Empty);
	}
	
	//입력한 정수 숫자=x값을 비트 단위로 교차 배치하여 새로운 정수 숫자= x를 돌려주는 함수
	public static int Shuffle(int x)
    {
        // Reorders the 32 bits as a perfect outer shuffle, bits 0 to 15 going to the even
        // positions and bits 16 to 31 to the odd ones, through four mask-and-swap stages of 8, 4,
        // 2 and 1 bits, and then XORs with 0x55555555. Each stage swaps two bit groups chosen by
        // its mask and is its own inverse, which Unshuffle relies on. The masks take only bits
        // that the shift brought in from inside the word, so the sign extension of >> never
        // matters and negative values round-trip.
        int t;
        // Example: 0x10000 has only bit 16 set; the stages move it to bit 8, then 4, 2 and 1, so
        // the swaps leave 0x2 and the XOR gives 0x55555557.
        t = (x ^ (x >> 8)) & 0x0000ff00;
        x = x ^ t ^ (t << 8);
        t = (x ^ (x >> 4)) & 0x00f000f0;
        x = x ^ t ^ (t << 4);
        t = (x ^ (x >> 2)) & 0x0c0c0c0c;
        x = x ^ t ^ (t << 2);
        t = (x ^ (x >> 1)) & 0x22222222;
        x = x ^ t ^ (t << 1);

        // ① 위에서 생성한 정수 숫자 x를 0x55555555 와 xor 연산을 한다.
        x = x ^ 0x55555555;

        return(x); // 생성된 정수 숫자 x 값의 상수 셔플링된 값을 돌려준다.
    }
	
	//셔플 함수 shuffle v1.0의 반대 기능으로 셔플 함수 shuffle v1.0을 통해
    //생성된 정수 숫자를 원래의 정수 숫자로 복원하는 함수
	public static int Unshuffle(int x)
    {
        // Inverse of Shuffle: the XOR comes off first, then the same four swap stages run in
        // reverse order (1, 2, 4 and 8 bits), each undoing its Shuffle counterpart.
        // Unshuffle(Shuffle(x)) equals x for every int.
        int t;
        x = x ^ 0x55555555;
        
        t = (x ^ (x >> 1)) & 0x22222222;
        x = x ^ t ^ (t << 1);
        t = (x ^ (x >> 2)) & 0x0c0c0c0c;
        x = x ^ t ^ (t << 2);
        t = (x ^ (x >> 4)) & 0x00f000f0;
        x = x ^ t ^ (t << 4);
        t = (x ^ (x >> 8)) & 0x0000ff00;
        x = x ^ t ^ (t << 8);
        
        return (x); // 비트 분리(deshuffle)의 처리가 끝난 상태에서 정수 숫자 x 값을 돌려준다.
    }
	
	//입력한 실수 숫자 x를 정수를 이용해서 셔플링(shuffling) 처리하는 함수
	public static int ShuffleF(float x)
	{
		// Reinterprets the float's IEEE bits as an int through a byte copy, so the value is not
		// rounded or converted, and shuffles that int.
		byte[] y = BitConverter.GetBytes( x );
		int i = BitConverter.ToInt32( y, 0 );
		return Shuffle( i );
	}
	
	//입력한 정수 숫자 x를 실수를 이용해서 원래의 실수 숫자로 되돌리는 함수
	public static float UnshuffleF(int x)
	{
		// Unshuffles and turns the bits back into a float, giving exactly the value that was
		// passed to ShuffleF.
		int i = Unshuffle( x );
		byte[] byArr = BitConverter.GetBytes( i );
		return BitConverter.ToSingle(byArr, 0);
	}

	/// <summary>
	/// Unpacks a decimal number laid out as the digits YYYYMMDDhhmmssfff: for each field a modulo
	/// drops the digits above it and a division drops those below. For a 17-digit input the year is
	/// the top four digits and the milliseconds the last three. Out-of-range parts make the
	/// DateTime constructor throw ArgumentOutOfRangeException.
	/// </summary>
	public static DateTime ConvertDateTime(ulong lDateTime)
	{
		int iYear = (int)( lDateTime / 10000000000000 );
		int iMonth = (int)( ( lDateTime % 10000000000000 ) / 100000000000 );
		int iDay = (int)( ( lDateTime % 100000000000 ) / 1000000000 );
		int iHour = (int)( ( lDateTime % 1000000000 ) / 10000000 );
		int iMinute = (int)( ( lDateTime % 10000000 ) / 100000 );
		int iSecond = (int)( ( lDateTime % 100000 ) / 1000 );
		int iMillisecond = (int)( ( lDateTime % 1000 ) );
		
		return new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond, iMillisecond);
	}
	
	//자식 Transform 찾기
	public static Transform FindChild( Transform ParentTransform, string name )
	{
		// Depth-first search: Transform.Find first tries the name below this transform, then each
		// child's subtree is searched in order, returning the first match or null.
		Transform ChildTransform = ParentTransform.Find( name );
		if ( ChildTransform )
		{
			return ChildTransform;
		}
		
		for ( int i = 0; i < ParentTransform.childCount; i++ )
		{
			ChildTransform = FindChild( ParentTransform.GetChild( i ), name );
			if ( ChildTransform )
			{
				return ChildTransform;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Rotates the forward axis (0,0,1) by Rotation and scales it, giving a vector of length
	/// fMagnitude that points where the rotation faces.
	/// </summary>
	public static Vector3 GetDirVector( Quaternion Rotation, float fMagnitude )
	{
		Vector3 DirVector = new Vector3( 0, 0, 1 );
		DirVector = Rotation * DirVector;
		DirVector *= fMagnitude;
		
		return DirVector;
	}
	
	/// <summary>
	/// Casts an unlimited ray straight down from StartPos and returns the highest hit point that
	/// does not belong to Trans or its children, which lets an object find the ground under itself.
	/// The result starts at 0, so with no hits, or only hits below 0, it returns 0.
	/// </summary>
	public static float GetRaycastMaxY(Transform Trans, Vector3 StartPos)
	{
		RaycastHit[] hits = Physics.RaycastAll( new Ray( StartPos, Vector3.down ) );
		StartPos.y = 0;
		foreach ( RaycastHit hit in hits )
		{
			if ( !hit.transform.IsChildOf( Trans ) )
			{
				StartPos.y = Mathf.Max( StartPos.y, hit.point.y );
			}
		}
		
		return StartPos.y;
	}
	
	/// <summary>
	/// Restarts every TweenPosition under the transform, including one on the object itself, from
	/// its start.
	/// </summary>
	public static void TweenPlay( Transform oTransform )
	{
		TweenPosition[] oTweenPositions = oTransform.GetComponentsInChildren<TweenPosition>();
		foreach ( TweenPosition oTweenPosition in oTweenPositions )
		{
			oTweenPosition.ResetToBeginning();
			oTweenPosition.PlayForward();
		}
	}

	/// <summary>
	/// Gives the transform's position in the coordinate space of "/UI Root" by briefly reparenting
	/// it there: changing the parent keeps the world position, so localPosition then reads in root
	/// space, and the old parent is restored before returning.
	/// </summary>
	public static Vector3 GetUIRootPos( Transform oTransform )
	{		
		Transform OldTransform = oTransform.parent;
		oTransform.parent = GameObject.Find( "/UI Root" ).transform;
		Vector3 Pos = oTransform.localPosition;
		oTransform.parent = OldTransform;
		
		return Pos;
	}
	
	/// <summary>
	/// Scales the UI root by hand instead of letting UIRoot do it: the vertical scale stays
	/// DEF.UIROOT_SCALE and the horizontal scale stretches by Screen.width over the width the
	/// design aspect would give at the current screen height. Update calls it every frame, so
	/// screen size changes are picked up.
	/// </summary>
	public static void FitScreenSize()
	{
		GameObject UIRootGObj = GameObject.Find( "/UI Root" );
		if ( UIRootGObj )
		{
			UIRootGObj.GetComponent<UIRoot>().enabled = false;
			float fTempWidth = (Screen.height / DEF.SCREEN_HEIGHT) * DEF.SCREEN_WIDTH;
			UIRootGObj.transform.localScale = new Vector3(DEF.UIROOT_SCALE * (Screen.width / fTempWidth), DEF.UIROOT_SCALE, DEF.UIROOT_SCALE);
		}
	}
	
	public void PlayEffectWave( EffectWaveType eEffectWaveType )
	{
		SoundManager.Instance.PlayEffectWave( maEffectWaveAudioClip[(int)eEffectWaveType] );
	}
	
	/// <summary>
	/// Applies the saved options: table text is reloaded only when the language differs from the
	/// current one, the frame rate is set for the three known settings and left unchanged for any
	/// other value, then volume and mute values go to SoundManager.
	/// </summary>
	public void SetOptionValue()
	{
		if ( Instance.meCurLanguageType != mOptionData.meLanguageType )
		{
			Instance.SetLanguage( mOptionData.meLanguageType );
		}
		
		if ( mOptionData.meFrameRateType == OptionData.FrameRateType.Low )
		{
			Application.targetFrameRate = OptionData.FRAMERATE_LOW;
		}
		else if ( mOptionData.meFrameRateType == OptionData.FrameRateType.Middle ) 
		{
			Application.targetFrameRate = OptionData.FRAMERATE_MIDDLE;
		}
		else if ( mOptionData.meFrameRateType == OptionData.FrameRateType.High ) 
		{
			Application.targetFrameRate = OptionData.FRAMERATE_HIGH;
		}
		
		SoundManager.Instance.ChangeBGMVolume( mOptionData.mfBGMVolume );
		SoundManager.Instance.SetBGMMute( mOptionData.mbBGMMute );
		SoundManager.Instance.mfEffectWaveVolume = mOptionData.mfEffectWaveVolume;
		SoundManager.Instance.mbEffectWaveMute = mOptionData.mbEffectWaveMute;
	}
	
	/// <summary>
	/// True only on the frame Escape is pressed while UIGObj is at the top of the focus stack, so
	/// only the front-most popup answers the back key.
	/// </summary>
	public bool GetBackKeyDown( GameObject UIGObj )
	{
		if ( PeekUIFocus() == UIGObj && Input.GetKeyDown( KeyCode.Escape ) )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Rounds seconds up to whole minutes: 0 gives 0, 1 to 60 give 1, and 61 gives 2.
	/// </summary>
	public static int SecToMinute( int iSecond )
	{
    	return (iSecond + 59) / 60;
	}
	
	/// <summary>
	/// Builds hour-and-minute text from a minute count, skipping a zero part: 125 gives the hour
	/// part for 2, a space and the minute part for 5; 60 gives only the hour part; 5 gives a
	/// leading space before the minute part; 0 gives an empty string.
	/// </summary>
	public static string GetTimeString( int iMinute )
	{
		string Str = string.Empty;
		if ( (iMinute / 60) > 0 )
		{
			Str += iMinute / 60 + LM.GetDic("시간");
		}
		
		if ( (iMinute % 60) > 0 )
		{
			Str += " " + iMinute % 60 + LM.GetDic("분");
		}
		
		return Str;
	}
	
	/// <summary>
	/// Same layout one unit down, minutes and seconds from a second count; 90 gives the minute part
	/// for 1 and the second part for 30.
	/// </summary>
	public static string GetTimeString2( int iSecond )
	{
		string Str = string.Empty;
		if ( (iSecond / 60) > 0 )
		{
			Str += (iSecond / 60) + LM.GetDic("분");
		}
		
		if ( (iSecond % 60) > 0 )
		{
			Str += " " + iSecond % 60 + LM.GetDic("초");
		}
		
		return Str;
	}
	
	/// <summary>
	/// True from the first minute of the reset hour through DEF.SERVER_DAYRESET_MINUTE inclusive;
	/// Update treats the end of this window as the moment the server day changes.
	/// </summary>
	public bool IsServerDayResetTime()
	{
		if ( mServerDateTime.Hour == DEF.SERVER_DAYRESET_HOUR )
		{
			if ( mServerDateTime.Minute <= DEF.SERVER_DAYRESET_MINUTE ) 
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Sets the league reset to 23:59:59 on the coming Sunday of the server clock, or on the same
	/// day when the server date is already a Sunday.
	/// </summary>
	public void SetServerLeagueResetDateTime()
	{
		
		// DayOfWeek counts Sunday as 0, so Wednesday (3) leaves 4 days, and Sunday gives 7, which
		// is folded to 0.
		int iRemainDay = 7 - (int)mServerDateTime.DayOfWeek; 
		if ( iRemainDay == 7 )
		{
			iRemainDay = 0;
		}
		
		mServerLeagueResetDateTime = new DateTime(mServerDateTime.Year, mServerDateTime.Month, mServerDateTime.Day, 23, 59, 59);
		mServerLeagueResetDateTime = mServerLeagueResetDateTime.AddDays(iRemainDay); 
	}
	
	/// <summary>
	/// Formats the time left until mServerLeagueResetDateTime; all three totals come from the same
	/// span and are truncated toward zero.
	/// </summary>
	public string GetServerLeagueRemainTimeStr()
	{
		int iDay = (int)( (mServerLeagueResetDateTime - mServerDateTime).TotalDays );
		int iHour = (int)( (mServerLeagueResetDateTime - mServerDateTime).TotalHours );
		int iMin = (int)( (mServerLeagueResetDateTime - mServerDateTime).TotalMinutes );
		
		string Str = string.Empty;
		
		// With two or more whole days left, the text shows days and leftover hours taken from the
		// total hours, so 50 hours gives 2 days and 2 hours. Below that it shows hours and minutes
		// taken from the total minutes, so 30 hours reads as 30 hours plus any minutes.
		if ( iDay > 1 )
		{
			if ( (iHour / 24) > 0 )
			{
				Str += (iHour / 24) + LM.GetDic("일");
			}
			
			if ( (iHour % 24) > 0 )
			{
				Str += " " + iHour % 24 + LM.GetDic("시간");
			}
		}
		else
		{
			if ( (iMin / 60) > 0 )
			{
				Str += (iMin / 60) + LM.GetDic("시간");
			}
			
			if ( (iMin % 60) > 0 )
			{
				Str += " " + (iMin % 60)  + LM.GetDic("분");
			}
		}
		
		return Str;
	}
	
	/// <summary>
	/// Records the language and overlays the language's text files onto the tables.
	/// </summary>
	public void SetLanguage(LanguageType eLanguageType)
	{
		meCurLanguageType = eLanguageType;
		LoadTableLanguageText( eLanguageType );
	}
	
	/// <summary>
	/// The Korean text is the dictionary key and is returned unchanged for Korean; other languages
	/// read maText at their enum value minus one. A key missing from the dictionary gives a red
	/// "none" placeholder in the label's colour markup.
	/// </summary>
	public string GetDictionaryStr( string KorText )
	{
		//Korea
		if ( meCurLanguageType == LanguageType.Korean )
		{
			return KorText;	
		}

		DictionaryData oDictionaryData = mDictionaryTable.Get( KorText );
		if ( oDictionaryData != null )
		{
			return oDictionaryData.maText[(int)meCurLanguageType-1];	
		}
		
		return "[ff0000]none[-]";
	}
	
	/// <summary>
	/// Same lookup, but the country code decides, not the selected language.
	/// </summary>
	public string GetDictionaryStrByCountry( string KorText )
	{
		//Korea
		if ( mCountryStr == "kr" )
		{
			return KorText;	
		}

		DictionaryData oDictionaryData = mDictionaryTable.Get( KorText );
		if ( oDictionaryData != null )
		{
			// Outside Korea the country's text is the English one, whichever language is chosen.
			return oDictionaryData.maText[(int)LanguageType.English-1];	
		}
		
		return "[ff0000]none[-]";
	}
	
	/// <summary>
	/// Looks the message up by code and turns each "[n]" marker into a real line break.
	/// </summary>
	public string GetMessageStr( uint iCode )
	{
		MessageData oData = mMessageTable.Get(iCode);
		return oData.mMessage.Replace("[n]", "\n");
	}
	
	/// <summary>
	/// Converts a world point to UI coordinates: the main camera's screen pixels are scaled to the
	/// design resolution and shifted so the screen centre is the origin, so the centre maps to
	/// (0,0) and the right edge to half of DEF.SCREEN_WIDTH. z keeps the camera distance from
	/// WorldToScreenPoint. Needs mMainCamera, which InitField sets.
	/// </summary>
	public Vector3 WorldToUIScreenPos( Vector3 WorldPos )
	{
		Vector3 Pos = mMainCamera.WorldToScreenPoint( WorldPos );
		Pos.x = Pos.x * (DEF.SCREEN_WIDTH / Screen.width) - (DEF.SCREEN_WIDTH / 2);
		Pos.y = Pos.y * (DEF.SCREEN_HEIGHT / Screen.height) - (DEF.SCREEN_HEIGHT / 2);
		
		return Pos;
	}
	
	/// <summary>
	/// Derives the level again from total experience through the experience table.
	/// </summary>
	public void UpdateUserData()
	{
		miUserLevel = mExpTable.GetUserLevel( miUserExp );
	}

	/// <summary>
	/// Refreshes the cubic and gold labels found by absolute path; a label that is not in the
	/// loaded scene is skipped.
	/// </summary>
	public void UpdateResourceInfo()
	{
		GameObject ObjectGObj = GameObject.Find( "/UI Root/ResourceUI/Cubic/CubicLabel" );
		if ( ObjectGObj )
		{
			UILabel oCubicLabel = ObjectGObj.GetComponent<UILabel>();
			oCubicLabel.text = miCubic.ToString(); 
		}
		ObjectGObj = GameObject.Find( "/UI Root/ResourceUI/Gold/GoldLabel" );
		if ( ObjectGObj )
		{
			UILabel oGoldLabel = ObjectGObj.GetComponent<UILabel>();
			oGoldLabel.text = miGold.ToString(); 
		}
	}
	
	/// <summary>
	/// Applies a reward by type: gold and cubic through AddGold and AddCubic, which also refresh
	/// the labels, and an item built from the reward's code and count through AddInventory. Other
	/// reward types change nothing.
	/// </summary>
	public void AddReward( RewardData oRewardData )
	{
		if ( oRewardData.meRewardType == RewardType.AddGold )
		{
			AddGold( oRewardData.miValue );
		}
		else if ( oRewardData.meRewardType == RewardType.AddCubic )
		{
			AddCubic( oRewardData.miValue );
		}
		else if ( oRewardData.meRewardType == RewardType.Item )
		{
			Item oItem = new Item();
			oItem.SetItemData( oRewardData.miItemCode, oRewardData.miValue );
			AddInventory( oItem );
		}
	}
	
	/// <summary>
	/// Adds experience and derives the level from the new total, so one call can raise several
	/// levels.
	/// </summary>
	public void AddUserExp( int iExp )
	{
		miUserExp += iExp;
		miUserLevel = mExpTable.GetUserLevel( miUserExp );
	}
	
	public int GetUserLevelGold()
	{
		// The experience table is indexed from 0, while levels start at 1.
		ExpData oExpData = mExpTable.Get( miUserLevel-1 );
		return oExpData.miGold;
	}
	
	public void AddGold( int iGold )
	{
		miGold += iGold;
		UpdateResourceInfo();
	}

	/// <summary>
	/// Deducts only when the balance covers the cost and reports whether it did; on false nothing
	/// changes. UseCubic follows the same rule.
	/// </summary>
	public bool UseGold( int iGold )
	{
		if ( miGold >= iGold )
		{
			miGold -= iGold;
			UpdateResourceInfo();
			return true;
		}
		
		return false;
	}
	
	public void AddCubic( int iCubic )
	{
		miCubic += iCubic;
		UpdateResourceInfo();
	}
	
	public bool UseCubic( int iCubic )
	{
		if ( miCubic >= iCubic )
		{
			miCubic -= iCubic;
			UpdateResourceInfo();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Counts as full once the list holds more than miInventoryMaxCount minus
	/// DEF.EXTRA_INVENTORY_COUNT items; AddInventory itself does not check this.
	/// </summary>
	public bool IsInventoryFull()
	{
		if ( mInvenItemList.Count <= (miInventoryMaxCount - DEF.EXTRA_INVENTORY_COUNT) )
		{
			return false;
		}
		
		return true;
	}
	
	public LeagueData GetThisLeagueData()
	{
		return mLeagueTable.GetLeagueIndex(miLeagueIndex);
	}
	
	public LeagueData GetLastLeagueData()
	{
		return mLeagueTable.GetLeagueIndex(miLastLeagueIndex);
	}
	
	/// <summary>
	/// Orders items by grade, highest first; the binary search in AddInventory depends on
	/// mInvenItemList staying in this order.
	/// </summary>
	private class ItemComparer : IComparer<Item>
	{
		public int Compare(Item oItem1, Item oItem2)
		{
			return oItem2.miGrade - oItem1.miGrade;
		}
	}
	
	/// <summary>
	/// Highest score first.
	/// </summary>
	private int CompareLeagueScore( LeagueRank oLeagueRank1, LeagueRank oLeagueRank2 )
	{
		return oLeagueRank2.miScore - oLeagueRank1.miScore;
	}
	
	/// <summary>
	/// Lowest rank number first.
	/// </summary>
	private int CompareLeagueRank( LeagueRank oLeagueRank1, LeagueRank oLeagueRank2 )
	{
		return oLeagueRank1.miRank - oLeagueRank2.miRank;
	}
	
	/// <summary>
	/// For this week, sorts by score and assigns competition ranks: equal scores share the rank of
	/// the first of them, the next score takes its position plus one, and any entry after the first
	/// with score 0 gets DEF.LEAGUE_MAX_RANK. Scores 50, 50, 30 and 0 give ranks 1, 1, 3 and the
	/// max rank. Last week's list already carries ranks and is only sorted by them.
	/// </summary>
	public void SortLeagueRankList( LeagueWeekType eLeagueWeekType )
	{
		if ( eLeagueWeekType == LeagueWeekType.ThisWeek )
		{
			// List.Sort is not stable, so entries with equal scores can swap places between sorts.
			mLeagueRankList.Sort( CompareLeagueScore );
			
			// The top entry gets rank 1 unconditionally, even with a score of 0, and the list must
			// hold at least one entry because index 0 is read directly.
			LeagueRank oLeagueRank = mLeagueRankList[0];
			oLeagueRank.miRank = 1;
			
			for ( int i = 1; i < mLeagueRankList.Count; i++ )
			{
				LeagueRank oOldLeagueRank = mLeagueRankList[i-1];
				oLeagueRank = mLeagueRankList[i];
				if ( oLeagueRank.miScore == 0 )
				{
					oLeagueRank.miRank = DEF.LEAGUE_MAX_RANK;
				}
				else
				{
					if ( oLeagueRank.miScore == oOldLeagueRank.miScore )
					{
						oLeagueRank.miRank = oOldLeagueRank.miRank;
					}
					else
					{
						oLeagueRank.miRank = i + 1;
					}
				}
			}
		}
		else if ( eLeagueWeekType == LeagueWeekType.LastWeek )
		{
			mLastLeagueRankList.Sort( CompareLeagueRank );
		}
	}
	
	/// <summary>
	/// Raises the player's entry to miScore, with the current UI hero's code, only when miScore
	/// beats the stored score, and returns whether it changed. Ranks are not recomputed here.
	/// </summary>
	public bool SetMyLeagueRankScore()
	{
		foreach ( LeagueRank oLeagueRank in mLeagueRankList )
		{
			if ( oLeagueRank.mNick == mUserNick )
			{
				if ( miScore > oLeagueRank.miScore )
				{
					oLeagueRank.miHeroCode = mUIHero.mHeroData.miCode;
					oLeagueRank.miScore = miScore;
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Finds the player's entry by nickname and returns the entry iRelIndex places away, for
	/// example -1 for the one listed above; gives null when that position falls outside the list or
	/// the player is not listed.
	/// </summary>
	public LeagueRank GetMyLeagueRank( int iRelIndex )
	{
		for ( int i = 0; i < mLeagueRankList.Count; i++ )
		{
			LeagueRank oLeagueRank = mLeagueRankList[i];
			if ( oLeagueRank.mNick == mUserNick )
			{
				int iTempIndex = i + iRelIndex;
				if ( iTempIndex < 0 )
				{
					oLeagueRank = null;
				}
				else if ( iTempIndex > (mLeagueRankList.Count - 1) ) 
				{
					oLeagueRank = null;
				}
				else
				{
					oLeagueRank = mLeagueRankList[iTempIndex];
				}
				
				return oLeagueRank;
			}
		}
		
		return null;
	}
	
	public LeagueRank GetLeagueRank( string Nick )
	{
		for ( int i = 0; i < mLeagueRankList.Count; i++ )
		{
			LeagueRank oLeagueRank = mLeagueRankList[i];
			if ( oLeagueRank.mNick == Nick )
			{
				return oLeagueRank;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the selected entry, or null while the index is -1.
	/// </summary>
	public LeagueRank GetSelectLeagueRank()
	{
		if ( miSelectLeagueRankIndex != -1 )
		{
			return mLeagueRankList[miSelectLeagueRankIndex];
		}
		
		return null;
	}
	
	/// <summary>
	/// When the saved day differs from miDay, the daily present allowance goes back to the server's
	/// value and the sent list is emptied; then each saved nickname is marked as already sent in
	/// this week's ranking. Only AddLeagueUserPresentList writes the saved day, so the reset
	/// repeats on each call until a present is sent that day.
	/// </summary>
	public void UpdateLeagueUserPresentStatus()
	{
		int iLastLeagueUserPresentDay = PlayerPrefs.GetInt( "LastLeagueUserPresentDay", -1 );
		if ( iLastLeagueUserPresentDay != miDay )
		{
			PlayerPrefs.SetInt( "LeagueUserPresentCount", mServerValue.miLeagueUserPresentCount );
			PlayerPrefs.SetString( "SendLeagueUserPresentList", string.Empty );
		}
		miLeagueUserPresentCount = PlayerPrefs.GetInt( "LeagueUserPresentCount", mServerValue.miLeagueUserPresentCount );
		
		// The saved list begins with a comma, so splitting yields an empty first name, which
		// matches only an entry whose nickname is empty.
		string[] Names = PlayerPrefs.GetString( "SendLeagueUserPresentList", string.Empty ).Split( new char[1] { ',' } );
		for ( int i = 0; i < Names.Length; i++ )
		{
			LeagueRank oLeagueRank = GetLeagueRank( Names[i] );
			if ( oLeagueRank != null )
			{
				oLeagueRank.mbSendPresent = true;
			}
		}
	}
	
	/// <summary>
	/// Records a sent present: appends ",nick" to the saved list, lowers the remaining count and
	/// stamps the day, so UpdateLeagueUserPresentStatus keeps the list until the day changes.
	/// </summary>
	public void AddLeagueUserPresentList( LeagueRank oLeagueRank )
	{
		string SendList = PlayerPrefs.GetString( "SendLeagueUserPresentList", string.Empty );
		SendList += "," + oLeagueRank.mNick;
		PlayerPrefs.SetString( "SendLeagueUserPresentList", SendList );
		
		miLeagueUserPresentCount--;
		PlayerPrefs.SetInt( "LeagueUserPresentCount", miLeagueUserPresentCount );
		PlayerPrefs.SetInt( "LastLeagueUserPresentDay", miDay );
	}
	
	/// <summary>
	/// Checks the saved list for an exact nickname match.
	/// </summary>
	public bool IsSendPresentLeagueUser( string Nick )
	{
		string[] Names = PlayerPrefs.GetString( "SendLeagueUserPresentList", string.Empty ).Split( new char[1] { ',' } );
		for ( int i = 0; i < Names.Length; i++ )
		{
			if ( Names[i] == Nick )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Pushes and damages every enemy within fRange of Pos, and the field hero too when bHero is
	/// set. The push is the unit direction away from Pos times fForce, with fForceY added upward,
	/// applied as an impulse; enemies casting a skill are not moved but still take damage. With
	/// bPercentDamage each enemy loses the percentage set for its grade, otherwise a flat 100
	/// through Damage; the hero takes damage only in percent mode.
	/// </summary>
	public void BombExplosion( Vector3 Pos, float fRange, float fForce, float fForceY, bool bPercentDamage, int iNormalPercentDamage, int iElitePercentDamage, int iBossPercentDamage, int iHeroPercentDamage, bool bHero )
	{
		Hero CurHero = Instance.mHero;
		
		// The camera shakes on every call, even when nothing is in range.
		Instance.ShakeCamera(DEF.BOMB_CAMERA_SHAKE, 3);
		
		foreach ( Enemy oEnemy in CurHero.mEnemyList )
		{
			Vector3 TempPos = oEnemy.GetPos() - Pos;
			if ( TempPos.magnitude < fRange )
			{
				if ( !oEnemy.mbPlaySkill )
				{
					// An enemy exactly at Pos has a zero offset, which Normalize leaves at zero,
					// so it gets only the upward push.
					TempPos.Normalize();
					TempPos *= fForce;
					TempPos.y += fForceY;
					oEnemy.SetPhysicsMode( true );
					oEnemy.AddForce( TempPos, ForceMode.Impulse );
					oEnemy.mbFly = true;
					oEnemy.mfHoldMaxTime = 2;
				}
				
				// An enemy whose grade is not Normal, Elite or Boss gets 0 percent.
				if ( bPercentDamage )
				{
					int iPercentDamage = 0;
					
					if ( oEnemy.meGrade == EnemyGrade.Normal )
					{
						iPercentDamage = iNormalPercentDamage;
					}
					else if ( oEnemy.meGrade == EnemyGrade.Elite )
					{
						iPercentDamage = iElitePercentDamage;
					}
					else if ( oEnemy.meGrade == EnemyGrade.Boss )
					{
						iPercentDamage = iBossPercentDamage;
					}
					
					oEnemy.PercentDamage( iPercentDamage );
				}
				else
				{
				 	oEnemy.Damage( Instance.mHero, 100, false );
				}
				
				// The hit sound plays once for each enemy in range.
				PlayEffectWave( EffectWaveType.BombHit );
			}
		}
		
		if ( bHero )
		{
			Vector3 TempPos = CurHero.GetPos() - Pos;
			if ( TempPos.magnitude < fRange )
			{
				// The hero lets go of any enemy it holds before being thrown.
				CurHero.ReleasePickupEnemy();
				TempPos.Normalize();
				TempPos *= fForce;
				TempPos.y += fForceY;
				CurHero.SetPhysicsMode( true );
				CurHero.AddForce( TempPos, ForceMode.Impulse );
				
				if ( bPercentDamage )
				{
					CurHero.PercentDamage( iHeroPercentDamage );
				}
				
				PlayEffectWave( EffectWaveType.BombHit );
			}
		}
	}
	
	/// <summary>
	/// Fires a projectile from the weapon's position along DirVector: the attack type picks the
	/// prefab, with Bullet01 as the fallback for types not listed, and the shot object receives the
	/// shooter, attack rate, skill data and direction. The SHOTOBJECT indexes must match the load
	/// order in InitField: bullet, arrow, magic.
	/// </summary>
	public void ShootObject( Enemy oEnemy, GameObject WeaponGObj, MonsterData.AttackType eAttackType, int iATKRate, EnemySkillData oEnemySkillData, Vector3 DirVector )
	{
		int PrefabIndex = SHOTOBJECT.BULLET01;
		if ( eAttackType == MonsterData.AttackType.Bullet01 )
		{
			PrefabIndex = SHOTOBJECT.BULLET01;
		}
		else if ( eAttackType == MonsterData.AttackType.Arrow01 )
		{
			PrefabIndex = SHOTOBJECT.ARROW01;
		}
		else if ( eAttackType == MonsterData.AttackType.Magic01 )
		{
			PrefabIndex = SHOTOBJECT.MAGIC01;
		}

		GameObject oGameObject = (GameObject)Instantiate( mShotObjectPrefabList[PrefabIndex] );
		oGameObject.transform.position = WeaponGObj.transform.position;
		oGameObject.transform.rotation = Quaternion.LookRotation( DirVector );
		ShotObject oShotObject = oGameObject.GetComponent<ShotObject>();
		oShotObject.mEnemy = oEnemy;
		oShotObject.miATKRate = iATKRate;
		oShotObject.mEnemySkillData = oEnemySkillData; 
		oShotObject.mDirVector = DirVector; 
		// Each projectile is destroyed after five seconds, whatever it hits.
		Destroy( oGameObject, 5.0f );
	}
	
	/// <summary>
	/// Raises the target to the highest surface within 2 units above it, ignoring the Object layer,
	/// shows a flat target marker sized by fAttackRange, waits the prefab's generation delay and
	/// then spawns the throw object. The marker lasts for the spawned object's attack time.
	/// </summary>
	IEnumerator ThrowObjectRoutine( GameObject ThrowPrefab, Vector3 TargetPos, float fAttackRange, Enemy oEnemy, EnemySkillData oEnemySkillData )
	{
		RaycastHit[] hits;
		hits = Physics.RaycastAll( new Ray( TargetPos, Vector3.up ), 2 );
		foreach ( RaycastHit hit in hits )
		{
			if ( hit.transform.gameObject.layer != (int)Layer.Object )
			{
				TargetPos.y = Mathf.Max( TargetPos.y, hit.point.y );
			}
		}
		
		//target effect
		GameObject TargetGObj = (GameObject)Instantiate( Resources.Load<GameObject>( "Effect/TargetEnemy" ) );
		TargetGObj.transform.position = TargetPos + new Vector3( 0, 0.05f, 0 );
		// A y scale of 0 flattens the marker onto the ground while x and z follow the attack
		// range.
		TargetGObj.transform.localScale = new Vector3( fAttackRange, 0, fAttackRange );
		
		ThrowObject oThrowObject = ThrowPrefab.GetComponent<ThrowObject>();
		// The delay is read from the prefab's component because the instance does not exist yet.
		yield return new WaitForSeconds( oThrowObject.mfGenDelay );
		
		//throw object
		GameObject ThrowGObj = (GameObject)Instantiate( ThrowPrefab );
		oThrowObject = ThrowGObj.GetComponent<ThrowObject>();
		oThrowObject.SetData( TargetPos, fAttackRange, oEnemy, oEnemySkillData );
		
		Destroy( TargetGObj, oThrowObject.mfAttackTime );
	}
	
	public enum ThrowObjectType
	{
		Skill=1,
		Wave,
	}
	
	/// <summary>
	/// Chooses the skill or wave prefab list by type and starts the delayed throw; iPrefabIndex
	/// indexes the list built in InitField.
	/// </summary>
	public void ThrowObject( ThrowObjectType eThrowObjectType, int iPrefabIndex, Vector3 TargetPos, float fAttackRange, Enemy oEnemy, EnemySkillData oEnemySkillData )
	{
		GameObject ThrowPrefab = mSkillThrowObjectPrefabList[iPrefabIndex];
		if ( eThrowObjectType == ThrowObjectType.Skill )
		{
			ThrowPrefab = mSkillThrowObjectPrefabList[iPrefabIndex];
		}
		else if ( eThrowObjectType == ThrowObjectType.Wave )
		{
			ThrowPrefab = mWaveThrowObjectPrefabList[iPrefabIndex];
		}

		StartCoroutine( ThrowObjectRoutine( ThrowPrefab, TargetPos, fAttackRange, oEnemy, oEnemySkillData ) );
	}
	
	public void AddHitEffect( Vector3 Pos, float fScale )
	{
		// Reuses a pooled effect instead of creating one; its HideEffect component shows it.
		GameObject oGObj = mHitEffectGObjRingBuffer.Get();
		oGObj.transform.position = Pos;
		oGObj.transform.localScale = new Vector3( fScale, fScale, fScale );
		HideEffect oHideEffect = oGObj.GetComponent<HideEffect>();
		oHideEffect.Show();	
	}
	
	private void AddGenMonsterEffect( Vector3 Pos, Vector3 Scale )
	{
		GameObject oGObj = mGenMonsterEffectGObjRingBuffer.Get();
		oGObj.transform.position = Pos;
		oGObj.transform.localScale = Scale;
		HideEffect oHideEffect = oGObj.GetComponent<HideEffect>();
		oHideEffect.Show();	
	}
	
	public enum TextPanelType
	{
		Type01=1,
		Type02,
		Type03,
	}
	
	/// <summary>
	/// Spawns a floating HUD text at WorldPos, lifted above any surface within 2 units overhead
	/// plus 0.1, using the prefab for eType with Type01 as fallback. It is parented to the HUD and
	/// destroyed after one second.
	/// </summary>
	public void AddTextPanel( TextPanelType eType, Vector3 WorldPos, string Text, float fScale )
	{
		RaycastHit[] hits;
		hits = Physics.RaycastAll( new Ray( WorldPos, Vector3.up ), 2 );
		foreach ( RaycastHit hit in hits )
		{
			WorldPos.y = Mathf.Max( WorldPos.y, hit.point.y );
		}
		WorldPos.y += 0.1f;
		
		GameObject Prefab = mTextPanel01Prefab;
		if ( eType == TextPanelType.Type01 )
		{
			Prefab = mTextPanel01Prefab;
		}
		else if ( eType == TextPanelType.Type02 )
		{
			Prefab = mTextPanel02Prefab;
		}
		else if ( eType == TextPanelType.Type03 )
		{
			Prefab = mTextPanel03Prefab;
		}

		GameObject TextPanelGObj = (GameObject)Instantiate( Prefab );
		TextPanelGObj.transform.parent = mHUDUI.transform;
		// Reparenting keeps the world scale, so the local scale is reset to one to match the HUD's
		// space.
		TextPanelGObj.transform.localScale = Vector3.one;
		TextPanel oTextPanel = TextPanelGObj.GetComponent<TextPanel>();
		oTextPanel.SetText( WorldPos, Text, fScale );
		Destroy( TextPanelGObj, 1 );
	}
	
	/// <summary>
	/// Creates the ground telegraph for an enemy skill: the range type picks the prefab and its x
	/// and z scale, a circle using mfRangeValue1 for both and the other shapes value1 by value2.
	/// RandomCircle returns null and makes no area. The area is centred on the enemy or the hero
	/// according to the skill target and lifted 0.05 above it.
	/// </summary>
	public GameObject AddDamageArea( EnemySkillData oEnemySkillData, Enemy oEnemy, Quaternion Rotation )
	{
		GameObject DamageAreaPrefab = mDamageAreaCirclePrefab;
		float fValue1 = 0;
		float fValue2 = 0;
		
		// A range type not listed keeps the circle prefab with zero scale.
		if ( oEnemySkillData.meSkillRangeType == EnemySkillData.SkillRangeType.Circle )
		{
			DamageAreaPrefab = mDamageAreaCirclePrefab;
			fValue1 = oEnemySkillData.mfRangeValue1;
			fValue2 = oEnemySkillData.mfRangeValue1;
		}
		else if ( oEnemySkillData.meSkillRangeType == EnemySkillData.SkillRangeType.Box )
		{
			DamageAreaPrefab = mDamageAreaBoxPrefab;
			fValue1 = oEnemySkillData.mfRangeValue1;
			fValue2 = oEnemySkillData.mfRangeValue2;
		}
		else if ( oEnemySkillData.meSkillRangeType == EnemySkillData.SkillRangeType.Arc45 )
		{
			DamageAreaPrefab = mDamageAreaArc45Prefab;
			fValue1 = oEnemySkillData.mfRangeValue1;
			fValue2 = oEnemySkillData.mfRangeValue2;
		}
		else if ( oEnemySkillData.meSkillRangeType == EnemySkillData.SkillRangeType.Arc90 )
		{
			DamageAreaPrefab = mDamageAreaArc90Prefab;
			fValue1 = oEnemySkillData.mfRangeValue1;
			fValue2 = oEnemySkillData.mfRangeValue2;
		}
		else if ( oEnemySkillData.meSkillRangeType == EnemySkillData.SkillRangeType.Arc135 )
		{
			DamageAreaPrefab = mDamageAreaArc135Prefab;
			fValue1 = oEnemySkillData.mfRangeValue1;
			fValue2 = oEnemySkillData.mfRangeValue2;
		}
		else if ( oEnemySkillData.meSkillRangeType == EnemySkillData.SkillRangeType.RandomCircle )
		{
			return null;
		}
		
		GameObject DamageAreaGObj = (GameObject)Instantiate( DamageAreaPrefab );
		Vector3 TempPos = oEnemy.transform.position;
		
		if ( oEnemySkillData.meSkillTarget == EnemySkillData.SkillTarget.EnemyOriginTarget )
		{
			TempPos = oEnemy.transform.position;
		}
		else if ( oEnemySkillData.meSkillTarget == EnemySkillData.SkillTarget.HeroOriginTarget )
		{
			TempPos = mHero.transform.position;
		}
		
		TempPos.y += 0.05f;
		DamageAreaGObj.transform.position = TempPos;
		DamageAreaGObj.transform.rotation = Rotation;
		DamageAreaGObj.transform.localScale = new Vector3( fValue1, 0, fValue2 );
		
		return DamageAreaGObj;
	}
	
	public enum GaugeType
	{
		Type01=1,
		Type02,
		Type03,
	}
	
	/// <summary>
	/// Creates a HUD gauge bound to an enemy; Type03 and any other value fall back to the Gauge01
	/// prefab.
	/// </summary>
	public Gauge AddGauge( GaugeType eType, Enemy oEnemy )
	{
		GameObject Prefab = mGauge01Prefab;
		if ( eType == GaugeType.Type01 )
		{
			Prefab = mGauge01Prefab;
		}
		else if ( eType == GaugeType.Type02 )
		{
			Prefab = mGauge02Prefab;
		}

		GameObject oGaugeGObj = (GameObject)Instantiate( Prefab );
		oGaugeGObj.transform.parent = mHUDUI.transform;
		oGaugeGObj.transform.localScale = Vector3.one;
		Gauge oGauge = oGaugeGObj.GetComponent<Gauge>();
		oGauge.SetEnemy( oEnemy );
		
		return oGauge;
	}
	
	public enum SetItemIconEnableType
	{
		Enable=1,	//On
		Disable,	//Off
		Keep,		//On/Off 변경안함
	}
	
	/// <summary>
	/// Fills an item slot's children: Disable is switched unless Keep is given, a null item clears
	/// Select and StatusLabel, EnhanceLabel shows "+" with the floored enhance progress times 100
	/// for enhanced items, Icon gets the item's texture or none, and Back gets the grade frame with
	/// fAlpha. Icon and Back must exist; the other children are optional.
	/// </summary>
	public void SetItemIcon(GameObject ItemGObj, Item oItem, SetItemIconEnableType eEnableType, float fAlpha=1)
	{
		Transform oTransform;
		if ( eEnableType != SetItemIconEnableType.Keep )
		{
			oTransform = ItemGObj.transform.FindChild( "Disable" );
			if ( oTransform )
			{
				if ( eEnableType == SetItemIconEnableType.Enable )
				{
					ItemGObj.transform.FindChild( "Disable" ).gameObject.SetActive( false );
				}
				else 
				{
					ItemGObj.transform.FindChild( "Disable" ).gameObject.SetActive( true );
				}
			}
		}
		
		if ( oItem == null )
		{
			oTransform = ItemGObj.transform.FindChild( "Select" );
			if ( oTransform )
			{
				oTransform.gameObject.SetActive( false );
			}
			oTransform = ItemGObj.transform.FindChild( "StatusLabel" );
			if ( oTransform )
			{
				UILabel oStatusLabel = oTransform.GetComponent<UILabel>();
				oStatusLabel.text = string.Empty;
			}
		}
		
		oTransform = ItemGObj.transform.FindChild( "EnhanceLabel" );
		if ( oTransform )
		{
			UILabel oEnhanceLabel = oTransform.GetComponent<UILabel>();
			if ( oItem != null && oItem.miEnhance > 0 )
			{
				oEnhanceLabel.text = "+" + Mathf.FloorToInt( oItem.GetEnhanceProgress( 0 ) * 100 );
			}
			else
			{
				oEnhanceLabel.text = string.Empty;
			}
		}
		
		oTransform = ItemGObj.transform.FindChild( "Icon" );
		//ItemData 정보를 이용하여 Icon을 설정한다. 
		if ( oItem != null )
		{
			// The texture is loaded from Resources by the item data's icon name.
			oTransform.GetComponent<UITexture>().mainTexture = Resources.Load<Texture>("UI/Static Sprite/Item/" + oItem.mItemData.mIconRightWeapon);
		}
		else
		{
			oTransform.GetComponent<UITexture>().mainTexture = null;
		}
			
		oTransform = ItemGObj.transform.FindChild( "Back" );
		//ItemGrade 정보를 이용하여 Item_Bg_X 이미지로 설정해야 함.
		string Icon = "Item_Bg_0";
		// Grades 1 to 6 get their own frame; a null item and any other grade use frame 0.
		if ( oItem == null )
		{
			Icon = "Item_Bg_0";
		}
		else if ( oItem.miGrade == 1 )
		{
			Icon = "Item_Bg_1";
		}
		else if ( oItem.miGrade == 2 )
		{
			Icon = "Item_Bg_2";
		}
		else if ( oItem.miGrade == 3 )
		{
			Icon = "Item_Bg_3";
		}
		else if ( oItem.miGrade == 4 )
		{
			Icon = "Item_Bg_4";
		}
		else if ( oItem.miGrade == 5 )
		{
			Icon = "Item_Bg_5";
		}
		else if ( oItem.miGrade == 6 )
		{
			Icon = "Item_Bg_6";
		}
		else
		{
			Icon = "Item_Bg_0";
		}
		oTransform.GetComponent<UITexture>().mainTexture = Resources.Load<Texture>( "UI/Static Sprite/Item/" + Icon );
		// Only the background takes fAlpha; the icon keeps its own alpha.
		oTransform.GetComponent<UITexture>().alpha = fAlpha;
	}
	
	/// <summary>
	/// Opens the shop on the cubic tab; BuyGoldCallback does the same for gold.
	/// </summary>
	public void BuyCubicCallback()
	{
		MainRootUI.mShopUI.GetComponent<ShopUI>().miCurShopIndex = (int)ShopUI.ShopType.CubicShop;
		MainRootUI.HideAllShowUI( MainRootUI.UIType.Shop );
	}
	
	public void BuyGoldCallback()
	{
		MainRootUI.mShopUI.GetComponent<ShopUI>().miCurShopIndex = (int)ShopUI.ShopType.GoldShop;
		MainRootUI.HideAllShowUI( MainRootUI.UIType.Shop );
	}
	
	/// <summary>
	/// The focus stack holds the open popups in the order they were shown; GetBackKeyDown lets only
	/// the top one answer Escape.
	/// </summary>
	public void PushUIFocus( GameObject UIGObj )
	{
		mUIFocusStack.Push( UIGObj );
	}
	
	/// <summary>
	/// Pops the top entry whatever it is, so popups must close in reverse order of opening for each
	/// Hide to remove its own entry. On an empty stack nothing happens.
	/// </summary>
	public void PopUIFocus()
	{
		if ( mUIFocusStack.Count > 0 )
		{
			mUIFocusStack.Pop();
		}
	}
	
	/// <summary>
	/// Null when nothing is open.
	/// </summary>
	public GameObject PeekUIFocus()
	{
		if ( mUIFocusStack.Count > 0 )
		{
			return mUIFocusStack.Peek();
		}
		
		return null;
	}
	
	public void ClearUIFocusStack()
	{
		mUIFocusStack.Clear();
	}
	
	/// <summary>
	/// Replaces any open message popup, removing its focus entry first, then shows the new one and
	/// pushes it.
	/// </summary>
	public void ShowMsgPopup( MsgPopupType eMsgPopypType, string Msg, MsgPopupUI.ResultCallback OKCallback = null, MsgPopupUI.ResultCallback CancelCallback = null )
	{
		if ( mMsgPopup )
		{
			PopUIFocus();
			Destroy( mMsgPopup );
		}
		mMsgPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/MsgPopup" ) );
		mMsgPopup.GetComponent<MsgPopupUI>().Show( eMsgPopypType, Msg, OKCallback, CancelCallback );
		PushUIFocus( mMsgPopup );
	}
	
	public void ShowMsgPopup( MsgPopupType eMsgPopypType, uint iLanguageStringCode, MsgPopupUI.ResultCallback OKCallback = null, MsgPopupUI.ResultCallback CancelCallback = null )
	{
		// As the string form: the popup shown before it goes.
		ShowMsgPopup( eMsgPopypType, GetMessageStr(iLanguageStringCode), OKCallback, CancelCallback );
	}
	
	/// <summary>
	/// The hide pattern shared by most popup Hide methods: pop the focus, destroy the popup and
	/// clear the field, doing nothing if the popup is not open.
	/// </summary>
	public void HideMsgPopup()
	{
		if ( mMsgPopup )
		{
			PopUIFocus();
			Destroy( mMsgPopup );
			mMsgPopup = null;
		}
	}
	
	/// <summary>
	/// Each call creates a new reward popup without closing one already open.
	/// </summary>
	public void ShowRewardPopup( string Title, RewardData oRewardData )
	{
		mRewardPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/RewardPopup" ) );
		mRewardPopup.GetComponent<RewardPopupUI>().Show( Title, oRewardData );
		PushUIFocus( mRewardPopup );
	}
	
	public void HideRewardPopup()
	{
		if ( mRewardPopup )
		{
			PopUIFocus();
			Destroy( mRewardPopup );
			mRewardPopup = null;
		}
	}
	
	public void ShowNewRecordPopup( LeagueRank oMyLeagueRank, LeagueRank oDownLeagueRank )
	{
		mNewRecordPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/NewRecordPopup" ) );
		mNewRecordPopup.GetComponent<NewRecordPopupUI>().Show( oMyLeagueRank, oDownLeagueRank );
		PushUIFocus( mNewRecordPopup );
	}
	
	public void HideNewRecordPopup()
	{
		if ( mNewRecordPopup )
		{
			PopUIFocus();
			Destroy( mNewRecordPopup );
			mNewRecordPopup = null;
		}
	}
	
	/// <summary>
	/// Any previous instance is destroyed before a new one is made, so the field refers to one
	/// popup at a time; most Show methods below follow the same pattern.
	/// </summary>
	public void ShowLeagueRewardPopup()
	{
		if ( mLeagueRewardPopup )
		{
			Destroy( mLeagueRewardPopup );
		}
		mLeagueRewardPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/LeagueRewardPopup" ) );
		mLeagueRewardPopup.GetComponent<LeagueRewardPopupUI>().Show();
		PushUIFocus( mLeagueRewardPopup );
	}
	
	public void HideLeagueRewardPopup()
	{
		if ( mLeagueRewardPopup )
		{
			PopUIFocus();
			Destroy( mLeagueRewardPopup );
			mLeagueRewardPopup = null;
		}
	}
	
	public void ShowSelectItemPopup( SelectItemPopupUI.MakeSelectItemListCallback MakeSelectItemListCallback, SelectItemPopupUI.ResultCallback SelectItemCallback, SelectItemPopupUI.ResultCallback CancelCallback )
	{
		if ( mSelectItemPopup )
		{
			Destroy( mSelectItemPopup );
		}
		mSelectItemPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/SelectItemPopup" ) );
		mSelectItemPopup.GetComponent<SelectItemPopupUI>().Show( MakeSelectItemListCallback, SelectItemCallback, CancelCallback );
		PushUIFocus( mSelectItemPopup );
	}
	
	public void HideSelectItemPopup()
	{
		if ( mSelectItemPopup )
		{
			PopUIFocus();
			Destroy( mSelectItemPopup );
			mSelectItemPopup = null;
		}
	}
	
	/// <summary>
	/// Names the popup after its type so it can be found by path later, and pushes focus for every
	/// type except EquipInfo.
	/// </summary>
	public void ShowItemPopup( float fX, float fY, Item oItem, ItemPopupType eItemPopypType, MainRootUI.UIType eBackUIType, Item EquipedItem=null )
	{
		mItemPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/ItemPopup" ) );
		if ( eItemPopypType == ItemPopupType.Info )
		{
			mItemPopup.name = "ItemPopup-Info";
		}	
		else if ( eItemPopypType == ItemPopupType.EquipInfo )
		{
			mItemPopup.name = "ItemPopup-EquipInfo";
		}	
		else if ( eItemPopypType == ItemPopupType.EquipHero )
		{
			mItemPopup.name = "ItemPopup-EquipHero";
		}		
		else if ( eItemPopypType == ItemPopupType.EquipInventory )
		{
			mItemPopup.name = "ItemPopup-EquipInventory";
		}	
		else if ( eItemPopypType == ItemPopupType.Inventory )
		{
			mItemPopup.name = "ItemPopup-Inventory";
		}
		
		ItemPopupUI oItemPopupUI = mItemPopup.GetComponent<ItemPopupUI>();
		oItemPopupUI.Show( fX, fY, oItem, eItemPopypType, eBackUIType, EquipedItem );
		
		// The EquipInfo popup stays off the focus stack, so Escape still goes to whatever was on
		// top before it.
		if ( eItemPopypType != ItemPopupType.EquipInfo )
		{
			PushUIFocus( mItemPopup );
		}
	}
	
	/// <summary>
	/// Destroys the EquipInfo popup found by its path under UI Root, even when mItemPopup now
	/// points at another popup, then closes mItemPopup with the usual pop and destroy.
	/// </summary>
	public void HideItemPopup()
	{
		GameObject TempItemPopupUIGObj = GameObject.Find("/UI Root/ItemPopup-EquipInfo");
		if ( TempItemPopupUIGObj )
		{
			Destroy( TempItemPopupUIGObj );
		}
		
		if ( mItemPopup )
		{
			PopUIFocus();
			Destroy( mItemPopup );
			mItemPopup = null;
		}
	}
	
	public void ShowItemUpgradePopup( Item TargetItem, List<Item> EnhanceMaterialItemList, Item MaterialItem, uint iCombineItemCode, GameObject BackUIGObj, ItemUpgradePopupUI.CompleteCallback CompleteCallback )
	{
		if ( mItemUpgradePopup )
		{
			Destroy( mItemUpgradePopup );
		}
		mItemUpgradePopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/ItemUpgradePopup" ) );
		mItemUpgradePopup.GetComponent<ItemUpgradePopupUI>().Show( TargetItem, EnhanceMaterialItemList, MaterialItem, iCombineItemCode, BackUIGObj, CompleteCallback );
		PushUIFocus( mItemUpgradePopup );
	}
	
	public void HideItemUpgradePopup()
	{
		if ( mItemUpgradePopup )
		{
			PopUIFocus();
			Destroy( mItemUpgradePopup );
			mItemUpgradePopup = null;
		}
	}
	
	public delegate void ResultCallback();
	
	/// <summary>
	/// Runs after the connection check: waits the stored delay, hides the field UI and HUD, then
	/// shows the result popup for mHero with meFieldResult.
	/// </summary>
	IEnumerator ResultPopupRoutine()
	{
		yield return new WaitForSeconds( mfResultPopupStartDelay );
		
		if ( mResultPopup )
		{
			Destroy( mResultPopup );
		}
		mFieldUI.gameObject.SetActive( false );
		mHUDUI.gameObject.SetActive( false );
		
		mResultPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/ResultPopup" ) );
		mResultPopup.GetComponent<ResultPopupUI>().Show( mHero, meFieldResult );
		PushUIFocus( mResultPopup );
	}
	
	public void EndResultPopupCheckConnection()
	{
		StartCoroutine( ResultPopupRoutine() );
	}
	
	public enum FieldResult
	{
		Playing=1,
		GameOver,
		DailyDungeonClear,
		DailyDungeonFail,
	}
	
	/// <summary>
	/// Stores the result and delay, queues a PT_G_TCP_LIVE packet and shows a waiting popup whose
	/// end callback starts ResultPopupRoutine. No error callback is given, so when the wait ends in
	/// error the result popup does not appear.
	/// </summary>
	public void ShowResultPopup( FieldResult eFieldResult, float fResultPopupStartDelay )
	{
		meFieldResult = eFieldResult;
		mfResultPopupStartDelay = fResultPopupStartDelay;
		
		NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_LIVE, null );
		Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_LIVE, EndResultPopupCheckConnection, null );
	}
	
	public void HideResultPopup()
	{
		if ( mResultPopup )
		{
			PopUIFocus();
			Destroy( mResultPopup );
			mResultPopup = null;
		}
	}
	
	public void ShowExploreRewardPopup( ExploreDungeonData oExploreDungeonData, ExploreDungeonReward oExpDungeonReward )
	{
		if ( mExploreRewardPopup )
		{
			Destroy( mExploreRewardPopup );
		}
		mExploreRewardPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/ExploreRewardPopup" ) );
		mExploreRewardPopup.GetComponent<ExploreRewardPopupUI>().Show( oExploreDungeonData, oExpDungeonReward );
		PushUIFocus( mExploreRewardPopup );
	}
	
	public void HideExploreRewardPopup()
	{
		if ( mExploreRewardPopup )
		{
			PopUIFocus();
			Destroy( mExploreRewardPopup );
			mExploreRewardPopup = null;
		}
	}
	
	public void ShowLeagueDungeonPopup()
	{
		if ( mLeagueDungeonPopup )
		{
			Destroy( mLeagueDungeonPopup );
		}
		mLeagueDungeonPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/LeagueDungeonPopup" ) );
		mLeagueDungeonPopup.GetComponent<LeagueDungeonPopupUI>().Show();
		PushUIFocus( mLeagueDungeonPopup );
	}
	
	public void HideLeagueDungeonPopup()
	{
		if ( mLeagueDungeonPopup )
		{
			PopUIFocus();
			Destroy( mLeagueDungeonPopup );
			mLeagueDungeonPopup = null;
		}
	}
	
	public void ShowUseExpPotionPopup( Item oStartExpPotionItem, UseExpPotionPopupUI.CloseUpdateCallback deCloseUpdateCallback )
	{
		if ( mUseExpPotionPopup )
		{
			Destroy( mUseExpPotionPopup );
		}
		mUseExpPotionPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/UseExpPotionPopup" ) );
		mUseExpPotionPopup.GetComponent<UseExpPotionPopupUI>().Show(oStartExpPotionItem, deCloseUpdateCallback);
		PushUIFocus( mUseExpPotionPopup );
	}
	
	public void HideUseExpPotionPopup()
	{
		if ( mUseExpPotionPopup )
		{
			PopUIFocus();
			Destroy( mUseExpPotionPopup );
			mUseExpPotionPopup = null;
		}
	}
	
	public void ShowOptionPopup()
	{
		if ( mOptionPopup )
		{
			Destroy( mOptionPopup );
		}
		mOptionPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/OptionPopup" ) );
		mOptionPopup.GetComponent<OptionPopupUI>().Show();
		PushUIFocus( mOptionPopup );
	}
	
	public void HideOptionPopup()
	{
		if ( mOptionPopup )
		{
			PopUIFocus();
			Destroy( mOptionPopup );
			mOptionPopup = null;
		}
	}
	
	public void ShowUserInfoPopup()
	{
		if ( mUserInfoPopup )
		{
			Destroy( mUserInfoPopup );
		}
		mUserInfoPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/UserInfoPopup" ) );
		mUserInfoPopup.GetComponent<UserInfoPopupUI>().Show();
		PushUIFocus( mUserInfoPopup );
	}
	
	public void HideUserInfoPopup()
	{
		if ( mUserInfoPopup )
		{
			PopUIFocus();
			Destroy( mUserInfoPopup );
			mUserInfoPopup = null;
		}
	}
	
	public void ShowMailPopup()
	{
		if ( mMailPopup )
		{
			Destroy( mMailPopup );
		}
		mMailPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/MailPopup" ) );
		mMailPopup.GetComponent<MailPopupUI>().Show();
		PushUIFocus( mMailPopup );
	}
	
	public void HideMailPopup()
	{
		if ( mMailPopup )
		{
			PopUIFocus();
			Destroy( mMailPopup );
			mMailPopup = null;
		}
	}
	
	public void ShowPausePopup()
	{
		if ( mPausePopup )
		{
			Destroy( mPausePopup );
		}
		mPausePopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/PausePopup" ) );
		mPausePopup.GetComponent<PausePopupUI>().Show();
		PushUIFocus( mPausePopup );
	}
	
	public void HidePausePopup()
	{
		if ( mPausePopup )
		{
			PopUIFocus();
			Destroy( mPausePopup );
			mPausePopup = null;
		}
	}
	
	public void ShowNoticePopup()
	{
		if ( mNoticePopup )
		{
			Destroy( mNoticePopup );
		}
		mNoticePopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/NoticePopup" ) );
		mNoticePopup.GetComponent<NoticePopupUI>().Show();
		PushUIFocus( mNoticePopup );
	}
	
	public void HideNoticePopup()
	{
		if ( mNoticePopup )
		{
			PopUIFocus();
			Destroy( mNoticePopup );
			mNoticePopup = null;
		}
	}
	
	public void ShowMaintainancePopup()
	{
		if ( mMaintainancePopup )
		{
			Destroy( mMaintainancePopup );
		}
		mMaintainancePopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/MaintainancePopup" ) );
		mMaintainancePopup.GetComponent<MaintainancePopupUI>().Show();
		PushUIFocus( mMaintainancePopup );
	}
	
	public void HideMaintainancePopup()
	{
		if ( mMaintainancePopup )
		{
			PopUIFocus();	
			Destroy( mMaintainancePopup );
			mMaintainancePopup = null;
		}
	}
	
	public void ShowExitPopup()
	{
		if ( mExitPopup )
		{
			Destroy( mExitPopup );
		}
		mExitPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/ExitPopup" ) );
		mExitPopup.GetComponent<ExitPopupUI>().Show();
		PushUIFocus( mExitPopup );
	}
	
	public void HideExitPopup()
	{
		if ( mExitPopup )
		{
			PopUIFocus();
			Destroy( mExitPopup );
			mExitPopup = null;
		}
	}
	
	public delegate void WaitingPopupCallback();
	
	/// <summary>
	/// Replaces any waiting popup and stores the expected packet type and both callbacks,
	/// overwriting earlier ones. The waiting popup is not pushed on the focus stack.
	/// </summary>
	public void ShowWaitingPopup( string Msg, PacketType eWaitingPacketType, WaitingPopupCallback deEndWaitingPopupCallback = null, WaitingPopupCallback deErrorWaitingPopupCallback = null )
	{
		if ( mWaitingPopup )
		{
			Destroy( mWaitingPopup );
		}
		mWaitingPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/WaitingPopup" ) );
		mWaitingPopup.GetComponent<WaitingPopupUI>().Show( Msg );
		
		meWaitingPacketType = eWaitingPacketType;
		mEndWaitingPopupCallback = deEndWaitingPopupCallback;
		mErrorWaitingPopupCallback = deErrorWaitingPopupCallback;
	}
	
	public enum HideWatingPopupCallback
	{
		EndReceive=1,
		Error,
	}
	
	public enum HideWatingPopupCallbackType
	{
		EndReceive=1,
		Error,
	}
	
	/// <summary>
	/// Callbacks run only when a waiting popup was open, and only after it is destroyed and the
	/// field cleared, so a callback can open a new waiting popup without this call removing it.
	/// </summary>
	public void HideWaitingPopup( HideWatingPopupCallbackType eCallbackType )
	{
		if ( mWaitingPopup )
		{
			Destroy( mWaitingPopup );
			mWaitingPopup = null;
			if ( eCallbackType == HideWatingPopupCallbackType.EndReceive )
			{
				if ( mEndWaitingPopupCallback != null )
				{
					mEndWaitingPopupCallback();
				}
			}
			else if ( eCallbackType == HideWatingPopupCallbackType.Error )
			{
				if ( mErrorWaitingPopupCallback != null )
				{
					mErrorWaitingPopupCallback();
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the waiting popup without running either callback.
	/// </summary>
	public void HideWaitingPopup()
	{
		if ( mWaitingPopup )
		{
			Destroy( mWaitingPopup );
			mWaitingPopup = null;
		}
	}
	
	//=============================================================================================================================================
	//Load BattleField
	//=============================================================================================================================================
	IEnumerator LoadBattleFieldSub( ResultCallback deResultCallback )
	{
		//Old Level Unload
		Resources.UnloadUnusedAssets();
		// Frees unused assets, loads the Field scene, adds one of three stages at random and plays
		// one of three battle themes at random. The callback runs one frame later than these load
		// requests.
		System.GC.Collect();
		
		//Load Level
		Application.LoadLevel( "Field" );
		
		//Stage
		{
			// Random.Range with int arguments excludes the maximum, so iRan is 0, 1 or 2.
			int iRan = UnityEngine.Random.Range( 0, 3 );
			string Stage = string.Empty;
			if ( iRan == 0 )
			{
				Stage = "Stage3";
			}
			else if ( iRan == 1 )
			{
				Stage = "Stage4";
			}
			else if ( iRan == 2 )
			{
				Stage = "Stage5";
			}
			
			//Stage Unload
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			
			// Loaded additively, so the stage sits on top of the Field scene instead of replacing
			// it.
			Application.LoadLevelAdditive( Stage );
		}
		
		//BGM Play
		int iRanBGM = UnityEngine.Random.Range( 0, 3 );
		string BGM = "Battle01";
		if ( iRanBGM == 0 )
		{
			BGM = "Battle01";
		}
		else if ( iRanBGM == 1 )
		{
			BGM = "Battle02";
		}
		else if ( iRanBGM == 2 )
		{
			BGM = "Battle03";
		}	
		SoundManager.Instance.PlayBGM( BGM );
		
		yield return null;
		
		if ( deResultCallback != null )
		{
			deResultCallback();
		}
	}
	
	/// <summary>
	/// Prepares for the field: counts the play toward the ad interval, flags battle mode, records
	/// the field type and dungeon data, clears the focus stack because the old scene's popups go
	/// away, and starts the scene load.
	/// </summary>
	public void LoadBattleField( BattleFieldType eBattleFieldType, DailyDungeonData oDailyDungeonData, ResultCallback deResultCallback )
	{
		miBattleFieldPlayCount++;
		mbBattleField = true;
		// Detaching makes the UI hero and boss root objects again, so DontDestroyOnLoad keeps them
		// alive instead of a parent in the old scene taking them down.
		mUIHeroGObj.transform.parent = null;
		mUIBossGObj.transform.parent = null;
		meBattleFieldType = eBattleFieldType;
		mCurDailyDungeonData = oDailyDungeonData;
		mUIFocusStack.Clear();
		
		StartCoroutine( LoadBattleFieldSub( deResultCallback ) );
	}
	
	//=============================================================================================================================================
	//Load Main
	//=============================================================================================================================================
	IEnumerator LoadMainSub( MainRootUI.UIType eUIType )
	{
		// An interstitial is requested only when miBuyCubic is 0, the server number is not 0, and
		// the battle count is a multiple of DEF.SHOW_AD_FIELDPLAY_COUNT. The request goes out
		// before the scene load so the ad can download during the transition.
		if ( miBuyCubic == 0 && NetworkManager.Instance.mBServerNo != 0 )
		{
			if ( (miBattleFieldPlayCount % DEF.SHOW_AD_FIELDPLAY_COUNT) == 0 )
			{
				AdRequest oAdRequest = new AdRequest.Builder().Build();
				mInterstitialAd.LoadAd( oAdRequest );
			}
		}
			
		//Old Level Unload
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		//Load Level
		Application.LoadLevel( "Main" );
		
		// One frame lets the Main scene load before the hero and the UI state are restored.
		yield return null;
		
		mUIHero.gameObject.SetActive( true );
		
		MainRootUI.HideAllShowUI( eUIType );
		mbBattleField = false;
		
		// The same condition again, now to show the ad requested above.
		if ( miBuyCubic == 0 && NetworkManager.Instance.mBServerNo != 0 )
		{
			if ( (miBattleFieldPlayCount % DEF.SHOW_AD_FIELDPLAY_COUNT) == 0 )
			{
				if ( mWaitingPopup )
				{
					Destroy( mWaitingPopup );
				}
				mWaitingPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/WaitingPopup" ) );
				mWaitingPopup.GetComponent<WaitingPopupUI>().Show( "Waiting AD..." );
				
				float fStartTime = Time.time;
				// Polls every frame for up to 10 seconds of Time.time; if the ad is still not
				// ready, it is skipped.
				while ( !mInterstitialAd.IsLoaded() )
				{
					if ( (Time.time - fStartTime) > 10 ) 
					{
						break;
					}
					
					yield return null;
				}
								
				if ( mInterstitialAd.IsLoaded( ) )
				{
					mInterstitialAd.Show();
				}
				
				if ( mWaitingPopup )
				{
					Destroy( mWaitingPopup );
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the focus stack before the Main scene replaces the current one.
	/// </summary>
	public void LoadMain( MainRootUI.UIType eUIType )
	{
		mUIFocusStack.Clear();

		StartCoroutine( LoadMainSub( eUIType ) );
	}
	
	/// <summary>
	/// Use-type items first top up existing stacks of the same code below
	/// mServerValue.miUseItemOverlap, in list order, and the rest becomes new stacks of at most
	/// that size; the passed item is not inserted itself. Other items are inserted as they are.
	/// Each insert goes to a grade position found by binary search, keeping the list highest grade
	/// first.
	/// </summary>
	public void AddInventory( Item oItem )
	{
		if ( oItem.mItemData.meItemType == ItemType.Use ) 
		{
			int iCount = oItem.miCount;
			foreach ( Item oInvenItem in mInvenItemList )
			{
				//Overlap
				if ( oInvenItem.miCode == oItem.miCode && oInvenItem.miCount < mServerValue.miUseItemOverlap )
				{
					// With a stack limit of 99, a stack of 90 and 25 incoming makes the stack 99
					// and carries 16 on to the next stack or a new one; when a stack takes the
					// whole amount the method returns at once.
					oInvenItem.miCount += iCount;
					if ( oInvenItem.miCount > mServerValue.miUseItemOverlap )
					{
						iCount = oInvenItem.miCount - mServerValue.miUseItemOverlap;
						oInvenItem.miCount = mServerValue.miUseItemOverlap;
					}
					else
					{
						return;
					}
				}
			}
			
			// The rest is split into full stacks and a remainder: 250 with a limit of 99 gives
			// stacks of 99, 99 and 52.
			while ( iCount > 0 ) 
			{
				int iStackCount = 1;
				if ( iCount > mServerValue.miUseItemOverlap )
				{
					iStackCount = mServerValue.miUseItemOverlap;
				}
				else
				{
					iStackCount = iCount;
				}
				
				Item oTempItem = new Item();
				oTempItem.SetItemData( oItem.miCode, iStackCount );
				oTempItem.mbEquip = false;
				//div conquer
				int iSearchIndex =  mInvenItemList.BinarySearch(  oTempItem, new ItemComparer() );
				// A match means an item of the same grade, and the new one goes in at that index
				// among its equals; otherwise the complement of the result is the position that
				// keeps the order.
				if ( iSearchIndex >= 0 )
				{
					mInvenItemList.Insert( iSearchIndex, oTempItem );
				}
				else
				{
					mInvenItemList.Insert( ~iSearchIndex, oTempItem );
				}
				
				iCount -= iStackCount;
			}
		}
		else
		{
			// mbEquip is cleared because the item now lives in the inventory, not on the hero.
			oItem.mbEquip = false;
			//div conquer
			int iSearchIndex =  mInvenItemList.BinarySearch(  oItem, new ItemComparer() );
			if ( iSearchIndex >= 0 )
			{
				mInvenItemList.Insert( iSearchIndex, oItem );
			}
			else
			{
				mInvenItemList.Insert( ~iSearchIndex, oItem );
			}
		}
	}
	
	/// <summary>
	/// Removes the item by reference.
	/// </summary>
	public void ReleaseInventory( Item oItem )
	{
		mInvenItemList.Remove( oItem );
	}
	
	/// <summary>
	/// Returns the first stack with the code in list order, or null.
	/// </summary>
	public Item GetInventoryItem( uint iCode )
	{
		foreach ( Item oInvenItem in mInvenItemList )
		{
			if ( oInvenItem.miCode == iCode)
			{
				return oInvenItem;
			}
		}
		
		return null;
	}
	
	public int GetUseItemTotalCount( uint iCode )
	{
		int iTotalCount = 0;
		foreach ( Item oInvenItem in mInvenItemList )
		{
			if ( oInvenItem.miCode == iCode)
			{
				iTotalCount += oInvenItem.miCount;
			}
		}
		
		return iTotalCount;
	}
	
	/// <summary>
	/// Takes iItemCount units of an item across its stacks in list order, removing stacks that
	/// empty. It loops over a copy, so removing from the list inside the loop is allowed. Stacks of
	/// 99 and 40 with 120 requested: the first is removed, leaving 21 to take, and the second drops
	/// to 19. If the stacks hold fewer units than requested, all of them are removed and nothing
	/// reports the shortfall.
	/// </summary>
	public void UseItem( uint iCode, int iItemCount )
	{
		foreach ( Item oInvenItem in mInvenItemList.ToArray() )
		{
			if ( oInvenItem.miCode == iCode)
			{
				int iRemain = oInvenItem.miCount - iItemCount;
				if ( iRemain <= 0 )
				{
					iItemCount -= oInvenItem.miCount;
					mInvenItemList.Remove( oInvenItem );
					if ( iRemain == 0 )
					{
						return;
					}
				}
				else
				{
					oInvenItem.miCount -= iItemCount;
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// True when a field-use entry with the code still has a count above 0.
	/// </summary>
	public bool IsEquipInstantUseItem( uint iCode )
	{
		for ( int i = 0; i < mInstantUseItemList.Count; i++ )
		{
			Item oItem = mInstantUseItemList[i];
			if ( oItem.miCode == iCode && oItem.miCount > 0 )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Marks matching field-use entries as used by zeroing their count; the entries stay in the
	/// list.
	/// </summary>
	public void UseInstantUseItem( uint iCode )
	{
		for ( int i = 0; i < mInstantUseItemList.Count; i++ )
		{
			Item oItem = mInstantUseItemList[i];
			if ( oItem.miCode == iCode )
			{
				oItem.miCount = 0;
			}
		}
	}
	
	/// <summary>
	/// Loads "Table/&lt;Name&gt;_&lt;language&gt;" for each table listed here and overlays it;
	/// tables loaded in Init but not listed keep their base text.
	/// </summary>
	public void LoadTableLanguageText( LanguageType eLanguageType )
	{
		string LanguageTypeStr = LM.GetLanguageTypeStr( eLanguageType );
		mMessageTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/Message_" + LanguageTypeStr ), LanguageTypeStr );
		mHeroTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/Hero_" + LanguageTypeStr ), LanguageTypeStr );
		mBossTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/Boss_" + LanguageTypeStr ), LanguageTypeStr );
		mItemTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/Item_" + LanguageTypeStr ), LanguageTypeStr );
		mItemOptionTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/ItemOption_" + LanguageTypeStr ), LanguageTypeStr );
		mSkillTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/Skill_" + LanguageTypeStr ), LanguageTypeStr );
		mMissionGroupTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/MissionGroup_" + LanguageTypeStr ), LanguageTypeStr );
		mMissionTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/Mission_" + LanguageTypeStr ), LanguageTypeStr );
		mShopTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/Shop_" + LanguageTypeStr ), LanguageTypeStr );
		mDailyDungeonTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/DailyDungeon_" + LanguageTypeStr ), LanguageTypeStr );
		mExploreDungeonTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/ExploreDungeon_" + LanguageTypeStr ), LanguageTypeStr );
		mLeagueTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/League_" + LanguageTypeStr ), LanguageTypeStr );
		mTutorialTable.LoadLanguageFile( Resources.Load<TextAsset>( "Table/Tutorial_" + LanguageTypeStr ), LanguageTypeStr );
	}
	
	/// <summary>
	/// Resets all session state and loads the tables; Instance runs it when it first resolves the
	/// singleton.
	/// </summary>
	public void Init()
	{
		mbApplicationStart = false;
		
		mCountryStr = "kr";
		// The country code decides the starting language: Korean for "kr", English otherwise.
		mCountryStr = WeldatoSolution.GetCountryCode();
		if ( mCountryStr == "kr" )
		{
			meCurLanguageType = LanguageType.Korean;
		}
		else
		{
			meCurLanguageType = LanguageType.English;
		}

		//Table
		mDictionaryTable = new DictionaryTable();
		// Korean tables are loaded as the base. SetLanguage later overlays the chosen language's
		// text.
		mDictionaryTable.LoadFile( Resources.Load<TextAsset>( "Table/Dictionary_All" ) );
		mMessageTable = new MessageTable();
		mMessageTable.LoadFile( Resources.Load<TextAsset>( "Table/Message_Kor" ) );
		mHeroTable = new HeroTable();
		mHeroTable.LoadFile( Resources.Load<TextAsset>( "Table/Hero_Kor" ) );
		mItemTable = new ItemTable();
		mItemTable.LoadFile( Resources.Load<TextAsset>( "Table/Item_Kor" ) );
		mEnemySkillTable = new EnemySkillTable();
		mEnemySkillTable.LoadFile( Resources.Load<TextAsset>( "Table/EnemySkill_Kor" ) );
		mMonsterTable = new MonsterTable();
		mMonsterTable.LoadFile( Resources.Load<TextAsset>( "Table/Monster_Kor" ) );
		mBossTable = new BossTable();
		mBossTable.LoadFile( Resources.Load<TextAsset>( "Table/Boss_Kor" ) );
		// ExpTable, ShopItemTable and ExploreDungeonDropTable are constructed here but not loaded
		// from a file.
		mExpTable = new ExpTable();
		mItemGradeTable = new ItemGradeTable();
		mItemGradeTable.LoadFile( Resources.Load<TextAsset>( "Table/ItemGrade_Kor" ) );
		mItemOptionTable = new ItemOptionTable();
		mItemOptionTable.LoadFile( Resources.Load<TextAsset>( "Table/ItemOption_Kor" ) );
		mComboTable = new ComboTable();
		mComboTable.LoadFile( Resources.Load<TextAsset>( "Table/Combo_Kor" ) );
		mSkillTable = new SkillTable();
		mSkillTable.LoadFile( Resources.Load<TextAsset>( "Table/Skill_Kor" ) );
		mMissionGroupTable = new MissionGroupTable();
		mMissionGroupTable.LoadFile( Resources.Load<TextAsset>( "Table/MissionGroup_Kor" ) );
		mMissionTable = new MissionTable();
		mMissionTable.LoadFile( Resources.Load<TextAsset>( "Table/Mission_Kor" ) );
		// BindMission runs only after both the mission group and mission tables have loaded.
		mMissionGroupTable.BindMission();
		mShopTable = new ShopTable();
		mShopTable.LoadFile( Resources.Load<TextAsset>( "Table/Shop_Kor" ) );
		mShopItemTable = new ShopItemTable();
		mTreasureBoxTable = new TreasureBoxTable();
		mTreasureBoxTable.LoadFile( Resources.Load<TextAsset>( "Table/TreasureBox_Kor" ) );
		mDailyDungeonTable = new DailyDungeonTable();
		mDailyDungeonTable.LoadFile( Resources.Load<TextAsset>( "Table/DailyDungeon_Kor" ) );
		mExploreDungeonTable = new ExploreDungeonTable();
		mExploreDungeonTable.LoadFile( Resources.Load<TextAsset>( "Table/ExploreDungeon_Kor" ) );
		mExploreDungeonDropTable = new ExploreDungeonDropTable();
		mLeagueTable = new LeagueTable();
		mLeagueTable.LoadFile( Resources.Load<TextAsset>( "Table/League_Kor" ) );
		mLeagueRewardTable = new LeagueRewardTable();
		mLeagueRewardTable.LoadFile( Resources.Load<TextAsset>( "Table/LeagueReward_Kor" ) );
		mWaveTable = new WaveTable();
		mWaveTable.LoadFile( Resources.Load<TextAsset>( "Table/Wave_Kor" ) );
		mDailyDungeonWaveTable = new WaveTable();
		mDailyDungeonWaveTable.LoadFile( Resources.Load<TextAsset>( "Table/DailyDungeonWave_Kor" ) );
		mTutorialTable = new TutorialTable();
		mTutorialTable.LoadFile( Resources.Load<TextAsset>( "Table/Tutorial_Kor" ) );

		//OptionData
		mOptionData = new OptionData();
		// The country language is set before LoadPlayerPrefs runs, and SetLanguage then uses
		// whatever language the option data holds.
		mOptionData.meLanguageType = meCurLanguageType;
		mOptionData.LoadPlayerPrefs();
		Instance.SetLanguage( mOptionData.meLanguageType );
		
		//ServerValue
		mbServerDayReset = false;
		mServerValue = new ServerValue();
		miLoginGold = 0;
		mbLoginNotice = false;
		
		//Hero
		miUserLevel = 1;
		mUserNick = string.Empty;
		miUserExp = 0;
		miGold = 0;
		miCubic = 0;
		// Default inventory capacity and hero code for a new session.
		miInventoryMaxCount = 25;
		mInvenItemList = new List<Item>();
		miHeroCode = 100000010;
		
		//UI Hero
		mUIHeroGObj = null;
		mUIHero = null;
		
		//Field Hero
		mHero = null;
		
		//Boss Prefab
		mUIBossGObj = null;
		
		// The focus stack is created here, so the focus methods and every Show and Hide need Init
		// to have run.
		mUIFocusStack = new Stack<GameObject>();
		
		//League
		miScore = 0;
		mLeagueRankList = new List<LeagueRank>();
		mLastLeagueRankList = new List<LeagueRank>();
		// -1 marks no selected rank.
		miSelectLeagueRankIndex = -1;
		
		//Mail
		mMailList = new List<Mail>();
		mbRecevieShopItemList = false;
		
		//Shop
		miBattleFieldPlayCount = 0;
		mbBattleField = false;
		
		//Field ItemList
		mInstantUseItemList = new List<Item>();
		
		//Explore
		mExploreDungeonReward = new ExploreDungeonReward();
		
		//Ad
		mfAdRemainTime = DEF.ADS_TIME;
		
		//RandomBox
		mRandomBoxRewardData = new RewardData();
		
		mbDebug = false;
	}
	
	/// <summary>
	/// Instantiates the hero prefab named in the hero table row for the code and attaches that row
	/// to its Hero component.
	/// </summary>
	public GameObject LoadHero( uint iHeroCode )
	{
		HeroData oHeroData = mHeroTable.Get( iHeroCode );
		GameObject HeroGObj = (GameObject)Instantiate( Resources.Load<GameObject>( "Character/Prefab/Hero/" + oHeroData.mPrefabName )) ;
		HeroGObj.name = oHeroData.mPrefabName;
		Hero oHero = HeroGObj.GetComponent<Hero>();
		oHero.mHeroData = oHeroData;
		
		return HeroGObj;
	}
	
	/// <summary>
	/// Builds a display-only hero: the prefab and its children move to the Object layer, it stops
	/// receiving shadows, and its Hero script and collider are switched off so it neither acts nor
	/// collides.
	/// </summary>
	public GameObject LoadUIHeroCode( uint iHeroCode )
	{
		HeroData oHeroData = mHeroTable.Get( iHeroCode );
		GameObject HeroGObj = (GameObject)Instantiate( Resources.Load<GameObject>( "Character/Prefab/Hero/" + oHeroData.mPrefabName ) );
		HeroGObj.name = oHeroData.mPrefabName;
		Hero oHero = HeroGObj.GetComponent<Hero>();
		oHero.mHeroData = oHeroData;
		
		HeroGObj.layer = (int)Layer.Object;
		Transform[] Transforms = HeroGObj.GetComponentsInChildren<Transform>();
		foreach ( Transform oTransform in Transforms )
		{
			oTransform.gameObject.layer = (int)Layer.Object;
		}
		
		SkinnedMeshRenderer oSkinnedMeshRenderer = HeroGObj.GetComponentInChildren<SkinnedMeshRenderer>();
		oSkinnedMeshRenderer.receiveShadows = false;
		
		HeroGObj.GetComponent<Hero>().enabled = false;
		HeroGObj.GetComponent<Collider>().enabled = false;
		return HeroGObj;
	}
	
	/// <summary>
	/// Replaces the display hero with one for miHeroCode, initialises it, selects weapon 0 and
	/// keeps it across scene loads.
	/// </summary>
	public void LoadUIHero()
	{
		if ( mUIHeroGObj )
		{
			Destroy( mUIHeroGObj );
		}
		
		mUIHeroGObj = LoadUIHeroCode( miHeroCode );
		mUIHero = mUIHeroGObj.GetComponent<Hero>();
		mUIHero.Init();
		mUIHero.ChangeWeaponSub( 0 );
		DontDestroyOnLoad( mUIHeroGObj );
		DontDestroyOnLoad( mUIHero );
	}
	
	/// <summary>
	/// Rotation is set in world space, 180 degrees about y whatever the parent, while position and
	/// scale are local.
	/// </summary>
	public void SetUIHeroTransform( Transform ParentTransform, Vector3 Pos, float fScale )
	{
		mUIHeroGObj.transform.parent = ParentTransform;
		mUIHeroGObj.transform.localPosition = Pos;
		mUIHeroGObj.transform.rotation = Quaternion.Euler( new Vector3( 0, 180, 0 ) );
		mUIHeroGObj.transform.localScale = new Vector3( fScale, fScale, fScale );
	}
	
	/// <summary>
	/// Builds the lobby boss preview from the boss of today's easy daily dungeon, chosen by miDay,
	/// on the Default layer with its Enemy script off and hidden until shown; it is kept across
	/// scene loads.
	/// </summary>
	public void LoadUIBoss()
	{
		if ( mUIBossGObj )
		{
			Destroy( mUIBossGObj );
		}
		
		DailyDungeonData oDailyDungeonData = mDailyDungeonTable.Get(miDay, DailyDungeonData.Difficulty.Easy);
		BossData oBossData = mBossTable.Get( oDailyDungeonData.miBossCode );

		mUIBossGObj = (GameObject)Instantiate( Resources.Load<GameObject>( "Character/Prefab/Monster/" + oBossData.mPrefabName ) );
		mUIBossGObj.name = "UI" + oBossData.mPrefabName;
		Transform[] Transforms = mUIBossGObj.GetComponentsInChildren<Transform>();
		foreach ( Transform oTransform in Transforms )
		{
			oTransform.gameObject.layer = (int)Layer.Default;
		}
		
		mUIBossGObj.GetComponent<Enemy>().enabled = false;
		mUIBossGObj.SetActive( false );
		
		DontDestroyOnLoad( mUIBossGObj );
	}
	
	/// <summary>
	/// Snaps the boss preview onto the parent with an identity local transform.
	/// </summary>
	public void SetUIBossTransform( Transform ParentTransform )
	{
		mUIBossGObj.transform.parent = ParentTransform;
		mUIBossGObj.transform.localPosition = Vector3.zero;
		mUIBossGObj.transform.localRotation = Quaternion.identity;
		mUIBossGObj.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// The values must match the layer numbers in the project settings, since they are cast
	/// straight to GameObject.layer.
	/// </summary>
	public enum Layer
	{
		Default = 0,
		NGUI = 8,
		Object = 10,
	}
	
	/// <summary>
	/// Chooses which spawn-point parent GetValidGenPos searches, found by object name.
	/// </summary>
	enum RegenType
	{
		Enemy = 1,
		Box,
		TreasureBox,
	}
	
	/// <summary>
	/// Picks a random spawn point among the regen parent's children; an active child is valid when
	/// neither an enemy nor the hero is within fRadius of it. It draws a number below the child
	/// count and walks the children from index 0, wrapping around, passing that many valid points
	/// and returning the next valid one. With five points, 1 and 3 blocked and a draw of 2, it
	/// passes 0 and 2 and returns 4. The loop ends only once enough valid points are found, so at
	/// least one child must be valid.
	/// </summary>
	private Vector3 GetValidGenPos( RegenType eRegenType, float fRadius )
	{
		Transform RegenTransform = null;
		if ( eRegenType == RegenType.Enemy )
		{
			RegenTransform = GameObject.Find( "EnemyRegen" ).transform;	
		}
		else if ( eRegenType == RegenType.Box )
		{
			RegenTransform = GameObject.Find( "BoxRegen" ).transform;	
		}
		else if ( eRegenType == RegenType.TreasureBox )
		{
			RegenTransform = GameObject.Find( "TreasureBoxRegen" ).transform;	
		}
		
		Vector3 Pos = Vector3.zero;
		// Random.Range with ints excludes the maximum, so the draw lies between 0 and childCount -
		// 1.
		int iRan = UnityEngine.Random.Range( 0, RegenTransform.childCount );
		int i = 0;
		while ( iRan >= 0 )
		{
			GameObject oGObj = RegenTransform.GetChild( i ).gameObject;
			Pos = oGObj.transform.position;	
			bool bValid = true;
			
			if ( oGObj.activeSelf )
			{
				Vector3 TempPos;
				foreach ( Enemy oEnemy in mHero.mEnemyList )
				{
					TempPos = oEnemy.GetPos() - Pos;
					if ( TempPos.magnitude < fRadius ) 
					{
						bValid = false;
						break;
					}
				}
				
				TempPos = mHero.GetPos() - Pos;
				if ( TempPos.magnitude < fRadius ) 
				{
					bValid = false;
				}
			}
			else
			{
				bValid = false;
			}
			
			if ( bValid )
			{
				iRan--;
			}
			
			i++;
			if ( i > (RegenTransform.childCount - 1) )
			{
				i = 0;
			}
		}
		
		return Pos;
	}
	
	/// <summary>
	/// Spawns one wave of a monster type, iIndex -1 picking a random enemy prefab. Melee types use
	/// the wave's miEnemyCount and every other type miRangeEnemyCount. The same index is used for
	/// the prefab list and the monster table's GetByIndex, so the two must share one order.
	/// </summary>
	public void AddMonsterWave( int iIndex, bool bIncWaveCount )
	{
		int PrefabIndex = 0;
		if ( iIndex == -1 )
		{
			PrefabIndex = UnityEngine.Random.Range( 0, mEnemyPrefabList.Count );
		}
		else
		{
			PrefabIndex = iIndex;
		}
		
		int MonsterCount = 0;
		MonsterData oMonsterData = Instance.mMonsterTable.GetByIndex( PrefabIndex );
		//근접 유닛
		if ( oMonsterData.meATKType == MonsterData.AttackType.Near )
		{
			MonsterCount = mCurWaveData.miEnemyCount;
		}
		else
		//원거리 유닛
		{
			MonsterCount = mCurWaveData.miRangeEnemyCount;
		}
		
		GameObject MonsterPrefab = mEnemyPrefabList[PrefabIndex];
		for ( int i = 0; i < MonsterCount; i++ )
		{
			GameObject oMonsterGObj = (GameObject)Instantiate( MonsterPrefab );
			oMonsterGObj.transform.position = GetValidGenPos( RegenType.Enemy, 1 );
			// The enemy list is refreshed after each spawn so the next GetValidGenPos keeps its
			// distance from the monsters just placed.
			mHero.UpdateEnemyList();
			Enemy oEnemy = oMonsterGObj.GetComponent<Enemy>();
			oEnemy.SetMonsterData( Instance.mMonsterTable.GetByIndex( PrefabIndex ) );
			oEnemy.Init( EnemyGrade.Normal );
			oEnemy.CalStatus( miWaveEnemyLevel );
			AddGenMonsterEffect( oMonsterGObj.transform.position, Vector3.one );
		}
		mHero.UpdateEnemyList();
		
		// Only counted waves score the rest time, reset the timer to 60 and raise the enemy level
		// and the wave index; the boss's summoned waves pass false.
		if ( bIncWaveCount )
		{
			mHero.AddRestTimeScore();
			mfTimeLimit = 60;
			miWaveEnemyLevel++;
			miWaveIndex++;
		}
	}
	
	/// <summary>
	/// Like a counted monster wave, but iCount elite monsters at 1.3 times scale, and it advances
	/// the wave on every call.
	/// </summary>
	public void AddEliteMonsterWave( int iIndex, int iCount )
	{
		int PrefabIndex = 0;
		if ( iIndex == -1 )
		{
			PrefabIndex = UnityEngine.Random.Range( 0, mEnemyPrefabList.Count );
		}
		else
		{
			PrefabIndex = iIndex;
		}

		GameObject MonsterPrefab = mEnemyPrefabList[PrefabIndex];
		for ( int i = 0; i < iCount; i++ )
		{
			GameObject oMonsterGObj = (GameObject)Instantiate( MonsterPrefab );
			oMonsterGObj.transform.position = GetValidGenPos( RegenType.Enemy, 1 );
			oMonsterGObj.transform.localScale = new Vector3( 1.3f, 1.3f, 1.3f );
			mHero.UpdateEnemyList();
			Enemy oEnemy = oMonsterGObj.GetComponent<Enemy>();
			oEnemy.SetMonsterData( Instance.mMonsterTable.GetByIndex( PrefabIndex ) );
			oEnemy.Init( EnemyGrade.Elite );
			oEnemy.CalStatus( miWaveEnemyLevel );
			AddGenMonsterEffect( oMonsterGObj.transform.position, oMonsterGObj.transform.localScale );
		}
		mHero.UpdateEnemyList();

		mHero.AddRestTimeScore();
		mfTimeLimit = 60;
		miWaveEnemyLevel++;
		miWaveIndex++;
	}
	
	/// <summary>
	/// Makes every boss available again for random selection.
	/// </summary>
	private void ResetAddBossFlag()
	{
		for ( int i = 0; i < mbaAddBossFlag.Length; i++ )
		{
			mbaAddBossFlag[i] = false;
		}
	}
	
	/// <summary>
	/// Counts the bosses not yet picked in the current cycle.
	/// </summary>
	private int GetValidAddBossFlagCount()
	{
		int iCount = 0;
		for ( int i = 0; i < mbaAddBossFlag.Length; i++ )
		{
			if ( mbaAddBossFlag[i] == false )
			{
				iCount++;
			}
		}
		
		return iCount;
	}
	
	/// <summary>
	/// Returns the table index of the iIndex-th unpicked boss and marks it picked, or -1 when
	/// iIndex is past the last unpicked one. With flags false, true, false, false, index 1 returns
	/// 2.
	/// </summary>
	private int GetValidAddBossFlag( int iIndex )
	{
		int iCount = 0;
		for ( int i = 0; i < mbaAddBossFlag.Length; i++ )
		{	
			if ( mbaAddBossFlag[i] == false )
			{
				if ( iCount == iIndex )
				{
					mbaAddBossFlag[i] = true;
					return i;
				}
				
				iCount++;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Spawns iCount copies of the boss, each set as the field UI's boss, and advances the wave
	/// once per call whatever the count.
	/// </summary>
	public void AddBossSub( BossData oBossData, int iCount )
	{
		GameObject MonsterPrefab = Resources.Load<GameObject>( "Character/Prefab/Monster/" + oBossData.mPrefabName );
		for ( int i = 0; i < iCount; i++ )
		{
			GameObject oMonsterGObj = (GameObject)Instantiate( MonsterPrefab );
			oMonsterGObj.transform.position = GetValidGenPos( RegenType.Enemy, 1 );
			mHero.UpdateEnemyList();
			Enemy oEnemy = oMonsterGObj.GetComponent<Enemy>();
			oEnemy.SetMonsterData( oBossData );
			oEnemy.Init( EnemyGrade.Boss );
			oEnemy.CalStatus( miWaveEnemyLevel );
			SetFieldBoss( oEnemy );
			AddGenMonsterEffect( oMonsterGObj.transform.position, Vector3.one );
		}
		mHero.AddRestTimeScore();
		mfTimeLimit = 60;
		miWaveEnemyLevel++;
		miWaveIndex++;
	}
	
	//iIndex=-1 인 경우 random
	public void AddBoss( int iIndex, int iCount )
	{
		// With iIndex -1 the random draw runs thirty times, resetting the flags whenever all
		// bosses have been used, and keeps the last draw; each draw marks a boss as used.
		// Otherwise iIndex is the boss table index.
		int PrefabIndex = 0;
		if ( iIndex == -1 )
		{
			for ( int i = 0; i < 30; i++ )
			{
				if ( GetValidAddBossFlagCount() == 0 )
				{
					ResetAddBossFlag();
				}
				PrefabIndex = GetValidAddBossFlag( UnityEngine.Random.Range( 0, GetValidAddBossFlagCount() ) );
			}
		}
		else
		{
			PrefabIndex = iIndex;
		}

		BossData oBossData = Instance.mBossTable.GetByIndex( PrefabIndex );
		AddBossSub( oBossData, iCount );
	}
	
	/// <summary>
	/// Spawns a boss chosen by its table code, as daily dungeons do in Update.
	/// </summary>
	public void AddBossCode( uint iCode, int iCount )
	{
		BossData oBossData = Instance.mBossTable.Get( iCode );
		AddBossSub( oBossData, iCount );
	}
						
	/// <summary>
	/// Spawns iCount map objects without a spawn effect; a type other than Random is used directly
	/// as the prefab index, so MapObjectType values must follow the map object prefab order.
	/// </summary>
	public void AddMapObject( MapObjectType eMapObjectType, int iCount )
	{
		int PrefabIndex = 0;
		if ( eMapObjectType == MapObjectType.Random )
		{
			PrefabIndex = UnityEngine.Random.Range( 0, mMapObjectPrefabList.Count );
		}
		else
		{
			PrefabIndex = (int)eMapObjectType;
		}
		
		GameObject MonsterPrefab = mMapObjectPrefabList[PrefabIndex];
		for ( int i = 0; i < iCount; i++ )
		{
			GameObject BombGObj = (GameObject)Instantiate( MonsterPrefab );
			BombGObj.transform.position = GetValidGenPos( RegenType.Enemy, 1 );
			mHero.UpdateEnemyList();
			Enemy oEnemy = BombGObj.GetComponent<Enemy>();
			// Map object rows are read from the monster table after all enemy rows, at the enemy
			// prefab count plus the map object index.
			oEnemy.mMonsterData = Instance.mMonsterTable.GetByIndex( mEnemyPrefabList.Count + PrefabIndex );
			oEnemy.Init( EnemyGrade.Normal );
			oEnemy.CalStatus( miWaveEnemyLevel );
		}
	}
	
	/// <summary>
	/// Throws iCount wave objects at random points around the hero's current position, fInterval
	/// seconds apart.
	/// </summary>
	IEnumerator AddThrowObjectRoutine( int iIndex, float fRange, float fAttackRange, int iCount, float fInterval )
	{
		for ( int i = 0; i < iCount; i++ ) 
		{
			Vector3 Pos = Instance.mHero.transform.position; 
			// The range is truncated and Random.Range with ints excludes the top, so fRange 3.7
			// gives offsets from -3 to 2 on each axis.
			int iRadius = (int)fRange;
			Pos.x += UnityEngine.Random.Range( -iRadius, iRadius );
			Pos.z += UnityEngine.Random.Range( -iRadius, iRadius );
			
			ThrowObject( ThrowObjectType.Wave, iIndex, Pos, fAttackRange, null, null );

			yield return new WaitForSeconds( fInterval );
		}
	}
	
	/// <summary>
	/// -1 picks a random wave throw prefab once, so every throw in the run uses the same one.
	/// </summary>
	public void AddThrowObject( int iIndex, float fRange, float fAttackRange, int iCount, float fInterval )
	{		
		if ( iIndex == -1 )
		{
			iIndex = UnityEngine.Random.Range( 0, mWaveThrowObjectPrefabList.Count );
		}
	
		StartCoroutine( AddThrowObjectRoutine( iIndex, fRange, fAttackRange, iCount, fInterval ) );
	}
	
	/// <summary>
	/// Places an iXCount by iYCount by iZCount block of map objects 0.4 apart, stacked upward from
	/// y 0.
	/// </summary>
	public void AddMapObjectMatrix( MapObjectType eMapObjectType, int iXCount, int iYCount, int iZCount )
	{
		int PrefabIndex = 0;
		if ( eMapObjectType == MapObjectType.Random )
		{
			PrefabIndex = UnityEngine.Random.Range( 0, mMapObjectPrefabList.Count );
		}
		else
		{
			PrefabIndex = (int)eMapObjectType;
		}
		
		GameObject MonsterPrefab = mMapObjectPrefabList[PrefabIndex];
		
		int iMax = Mathf.Max( iXCount, iZCount );
		// The spawn point needs a clear radius of a quarter of the larger side count, 0.75 for a 3
		// by 3 block; the corner then moves back by 0.2 per unit of that count, so a 3-wide row
		// sits at -0.6, -0.2 and 0.2 from the point.
		Vector3 Pos = GetValidGenPos( RegenType.Box, (iMax * 0.5f) / 2f );
		Pos.x -= (iMax * 0.4f) / 2f;
		Pos.z -= (iMax * 0.4f) / 2f;
		
		for ( int y = 0; y < iYCount; y++ )
		{
			for ( int x = 0; x < iXCount; x++ ) 
			{
				for ( int z = 0; z < iZCount; z++ ) 
				{
					GameObject BombGObj = (GameObject)Instantiate( MonsterPrefab );
					BombGObj.transform.position = new Vector3( Pos.x + 0.4f * x, 0.4f * y, Pos.z + 0.4f * z );

					Enemy oEnemy = BombGObj.GetComponent<Enemy>();
					oEnemy.mMonsterData = Instance.mMonsterTable.GetByIndex( mEnemyPrefabList.Count + PrefabIndex );
					oEnemy.Init( EnemyGrade.Normal );
					oEnemy.CalStatus( miWaveEnemyLevel );
				}
			}
		}
		
		// The enemy list is refreshed once after the whole block, since no spawn point is chosen
		// in between.
		mHero.UpdateEnemyList();
	}
	
	/// <summary>
	/// Decides whether and what an enemy drops, then spawns it with a small random toss; Per runs
	/// from 0 to 99, so a chance of N is an N percent roll.
	/// </summary>
	public void DropItem( Vector3 Pos, DropItemType eDropItemType, EnemyGrade eEnemyGrade=EnemyGrade.Normal )
	{	
		DropItemType DropType = DropItemType.Gold;
		int Per = UnityEngine.Random.Range( 0, 100 );
		// Only ItemBox and Gold requests roll a chance; any other requested type drops gold
		// without a roll.
		if ( eDropItemType == DropItemType.ItemBox )
		{
			int ItemBoxPer = 5;
			if ( eEnemyGrade == EnemyGrade.Normal )
			{
				ItemBoxPer = mCurWaveData.miDropNormal;
			}
			else if ( eEnemyGrade == EnemyGrade.Elite )
			{
				ItemBoxPer = mCurWaveData.miDropElite; 
			}
			else if ( eEnemyGrade == EnemyGrade.Boss )
			{
				ItemBoxPer = mCurWaveData.miDropBoss; 
			}
			
			// The hero's drop bonus is a percentage of the base chance, 10 with a bonus of 50
			// becoming 15; integer division drops fractions.
			ItemBoxPer += ItemBoxPer * mHero.miOptItemDropUp / 100;
			
			if ( Per < ItemBoxPer )
			{
				DropType = DropItemType.ItemBox;
			}
			else
			{
				return;
			}
		}
		else if ( eDropItemType == DropItemType.Gold )
		{
			// Gold uses the same bonus arithmetic with the gold drop bonus.
			int GoldItemPer = mCurWaveData.miDropGold;
			GoldItemPer += GoldItemPer * mHero.miOptGoldDropUp / 100;
			
			if ( Per < GoldItemPer )
			{
				DropType = DropItemType.Gold;
				
				int Gem02Per = mCurWaveData.miDropGem2; 
				int Gem01Per = mCurWaveData.miDropGem1 + Gem02Per; 
				// A second roll splits a gold drop: with 5 for Gem2 and 15 for Gem1, 0 to 4 gives
				// Gem02, 5 to 19 Gem01 and the rest plain gold.
				int Per2 = UnityEngine.Random.Range( 0, 100 );
				if ( Per2 >= (0) && Per2 < (Gem02Per) )
				{
					DropType = DropItemType.Gem02;
				}
				else if ( Per2 >= (Gem02Per) && Per2 < (Gem01Per) )
				{
					DropType = DropItemType.Gem01;
				}
				else if ( Per2 >= (Gem01Per) && Per2 < (100) )
				{
					DropType = DropItemType.Gold;
				}
			}
			else
			{
				return;
			}
		}
		
		RaycastHit[] hits;
		hits = Physics.RaycastAll( new Ray( Pos, Vector3.up ), 2 );
		foreach ( RaycastHit hit in hits )
		{
			Pos.y = Mathf.Max( Pos.y, hit.point.y );
		}
		// The drop is lifted above any surface within 2 units overhead, plus 0.1, before spawning.
		Pos.y += 0.1f;
		
		// The DropItemType value indexes mDropItemPrefabList, loaded in InitField as gold, Gem01,
		// Gem02 and item box, so the enum order must match.
		GameObject DropItemPrefab = mDropItemPrefabList[(int)DropType];
		GameObject DropItemGObj = (GameObject)Instantiate( DropItemPrefab );
		DropItemGObj.transform.position = Pos;
		DropItem oDropItem = DropItemGObj.GetComponent<DropItem>();
		oDropItem.meType = DropType;
		if ( DropType == DropItemType.Gold )
		{
			oDropItem.miValue = DEF.NORMAL_GOLD;
		}
		else if ( DropType == DropItemType.Gem01 )
		{
			oDropItem.miValue = DEF.GEM01_GOLD;
		}
		else if ( DropType == DropItemType.Gem02 )
		{
			oDropItem.miValue = DEF.GEM02_GOLD;
		}
		else if ( DropType == DropItemType.ItemBox )
		{
			// An item box records the enemy grade as 0, 1 or 2.
			if ( eEnemyGrade == EnemyGrade.Normal )
			{
				oDropItem.miValue = 0;
			}
			else if ( eEnemyGrade == EnemyGrade.Elite ) 
			{
				oDropItem.miValue = 1;
			}
			else if ( eEnemyGrade == EnemyGrade.Boss ) 
			{
				oDropItem.miValue = 2;
			}
		}
		Rigidbody oRigidbody = DropItemGObj.GetComponent<Rigidbody>();
		Vector3 Temp = new Vector3();
		Temp.x = UnityEngine.Random.Range( -1f,1f );
		Temp.z = UnityEngine.Random.Range( -1f,1f );
		Temp.y = 0;
		// The random sideways direction is normalised and scaled to 0.3 before the upward 0.3 is
		// set, so each toss has the same sideways speed; if both random parts are near zero,
		// Normalize gives zero and the toss goes straight up.
		Temp.Normalize();
		Temp *= 0.3f;
		Temp.y = 0.3f;
		oRigidbody.AddForce( Temp, ForceMode.Impulse );
		// Uncollected drops vanish after ten seconds.
		Destroy( DropItemGObj, 10);
	}
	
	/// <summary>
	/// Prepares a battle after the Field scene loads: hides the lobby previews, preloads prefabs
	/// and sounds, spawns the field hero, binds the cameras and HUD, and resets wave, kill, score
	/// and timer state. Update's wave logic reads all of these, so it must run before a battle
	/// starts.
	/// </summary>
	public void InitField()
	{
		mUIHero.gameObject.SetActive( false );
		mUIBossGObj.gameObject.SetActive( false );
		
		//Preload_DropItem
		mDropItemPrefabList = new List<GameObject>();
		// The list order is the index order used elsewhere: drops by DropItemType, shots by the
		// SHOTOBJECT constants, throws by the index given to ThrowObject.
		mDropItemPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Gold" ) );
		mDropItemPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Gem01" ) );
		mDropItemPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Gem02" ) );
		mDropItemPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/ItemBox" ) );
		
		//Preload_ShotObject
		mShotObjectPrefabList = new List<GameObject>();
		mShotObjectPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Bullet01" ) );
		mShotObjectPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Arrow01" ) ); 
		mShotObjectPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Magic01" ) );
		
		//Preload_ThrowObject
		mSkillThrowObjectPrefabList = new List<GameObject>();
		mSkillThrowObjectPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Lightning01" ) );
		mSkillThrowObjectPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Meteor" ) );
		mSkillThrowObjectPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Lightning02" ) );
		
		mWaveThrowObjectPrefabList = new List<GameObject>();
		mWaveThrowObjectPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Meteor" ) );
		mWaveThrowObjectPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/Lightning02" ) );
		mWaveThrowObjectPrefabList.Add( Resources.Load<GameObject>( "Object/Prefab/FirePillar" ) );
		
		//Preload_Monster
		IDictionaryEnumerator Enumerator = Instance.mMonsterTable.GetMonsterDic().GetEnumerator();
		// Monster rows are split into map objects and enemies in the dictionary's enumeration
		// order.
		mEnemyPrefabList = new List<GameObject>();
		mMapObjectPrefabList = new List<GameObject>();
		while ( Enumerator.MoveNext() ) 
		{
			MonsterData data = (MonsterData)Enumerator.Value;
			GameObject PrefabGObj = Resources.Load<GameObject>( "Character/Prefab/Monster/" + data.mPrefabName );
			if ( data.meType == MonsterData.Type.MapObject )
			{
				mMapObjectPrefabList.Add( PrefabGObj );
			}
			else
			{
				mEnemyPrefabList.Add( PrefabGObj );
			}
		}

		//Preload_Object
		mShadowPrefab = Resources.Load<GameObject>( "Effect/Shadow" );
		mGenMonsterEffectPrefab = Resources.Load<GameObject>( "Effect/GenMonster" );
		mGenMonsterEffectGObjRingBuffer = new RingBuffer<GameObject>();
		// Ten inactive copies for each pooled effect.
		for ( int i = 0; i < 10; i++ )
		{
			GameObject GenMonsterGObj = (GameObject)Instantiate( mGenMonsterEffectPrefab );
			GenMonsterGObj.SetActive( false );
			mGenMonsterEffectGObjRingBuffer.Add( GenMonsterGObj );
		}
		mHitEffectPrefab = Resources.Load<GameObject>( "Effect/Hit_001" );
		mHitEffectGObjRingBuffer = new RingBuffer<GameObject>();
		for ( int i = 0; i < 10; i++ )
		{
			GameObject HitEffectGObj = (GameObject)Instantiate( mHitEffectPrefab );
			HitEffectGObj.SetActive( false );
			mHitEffectGObjRingBuffer.Add( HitEffectGObj );
		}
		
		mBombEffectPrefab = Resources.Load<GameObject>( "Effect/Bomb" );
		mDamageAreaCirclePrefab = Resources.Load<GameObject>( "Effect/DamageAreaCircle" );
		mDamageAreaBoxPrefab = Resources.Load<GameObject>( "Effect/DamageAreaBox" );
		mDamageAreaArc45Prefab = Resources.Load<GameObject>( "Effect/DamageAreaArc45" );
		mDamageAreaArc90Prefab = Resources.Load<GameObject>( "Effect/DamageAreaArc90" );
		mDamageAreaArc135Prefab = Resources.Load<GameObject>( "Effect/DamageAreaArc135" );
		mWarningBossPrefab = Resources.Load<GameObject>( "Effect/WarningBoss" );
		mHPPotionEffectPrefab = Resources.Load<GameObject>( "Effect/HPPotion" );
		
		//Preload_BGM_Sound
		maEffectWaveAudioClip = new AudioClip[5];
		// Each clip goes into the slot of its EffectWaveType value; the array has five slots.
		maEffectWaveAudioClip[(int)EffectWaveType.Bomb] = ((AudioClip)Resources.Load( "Sound/Wave/Bomb" ));
		maEffectWaveAudioClip[(int)EffectWaveType.BombHit] = ((AudioClip)Resources.Load( "Sound/Wave/Claw_Hit_01" ));
		maEffectWaveAudioClip[(int)EffectWaveType.HpUp01] = ((AudioClip)Resources.Load( "Sound/Wave/HPPotion01" ));
		maEffectWaveAudioClip[(int)EffectWaveType.HpUp02] = ((AudioClip)Resources.Load( "Sound/Wave/HPPotion02" ));
		maEffectWaveAudioClip[(int)EffectWaveType.BossWarning] = ((AudioClip)Resources.Load( "Sound/Wave/BossWarning" ));
		
		GameObject FieldUIGObj = GameObject.Find( "/UI Root/FieldUI" );
		//Hero
		if ( meBattleFieldType == BattleFieldType.Scene )
		{
			// The Scene field type plays a fixed hero with input off and the field UI hidden;
			// every other type uses the player's hero with input on.
			mHero = LoadHero( 100000020 ).GetComponent<Hero>();
			mHero.Init();
			mHero.InitField( Vector3.zero );
			mHero.mbInput = false;
			FieldUIGObj.SetActive( false );
		}
		else
		{
			mHero = LoadHero( miHeroCode ).GetComponent<Hero>();
			mHero.Init();
			mHero.InitField( Vector3.zero );
			mHero.mbInput = true;
		}
		
		//UI
		mFieldUI = FieldUIGObj.GetComponent<FieldUI>();
		mFieldUI.UpdateHeroData();
		
		miCombo = 0;
		mfLastComboTime = 0; 
		
		//Camera
		GameObject CameraMainGObj = GameObject.Find( "MainCamera" );
		mMainCamera = CameraMainGObj.GetComponent<Camera>();
		mFollowTargetCamera = CameraMainGObj.GetComponent<FollowTarget>();
		mFollowTargetCamera.mHero = mHero;
		mFollowTargetCamera.SetLookPos( mHero.transform.position );
		
		//UI Camera
		CameraMainGObj = GameObject.Find( "/UI Root/Camera" );
		mUICamera = CameraMainGObj.GetComponent<Camera>();
		
		//HUD UI
		mHUDUI = GameObject.Find( "/UI Root/HUDUI" );
		mTextPanel01Prefab = Resources.Load<GameObject>( "UI/Prefab/TextPanel01" );
		mTextPanel02Prefab = Resources.Load<GameObject>( "UI/Prefab/TextPanel02" );
		mTextPanel03Prefab = Resources.Load<GameObject>( "UI/Prefab/TextPanel03" );
		mGauge01Prefab = Resources.Load<GameObject>( "UI/Prefab/Gauge01" );
		mGauge02Prefab = Resources.Load<GameObject>( "UI/Prefab/Gauge02" );
		
		// Wave index 1 makes Update run the opening wave once the start countdown has passed.
		miWaveIndex = 1;
		miWaveEnemyLevel = 1;
		
		mWarningBossGObj = null;
		mfBossWarningTime = 0;
		// One flag per boss, all cleared.
		mbaAddBossFlag = new bool[mBossTable.miCount];
		ResetAddBossFlag();
		
		miMonsterKillCount = 0;
		miEliteMonsterKillCount = 0;
		miBossKillCount = 0;
		Instance.mBossTable.ResetKillCount();
		
		miFieldScore = 0;
		miFieldGold = 0;
		miFieldExp = 0;
		mFieldEnemyDropItemList = new List<EnemyDropItem>();
		mfPlayTime = 0;
		miTotalDamage = 0;
		mfTimeLimit = 60;
		
		// Playing lets Update spawn waves; any other result stops them.
		meFieldResult = FieldResult.Playing;
	}
	
	/// <summary>
	/// Two seconds after the hero falls, the body explodes with the preset percentage damages and a
	/// relay hero drops in 3 units above the spot. The old hero's enemy list is still readable
	/// during the explosion because Destroy takes effect at the end of the frame.
	/// </summary>
	IEnumerator RelayBattleCoroutine()
	{
		yield return new WaitForSeconds( 2 );
		
		GameObject DeadHero = mHero.gameObject;
		Vector3 DeadHeroPos = DeadHero.transform.position;
		Destroy( DeadHero );
		
		//Explode
		Instance.BombExplosion( DeadHeroPos, 3, 0.8f, 1.5f, true, DEF.BOMB_NORMAL_PERCENTDAMAGE, DEF.BOMB_ELETE_PERCENTDAMAGE, DEF.BOMB_BOSS_PERCENTDAMAGE, DEF.BOMB_HERO_PERCENTDAMAGE, false );
		PlayEffectWave( EffectWaveType.Bomb );
		
		//Hero
		mHero = LoadHero( miRelayHeroCode ).GetComponent<Hero>();
		mHero.Init();
		mHero.InitField( DeadHeroPos + new Vector3( 0, 3, 0 ) ); 
		mHero.mbInput = true;
		mfTimeLimit = 60;
		
		// The new hero receives the current enemies, calls PlayEnemy and jumps in, and then the
		// camera is pointed at it.
		mHero.UpdateEnemyList();
		mHero.PlayEnemy();
		mHero.Jump( true, 3 );
		
		//UI
		mFieldUI.UpdateHeroData();
		
		//Camera
		GameObject CameraMainGObj = GameObject.Find( "MainCamera" );
		mFollowTargetCamera = CameraMainGObj.GetComponent<FollowTarget>();
		mFollowTargetCamera.mHero = mHero;
		mFollowTargetCamera.SetLookPos( mHero.transform.position );
	}
	
	public void RelayBattle()
	{
		StartCoroutine( RelayBattleCoroutine() );
	}
	
	/// <summary>
	/// Both camera helpers need mFollowTargetCamera, which InitField and RelayBattleCoroutine set.
	/// </summary>
	public void ShakeCamera( float fShakeIntensity, float fShakeDecay )
	{
		mFollowTargetCamera.ShakeCamera( fShakeIntensity, fShakeDecay );
	}
	
	public void ZoomCamera( float fTargetFOV, float fZoomSpeed )
	{
		mFollowTargetCamera.ZoomCamera( fTargetFOV, fZoomSpeed );
	}
	
	/// <summary>
	/// Makes every enemy that is not a map object cast its skill in slot iIndex, skipping enemies
	/// with no skill there.
	/// </summary>
	public void FireSkillAllEnemy( int iIndex )
	{
		foreach ( Enemy oEnemy in mHero.mEnemyList )
		{
			if ( oEnemy.mMonsterData.meType != MonsterData.Type.MapObject )
			{
				EnemySkillData oEnemySkillData = oEnemy.mMonsterData.maEnemySkillData[iIndex];
				if ( oEnemySkillData != null )
				{
					oEnemy.CastSkill( oEnemySkillData, iIndex );
				}
			}
		}
	}
	
	/// <summary>
	/// Continues the combo when the last hit was within DEF.COMBO_VALIDTIME, otherwise restarts it
	/// at 0, so the first hit after a pause reads 0 and the next one 1.
	/// </summary>
	public void AddCombo()
	{
		if ( (Time.time - mfLastComboTime) > DEF.COMBO_VALIDTIME )
		{
			miCombo = 0;
		}
		else
		{
			miCombo++;
		}
		
		mfLastComboTime = Time.time;
		
		mFieldUI.SetComboText( miCombo );
	}
	
	public void SetFieldBoss( Enemy oEnemy )
	{
		mFieldUI.SetBoss( oEnemy );
	}
	
	public void ShowSkillEffect( float fShowTime )
	{
		mFieldUI.ShowSkillEffect( fShowTime );
	}

	public void ResetMissionChangeValueFlag()
	{
		mMissionTable.ResetChangeValueFlag();
	}
	
	public int GetMissionValue( string Name )
	{
		return mMissionGroupTable.GetValue( Name );
	}

	public void SetMissionValue( string Name, int iValue, MissionGroupTable.ValueSetType eValueSetType )
	{
		mMissionGroupTable.SetValue( Name, iValue, eValueSetType );
	}
	
	/// <summary>
	/// Queues one update packet for each mission whose value changed and unlocks the Google
	/// achievement of any that reached its target. With nothing sent the end callback runs at once;
	/// with one packet it waits for the mission update reply; with more it queues a PT_G_TCP_LIVE
	/// packet after them and waits for that instead.
	/// </summary>
	public void SendMissionValue( WaitingPopupCallback deEndWaitingPopupCallback = null, WaitingPopupCallback deErrorWaitingPopupCallback = null )
	{
		IDictionaryEnumerator Enumerator = mMissionTable.GetMissionDic().GetEnumerator();
		int iSendIndex = 0;
		
		while ( Enumerator.MoveNext() )
		{
			MissionData oMissionData = (MissionData)Enumerator.Value;
			if ( oMissionData.mbChangeValue == true )
			{
				NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_MISSION_UPDATE, new SendMissionUpdate( oMissionData.miCode, (uint)oMissionData.miValue ) );
				iSendIndex++;
				// Only an exact match with the target unlocks; a value past the target does not.
				if ( oMissionData.miValue == oMissionData.miTargetValue )
				{
					if ( oMissionData.mGoogleID != string.Empty )
					{
						GoogleManager.Instance.UnlockAchievement( oMissionData.mGoogleID );
					}
				}
			}
		}
		
		if ( iSendIndex == 0 )
		{
			if ( deEndWaitingPopupCallback != null )
			{
				deEndWaitingPopupCallback();
			}
		}
		else if ( iSendIndex == 1 )
		{
			Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_MISSION_UPDATE, deEndWaitingPopupCallback, deErrorWaitingPopupCallback );	
		}
		else if ( iSendIndex > 1 )
		{
			NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_LIVE, null );
			Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_LIVE, deEndWaitingPopupCallback, deErrorWaitingPopupCallback );
		}
	}
	
	/// <summary>
	/// Plays the intro on the battle field: one frame after the load request it moves mHero to
	/// (0,0,-2), attaches the intro camera prefab to the hero and triggers the IntroSkill
	/// animation. The load passes no callback.
	/// </summary>
	IEnumerator IntroCoroutine()
	{
		LoadBattleField( BattleFieldType.Scene, null, null );
		
		yield return null;

		mHero.transform.position = new Vector3( 0, 0, -2 );
		GameObject MarrySkillCamGObj = (GameObject)Instantiate( Resources.Load<GameObject>( "Intro/Marry_Skill_Camera" ) );
		MarrySkillCamGObj.transform.parent = mHero.transform;
		MarrySkillCamGObj.transform.localPosition = Vector3.zero;
		MarrySkillCamGObj.transform.localRotation = Quaternion.identity;
		MarrySkillCamGObj.transform.localScale = Vector3.one;
		
		mHero.mAnimator.SetTrigger( "IntroSkill" );
	}
	
	public void PlayIntro()
	{
		StartCoroutine( IntroCoroutine() );
	}
	
	/// <summary>
	/// The callback LoadBattleField runs for the tutorial field: a new tutorial popup is made and
	/// marked to advance, and TutorialCoroutine, which reads mTutorialPopupUI on every check,
	/// continues with it.
	/// </summary>
	private void EndTutorialLoadBattleField()
	{
		mTutorialPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/TutorialPopup" ) );
		mTutorialPopupUI = mTutorialPopup.GetComponent<TutorialPopupUI>();
		mTutorialPopupUI.mbNext = true;
	}
	
	/// <summary>
	/// Runs one tutorial command row; only "Function" rows do anything. After the action, a row
	/// with a wait time other than -1 waits that long and then advances the step; with -1 the row
	/// waits for something else to set mbNext, such as EndTutorialLoadBattleField.
	/// </summary>
	IEnumerator TutorialCommandCoroutine( TutorialData oTutorialData )
	{
		if ( oTutorialData.mCommand == "Function" )
		{
			if ( oTutorialData.mValue == "LoadBattleField" )
			{
				// A game start packet is queued and the tutorial field loaded; the step resumes
				// from the load callback.
				NetworkInGame.AddSendPacket( PacketType.PT_G_TCP_GAMESTART, null );
				Instance.ShowWaitingPopup( "Waiting...", PacketType.PT_G_TCP_GAMESTART, null, null );
				LoadBattleField( BattleFieldType.Tutorial, null, EndTutorialLoadBattleField );
			}
			else if ( oTutorialData.mValue == "StartBattle" )
			{
				// Switching to Infinity lets Update's wave spawning run, since Update returns
				// early for the Tutorial type.
				meBattleFieldType = BattleFieldType.Infinity;
			}
			else if ( oTutorialData.mValue == "ClickAButton" )
			{
				mFieldUI.ClickAButton();
			}
			else if ( oTutorialData.mValue == "ClickBButton" )
			{
				mFieldUI.ClickBButton();
			}
			else if ( oTutorialData.mValue == "ClickCButton" )
			{
				mFieldUI.ClickCButton();
			}
			else if ( oTutorialData.mValue == "ClickDButton" )
			{
				mFieldUI.ClickDButton();
			}
			else if ( oTutorialData.mValue == "ClickSButton" )
			{
				mFieldUI.ClickSButton();
			}
			else if ( oTutorialData.mValue == "ClickWeapon01Button" )
			{
				mFieldUI.ClickWepon01Button();
			}
			else if ( oTutorialData.mValue == "MoveHeroManage" )
			{
				MainRootUI.HideAllShowUI( MainRootUI.UIType.HeroManage );
			}
			else if ( oTutorialData.mValue == "MoveHeroManageEquip" )
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				oHeroManageUI.ClickEquipTabButton( ItemType.None );
			}
			else if ( oTutorialData.mValue == "InsertRingItem" )
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				
				// Tutorial items go through AddInventory, so they land in grade order like other
				// items.
				Item oItem = new Item();
				oItem.SetItemData( ITEMCODE.TUTORIAL_RING, 1 );
				AddInventory( oItem );

				oHeroManageUI.ClearAllInventoryItemList();
				oHeroManageUI.AddInventoryItem( ItemType.Ring, 1, false, ItemPopupType.EquipInventory );
				oHeroManageUI.UpdateReuseGridCellData();
			}
			else if ( oTutorialData.mValue == "OpenItemPopup" )
			{
				Item oItem = Instance.GetInventoryItem( ITEMCODE.TUTORIAL_RING );
				Instance.ShowItemPopup( 320, 0, oItem, ItemPopupType.EquipInventory, MainRootUI.UIType.HeroManage );
			}
			else if ( oTutorialData.mValue == "EqipItem" )
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				Item oItem = Instance.GetInventoryItem( ITEMCODE.TUTORIAL_RING );
				Instance.mUIHero.EquipItem( oItem );
				Instance.ReleaseInventory( oItem );
				Instance.HideItemPopup();
				oHeroManageUI.UpdateEquipItemList();
				oHeroManageUI.UpdateInventoryItemList();
			}
			else if ( oTutorialData.mValue == "OpenEquipItemPopup" )
			{
				Item oItem = Instance.mUIHero.GetEquipItem( ItemType.Ring );
				Instance.ShowItemPopup( -320, 0, oItem, ItemPopupType.EquipInventory, MainRootUI.UIType.HeroManage );
			}
			else if ( oTutorialData.mValue == "MoveHeroManageEnhance" )
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				Item oItem = Instance.mUIHero.GetEquipItem( ItemType.Ring );
				
				oHeroManageUI.mItem = oItem;
				oHeroManageUI.meBackUIType = MainRootUI.UIType.HeroManage;
				Instance.HideItemPopup();
				
				MainRootUI.HideAllShowUI( MainRootUI.UIType.HeroManageEnhance );
			}
			else if ( oTutorialData.mValue == "InsertClawItem" )
			{			
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				
				Item oItem = new Item();
				oItem.SetItemData( ITEMCODE.TUTORIAL_CLAW, 1 );
				AddInventory( oItem );

				oHeroManageUI.ClearAllInventoryItemList();
				oHeroManageUI.AddInventoryItem( ItemType.Claw, 1, false, ItemPopupType.EquipInventory );
				oHeroManageUI.UpdateReuseGridCellData();
			}
			else if ( oTutorialData.mValue == "AddEnhanceItem" )
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				Item oItem = Instance.GetInventoryItem( ITEMCODE.TUTORIAL_CLAW );
				GameObject ItemGObj = oHeroManageUI.GetItemGridItemGObj( ITEMCODE.TUTORIAL_CLAW );
				ItemGObj.transform.FindChild( "Select" ).gameObject.SetActive( true );
				
				HeroManageUI.AddEnhanceItemResult eAddEnhanceItemResult;								
				oHeroManageUI.AddEnhanceItem( oItem, out eAddEnhanceItemResult );
			}
			else if ( oTutorialData.mValue == "EnhanceItem" )
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				
				Item oEquipItem = Instance.mUIHero.GetEquipItem( ItemType.Ring );
				Item oInvenItem = Instance.GetInventoryItem( ITEMCODE.TUTORIAL_CLAW );
				// The enhancement is applied locally: the ring gains the value the enhance screen
				// shows and the claw material leaves the inventory.
				int iEnhance = oHeroManageUI.GetEnhanceValue();
				oEquipItem.miEnhance += iEnhance;
				oEquipItem.SetFullItemCode();
				Instance.mUIHero.EquipItem( oEquipItem );
				
				oHeroManageUI.DeleteEnhanceItem( oInvenItem );
				Instance.mInvenItemList.Remove( oInvenItem );
				
				oHeroManageUI.UpdateItemUpgradeItem();
				oHeroManageUI.UpdateInventoryItemList();
			}
			else if ( oTutorialData.mValue == "MoveHeroManageSkill" )
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				oHeroManageUI.ClickSkillTabButton();
			}
			else if ( oTutorialData.mValue == "SkillUp" )
			{
				HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
				SkillData oSkillData = Instance.mSkillTable.Get( Instance.mUIHero.mHeroData.miaSkillCode[0] );
				Instance.mUIHero.mHeroData.miaSkillLevel[0] = oSkillData.miOpenLv;
				oHeroManageUI.UpdateSkillList(); 
			}
			else if ( oTutorialData.mValue == "ClearItemSkill" )
			{
				Item oItem = Instance.mUIHero.GetEquipItem( ItemType.Ring );
				Instance.mUIHero.ReleaseItem( oItem );
				SkillData oSkillData = Instance.mSkillTable.Get( Instance.mUIHero.mHeroData.miaSkillCode[0] );
				Instance.mUIHero.mHeroData.miaSkillLevel[0] = 0; 
			}
			else if ( oTutorialData.mValue == "MoveLobby" )
			{
				MainRootUI.HideAllShowUI( MainRootUI.UIType.Lobby );
			}
			else if ( oTutorialData.mValue == "MoveDailyDungeon" )
			{
				MainRootUI.HideAllShowUI( MainRootUI.UIType.DailyDungeon );
			}
			else if ( oTutorialData.mValue == "MoveExploreDungeon" )
			{
				MainRootUI.HideAllShowUI( MainRootUI.UIType.ExploreDungeon );
			}
			else if ( oTutorialData.mValue == "OpenHeroSelectPopup" )
			{
				HeroData oHeroData = Instance.mHeroTable.GetByIndex(1);
				// The hero's open flag is saved on the popup and forced open for the exercise;
				// OKExploreReward puts it back.
				mTutorialPopupUI.mbExploreHeroOpen = oHeroData.mbOpen;
				oHeroData.mbOpen = true;
					
				ExploreDungeonUI oExploreDungeonUI = MainRootUI.mExploreDungeonUI.GetComponent<ExploreDungeonUI>();
				oExploreDungeonUI.ClickHeroSelectButton();
			}
			else if ( oTutorialData.mValue == "SelectHero" )
			{
				Instance.HideSelectItemPopup();
				ExploreDungeonUI oExploreDungeonUI = MainRootUI.mExploreDungeonUI.GetComponent<ExploreDungeonUI>();
				oExploreDungeonUI.HeroSelectItem( 0 );
			}	
			else if ( oTutorialData.mValue == "InsertTicketItem" )
			{
				Item oItem = new Item();
				oItem.SetItemData( ITEMCODE.EXPLORE_SUCCESS100_TICKET, 1 );
				Instance.AddInventory( oItem );
			}
			else if ( oTutorialData.mValue == "OpenSelectTicketPopup" )
			{
				ExploreDungeonUI oExploreDungeonUI = MainRootUI.mExploreDungeonUI.GetComponent<ExploreDungeonUI>();
				oExploreDungeonUI.ClickTicketSelectButton();
			}
			else if ( oTutorialData.mValue == "SelectTicket" )
			{
				Instance.HideSelectItemPopup();
				ExploreDungeonUI oExploreDungeonUI = MainRootUI.mExploreDungeonUI.GetComponent<ExploreDungeonUI>();
				oExploreDungeonUI.TicketSelectItem( 0 );
			}
			else if ( oTutorialData.mValue == "ExploreStart" )
			{
				ExploreDungeonUI oExploreDungeonUI = MainRootUI.mExploreDungeonUI.GetComponent<ExploreDungeonUI>();
				HeroData oHeroData = Instance.mHeroTable.GetByIndex(0);
				// The exploration starts locally with the first hero, the first ticket and the
				// dungeon's full clear time, and one ticket is used up.
				oExploreDungeonUI.mCurExploreDungeonData.mHeroData = oHeroData;
				oExploreDungeonUI.mCurExploreDungeonData.mTicketItem = oExploreDungeonUI.mTicketItemList[0];
				oExploreDungeonUI.mCurExploreDungeonData.mfRemainExploreTime = oExploreDungeonUI.mCurExploreDungeonData.miClearMinute;
				
				Item oItem = oExploreDungeonUI.mTicketItemList[0];
				Instance.UseItem( oItem.miCode, 1 );
			}
			else if ( oTutorialData.mValue == "InsertClearTicketItem" )
			{
				ExploreDungeonUI oExploreDungeonUI = MainRootUI.mExploreDungeonUI.GetComponent<ExploreDungeonUI>();
				
				Item oItem = new Item();
				oItem.SetItemData( ITEMCODE.EXPLORE_TIME100_TICKET, 1 );
				Instance.AddInventory( oItem );
				oExploreDungeonUI.SetCurExploreDungeonData( 0 );
			}
			else if ( oTutorialData.mValue == "ClearExploreDungeon" )
			{
				ExploreDungeonUI oExploreDungeonUI = MainRootUI.mExploreDungeonUI.GetComponent<ExploreDungeonUI>();
				Instance.UseItem( ITEMCODE.EXPLORE_TIME100_TICKET, 1 );
				
				Item oItem = new Item();
				oItem.SetItemData( ITEMCODE.TUTORIAL_CLAW, 1 );
				Instance.mExploreDungeonReward.mItemList.Add( oItem );

				oItem = new Item();
				oItem.SetItemData( ITEMCODE.EXPPOTION_LARGE, 2 );
				Instance.mExploreDungeonReward.mItemList.Add( oItem );
				
				Instance.ShowExploreRewardPopup( oExploreDungeonUI.mCurExploreDungeonData, Instance.mExploreDungeonReward );
				
				oExploreDungeonUI.mCurExploreDungeonData.mHeroData = null;
				oExploreDungeonUI.mCurExploreDungeonData.mTicketItem = null;
				oExploreDungeonUI.mCurExploreDungeonData.mfRemainExploreTime = 0;
				oExploreDungeonUI.SetCurExploreDungeonData( 0 );
			}
			else if ( oTutorialData.mValue == "OKExploreReward" )
			{
				HeroData oHeroData = Instance.mHeroTable.GetByIndex(1);
				oHeroData.mbOpen = mTutorialPopupUI.mbExploreHeroOpen;
				
				Instance.HideExploreRewardPopup();
			}
			
			// -1 means the row does not advance by itself.
			if ( oTutorialData.mfWaitTime != -1 )
			{
				yield return new WaitForSeconds( oTutorialData.mfWaitTime );
				mTutorialPopupUI.mbNext = true;
			}
		}
	}
	
	/// <summary>
	/// Plays one tutorial step row by row. Dialogue and UserInput rows are shown by the popup;
	/// other rows run as command coroutines with mbNext cleared first. Each row waits until mbNext
	/// or mbSkip is set, and the step number is saved once all rows are done.
	/// </summary>
	IEnumerator TutorialCoroutine( int iStep )
	{
		//Popup
		int iStepCount = mTutorialTable.GetStepDataCount( iStep );
		int iStepFirstIndex = mTutorialTable.GetStepFirstIndex( iStep );
		mTutorialPopup = (GameObject)Instantiate( Resources.Load<GameObject>( "UI/Prefab/TutorialPopup" ) );
		mTutorialPopupUI = mTutorialPopup.GetComponent<TutorialPopupUI>();
		for ( int i = 0; i < iStepCount; i++ )
		{
			// Reward-type popups are closed before each row so they do not cover the tutorial.
			Instance.HideRewardPopup();
			Instance.HideNewRecordPopup();
			Instance.HideLeagueRewardPopup();
			
			TutorialData oTutorialData = mTutorialTable.Get( iStepFirstIndex + i );
			
			// Skipped before the battle field loads: the rows after it need the field, so the step
			// ends in the lobby, which starts the next step.
			if ( mTutorialPopupUI.mbSkip && oTutorialData.mValue == "LoadBattleField" )
			{
				Destroy( mTutorialPopup );
				PlayerPrefs.SetInt( "TutorialStep", iStep );
				yield return null;
				MainRootUI.HideAllShowUI( MainRootUI.UIType.Lobby );
				yield break;
			}
			
			if ( oTutorialData.mCommand == "Dialogue" || oTutorialData.mCommand == "UserInput" )
			{
				mTutorialPopupUI.Show( oTutorialData );
			}
			else
			{
				mTutorialPopupUI.mbNext = false; 
				StartCoroutine( TutorialCommandCoroutine( oTutorialData ) );
			}
			
			// Once mbSkip is set this loop no longer waits, so the remaining rows run back to back
			// in the same frame and command rows still start their coroutines. mTutorialPopupUI is
			// read on each check, so a popup that replaces it takes over.
			while ( !mTutorialPopupUI.mbNext && !mTutorialPopupUI.mbSkip )
			{
				yield return null;
			}
		}
		Destroy( mTutorialPopup );
		
		// Saving the step marks it done, so PlayTutorial offers the next one.
		PlayerPrefs.SetInt( "TutorialStep", iStep );
	}
	
	/// <summary>
	/// Starts the next tutorial step when none is running and the player's level fits: stored steps
	/// 0 and 1 lead on below level 5, step 2 leads to step 3 only at exactly
	/// DEF.DAILYDUNGEON_ENTERLEVEL, and step 3 to step 4 only at exactly
	/// DEF.EXPLOREDUNGEON_ENTERLEVEL. Returns whether a step started.
	/// </summary>
	public bool PlayTutorial()
	{
		if ( mTutorialPopup == null ) 
		{
			int TutorialStep = PlayerPrefs.GetInt( "TutorialStep", 0 );
			//Tutorial
			if ( TutorialStep < 2 )
			{
				if ( miUserLevel < 5 ) 
				{
					TutorialStep += 1;
					StartCoroutine( TutorialCoroutine( TutorialStep ) );
					return true;
				}
			}
			else if ( TutorialStep == 2 )
			{
				if ( miUserLevel == DEF.DAILYDUNGEON_ENTERLEVEL ) 
				{
					TutorialStep += 1;
					StartCoroutine( TutorialCoroutine( TutorialStep ) );
					return true;
				}
			}
			else if ( TutorialStep == 3 )
			{
				if ( miUserLevel == DEF.EXPLOREDUNGEON_ENTERLEVEL ) 
				{
					TutorialStep += 1;
					StartCoroutine( TutorialCoroutine( TutorialStep ) );
					return true;
				}
			}
		}
		
		return false;
	}
	
	void Start()
	{
	}
	
	void OnApplicationPause() 
	{
	}

	/// <summary>
	/// Losing focus during a battle freezes time and opens the pause popup. With exploration
	/// notifications on, it also schedules reminders after one, three and seven days, plus one for
	/// each exploration still in progress, numbered from 0 in order.
	/// </summary>
	void OnApplicationFocus( bool bFocus )
	{
		if ( mbBattleField && !bFocus )
		{
			Time.timeScale = 0;
			Instance.ShowPausePopup();
		}
		
		int iCount = 0;
		
		// All of them go out only when focus is lost.
		if ( mOptionData.mbExploreNotification && !bFocus )
		{
			WeldatoSolution.SendLocalNotification( iCount++, GameManager.OneDay, LM.GetMsg( LM.DAY1_MSG ) );
			WeldatoSolution.SendLocalNotification( iCount++, GameManager.ThreeDay, LM.GetMsg( LM.DAY3_MSG ) );
			WeldatoSolution.SendLocalNotification( iCount++, GameManager.SevenDay, LM.GetMsg( LM.DAY7_MSG ) );
			
			for ( int i = 0; i < Instance.mExploreDungeonTable.miCount; i++ )
			{
				ExploreDungeonData Data = Instance.mExploreDungeonTable.GetByIndex(i);
				if ( Data != null )
				{
					if ( Data.mHeroData != null )
					{
						if ( Data.mfRemainExploreTime > 0 )
						{
							// The delay is the remaining exploration time truncated to whole
							// seconds.
							WeldatoSolution.SendLocalNotification( iCount++, (int)Data.mfRemainExploreTime, LM.GetMsg( LM.EXPLORE_COMPLETE_MSG ) );
						}
					}
				}
			}
		}		
	}
	
	/// <summary>
	/// Returns the first boss in the enemy list, or null.
	/// </summary>
	Enemy GetBoss()
	{
		foreach ( Enemy oEnemy in mHero.mEnemyList )
		{
			if ( oEnemy.meGrade == EnemyGrade.Boss )
			{
				return oEnemy;
			}
		}
		
		return null;
	}
	
	//warning boss
	private void ShowWarningBoss()
	{
		// The warning is parented to the field UI and plays its sound.
		mWarningBossGObj = (GameObject)Instantiate( mWarningBossPrefab );
		mWarningBossGObj.transform.parent = mFieldUI.gameObject.transform;
		mWarningBossGObj.transform.localPosition = Vector3.zero;
		mWarningBossGObj.transform.localRotation = Quaternion.identity;
		mWarningBossGObj.transform.localScale = Vector3.one;
		PlayEffectWave( EffectWaveType.BossWarning );
	}
	
	/// <summary>
	/// Reads the wave from the table for the current field type; any other type gives null.
	/// </summary>
	private WaveData GetWaveData( int iWaveIndex )
	{
		WaveData oWaveData = null;
		if ( meBattleFieldType == BattleFieldType.Infinity )
		{
			oWaveData = mWaveTable.GetWave( iWaveIndex );
		}
		else if ( meBattleFieldType == BattleFieldType.DailyDungeon )
		{
			oWaveData = mDailyDungeonWaveTable.GetWave( iWaveIndex );
		}
		
		return oWaveData;
	}
	
	/// <summary>
	/// Runs every frame: keeps the UI fitted, ticks the exploration, shop and ad timers, advances
	/// the server clock and handles the day change, then spawns waves during a battle.
	/// </summary>
	void Update()
	{
		FitScreenSize();
		// Unscaled time keeps these timers running while Time.timeScale is 0 under the pause
		// popup.
		mExploreDungeonTable.ReduceExploreTime( Time.unscaledDeltaTime );
		mShopTable.ReduceReloadTime( Time.unscaledDeltaTime );
		if ( mfAdRemainTime > 0 )
		{
			mfAdRemainTime -= Time.unscaledDeltaTime;
		}
		
		//Server Date
		if ( mUserNick != string.Empty )
		{
			// The server clock advances locally from its last value, but only once a nickname is
			// set.
			mServerDateTime = mServerDateTime.AddSeconds( Time.unscaledDeltaTime );
			if ( IsServerDayResetTime() )
			{
				mbServerDayReset = true;
			}
			else
			{
				if ( mbServerDayReset == true )
				{
					// Day change: one daily dungeon ticket, the new weekday, a refreshed present
					// allowance, and an update of the lobby or daily dungeon screen if it is
					// showing.
					miDailyDungeonTicketCount = 1;
			        miDay = (int)mServerDateTime.DayOfWeek + 1;
					UpdateLeagueUserPresentStatus();
					if ( MainRootUI.mLobbyUI.activeSelf ) 
					{
						MainRootUI.mLobbyUI.GetComponent<LobbyUI>().UpdateRankList();
					}
					else if( MainRootUI.mDailyDungeonUI.activeSelf )
					{
						MainRootUI.mDailyDungeonUI.GetComponent<DailyDungeonUI>().Init();
					}
					
					mbServerDayReset = false;
				}
			}
		}
		
		//Debug
		if ( mbDebug )
		{
			return;
		}
		
		// Scene and Tutorial fields get no automatic waves.
		if ( meBattleFieldType == BattleFieldType.Scene || meBattleFieldType == BattleFieldType.Tutorial )
		{
			return;
		}
		
		
		// Waves run only once the hero exists, the start countdown has passed and the result is
		// still Playing.
		if ( mHero && mfPlayTime >= DEF.START_COUNTDOWN && meFieldResult == FieldResult.Playing )
		{
			if ( miWaveIndex == 1 )
			{
				if ( meBattleFieldType == BattleFieldType.Infinity )
				{
					// In Infinity mode the enemy level starts at the hero's level minus 10 when
					// the hero is above 10, so a level 15 hero faces level 5 enemies.
					if ( mHero.miLevel > 10 )
					{
						miWaveEnemyLevel = mHero.miLevel - 10;
					}
					mCurWaveData = GetWaveData( miWaveIndex );
				}
				else if ( meBattleFieldType == BattleFieldType.DailyDungeon )
				{
					miWaveEnemyLevel = mCurDailyDungeonData.miWaveLevel;
					mCurWaveData = GetWaveData( miWaveIndex );
				}
				
				// The opening wave adds a 3 by 3 by 3 block of boxes, four bombs and two counted
				// monster waves; each counted wave raises miWaveIndex, so this branch does not run
				// again.
				AddMapObjectMatrix( MapObjectType.Box, 3, 3, 3 );
				AddMapObject( MapObjectType.Bomb, 4 );
				AddMonsterWave( -1, true );
				AddMonsterWave( -1, true );
			}
			else
			{
				if ( !mHero.mbPlaySkill ) //스킬 사용중에는 pass
				{
					Enemy oBossEnemy = GetBoss();
					if ( oBossEnemy != null )
					{
						//HP 30% 마다 몬스터 소환
						int iLastHPPercent = oBossEnemy.miMaxHP - ((oBossEnemy.miMaxHP*30*(miBossWaveIndex+1))/100);
						// Each 30% of the boss's maximum health lost summons one uncounted wave:
						// with 1000 health the thresholds are 700, 400 and 100, and the next would
						// be -200, so there are at most three summons.
						if ( oBossEnemy.miHP < iLastHPPercent )
						{
							AddMonsterWave( -1, false );
							miBossWaveIndex++;
						}
					}
					else
					{
						if ( mfBossWarningTime > 0 )
						{
							// The warning counts down in scaled time, so it stops while the game
							// is paused.
							mfBossWarningTime -= Time.deltaTime;
							if ( mfBossWarningTime <= 0 )
							{
								// When the warning ends, Infinity spawns a random boss and daily
								// dungeons their set boss, and miBossWaveIndex restarts the health
								// steps.
								Destroy( mWarningBossGObj );
								mWarningBossGObj = null;
								mCurWaveData = GetWaveData( miWaveIndex );
								if ( meBattleFieldType == BattleFieldType.Infinity )
								{
									AddBoss( -1, 1 );
								}
								else if ( meBattleFieldType == BattleFieldType.DailyDungeon )
								{
									AddBossCode( mCurDailyDungeonData.miBossCode, 1 );
								}
								miBossWaveIndex = 0;
							}
						}
						else
						{
							// A new wave comes only once three or fewer enemies remain.
							if ( mHero.GetEnemyCount() <= 3 )
							{
								// Every tenth wave starts the boss warning with a burst of wave/4
								// + 1 random wave throws, 3 at wave 10; every other fifth wave is
								// an elite wave, and all the rest are normal counted waves.
								if ( miWaveIndex > 1 && (miWaveIndex % 10) == 0 )
								{
									if ( mWarningBossGObj == null )
									{
										ShowWarningBoss();
										mfBossWarningTime = 5;
										AddThrowObject( -1, 3, 1, (miWaveIndex/4)+1, 0.4f );
									}
								}
								else if ( miWaveIndex > 1 && (miWaveIndex % 5) == 0 )
								{
									mCurWaveData = GetWaveData( miWaveIndex );
									AddEliteMonsterWave( -1, 1 );
								}
								else
								{
									mCurWaveData = GetWaveData( miWaveIndex );
									AddMonsterWave( -1, true );
								}
								
								//BoxAndBombAdd
								if ( miWaveIndex > 1 && (miWaveIndex % 2) == 0 )
								{
										// On even waves two bombs are added when two or fewer
										// remain; on other multiples of three a new box block
										// comes when none remain, so multiples of six only get
										// bombs.
										if ( mHero.GetMapObjectCount(MapObjectType.Bomb) <= 2 )
										{
										AddMapObject( MapObjectType.Bomb, 2 );
									}
								}
								else if ( miWaveIndex > 1 && (miWaveIndex % 3 ) == 0 )
								{
									if ( mHero.GetMapObjectCount(MapObjectType.Box) <= 0 )
									{
										AddMapObjectMatrix( MapObjectType.Box, 3, 3, 3 );
									}
								}
								
								//randomAdd_SkillObject
								if ( UnityEngine.Random.Range( 0, 100 ) < 20 )
								{
									// A 20% chance on each new wave adds a burst of wave/4 + 1
									// throws, 4 at wave 12.
									AddThrowObject( -1, 3, 1, (miWaveIndex/4)+1, 0.4f );
								}
							}
						}
					}
				}
			}
		}
	}
}
