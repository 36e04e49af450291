/*
 * Shows the end-of-battle result popup and applies its rewards. Show places the popup under the UI
 * root and binds its labels by child name. It then sets a start and a target for user exp, hero
 * exp, score and gold. In Infinity mode it also rolls drop items, updates local totals, queues a
 * reward packet and mission counters; in the daily dungeon a clear grants an item or gold. Update
 * counts the shown values from start to target over three seconds through UpdateResult.
 * ClickOKButton first finishes an unfinished count, and only a later press returns to the lobby.
 */
using UnityEngine;


public class ResultPopupUI : MonoBehaviour
{
    /// <summary>
    /// Hero passed to Show; only its data's name is read, for the hero name label.
    /// </summary>
    Hero mHero;
    /// <summary>
    /// Item icon prefab loaded in Awake; every reward icon in the grid is a copy of it.
    /// </summary>
    GameObject mItemPrefab;

    UILabel mUserLevelLabel;
    UIProgressBar mUserExpGauge;
    UILabel mUserExpPercentLabel;

    UILabel mHeroLevelLabel;
    UIProgressBar mHeroExpGauge;
    UILabel mHeroExpPercentLabel;

    UILabel mScoreLabel;
    UILabel mGoldLabel;

    GameObject mGridGObj;
    GameObject mScrollViewGObj;

    /// <summary>
    /// Each counted value has three fields: the value now shown, the start and the target of the
    /// count-up. Update sets the first by interpolating between the other two.
    /// </summary>
    int miUserExp;
    int miStartUserExp;
    int miTargetUserExp;

    int miHeroExp;
    int miStartHeroExp;
    int miTargetHeroExp;

    int miScore;
    int miStartScore;
    int miTargetScore;

    int miGold;
    int miStartGold;
    int miTargetGold;

    /// <summary>
    /// Seconds since Show reset the count-up; from 3.0 on, Update shows the targets.
    /// </summary>
    float mfUpdateTime;

    public void ClickCloseButton()
    {
        // The close button and the back key (through Update) behave exactly like OK.
        ClickOKButton();
    }
    public void ClickOKButton()
    {        
        // Stays true only if every shown value already equals its target. In that case this press
        // leaves the popup; otherwise it only snaps the values.
        bool bCompleteFlag = true;
        // Ends the count-up, so Update shows the targets from now on.
        mfUpdateTime = 3.0f;

        if (miUserExp != miTargetUserExp)
        {
            miUserExp = miTargetUserExp;
            bCompleteFlag = false;
        }
        if (miHeroExp != miTargetHeroExp)
        {
            miHeroExp = miTargetHeroExp;
            bCompleteFlag = false;
        }

        if (miScore != miTargetScore)
        {
            miScore = miTargetScore;
            bCompleteFlag = false;
        }        
        if (miGold != miTargetGold)
        {
            miGold = miTargetGold;
            bCompleteFlag = false;
        }

        // Reached on a press after the count-up finished or after an earlier press snapped it.
        if (bCompleteFlag == true)
        {
            GameManager.Instance.LoadMain(MainRootUI.UIType.Lobby);            
        }
    }    

    public void UpdateResult()
    {
        // Level and gauge are both worked out from the total exp through the exp table, so they
        // follow the counted value frame by frame.
        mUserLevelLabel.text = "Lv." + GameManager.Instance.mExpTable.GetUserLevel(miUserExp);
        mUserExpGauge.value = GameManager.Instance.mExpTable.GetUserExpGauge(miUserExp);
        // The percentage is floored, so a gauge of 0.456 shows "45%" and only a full gauge shows
        // "100%".
        mUserExpPercentLabel.text = Mathf.FloorToInt(mUserExpGauge.value * 100.0f) + "%";

        mHeroLevelLabel.text = "Lv." + GameManager.Instance.mExpTable.GetHeroLevel(miHeroExp);
        mHeroExpGauge.value = GameManager.Instance.mExpTable.GetHeroExpGauge(miHeroExp);
        mHeroExpPercentLabel.text = Mathf.FloorToInt(mHeroExpGauge.value * 100.0f) + "%";

        mScoreLabel.text = miScore.ToString();
        mGoldLabel.text = "G" + miGold.ToString();
    }       

    GameObject InstantiateItemGObj(Transform ParentTransform, Vector3 Pos)
    {
        // Local position and scale are set after parenting, so the copy sits at Pos with unit
        // scale in the parent's space whatever the prefab's own transform.
        GameObject oNewGObj = (GameObject)Instantiate(mItemPrefab);
        oNewGObj.transform.parent = ParentTransform;
        oNewGObj.transform.localPosition = Pos;
        oNewGObj.transform.localScale = Vector3.one;

        return oNewGObj;
    }

    Item AddRewardViewItem(uint iCode)
    {
        // Builds a count-1 item from the code and adds its icon to the reward grid. The Item is
        // returned so the caller can add it to the inventory.
        Item oNewItem = new Item();

        oNewItem.SetItemData(iCode, 1);

        GameObject oNewGObj = InstantiateItemGObj(mGridGObj.transform, Vector3.zero);

        UIDragScrollView uiDragScrollView = oNewGObj.GetComponent<UIDragScrollView>();
        // Lets a drag that starts on an icon scroll the reward list.
        uiDragScrollView.scrollView = mScrollViewGObj.GetComponent<UIScrollView>();

        ItemUI oNewItemUI = oNewGObj.GetComponent<ItemUI>();
        oNewItemUI.mItem = null;
        // The caller repositions the grid once every icon has been added, so this method doesn't
        // lay out the grid.
        GameManager.Instance.SetItemIcon(oNewGObj, oNewItem, GameManager.SetItemIconEnableType.Enable, 1.0f);

        return oNewItem;
    }

    void AddFieldItemList(SendReward oSendReward, int iIndex,  int iGradeD, int iGradeC, int iGradeB)
    {
        // The integer Range excludes its maximum, so the index runs from 0 to miEquipCount - 1
        // over the equipment entries.
        int iRandEquipIndex = UnityEngine.Random.Range(0, GameManager.Instance.mItemTable.miEquipCount);        
        uint iItemCode = GameManager.Instance.mItemTable.GetByIndex(iRandEquipIndex).miRefCode;

        uint iEnchantCode = 1;

        // Turns the three per-grade chances into cumulative thresholds. D=50, C=30, B=15 gives 50,
        // 80 and 95.
        iGradeC += iGradeD;
        iGradeB += iGradeC;
        // Rolls 0 to 99. With the thresholds above, 0-49 gives enchant 1, 50-79 gives 2 and 80-94
        // gives 3. For 95-99 no branch matches, so the default 1 stays.
        int iPercent = UnityEngine.Random.Range(0, 100);
        if (iPercent >= 0 && iPercent < iGradeD)
        {
            iEnchantCode = 1;
        }
        else if (iPercent >= (iGradeD) && iPercent < iGradeC)
        {
            iEnchantCode = 2;
        }
        else if (iPercent >= (iGradeC) && iPercent < iGradeB)
        {
            iEnchantCode = 3;
        }

        // The enchant level becomes the top digit and only the last four digits of the reference
        // code are kept. Ref 12345 with enchant 2 gives 200002345.
        uint iNewItemCode = iEnchantCode * 100000000 + iItemCode % 10000;

        Item oNewItem = AddRewardViewItem(iNewItemCode);

        // The drop's index in the drop list is also its slot in the reward arrays, and every
        // rolled item has count 1.
        oSendReward.miaItemCodeArray[iIndex] = iNewItemCode;
        oSendReward.msaItemCntArray[iIndex] = 1;

        GameManager.Instance.AddInventory(oNewItem);
    }
    
    public void Show(Hero oHero, GameManager.FieldResult eFieldResult)
    {        
        // Reparents the popup under the UI root. Local position and scale are then reset so it
        // sits centred at unit scale.
        this.transform.parent = GameObject.Find("/UI Root").transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;

        //info        
        mHero = oHero;
        Transform oUserBackSpriteTransform = GameManager.FindChild(this.transform, "UserBackSprite");
        mUserLevelLabel = oUserBackSpriteTransform.FindChild("LevelLabel").GetComponent<UILabel>();
        UILabel oUserNameLabel = oUserBackSpriteTransform.FindChild("NameLabel").GetComponent<UILabel>();
        oUserNameLabel.text = GameManager.Instance.mUserNick;
        mUserExpGauge = oUserBackSpriteTransform.FindChild("ExpGauge").GetComponent<UIProgressBar>();
        mUserExpPercentLabel = oUserBackSpriteTransform.FindChild("ExpGauge/Thumb/Label").GetComponent<UILabel>();

        Transform oHeroBackSpriteTransform = GameManager.FindChild(this.transform, "HeroBackSprite");
        mHeroLevelLabel = oHeroBackSpriteTransform.FindChild("LevelLabel").GetComponent<UILabel>();
        UILabel oHeroNameLabel = oHeroBackSpriteTransform.FindChild("NameLabel").GetComponent<UILabel>();
        oHeroNameLabel.text = mHero.mHeroData.mName;
        mHeroExpGauge = oHeroBackSpriteTransform.FindChild("ExpGauge").GetComponent<UIProgressBar>();
        mHeroExpPercentLabel = oHeroBackSpriteTransform.FindChild("ExpGauge/Thumb/Label").GetComponent<UILabel>();

        Transform oScoreBackSpriteTransform = GameManager.FindChild(this.transform, "ScoreBackSprite");
        UILabel oScoreNameLabel = oScoreBackSpriteTransform.FindChild("NameLabel").GetComponent<UILabel>();
        oScoreNameLabel.text = LM.GetDic("점수");
        mScoreLabel = oScoreBackSpriteTransform.FindChild("ScoreLabel").GetComponent<UILabel>();

        Transform oGoldBackSpriteTransform = GameManager.FindChild(this.transform, "GoldBackSprite");
        UILabel oGoldNameLabel = oGoldBackSpriteTransform.FindChild("NameLabel").GetComponent<UILabel>();
        oGoldNameLabel.text = LM.GetDic("골드");
        mGoldLabel = oGoldBackSpriteTransform.FindChild("GoldLabel").GetComponent<UILabel>();

        UILabel oUILabel = GameManager.FindChild(this.transform, "InfoLabel").GetComponent<UILabel>();
        // The info text lists play time, total damage and their ratio as DPS.
        oUILabel.text = "PlayTime : " + GameManager.Instance.mfPlayTime +
                                 "\nTotalDamage : " + GameManager.Instance.miTotalDamage +
                                 "\nDPS : " + GameManager.Instance.miTotalDamage / GameManager.Instance.mfPlayTime;

        // Restarts the count-up; Update begins refreshing the labels after 0.05 s.
        mfUpdateTime = 0.0f;        

        if (GameManager.Instance.meBattleFieldType == BattleFieldType.Infinity)
        {
            SoundManager.Instance.PlayBGM("NormalD_Result");
            //userExp
            int iAddUserExp = GameManager.Instance.miBossKillCount * 2;
            miUserExp = GameManager.Instance.miUserExp;
            miStartUserExp = miUserExp;
            miTargetUserExp = miUserExp + iAddUserExp;

            miHeroExp = GameManager.Instance.mUIHero.mHeroData.miExp;
            miStartHeroExp = miHeroExp;
            // Exp counts up from the stored totals, while score and gold count up from zero to
            // this run's totals.
            miTargetHeroExp = miHeroExp + GameManager.Instance.miFieldExp;

            //score
            miScore = 0;
            miStartScore = miScore;
            miTargetScore = GameManager.Instance.miFieldScore;

            //gold
            miGold = 0;
            miStartGold = miGold;
            miTargetGold = GameManager.Instance.miFieldGold;

            //SendReward
            SendReward oSendReward = new SendReward();
            oSendReward.miRewardKey = GameManager.Instance.miRewardKey;
            oSendReward.mlHeroIndex = GameManager.Instance.mHero.mHeroData.mlHeroIndex;
            
            oSendReward.miAddGold = (uint)GameManager.Instance.miFieldGold;
            oSendReward.miAddHeroExp = (uint)GameManager.Instance.miFieldExp;
            oSendReward.miAddUserExp = (uint)iAddUserExp;
            // Zeroes every slot, so slots beyond the number of drops are sent as code 0 and count
            // 0.
            for (int i = 0; i < oSendReward.miaItemCodeArray.Length; i++)
            {
                oSendReward.miaItemCodeArray[i] = 0;
                oSendReward.msaItemCntArray[i] = 0;
            }
            oSendReward.miScore = (uint)GameManager.Instance.miFieldScore;


            int iGradeD = 0;
            int iGradeC = 0;
            int iGradeB = 0;

            // One item roll per recorded drop. The grade chances come from that drop's wave and
            // its enemy's grade.
            for (int i = 0; i < GameManager.Instance.mFieldEnemyDropItemList.Count; i++)
            {
                EnemyDropItem oDropItem = GameManager.Instance.mFieldEnemyDropItemList[i];
                WaveData oWaveData = GameManager.Instance.mWaveTable.GetWave(oDropItem.miWaveIndex);
                if (oDropItem.meEnemyGrade == EnemyGrade.Normal)
                {
                    iGradeD = oWaveData.miDropNormalD;
                    iGradeC = oWaveData.miDropNormalC;
                    iGradeB = oWaveData.miDropNormalB;
                }
                else if (oDropItem.meEnemyGrade == EnemyGrade.Elite)
                {
                    iGradeD = oWaveData.miDropEliteD;
                    iGradeC = oWaveData.miDropEliteC;
                    iGradeB = oWaveData.miDropEliteB;
                }
                else if (oDropItem.meEnemyGrade == EnemyGrade.Boss)
                {
                    iGradeD = oWaveData.miDropBossD;
                    iGradeC = oWaveData.miDropBossC;
                    iGradeB = oWaveData.miDropBossB;
                }

                AddFieldItemList(oSendReward, i, iGradeD, iGradeC, iGradeB);
            }            

            // Lays the icons out only after all of them are added; ResetPosition then returns the
            // list to its start.
            mGridGObj.GetComponent<UIGrid>().Reposition();
            mScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();

            // The packet is queued and a waiting popup is shown for that packet type.
            NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_GAMEREWARD, oSendReward);
            GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_GAMEREWARD, null, null);

            // Local totals change right after queuing. The count-up's start values were read
            // above, so these changes don't shift what is shown.
            GameManager.Instance.AddGold(GameManager.Instance.miFieldGold);
            GameManager.Instance.mUIHero.mHeroData.miExp += GameManager.Instance.miFieldExp;
            GameManager.Instance.AddUserExp(iAddUserExp);
            // The stored score is replaced by this run's score, not added to it.
            GameManager.Instance.miScore = GameManager.Instance.miFieldScore;


            //Mission Value
            int iMissionValue = 0;

            // The reset comes before the batch of SetMissionValue calls, and SendMissionValue at
            // the end closes that batch.
            GameManager.Instance.ResetMissionChangeValueFlag();

            // 전투 결과                        
            iMissionValue = GameManager.Instance.GetMissionValue("BATTLE_CLEAR") + 1;
            // Counters that add up over runs take the stored value plus this run's count.
            // WAVE_CLEAR and SCORE_CLEAR pass this run's raw value instead.
            GameManager.Instance.SetMissionValue("BATTLE_CLEAR", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);

            // 웨이브 진행 단계
            GameManager.Instance.SetMissionValue("WAVE_CLEAR", GameManager.Instance.miWaveIndex, MissionGroupTable.ValueSetType.GreatEqual);
    
            // 점수
            GameManager.Instance.SetMissionValue("SCORE_CLEAR", GameManager.Instance.miFieldScore, MissionGroupTable.ValueSetType.GreatEqual);
            
            // 공용 몬스터 처치, 엘리트, 보스            
            iMissionValue = GameManager.Instance.GetMissionValue("MONSTER_KILL") + GameManager.Instance.miMonsterKillCount;
            GameManager.Instance.SetMissionValue("MONSTER_KILL", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);
            iMissionValue = GameManager.Instance.GetMissionValue("ELITEMONSTER_KILL") + GameManager.Instance.miEliteMonsterKillCount;
            GameManager.Instance.SetMissionValue("ELITEMONSTER_KILL", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);
            iMissionValue = GameManager.Instance.GetMissionValue("BOSS_KILL") + GameManager.Instance.miBossKillCount;
            GameManager.Instance.SetMissionValue("BOSS_KILL", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);

            // 개별 보스 처치
            for (int i = 0; i < GameManager.Instance.mBossTable.miCount; i++)
            {
                BossData oBossData = GameManager.Instance.mBossTable.GetByIndex(i);

                // The key is built from the boss code: boss code 7 gives "BOSS7_KILL".
                string sMissionKey = "BOSS" + oBossData.miCode + "_KILL";
                iMissionValue = GameManager.Instance.GetMissionValue(sMissionKey) + oBossData.miKillCount;
                GameManager.Instance.SetMissionValue(sMissionKey, iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);
            }
            GameManager.Instance.SendMissionValue(null, null);



        }
        else if (GameManager.Instance.meBattleFieldType == BattleFieldType.DailyDungeon)
        {
            //userExp
            miUserExp = GameManager.Instance.miUserExp;
            miStartUserExp = miUserExp;
            miTargetUserExp = miUserExp;

            miHeroExp = GameManager.Instance.mUIHero.mHeroData.miExp;
            miStartHeroExp = miHeroExp;
            miTargetHeroExp = miHeroExp;

            //score
            miScore = 0;
            miStartScore = 0;
            miTargetScore = 0;

            //gold
            miGold = 0;
            miStartGold = 0;
            miTargetGold = 0;

            if (eFieldResult == GameManager.FieldResult.DailyDungeonClear)
            {
                SoundManager.Instance.PlayBGM("DailyD_Clear");

                // A clear rewards either an item, when the reward item code is above zero, or
                // gold, never both.
                if (GameManager.Instance.mCurDailyDungeonData.miRewardItem > 0)
                {
                    Item oNewItem = AddRewardViewItem(GameManager.Instance.mCurDailyDungeonData.miRewardItem);
                    GameManager.Instance.AddInventory(oNewItem);
                    mGridGObj.GetComponent<UIGrid>().Reposition();
                    mScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();
                    miTargetGold = 0;
                }
                else
                {
                    // The reward gold is shown counting up from 0 and is added to the local gold
                    // at once.
                    miTargetGold = GameManager.Instance.mCurDailyDungeonData.miRewardGold;
                    GameManager.Instance.AddGold(miTargetGold);
                }

                NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_DAILYDUNGEON_REWARD, new SendDailyDungeonReward(GameManager.Instance.mCurDailyDungeonData.miCode, 0));
                GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_DAILYDUNGEON_REWARD, null, null);

                //Mission Value                
                GameManager.Instance.ResetMissionChangeValueFlag();

                // 데일리 던전 진행 횟수                        
                int iMissionValue = GameManager.Instance.GetMissionValue("DAILYDUNGEON_CLEAR") + 1;
                GameManager.Instance.SetMissionValue("DAILYDUNGEON_CLEAR", iMissionValue, MissionGroupTable.ValueSetType.GreatEqual);

                // 난이도별 진행 일자(ex) DAY1_DIFF0_CLEAR
                string sMissionKey = "DAY" + GameManager.Instance.miDay + "_DIFF" + (int)GameManager.Instance.mCurDailyDungeonData.meDifficulty + "_CLEAR";
                // The value passed is 1, which marks that day and difficulty as cleared.
                GameManager.Instance.SetMissionValue(sMissionKey, 1, MissionGroupTable.ValueSetType.GreatEqual);                

                GameManager.Instance.SendMissionValue(null, null);


                // A ticket is used only on a clear; a fail only changes the music.
                GameManager.Instance.miDailyDungeonTicketCount--;
            }
            else if(eFieldResult == GameManager.FieldResult.DailyDungeonFail)
            {
                SoundManager.Instance.PlayBGM("DailyD_Fail");
            }
        }
    }

    // Use this for initialization
	void Awake () {
        // Show fills the grid and scroll view found here and instantiates this prefab, so it
        // relies on these fields being set first.
        mItemPrefab = (GameObject)Resources.Load("UI/Prefab/Item");

        Transform oItemViewTransform = GameManager.FindChild(this.transform, "ItemView");

        mScrollViewGObj = oItemViewTransform.FindChild("ScrollView").gameObject;
        mGridGObj = oItemViewTransform.FindChild("ScrollView/Grid").gameObject;

        Transform oOKButtonTransform = GameManager.FindChild(this.transform, "OKButton");
        UILabel oNameLabel = oOKButtonTransform.FindChild("NameLabel").GetComponent<UILabel>();
        oNameLabel.text = LM.GetDic("확인");
	}
	
	void Start () {
	
	}

    void Update()
    {
        if (GameManager.Instance.GetBackKeyDown(gameObject) == true)
        {
            ClickCloseButton();
        }

        // Once ClickOKButton has set the time to 3.0, the next frame interpolates with scale 1 and
        // shows the targets.
        mfUpdateTime += Time.deltaTime;

        // Skips refreshing for the first 0.05 s after Show, so the labels keep their current text
        // until then.
        if (mfUpdateTime > 0.05f)
        {
            float fScale = 1.0f;
            if (mfUpdateTime < 3.0f)
            {
                // Linear progress over three seconds. At 1.5 s the scale is 0.5, so exp going from
                // 100 to 160 shows 130.
                fScale = mfUpdateTime / 3.0f;
            }

            // The cast truncates the interpolated float toward zero, so a shown value only reaches
            // its target once the scale is exactly 1.
            miUserExp = (int)Mathf.Lerp(miStartUserExp, miTargetUserExp, fScale);
            miHeroExp = (int)Mathf.Lerp(miStartHeroExp, miTargetHeroExp, fScale);
            miScore = (int)Mathf.Lerp(miStartScore, miTargetScore, fScale);
            miGold = (int)Mathf.Lerp(miStartGold, miTargetGold, fScale);

            UpdateResult();
        }
    }
}
