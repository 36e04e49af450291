/*
 * Holds player settings and plain records built from server data. OptionData starts from fixed
 * defaults, can be copied field by field, and is read from and written to Unity PlayerPrefs under
 * string keys. LoadPlayerPrefs falls back to the object's current values for any missing key, so
 * defaults must be in place before loading. The other classes copy fields from received records in
 * SetData, casting raw type codes to enums without range checks.
 */
using UnityEngine;

public class OptionData
{
  public LanguageType meLanguageType;

  public bool mbExploreNotification;
  public bool mbAutoTarget;
  public bool mbBossHP;
  public bool mbComboHistory;

  public enum FrameRateType
  {
    Low,
    Middle,
    High
  }
  public static int FRAMERATE_LOW = 10;
  public static int FRAMERATE_MIDDLE = 30;
  public static int FRAMERATE_HIGH = 40;
  /// <summary>
  /// Saved and loaded as the enum's underlying int (Low 0, Middle 1, High 2), so reordering the
  /// members changes the meaning of values already saved.
  /// </summary>
  public FrameRateType meFrameRateType;

  public float mfBGMVolume;
  public bool mbBGMMute;

  public float mfEffectWaveVolume;
  public bool mbEffectWaveMute;

  /// <summary>
  /// Calling Init here means every new instance, including the one Clone creates, starts from the
  /// defaults.
  /// </summary>
  public OptionData()
  {
    Init();
  }

  public void Init()
  {
    meLanguageType = LanguageType.Korean;

    mbExploreNotification = true;
    mbAutoTarget = true;
    mbBossHP = true;
    mbComboHistory = true;

    meFrameRateType = FrameRateType.Middle;
    mfBGMVolume = 0.5f;
    mbBGMMute = false;

    mfEffectWaveVolume = 0.5f;
    mbEffectWaveMute = false;
  }

  /// <summary>
  /// Copies every field one by one, so a new setting must also be added here, in Init and in both
  /// PlayerPrefs methods. A null argument throws NullReferenceException.
  /// </summary>
  public void SetData(OptionData oOptionData)
  {
    meLanguageType = oOptionData.meLanguageType;
    mbExploreNotification = oOptionData.mbExploreNotification;
    mbAutoTarget = oOptionData.mbAutoTarget;
    mbBossHP = oOptionData.mbBossHP;
    mbComboHistory = oOptionData.mbComboHistory;

    meFrameRateType = oOptionData.meFrameRateType;
    mfBGMVolume = oOptionData.mfBGMVolume;
    mbBGMMute = oOptionData.mbBGMMute;

    mfEffectWaveVolume = oOptionData.mfEffectWaveVolume;
    mbEffectWaveMute = oOptionData.mbEffectWaveMute;
  }

  /// <summary>
  /// The new instance's defaults from Init are overwritten at once by SetData. All fields are
  /// enums, bools or floats, so changing the clone leaves this object unchanged.
  /// </summary>
  public OptionData Clone()
  {
    OptionData oNewOption = new OptionData();
    oNewOption.SetData(this);

    return oNewOption;
  }

  /// <summary>
  /// Bools are stored as ints; the default is mapped to 1 or 0 so a missing key returns it. Only a
  /// stored 1 reads as true, so a stored 2 gives false.
  /// </summary>
  private bool GetBool(string Key, bool bDefaultValue)
  {
    int iDefaultValue = 0;
    if (bDefaultValue == true)
      iDefaultValue = 1;
    else
      iDefaultValue = 0;

    if (PlayerPrefs.GetInt(Key, iDefaultValue) == 1)
      return true;

    return false;
  }

  /// <summary>
  /// Writes exactly the 1 or 0 that GetBool expects.
  /// </summary>
  private void SetBool(string Key, bool bValue)
  {
    if (bValue == true)
    {
      PlayerPrefs.SetInt(Key, 1);
    }
    else
    {
      PlayerPrefs.SetInt(Key, 0);
    }
  }

  /// <summary>
  /// Each key falls back to the current field value, so with no saved data the object keeps its
  /// Init defaults. An int outside the enum's range still casts without error and yields an
  /// undefined enum value.
  /// </summary>
  public void LoadPlayerPrefs()
  {
    meLanguageType = (LanguageType) PlayerPrefs.GetInt("LanguageType", (int) meLanguageType);

    mbExploreNotification = GetBool("ExploreNotification", mbExploreNotification);
    mbAutoTarget = GetBool("AutoTarget", mbAutoTarget);
    mbBossHP = GetBool("BossHPDisplay", mbBossHP);
    mbComboHistory = GetBool("ComboHistoryDisplay", mbComboHistory);

    meFrameRateType = (FrameRateType) PlayerPrefs.GetInt("FrameRateType", (int) meFrameRateType);
    mfBGMVolume = PlayerPrefs.GetFloat("BGMVolume", mfBGMVolume);
    mbBGMMute = GetBool("BGMMute", mbBGMMute);

    mfEffectWaveVolume = PlayerPrefs.GetFloat("EffectWaveVolume", mfEffectWaveVolume);
    mbEffectWaveMute = GetBool("EffectWaveMute", mbEffectWaveMute);
  }

  /// <summary>
  /// Keys must match LoadPlayerPrefs exactly; a mismatched key would make loading fall back to the
  /// default.
  /// </summary>
  public void SavePlayerPrefs()
  {
    PlayerPrefs.SetInt("LanguageType", (int) meLanguageType);

    SetBool("ExploreNotification", mbExploreNotification);
    SetBool("AutoTarget", mbAutoTarget);
    SetBool("BossHPDisplay", mbBossHP);
    SetBool("ComboHistoryDisplay", mbComboHistory);

    PlayerPrefs.SetInt("FrameRateType", (int) meFrameRateType);
    PlayerPrefs.SetFloat("BGMVolume", mfBGMVolume);
    SetBool("BGMMute", mbBGMMute);

    PlayerPrefs.SetFloat("EffectWaveVolume", mfEffectWaveVolume);
    SetBool("EffectWaveMute", mbEffectWaveMute);
  }
}

public class ServerValue
{
  public int miInvenBaseCount;
  public int miInvenOpenCount;
  public int miInvenMaxCount;
  public int miInvenOpenCubic;
  public int miHeroOpenCubic;
  public int miEquipItemOverlap;
  public int miUseItemOverlap;
  public int miLeagueUserPresentCount;

  public int miUnityAdPercent;
  public int miVunglePercent;
  public int miAdMobFlag;

  public ServerValue()
  {
  }

  public void SetData(ReceiveServerValue oReceiveServerValue)
  {
    miInvenBaseCount = oReceiveServerValue.miInvenBaseCount;
    miInvenOpenCount = oReceiveServerValue.miInvenOpenCount;
    miInvenMaxCount = oReceiveServerValue.miInvenMaxCount;
    miInvenOpenCubic = oReceiveServerValue.miInvenOpenCubic;
    miHeroOpenCubic = oReceiveServerValue.miHeroOpenCubic;
    miEquipItemOverlap = oReceiveServerValue.miEquipItemOverlap;
    miUseItemOverlap = oReceiveServerValue.miUseItemOverlap;
    // The source field here is named miLeaguePresentCount, unlike the target.
    miLeagueUserPresentCount = oReceiveServerValue.miLeaguePresentCount;

    miUnityAdPercent = oReceiveServerValue.miUnityAdPercent;
    miVunglePercent = oReceiveServerValue.miVunglePercent;
    miAdMobFlag = oReceiveServerValue.miAdMobFlag;
  }
}

public class LeagueRank
{
  public int miRank;
  public string mNick;
  public uint miHeroCode;
  public int miScore;
  /// <summary>
  /// Starts empty rather than null, unlike mNick.
  /// </summary>
  public string mHeroInfo = string.Empty;
  public bool mbSendPresent;

  public LeagueRank()
  {
  }
}

public class RewardData
{
  public RewardType meRewardType;
  public uint miItemCode;
  public int miValue;

  public RewardData()
  {
  }

  public void SetData(ReceiveReward oReceiveReward)
  {
    // Raw type code is cast to RewardType unchecked.
    meRewardType = (RewardType) oReceiveReward.mBRewardType;
    miItemCode = oReceiveReward.miItemCode;
    // Narrowed to int by explicit cast, whereas Mail keeps its value as uint.
    miValue = (int) oReceiveReward.miValue;
  }
}

public class Mail
{
  public ulong mlMailIndex;
  public string mSenderNick;
  public ushort msMessageType;
  public RewardType meRewardType;
  public uint miItemCode;
  public uint miValue;
  public System.DateTime mReceiveDate;

  public Mail()
  {
  }

  public void SetData(ReceiveMail oReceiveMail)
  {
    mlMailIndex = oReceiveMail.mlMailIndex;
    mSenderNick = oReceiveMail.mSenderNick;
    msMessageType = oReceiveMail.msMessageType;
    meRewardType = (RewardType) oReceiveMail.mBRewardType;
    miItemCode = oReceiveMail.miItemCode;
    miValue = oReceiveMail.miValue;
    mReceiveDate = GameManager.ConvertDateTime(oReceiveMail.mlReceiveDate);
  }
}

/// <summary>
/// Has no SetData; callers assign the two fields directly.
/// </summary>
public class EnemyDropItem
{
  public int miWaveIndex;
  public EnemyGrade meEnemyGrade;

  public EnemyDropItem()
  {
  }
}
