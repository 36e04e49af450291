/*
 * Drives the four-tab options popup on an editable copy of the game's option data. Show clones
 * GameManager.Instance.mOptionData into mOptionData and redraws every control from it through
 * UpdateOption. Each click handler edits only that copy and then redraws, while BGM volume and
 * mute changes are also pushed straight to SoundManager so they are heard at once. ClickOKButton
 * copies the edited copy back, saves it to PlayerPrefs and applies it, whereas ClickCloseButton
 * and the back key hide the popup without copying it back. Awake caches the child objects and
 * localizes the labels, so Show must run before any handler touches mOptionData.
 */
using UnityEngine;


public class OptionPopupUI : MonoBehaviour
{
    /// <summary>
    /// Working copy created by Show through Clone; it is null until Show runs, so every click
    /// handler and UpdateOption depend on Show having been called first. Edits reach GameManager
    /// only through ClickOKButton.
    /// </summary>
    private OptionData mOptionData;

    /// <summary>
    /// Parallel arrays filled in Awake: index 0 to 3 pairs the Normal, Battle, Graphic and Sound
    /// tab buttons with their panels, and SelectTab walks both arrays by that shared index.
    /// </summary>
    private GameObject[] maTabButtonGObj;
    private GameObject[] maTabGObj;

    // Normal
    private GameObject mNKoreanButtonGObj;
    private GameObject mNEnglishButtonGObj;
    private GameObject mNExploreNotiButtonGObj;

    // Battle
    private GameObject mBAutoTargetButtonGObj;
    private GameObject mBBossHPButtonGObj;
    private GameObject mBComboHistoryButtonGObj;

    // Graphic
    private GameObject mGLowFrameButtonGObj;
    /// <summary>
    /// The three frame-rate buttons act as one choice: UpdateOption clears all three and then turns
    /// on the one matching meFrameRateType.
    /// </summary>
    private GameObject mGMiddleFrameButtonGObj;
    private GameObject mGHighFrameButtonGObj;

    // Sound
    private UISlider mSBGMSlider;
    /// <summary>
    /// The slider value is both shown and read: UpdateOption writes the stored volume into it, and
    /// ChangeVolume reads it back as the new volume.
    /// </summary>
    private GameObject mSBGMMuteButtonGObj;
    private UISlider mSEffectWaveSlider;
    private GameObject mSEffectWaveMuteButtonGObj;    

    /// <summary>
    /// This method does not copy mOptionData back, so edits made since Show stay in the discarded
    /// clone. Update also routes the back key here.
    /// </summary>
    public void ClickCloseButton()
    {
        GameManager.Instance.HideOptionPopup();

        GameManager.Instance.SetOptionValue();
    }

    /// <summary>
    /// Resets only the working copy to its defaults through Init; nothing is saved until
    /// ClickOKButton.
    /// </summary>
    public void ClickInitButton()
    {
        mOptionData.Init();

        UpdateOption();

        // UpdateOption only moves the sliders and toggles, so the reset BGM volume and mute are
        // sent to SoundManager here to be heard right away.
        SoundManager.Instance.ChangeBGMVolume( mOptionData.mfBGMVolume );
        SoundManager.Instance.SetBGMMute( mOptionData.mbBGMMute );
    }

    /// <summary>
    /// Commits the working copy. SetData runs before SavePlayerPrefs so the saved values are the
    /// edited ones, and SetOptionValue follows both so it runs after the committed data is in
    /// place. LobbyUI.Init then runs again once the new options are stored.
    /// </summary>
    public void ClickOKButton()
    {
        GameManager.Instance.HideOptionPopup();

        GameManager.Instance.mOptionData.SetData( mOptionData );

        GameManager.Instance.mOptionData.SavePlayerPrefs();

        GameManager.Instance.SetOptionValue();

        MainRootUI.mLobbyUI.GetComponent<LobbyUI>().Init();
    }

    /// <summary>
    /// Tab buttons pass fixed indices 0 to 3, matching the order in which Awake fills the tab
    /// arrays.
    /// </summary>
    public void ClickNormalTabButton()
    {
        SelectTab( 0 );
    }

    public void ClickBattleTabButton()
    {
        SelectTab( 1 );
    }

    public void ClickGraphicTabButton()
    {
        SelectTab( 2 );
    }

    public void ClickSoundTabButton()
    {
        SelectTab( 3 );
    }

    /// <summary>
    /// Language is one enum value; UpdateOption turns on only the matching button, so the other one
    /// goes off.
    /// </summary>
    public void ClickNKoreanButton()
    {
        mOptionData.meLanguageType = LanguageType.Korean;
        UpdateOption();
    }

    public void ClickNEnglishButton()
    {
        mOptionData.meLanguageType = LanguageType.English;
        UpdateOption();
    }

    /// <summary>
    /// Each toggle handler flips one flag in the working copy and redraws; the battle toggles below
    /// follow the same pattern.
    /// </summary>
    public void ClickNExploreNotiButton()
    {
        if( mOptionData.mbExploreNotification == true )
            mOptionData.mbExploreNotification = false;
        else
            mOptionData.mbExploreNotification = true;
        UpdateOption();
    }

    public void ClickNNoticeButton()
    {
        GameManager.Instance.ShowNoticePopup();
    }

    public void ClickBAutoTargetButton()
    {
        if( mOptionData.mbAutoTarget == true )
            mOptionData.mbAutoTarget = false;
        else
            mOptionData.mbAutoTarget = true;
        UpdateOption();
    }

    public void ClickBBossHPButton()
    {
        if( mOptionData.mbBossHP == true )
            mOptionData.mbBossHP = false;
        else
            mOptionData.mbBossHP = true;
        UpdateOption();
    }

    public void ClickBComboHistoryButton()
    {
        if( mOptionData.mbComboHistory == true )
            mOptionData.mbComboHistory = false;
        else
            mOptionData.mbComboHistory = true;
        UpdateOption();
    }

    /// <summary>
    /// Frame-rate handlers store the choice in the working copy only; nothing in this class passes
    /// it on before ClickOKButton hands the data to GameManager.
    /// </summary>
    public void ClickGLowFrameButton()
    {
        mOptionData.meFrameRateType = OptionData.FrameRateType.Low;        
        UpdateOption();
    }

    public void ClickGMiddleFrameButton()
    {
        mOptionData.meFrameRateType = OptionData.FrameRateType.Middle;
        UpdateOption();
      
    }

    public void ClickGHighFrameButton()
    {
        mOptionData.meFrameRateType = OptionData.FrameRateType.High;
        UpdateOption();
        
    }

    /// <summary>
    /// Steps the slider down by 0.1 and then lets ChangeVolume read the slider back, so the stored
    /// volume is whatever value the slider holds after the step, e.g. 0.5 becomes 0.4.
    /// </summary>
    public void ClickSBGMLowButton()
    {
        mSBGMSlider.value -= 0.1f;
        ChangeVolume();
    }

    public void ClickSBGMHighButton()
    {
        mSBGMSlider.value += 0.1f;
        ChangeVolume();
    }

    /// <summary>
    /// Slider change callback; dragging goes through the same ChangeVolume path as the step
    /// buttons.
    /// </summary>
    public void OnSBGMSliderChange()
    {
        ChangeVolume();
    }

    /// <summary>
    /// UpdateOption redraws the mute toggle first, then ChangeVolume pushes the new mute state
    /// together with the current volume to SoundManager.
    /// </summary>
    public void ClickSBGMMuteButton()
    {
        if( mOptionData.mbBGMMute == true )
            mOptionData.mbBGMMute = false;
        else
            mOptionData.mbBGMMute = true;
        UpdateOption();

        ChangeVolume();
    }

    /// <summary>
    /// Effect sound step buttons mirror the BGM ones, but ChangeVolume only stores the effect
    /// volume in the working copy.
    /// </summary>
    public void ClickSEffectWaveLowButton()
    {
        mSEffectWaveSlider.value -= 0.1f;
        ChangeVolume();
    }

    public void ClickSEffectWaveHighButton()
    {
        mSEffectWaveSlider.value += 0.1f;
        ChangeVolume();
    }

    public void OnSEffectWaveSliderChange()
    {
        ChangeVolume();
    }

    /// <summary>
    /// The effect mute flag is stored and redrawn, but ChangeVolume sends only BGM settings, so
    /// here this flag goes no further than mOptionData.
    /// </summary>
    public void ClickSEffectWaveMuteButton()
    {
        if( mOptionData.mbEffectWaveMute == true )
            mOptionData.mbEffectWaveMute = false;
        else
            mOptionData.mbEffectWaveMute = true;
        UpdateOption();

        ChangeVolume();
    }

    /// <summary>
    /// Copies both slider values into the working copy and previews the BGM. Only BGM volume and
    /// mute reach SoundManager; the effect volume and mute stay in mOptionData.
    /// </summary>
    private void ChangeVolume()
    {
        mOptionData.mfBGMVolume = mSBGMSlider.value;
        mOptionData.mfEffectWaveVolume = mSEffectWaveSlider.value;

        SoundManager.Instance.ChangeBGMVolume( mOptionData.mfBGMVolume );
        SoundManager.Instance.SetBGMMute( mOptionData.mbBGMMute );
    }

    /// <summary>
    /// Shows the panel at iIndex and hides the other three, switching each button's sprite between
    /// the selected and normal names. An index outside 0 to 3 leaves every panel hidden.
    /// </summary>
    private void SelectTab( int iIndex )
    {
        for( int i = 0; i < maTabGObj.Length; i++ )
        {
            if( i == iIndex )
            {
                maTabButtonGObj[ i ].GetComponent< UISprite >().spriteName = "Tab_Sel";
                maTabGObj[ i ].SetActive( true );
            }
            else
            {
                maTabButtonGObj[ i ].GetComponent< UISprite >().spriteName = "Tab_Nor";
                maTabGObj[ i ].SetActive( false );
            }
        }
    }

    /// <summary>
    /// Redraws every control from mOptionData without changing it; every handler calls it after an
    /// edit, and Show calls it right after cloning.
    /// </summary>
    public void UpdateOption()
    {
        // Normal
        mNKoreanButtonGObj.GetComponent< UIToggle >().Set( false );
        mNEnglishButtonGObj.GetComponent< UIToggle >().Set( false );        

        // Both language toggles were cleared just above, so a language other than Korean or
        // English leaves neither one on.
        if( mOptionData.meLanguageType == LanguageType.Korean )
            mNKoreanButtonGObj.GetComponent< UIToggle >().Set( true );
        else if( mOptionData.meLanguageType == LanguageType.English )
            mNEnglishButtonGObj.GetComponent< UIToggle >().Set( true );

        mNExploreNotiButtonGObj.GetComponent< UIToggle >().Set( mOptionData.mbExploreNotification );

        // Battle
        mBAutoTargetButtonGObj.GetComponent< UIToggle >().Set( mOptionData.mbAutoTarget );
        mBBossHPButtonGObj.GetComponent< UIToggle >().Set( mOptionData.mbBossHP );
        mBComboHistoryButtonGObj.GetComponent< UIToggle >().Set( mOptionData.mbComboHistory );

        // Graphic
        mGLowFrameButtonGObj.GetComponent< UIToggle >().Set( false );
        mGMiddleFrameButtonGObj.GetComponent< UIToggle >().Set( false );
        mGHighFrameButtonGObj.GetComponent< UIToggle >().Set( false );

        // Same clear-then-set scheme as the language buttons: exactly one frame-rate button ends
        // up on for each of the three known values.
        if( mOptionData.meFrameRateType == OptionData.FrameRateType.Low )
            mGLowFrameButtonGObj.GetComponent< UIToggle >().Set( true );

        else if( mOptionData.meFrameRateType == OptionData.FrameRateType.Middle )
            mGMiddleFrameButtonGObj.GetComponent< UIToggle >().Set( true );

        else if( mOptionData.meFrameRateType == OptionData.FrameRateType.High )
            mGHighFrameButtonGObj.GetComponent< UIToggle >().Set( true );

        // Sound
        mSBGMSlider.value = mOptionData.mfBGMVolume;
        // The sliders are set from the stored values here, and those are the values ChangeVolume
        // later reads back.
        mSBGMMuteButtonGObj.GetComponent< UIToggle >().Set( mOptionData.mbBGMMute );
        
        mSEffectWaveSlider.value = mOptionData.mfEffectWaveVolume;
        mSEffectWaveMuteButtonGObj.GetComponent< UIToggle >().Set( mOptionData.mbEffectWaveMute );
    }   
 
    /// <summary>
    /// Reparents the popup under the root object named UI Root and resets its local position and
    /// scale. Assigning transform.parent keeps the world transform, so without the reset the popup
    /// would keep its old placement relative to the new parent.
    /// </summary>
    public void Show()
    {        
        transform.parent = GameObject.Find( "/UI Root" ).transform;

        transform.localPosition = Vector3.zero;

        transform.localScale = Vector3.one;
        
        // Cloning keeps edits away from GameManager's data until ClickOKButton copies them back;
        // each Show starts again from the stored values.
        mOptionData = GameManager.Instance.mOptionData.Clone();

        UpdateOption();
    }

    /// <summary>
    /// Caches every control by child path and fills the localized labels; a missing child makes its
    /// lookup throw a NullReferenceException here.
    /// </summary>
    void Awake()
    {
        maTabButtonGObj = new GameObject[ 4 ];
        maTabButtonGObj[ 0 ] = transform.FindChild( "NormalTabButton" ).gameObject;
        maTabButtonGObj[ 1 ] = transform.FindChild( "BattleTabButton" ).gameObject;
        maTabButtonGObj[ 2 ] = transform.FindChild( "GraphicTabButton" ).gameObject;
        maTabButtonGObj[ 3 ] = transform.FindChild( "SoundTabButton" ).gameObject;

        maTabGObj = new GameObject[ 4 ];
        // Panels are added in the same order as their buttons so that SelectTab can pair them by
        // index.
        maTabGObj[ 0 ] = transform.FindChild( "NormalTab" ).gameObject;
        maTabGObj[ 1 ] = transform.FindChild( "BattleTab" ).gameObject;
        maTabGObj[ 2 ] = transform.FindChild( "GraphicTab" ).gameObject;
        maTabGObj[ 3 ] = transform.FindChild( "SoundTab" ).gameObject;

        mNKoreanButtonGObj = transform.Find( "NormalTab/KoreanButton" ).gameObject;
        mNEnglishButtonGObj = transform.Find( "NormalTab/EnglishButton" ).gameObject;
        mNExploreNotiButtonGObj = transform.Find( "NormalTab/ExploreNotiButton" ).gameObject;
        
        mBAutoTargetButtonGObj = transform.Find( "BattleTab/AutoTargetButton" ).gameObject;
        mBBossHPButtonGObj = transform.Find( "BattleTab/BossHPButton" ).gameObject;
        mBComboHistoryButtonGObj = transform.Find( "BattleTab/ComboHistoryButton" ).gameObject;

        mGLowFrameButtonGObj = transform.Find( "GraphicTab/LowFrameButton" ).gameObject;
        mGMiddleFrameButtonGObj = transform.Find( "GraphicTab/MiddleFrameButton" ).gameObject;
        mGHighFrameButtonGObj = transform.Find( "GraphicTab/HighFrameButton" ).gameObject;

        mSBGMSlider = transform.Find( "SoundTab/BGMSlider/Slider" ).GetComponent< UISlider >();
        mSBGMMuteButtonGObj = transform.Find( "SoundTab/BGMMuteButton" ).gameObject;

        mSEffectWaveSlider = transform.Find( "SoundTab/EffectWaveSlider/Slider" ).GetComponent< UISlider >();
        mSEffectWaveMuteButtonGObj = transform.Find( "SoundTab/EffectWaveMuteButton" ).gameObject;

        // 기본 탭 일반 선택        
        SelectTab( 0 );


        // Each label text is looked up by key through LM.GetDic; one variable is reused for every
        // label.
        UILabel oTitleLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "옵션" );


        oTitleLabel = transform.FindChild( "NormalTabButton/TextLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "일반" );

        oTitleLabel = transform.FindChild( "BattleTabButton/TextLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "전투" );

        oTitleLabel = transform.FindChild( "GraphicTabButton/TextLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "그래픽" );

        oTitleLabel = transform.FindChild( "SoundTabButton/TextLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "사운드" );


        oTitleLabel = transform.FindChild( "NormalTab/LanguageLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "언어 설정" );


        oTitleLabel = transform.FindChild( "NormalTab/NotiLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "알림 설정" );


        oTitleLabel = transform.FindChild( "NormalTab/ExploreNotiButton/Label" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "탐험 알림" );
       

        oTitleLabel = transform.FindChild( "NormalTab/NoticeButton/NameLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "공지 사항" );


        oTitleLabel = transform.FindChild( "BattleTab/AutoTargetButton/Label" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "자동 타겟" );


        oTitleLabel = transform.FindChild( "BattleTab/BossHPButton/Label" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "보스 HP" );


        oTitleLabel = transform.FindChild( "BattleTab/ComboHistoryButton/Label" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "콤보 히스토리" );


        oTitleLabel = transform.FindChild( "GraphicTab/FPSLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "프레임 설정" );


        oTitleLabel = transform.FindChild( "GraphicTab/LowFrameButton/Label" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "낮음" );


        oTitleLabel = transform.FindChild( "GraphicTab/MiddleFrameButton/Label" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "중간" );


        oTitleLabel = transform.FindChild( "GraphicTab/HighFrameButton/Label" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "높음" );



        oTitleLabel = transform.FindChild( "SoundTab/BGMLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "배경 음악" );

        oTitleLabel = transform.FindChild( "SoundTab/BGMMuteButton/Label" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "음소거" );



        oTitleLabel = transform.FindChild( "SoundTab/EffectWaveLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "효과음" );

        oTitleLabel = transform.FindChild( "SoundTab/EffectWaveMuteButton/Label" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "음소거" );



        oTitleLabel = transform.FindChild( "InitButton/NameLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "초기화" );

        oTitleLabel = transform.FindChild( "OKButton/NameLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "확인" );

        // The notice button is hidden whenever NetworkManager.Instance.mBServerNo is 0, and
        // ClickNNoticeButton then cannot be reached from this popup.
        if( NetworkManager.Instance.mBServerNo == 0 )
        {
            transform.FindChild( "NormalTab/NoticeButton" ).gameObject.SetActive( false );
        }
    }

	void Start()
    {
	}

    void Update()
    {
        // The back key takes the same path as the close button, so unconfirmed edits are dropped.
        if( GameManager.Instance.GetBackKeyDown( gameObject ) )
        {
            ClickCloseButton();
        }
    }
}
