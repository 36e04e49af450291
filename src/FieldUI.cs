using UnityEngine;

/// <summary>
/// The battle HUD of the Field scene ("/UI Root/FieldUI"). Its Start sets the field up through
/// GameManager.InitField, which finds it here and keeps it as mFieldUI. The buttons pass the
/// player's taps on to the hero; every frame the HP/SP gauges, the time limit, the score and
/// the boss gauge follow the field.
/// </summary>
public class FieldUI : MonoBehaviour
{
	protected UIProgressBar mHPGauge;
	protected UIProgressBar mSPGauge;
	protected UILabel mTimeLabel;
	protected UILabel mScoreLabel;
	protected UILabel mGoldLabel;
	protected UILabel mCountdownLabel;

	protected GameObject mComboGObj;
	protected UILabel mComboLabel;
	protected float mfComboShowTime = 0;

	protected GameObject mBossGObj;
	protected UIProgressBar mBossHPGauge;
	protected Enemy mBossEnemy = null;

	protected GameObject mSkillEffectGObj;
	protected float mfSkillEffectTime = 0;

	void Awake()
	{
		mHPGauge = transform.FindChild( "HeroInfo/HPGauge" ).GetComponent<UIProgressBar>();
		mSPGauge = transform.FindChild( "HeroInfo/SPGauge" ).GetComponent<UIProgressBar>();
		mTimeLabel = transform.FindChild( "TimeLabel" ).GetComponent<UILabel>();
		mScoreLabel = transform.FindChild( "ScoreLabel" ).GetComponent<UILabel>();
		mGoldLabel = transform.FindChild( "GoldLabel" ).GetComponent<UILabel>();
		mCountdownLabel = transform.FindChild( "CountdownLabel" ).GetComponent<UILabel>();

		mComboGObj = transform.FindChild( "Combo" ).gameObject;
		mComboLabel = mComboGObj.transform.FindChild( "ComboLabel" ).GetComponent<UILabel>();
		mComboGObj.SetActive( false );

		mBossGObj = transform.FindChild( "BossInfo" ).gameObject;
		mBossHPGauge = mBossGObj.transform.FindChild( "HPGauge" ).GetComponent<UIProgressBar>();
		mBossGObj.SetActive( false );

		mSkillEffectGObj = transform.FindChild( "SkillEffect" ).gameObject;
		mSkillEffectGObj.SetActive( false );
	}

	void Start()
	{
		GameManager.Instance.InitField();
	}

	void Update()
	{
		GameManager oGameManager = GameManager.Instance;
		Hero oHero = oGameManager.mHero;

		mHPGauge.value = (float)oHero.miHP / (float)oHero.miMaxHP;
		mSPGauge.value = (float)oHero.miSP / (float)oHero.miMaxSP;

		// The time limit runs below 0 on the frame the hero gives up.
		mTimeLabel.text = Mathf.CeilToInt( Mathf.Max( oGameManager.mfTimeLimit, 0 ) ).ToString();
		mScoreLabel.text = oGameManager.miFieldScore.ToString();
		mGoldLabel.text = "G" + oGameManager.miFieldGold;

		// Waves start once the play time reaches DEF.START_COUNTDOWN; the play time runs only in
		// these two field types (Hero.Update).
		if ( (oGameManager.meBattleFieldType == BattleFieldType.Infinity || oGameManager.meBattleFieldType == BattleFieldType.DailyDungeon)
			&& oGameManager.mfPlayTime < DEF.START_COUNTDOWN )
		{
			mCountdownLabel.gameObject.SetActive( true );
			mCountdownLabel.text = Mathf.CeilToInt( DEF.START_COUNTDOWN - oGameManager.mfPlayTime ).ToString();
		}
		else
		{
			mCountdownLabel.gameObject.SetActive( false );
		}

		if ( mBossEnemy != null )
		{
			if ( mBossEnemy.mbDead )
			{
				mBossEnemy = null;
				mBossGObj.SetActive( false );
			}
			else
			{
				mBossHPGauge.value = (float)mBossEnemy.miHP / (float)mBossEnemy.miMaxHP;
			}
		}

		if ( mfComboShowTime > 0 )
		{
			mfComboShowTime -= Time.deltaTime;
			if ( mfComboShowTime <= 0 )
			{
				mComboGObj.SetActive( false );
			}
		}

		if ( mfSkillEffectTime > 0 )
		{
			mfSkillEffectTime -= Time.deltaTime;
			if ( mfSkillEffectTime <= 0 )
			{
				mSkillEffectGObj.SetActive( false );
			}
		}
	}

	/// <summary>
	/// The hero's face, name, level and weapons; called when a hero comes into the field.
	/// </summary>
	public void UpdateHeroData()
	{
		Hero oHero = GameManager.Instance.mHero;

		UITexture oIcon = transform.FindChild( "HeroInfo/Icon" ).GetComponent<UITexture>();
		oIcon.mainTexture = Resources.Load<Texture>( "UI/Static Sprite/Unit_Photo/" + oHero.mHeroData.mPrefabName );

		UILabel oLabel = transform.FindChild( "HeroInfo/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = oHero.mHeroData.mName;

		oLabel = transform.FindChild( "HeroInfo/LevelLabel" ).GetComponent<UILabel>();
		oLabel.text = "Lv." + oHero.miLevel;

		// Weapon slots 0 - 2 of the equipment, as SetItemIcon shows an item.
		for ( int i = 0; i < 3; i++ )
		{
			Item oItem = oHero.mEquipItemList[i];
			UITexture oWeaponIcon = transform.FindChild( "Weapon0" + (i + 1) + "Button/Icon" ).GetComponent<UITexture>();
			if ( oItem != null )
			{
				oWeaponIcon.mainTexture = Resources.Load<Texture>( "UI/Static Sprite/Item/" + oItem.mItemData.mIconRightWeapon );
			}
			else
			{
				oWeaponIcon.mainTexture = null;
			}
		}

		mHPGauge.value = (float)oHero.miHP / (float)oHero.miMaxHP;
		mSPGauge.value = (float)oHero.miSP / (float)oHero.miMaxSP;
	}

	/// <summary>
	/// The combo count stays up for DEF.COMBO_VALIDTIME, the time a next hit keeps it going
	/// (GameManager.AddCombo); a count of 0 is a new chain and is not shown.
	/// </summary>
	public void SetComboText( int iCombo )
	{
		if ( iCombo > 0 )
		{
			mComboGObj.SetActive( true );
			mComboLabel.text = iCombo + " Combo";
			mfComboShowTime = DEF.COMBO_VALIDTIME;
		}
		else
		{
			mComboGObj.SetActive( false );
			mfComboShowTime = 0;
		}
	}

	/// <summary>
	/// The boss's name and HP gauge, shown while it lives when the Boss HP option is on.
	/// </summary>
	public void SetBoss( Enemy oEnemy )
	{
		mBossEnemy = oEnemy;

		if ( GameManager.Instance.mOptionData.mbBossHP )
		{
			mBossGObj.SetActive( true );
			UILabel oLabel = mBossGObj.transform.FindChild( "NameLabel" ).GetComponent<UILabel>();
			oLabel.text = oEnemy.mMonsterData.mName;
			mBossHPGauge.value = (float)oEnemy.miHP / (float)oEnemy.miMaxHP;
		}
	}

	/// <summary>
	/// The flash of a hero skill, on for fShowTime seconds.
	/// </summary>
	public void ShowSkillEffect( float fShowTime )
	{
		mSkillEffectGObj.SetActive( true );
		mfSkillEffectTime = fShowTime;
	}

	public void ClickPauseButton()
	{
		// As when the game loses focus in battle (GameManager.OnApplicationFocus).
		Time.timeScale = 0;
		GameManager.Instance.ShowPausePopup();
	}

	public void PressMoveController()
	{
		GameManager.Instance.mHero.PressMoveController();
	}

	public void ReleaseMoveController()
	{
		GameManager.Instance.mHero.ReleaseMoveController();
	}

	public void PressAButton()
	{
		GameManager.Instance.mHero.PressAButton();
	}

	public void ReleaseAButton()
	{
		GameManager.Instance.mHero.ReleaseAButton();
	}

	public void ClickAButton()
	{
		GameManager.Instance.mHero.ClickAButton();
	}

	public void ClickBButton()
	{
		GameManager.Instance.mHero.ClickBButton();
	}

	public void ClickCButton()
	{
		GameManager.Instance.mHero.ClickCButton();
	}

	public void ClickDButton()
	{
		GameManager.Instance.mHero.ClickDButton();
	}

	public void ClickSButton()
	{
		GameManager.Instance.mHero.ClickSButton();
	}

	public void ClickPButton()
	{
		GameManager.Instance.mHero.ClickPButton();
	}

	public void ClickEButton()
	{
		GameManager.Instance.mHero.ClickEButton();
	}

	public void ClickWepon01Button()
	{
		GameManager.Instance.mHero.ClickWeapon01Button();
	}

	public void ClickWepon02Button()
	{
		GameManager.Instance.mHero.ClickWeapon02Button();
	}

	public void ClickWepon03Button()
	{
		GameManager.Instance.mHero.ClickWeapon03Button();
	}
}
