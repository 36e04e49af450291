/*
 * Drives the options popup, the sound, the back key, the message popups and the local
 * notifications through the running game. Run gives each such test a temporary data folder and a
 * server on loopback, and Start brings the game into the lobby. Frames and PressBack advance the
 * engine, while Toggle, Slider and BGM read what the player would see. Two tests instead build
 * OptionData or GameManager directly on a reset engine, removing their folder in finally. Saved
 * options come back after Engine.Reset when persistentDataPath points at the same folder, which is
 * what lets a second Start show the first run's choices.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static StartTests;

// The options popup, the sound, the back key with the exit popup, the message popups and the local
// notifications, as the player reaches them: the game started against the server stand-in on
// loopback, a new user in the lobby.
[Collection("GameManager")]
public class OptionsTests
{
    /// <summary>
    /// The popup instance's path under the UI root; FindExisting returns null once it is destroyed,
    /// which is how the tests see it closed.
    /// </summary>
    const string POPUP = "/UI Root/OptionPopup(Clone)";

    // Frames until done; each frame lets the server's replies come in.
    static void Frames(Func<bool> done, float fDeltaTime = 0.02f)
    {
        // Stops early on any engine exception so that the empty-exceptions assert reports it
        // instead of a timeout; 500 frames bound every wait.
        for (int i = 0; i < 500 && !done() && Engine.Exceptions.Count == 0; i++)
        {
            Engine.Step(fDeltaTime);
            Thread.Sleep(5);
        }
        Assert.Empty(Engine.Exceptions);
        Assert.True(done());
    }

    // The game started in the lobby, with the lobby's wait for an ad over.
    static void Start(int iChannelPort, string sDataPath)
    {
        StartTests.StartGame(sDataPath, iChannelPort);
        // Half-second steps run the lobby's ad wait down quickly; it is over once the waiting
        // popup is gone.
        Frames(() => !GameManager.Instance.mWaitingPopup, 0.5f);
    }

    static void Run(Action<int, string> test)
    {
        string sDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Server oServer = new Server();
        // Port 0 lets the system choose free ports; the first one returned is the channel port
        // handed to the game.
        int[] iaPort = oServer.Start("127.0.0.1", 0, 0, 0);
        try
        {
            test(iaPort[0], sDataPath);
        }
        finally
        {
            // The client's connections close before the server stops; the data folder, with
            // whatever options were saved, is deleted last.
            NetworkManager.Instance.CloseAll();
            oServer.Stop();
            Directory.Delete(sDataPath, true);
        }
    }

    static OptionPopupUI OpenOptions()
    {
        // The option button creates the popup at once, so it can be found without stepping a
        // frame.
        MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickOptionButton();
        return Engine.FindExisting(POPUP).GetComponent<OptionPopupUI>();
    }

    static bool Toggle(string sPath)
    {
        return Engine.FindExisting(POPUP + "/" + sPath).GetComponent<UIToggle>().value;
    }

    static float Slider(string sPath)
    {
        // Each sound row holds its slider in a child named Slider.
        return Engine.FindExisting(POPUP + "/" + sPath + "/Slider").GetComponent<UISlider>().value;
    }


    // SoundManager's BGM source (the one that loops).
    static AudioSource BGM()
    {
        // The loop flag tells the BGM source apart from SoundManager's other AudioSources;
        // Array.Find gives null if none loops.
        return Array.Find(SoundManager.Instance.GetComponents<AudioSource>(), s => s.loop);
    }

    /// <summary>
    /// Two frames after the key press let the popup's response, such as being destroyed, take
    /// effect before the caller checks.
    /// </summary>
    static void PressBack()
    {
        Input.PressKey(KeyCode.Escape);
        Engine.Step(0.02f);
        Engine.Step(0.02f);
    }

    // Each button changes the popup's display; OK saves the options and applies them (language,
    // frame rate, volumes), and the next start applies and shows them again; English comes back
    // the same way.
    [Fact]
    public void OKSavesAndAppliesTheChosenOptionsAndTheNextStartShowsThem()
    {
        Run((iPort, sDataPath) =>
        {
            Start(iPort, sDataPath);
            Assert.Equal("Lobby", BGM().clip.name);
            Assert.True(BGM().isPlaying);

            OptionPopupUI oPopup = OpenOptions();
            oPopup.ClickNKoreanButton();
            Assert.True(Toggle("NormalTab/KoreanButton"));
            Assert.False(Toggle("NormalTab/EnglishButton"));
            oPopup.ClickNExploreNotiButton();
            Assert.False(Toggle("NormalTab/ExploreNotiButton"));
            oPopup.ClickBattleTabButton();
            Assert.False(Engine.FindExisting(POPUP + "/NormalTab").activeSelf);
            Assert.True(Engine.FindExisting(POPUP + "/BattleTab").activeSelf);
            oPopup.ClickBAutoTargetButton();
            Assert.False(Toggle("BattleTab/AutoTargetButton"));
            oPopup.ClickGLowFrameButton();
            Assert.True(Toggle("GraphicTab/LowFrameButton"));
            Assert.False(Toggle("GraphicTab/MiddleFrameButton"));
            // From the default 0.5, two BGM-high clicks give 0.7, so each click moves the volume
            // by 0.1; one effect-low click lands at 0.4.
            oPopup.ClickSBGMHighButton();
            oPopup.ClickSBGMHighButton();
            oPopup.ClickSEffectWaveLowButton();
            Assert.Equal(0.7f, Slider("SoundTab/BGMSlider"), 3);
            Assert.Equal(0.4f, Slider("SoundTab/EffectWaveSlider"), 3);
            // The playing BGM already follows the slider before OK, as a preview.
            Assert.Equal(0.7f, BGM().volume, 3);

            oPopup.ClickOKButton();
            // OK destroys the popup by the next frame and applies the options, so the league label
            // turns into its Korean text and the frame rate becomes the low one.
            Engine.Step(0.02f);
            Assert.Null(Engine.FindExisting(POPUP));
            Assert.Equal("리그", Label("/UI Root/LobbyUI/League/Text"));
            Assert.Equal(OptionData.FRAMERATE_LOW, Application.targetFrameRate);
            Assert.Equal(0.7f, BGM().volume, 3);
            // AudioSource.Played logs each playback as "clip @volume"; only entries after iPlayed
            // count, and exactly one must be the Bomb effect at the saved 0.4.
            int iPlayed = AudioSource.Played.Count;
            SoundManager.Instance.PlayEffectWave(Resources.Load<AudioClip>("Sound/Wave/Bomb"));
            Engine.Step(0.02f);
            Assert.Equal("Bomb @0.4", Assert.Single(AudioSource.Played.GetRange(iPlayed, AudioSource.Played.Count - iPlayed)));

            // Closing the connections and starting again in the same folder reloads the saved
            // options; BossHP, never clicked, still shows its default on.
            NetworkManager.Instance.CloseAll();
            Start(iPort, sDataPath);
            Assert.Equal("리그", Label("/UI Root/LobbyUI/League/Text"));
            Assert.Equal(OptionData.FRAMERATE_LOW, Application.targetFrameRate);
            Assert.Equal(0.7f, BGM().volume, 3);
            oPopup = OpenOptions();
            Assert.True(Toggle("NormalTab/KoreanButton"));
            Assert.False(Toggle("NormalTab/ExploreNotiButton"));
            Assert.False(Toggle("BattleTab/AutoTargetButton"));
            Assert.True(Toggle("BattleTab/BossHPButton"));
            Assert.True(Toggle("GraphicTab/LowFrameButton"));
            Assert.Equal(0.7f, Slider("SoundTab/BGMSlider"), 3);
            Assert.Equal(0.4f, Slider("SoundTab/EffectWaveSlider"), 3);

            // English comes back through the same OK path, so the label changes without a restart.
            oPopup.ClickNEnglishButton();
            oPopup.ClickOKButton();
            Assert.Equal("League", Label("/UI Root/LobbyUI/League/Text"));
        });
    }

    // Close and the back key drop what was changed, the BGM preview too; reset shows the defaults
    // without saving them.
    [Fact]
    public void CloseAndTheBackKeyKeepTheOldOptionsAndResetShowsTheDefaults()
    {
        Run((iPort, sDataPath) =>
        {
            Start(iPort, sDataPath);
            OptionPopupUI oPopup = OpenOptions();
            oPopup.ClickNEnglishButton();
            oPopup.ClickGHighFrameButton();
            oPopup.ClickSBGMLowButton();
            // Mute sets the playing BGM to zero at once, before any OK.
            oPopup.ClickSBGMMuteButton();
            Assert.True(Toggle("SoundTab/BGMMuteButton"));
            Assert.Equal(0f, BGM().volume);
            // Close discards every change: the BGM returns to 0.5 unmuted, the frame rate stays
            // middle, and no FrameRateType key is ever written.
            oPopup.ClickCloseButton();
            Engine.Step(0.02f);

            Assert.Null(Engine.FindExisting(POPUP));
            Assert.Equal(0.5f, BGM().volume, 3);
            Assert.False(SoundManager.Instance.mbBGMMute);
            Assert.Equal(OptionData.FRAMERATE_MIDDLE, Application.targetFrameRate);
            Assert.False(PlayerPrefs.HasKey("FrameRateType"));

            // Reset shows the defaults; the back key closes the popup as Close does.
            oPopup = OpenOptions();
            oPopup.ClickSBGMHighButton();
            oPopup.ClickNEnglishButton();
            oPopup.ClickBComboHistoryButton();
            // ClickInitButton puts the defaults on screen (Korean, combo history on, middle frame
            // rate, BGM 0.5); the back key then closes without saving, so the stored option keeps
            // its old true and no ComboHistoryDisplay key exists.
            oPopup.ClickInitButton();
            Assert.True(Toggle("NormalTab/KoreanButton"));
            Assert.True(Toggle("BattleTab/ComboHistoryButton"));
            Assert.True(Toggle("GraphicTab/MiddleFrameButton"));
            Assert.Equal(0.5f, Slider("SoundTab/BGMSlider"), 3);
            PressBack();
            Assert.Null(Engine.FindExisting(POPUP));
            Assert.True(GameManager.Instance.mOptionData.mbComboHistory);
            Assert.False(PlayerPrefs.HasKey("ComboHistoryDisplay"));
        });
    }

    // What OptionData saves it loads back, after a restart too; a key never saved keeps the value
    // the fields had, and only a stored 1 reads as true.
    [Fact]
    public void OptionDataLoadsWhatItSavedAndKeepsTheFieldsForMissingKeys()
    {
        string sDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            Engine.Reset();
            Application.persistentDataPath = sDataPath;
            // With nothing stored, LoadPlayerPrefs keeps whatever the fields hold: the English set
            // here stays, BossHP stays on, BGM stays 0.5.
            OptionData oLoaded = new OptionData();
            oLoaded.meLanguageType = LanguageType.English;
            oLoaded.LoadPlayerPrefs();
            Assert.Equal(LanguageType.English, oLoaded.meLanguageType);
            Assert.True(oLoaded.mbBossHP);
            Assert.Equal(0.5f, oLoaded.mfBGMVolume);

            OptionData oSaved = new OptionData();
            oSaved.meLanguageType = LanguageType.English;
            oSaved.mbExploreNotification = false;
            oSaved.mbAutoTarget = false;
            oSaved.mbBossHP = false;
            oSaved.mbComboHistory = false;
            oSaved.meFrameRateType = OptionData.FrameRateType.High;
            oSaved.mfBGMVolume = 0.3f;
            oSaved.mbBGMMute = true;
            oSaved.mfEffectWaveVolume = 0.9f;
            oSaved.mbEffectWaveMute = true;
            oSaved.SavePlayerPrefs();

            // A reset engine with the same persistentDataPath acts as a restart: every saved field
            // comes back from the folder.
            Engine.Reset();
            Application.persistentDataPath = sDataPath;
            oLoaded = new OptionData();
            oLoaded.LoadPlayerPrefs();
            Assert.Equal(LanguageType.English, oLoaded.meLanguageType);
            Assert.False(oLoaded.mbExploreNotification);
            Assert.False(oLoaded.mbAutoTarget);
            Assert.False(oLoaded.mbBossHP);
            Assert.False(oLoaded.mbComboHistory);
            Assert.Equal(OptionData.FrameRateType.High, oLoaded.meFrameRateType);
            Assert.Equal(0.3f, oLoaded.mfBGMVolume);
            Assert.True(oLoaded.mbBGMMute);
            Assert.Equal(0.9f, oLoaded.mfEffectWaveVolume);
            Assert.True(oLoaded.mbEffectWaveMute);

            // Writing AutoTarget as 2 directly checks a stored value that is nonzero but not 1.
            PlayerPrefs.SetInt("AutoTarget", 2);
            oLoaded = new OptionData();
            oLoaded.LoadPlayerPrefs();
            Assert.False(oLoaded.mbAutoTarget);
        }
        finally
        {
            Engine.Reset();
            if (Directory.Exists(sDataPath))
                Directory.Delete(sDataPath, true);
        }
    }

    // SetOptionValue: each frame rate type, the language's texts, BGM mute on the playing source,
    // and the effects at their volume or not at all when muted.
    [Fact]
    public void SetOptionValueAppliesFrameRateLanguageAndSound()
    {
        string sDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            Engine.Reset();
            Application.persistentDataPath = sDataPath;
            // GameManager.Instance is created on first access over the reset engine; its
            // mOptionData is what SetOptionValue applies.
            GameManager oGameManager = GameManager.Instance;
            OptionData oOption = oGameManager.mOptionData;
            SoundManager.Instance.PlayBGM("Lobby");
            AudioClip oClip = Resources.Load<AudioClip>("Sound/Wave/BossWarning");

            oOption.meFrameRateType = OptionData.FrameRateType.High;
            oOption.meLanguageType = LanguageType.Korean;
            oOption.mbBGMMute = true;
            oOption.mfEffectWaveVolume = 0.8f;
            // One call applies high frame rate, Korean, BGM mute and effect volume 0.8: the
            // playing Lobby BGM drops to 0 and the next effect plays at 0.8.
            oGameManager.SetOptionValue();
            Assert.Equal(OptionData.FRAMERATE_HIGH, Application.targetFrameRate);
            Assert.Equal("리그", LM.GetDic("리그"));
            // The price text goes by the device's country, not the chosen language.
            oGameManager.mCountryStr = "us";
            // With country us the won price maps to its dollar text; with kr it comes back
            // unchanged.
            Assert.Equal("$0.99", LM.GetDicByCountry("1100원"));
            oGameManager.mCountryStr = "kr";
            Assert.Equal("1100원", LM.GetDicByCountry("1100원"));
            Assert.Equal(0f, BGM().volume);
            int iPlayed = AudioSource.Played.Count;
            SoundManager.Instance.PlayEffectWave(oClip);
            Engine.Step(0.02f);
            Assert.Equal("BossWarning @0.8", Assert.Single(AudioSource.Played.GetRange(iPlayed, AudioSource.Played.Count - iPlayed)));

            oOption.meFrameRateType = OptionData.FrameRateType.Low;
            oOption.meLanguageType = LanguageType.English;
            oOption.mbBGMMute = false;
            oOption.mfBGMVolume = 0.2f;
            oOption.mbEffectWaveMute = true;
            // Unmuting applies the new BGM volume 0.2 directly; with effects muted, PlayEffectWave
            // logs nothing at all rather than a zero-volume play.
            oGameManager.SetOptionValue();
            Assert.Equal(OptionData.FRAMERATE_LOW, Application.targetFrameRate);
            Assert.Equal("League", LM.GetDic("리그"));
            Assert.Equal(0.2f, BGM().volume, 3);
            iPlayed = AudioSource.Played.Count;
            SoundManager.Instance.PlayEffectWave(oClip);
            Engine.Step(0.02f);
            Assert.Equal(iPlayed, AudioSource.Played.Count);

            oOption.meFrameRateType = OptionData.FrameRateType.Middle;
            oGameManager.SetOptionValue();
            Assert.Equal(OptionData.FRAMERATE_MIDDLE, Application.targetFrameRate);
        }
        finally
        {
            Engine.Reset();
            if (Directory.Exists(sDataPath))
                Directory.Delete(sDataPath, true);
        }
    }

    // The back key in the lobby opens the exit popup, which the back key and Cancel close and OK
    // quits; on a screen with a back button the back key goes back; in a message popup OK and
    // Cancel run their callbacks (the back key is Cancel, or OK when there is only OK), and a
    // second message replaces the first.
    [Fact]
    public void TheBackKeyExitPopupAndMessagePopupsRunWhatTheirButtonsDo()
    {
        Run((iPort, sDataPath) =>
        {
            Start(iPort, sDataPath);
            GameManager oGameManager = GameManager.Instance;
            // The first back key opens the exit popup, the second closes it and a third opens it
            // again for Cancel; none of these requests a quit.
            PressBack();
            Assert.True(oGameManager.mExitPopup);
            Assert.Equal(LM.GetMsg(LM.EXIT_MSG), Label("/UI Root/ExitPopup(Clone)/MsgLabel"));
            PressBack();
            Assert.False(oGameManager.mExitPopup);
            PressBack();
            oGameManager.mExitPopup.GetComponent<ExitPopupUI>().ClickCancelButton();
            Assert.False(oGameManager.mExitPopup);
            Assert.False(Engine.QuitRequested);

            // With the inventory open, the back key follows its back button to the lobby instead
            // of opening the exit popup.
            MainRootUI.mLobbyUI.GetComponent<LobbyUI>().ClickInventoryButton();
            PressBack();
            Assert.True(MainRootUI.mLobbyUI.activeSelf);
            Assert.False(MainRootUI.mInventoryUI.activeSelf);

            // sCalled records which callbacks ran and in what order: OK on A, Cancel on B, the
            // back key as Cancel on the OKCancel popup C and as OK on the OK-only popup D.
            string sCalled = string.Empty;
            oGameManager.ShowMsgPopup(MsgPopupType.OKCancel, "A", () => sCalled += "OK A;", () => sCalled += "Cancel A;");
            oGameManager.mMsgPopup.GetComponent<MsgPopupUI>().ClickOKButton();
            oGameManager.ShowMsgPopup(MsgPopupType.OKCancel, "B", () => sCalled += "OK B;", () => sCalled += "Cancel B;");
            oGameManager.mMsgPopup.GetComponent<MsgPopupUI>().ClickCancelButton();
            oGameManager.ShowMsgPopup(MsgPopupType.OKCancel, "C", () => sCalled += "OK C;", () => sCalled += "Cancel C;");
            PressBack();
            oGameManager.ShowMsgPopup(MsgPopupType.OK, "D", () => sCalled += "OK D;", () => sCalled += "Cancel D;");
            PressBack();
            Assert.Equal("OK A;Cancel B;Cancel C;OK D;", sCalled);
            Assert.False(oGameManager.mMsgPopup);

            // With no popup and only the lobby up, the back key opens the exit popup again, and
            // its OK requests the quit.
            PressBack();
            oGameManager.mExitPopup.GetComponent<ExitPopupUI>().ClickOKButton();
            Assert.True(Engine.QuitRequested);

            oGameManager.ShowMsgPopup(MsgPopupType.OK, LM.EXIT_MSG);
            GameObject oFirst = oGameManager.mMsgPopup;
            // The second ShowMsgPopup destroys the first by the next frame, leaving one popup
            // whose OK removes it.
            oGameManager.ShowMsgPopup(MsgPopupType.OK, LM.EXIT_MSG);
            Engine.Step(0.02f);
            Assert.False(oFirst);
            oGameManager.mMsgPopup.GetComponent<MsgPopupUI>().ClickOKButton();
            Engine.Step(0.02f);
            Assert.Null(Engine.FindExisting("/UI Root/MsgPopup(Clone)"));
        });
    }

    // Losing focus with explore notifications on sends the 1, 3 and 7 day reminders and one for
    // each expedition under way; with them off, none.
    [Fact]
    public void LosingFocusSendsTheLocalNotificationsOnlyWithExploreNotificationsOn()
    {
        Run((iPort, sDataPath) =>
        {
            Start(iPort, sDataPath);
            GameManager oGameManager = GameManager.Instance;
            ExploreDungeonData oExplore = oGameManager.mExploreDungeonTable.GetByIndex(0);
            oExplore.mHeroData = oGameManager.mHeroTable.GetByIndex(0);
            // One expedition under way with 1800.5 s left; the notification carries whole seconds,
            // +1800s.
            oExplore.mfRemainExploreTime = 1800.5f;

            // WeldatoSolution.Notifications logs each scheduled notification as "id +delay text";
            // ids count from 0 and 86400, 259200 and 604800 are one, three and seven days in
            // seconds.
            int iSent = WeldatoSolution.Notifications.Count;
            Engine.Focus(false);
            Assert.Equal(new[] {
                "0 +86400s " + LM.GetMsg(LM.DAY1_MSG),
                "1 +259200s " + LM.GetMsg(LM.DAY3_MSG),
                "2 +604800s " + LM.GetMsg(LM.DAY7_MSG),
                "3 +1800s " + LM.GetMsg(LM.EXPLORE_COMPLETE_MSG) },
                WeldatoSolution.Notifications.GetRange(iSent, WeldatoSolution.Notifications.Count - iSent));
            Engine.Focus(true);

            OptionPopupUI oPopup = OpenOptions();
            // Turning explore notifications off and saving with OK means the next loss of focus
            // schedules nothing.
            oPopup.ClickNExploreNotiButton();
            oPopup.ClickOKButton();
            iSent = WeldatoSolution.Notifications.Count;
            Engine.Focus(false);
            Assert.Equal(iSent, WeldatoSolution.Notifications.Count);
        });
    }
}
