/*
 * Shows a popup for one item and carries out the action chosen on it. Show stores the item, popup
 * type and back screen, attaches the popup under the UI root, decides which of the release, equip,
 * use, enhance, combine and evolve buttons are visible, and writes the stat, option and price
 * text. Release and equip change hero and inventory state locally, refresh the hero-manage and
 * lobby lists, hide the popup and queue a PT_G_TCP_ITEM_EQUIP packet. Enhance, combine and evolve
 * hand the item to HeroManageUI and switch screens. The item-action handlers read mItem, so Show
 * must run before them.
 */
using UnityEngine;

public class ItemPopupUI : MonoBehaviour
{
    /// <summary>
    /// Screen that the enhance, combine and evolve handlers copy into HeroManageUI.meBackUIType; it
    /// is set only by Show.
    /// </summary>
    protected MainRootUI.UIType meBackUIType;
    /// <summary>
    /// Item the popup was opened for; Show sets it and the release, equip, use, enhance, combine
    /// and evolve handlers read it.
    /// </summary>
    protected Item              mItem;
    /// <summary>
    /// Popup type from Show; ClickEquipButton uses it to choose between opening the equip tab and
    /// equipping directly.
    /// </summary>
    protected ItemPopupType     meItemPopupType;

    /// <summary>
    /// Cached in Awake. For equipment it gets the header and ATK/DEF/HP lines, otherwise the item's
    /// mInfo; option texts go to mStatus02Label.
    /// </summary>
    protected UILabel           mStatus01Label;
    protected UILabel           mStatus02Label;
    protected UILabel           mPriceLabel;

    public void ClickCloseButton()
    {
        // Also reached from Update when the back key is pressed, so closing works even when the
        // close button is hidden.
        GameManager.Instance.HideItemPopup();
    }

    public void ClickReleaseButton()
    {
        // Both screens are fetched first because both show equipment lists that change once the
        // item is removed.
        HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
        LobbyUI oLobbyUI = MainRootUI.mLobbyUI.GetComponent<LobbyUI>();

        // Local state changes before any refresh: the item leaves the hero, returns to inventory
        // and stats are recomputed, so the hero info and lists redrawn below already reflect the
        // release.
        GameManager.Instance.mUIHero.ReleaseItem(mItem);
        GameManager.Instance.AddInventory(mItem);
        GameManager.Instance.mUIHero.CalcStatus();

        oHeroManageUI.UpdateHeroInfo();
        oHeroManageUI.UpdateEquipItemList();
        oHeroManageUI.UpdateInventoryItemList();

        oLobbyUI.UpdateEquipItemList();


        GameManager.Instance.HideItemPopup();

        // The slot index is looked up from the item's type rather than stored on the item, and is
        // narrowed to a byte for the packet.
        byte ucEquipSlot = (byte)GameManager.Instance.mUIHero.GetEquipItemIndex(mItem.mItemData.meItemType);
        ulong ulHeroUID = GameManager.Instance.mUIHero.mHeroData.mlHeroIndex;
        uint uiCode = mItem.miCode;

        // Release sends 2 as the first argument, while ClickEquipButton sends 1 with the same
        // packet type and constructor; the waiting popup is keyed to that packet type.
        NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_ITEM_EQUIP, new SendItemEquipRelease(2, ucEquipSlot, ulHeroUID, uiCode));
        GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_ITEM_EQUIP);
    }

    public void ClickEquipButton()
    {
        // From the lobby nothing is equipped here: the popup closes and the hero-manage screen
        // opens on the equip tab for this item's type.
        if( meItemPopupType == ItemPopupType.LobbyEquipHero)
        {
            GameManager.Instance.HideItemPopup();

            MainRootUI.HideAllShowUI(MainRootUI.UIType.HeroManage);
            MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>().ClickEquipTabButton(mItem.mItemData.meItemType);
        }
        else
        {
            HeroManageUI oHeroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();

            // EquipItem returns the item that was in that slot, or null when the slot was empty;
            // that item is put back into inventory after the new one is taken out.
            Item oReleaseItem = GameManager.Instance.mUIHero.EquipItem(mItem);            
            // Weapon visuals are refreshed from the hero's current miWeapon before stats are
            // recalculated.
            GameManager.Instance.mUIHero.ChangeWeaponSub(GameManager.Instance.mUIHero.miWeapon);
            GameManager.Instance.mUIHero.CalcStatus();

            GameManager.Instance.ReleaseInventory(mItem);

            if (oReleaseItem != null)
            {
                GameManager.Instance.AddInventory(oReleaseItem);
            }

            oHeroManageUI.UpdateEquipItemList();
            oHeroManageUI.UpdateInventoryItemList();

            GameManager.Instance.HideItemPopup();

            byte ucEquipSlot = (byte)GameManager.Instance.mUIHero.GetEquipItemIndex(mItem.mItemData.meItemType);
            ulong ulHeroUID = GameManager.Instance.mUIHero.mHeroData.mlHeroIndex;
            uint uiCode = mItem.miCode;

            // 미션 체크 : 같은 계급의 장비 장착 확인.
            bool bSameGrade = true;
            // The first equipment slot's grade is the reference; the loop then requires every slot
            // to be filled and to have that same grade.
            Item gradeItem = GameManager.Instance.mUIHero.mEquipItemList[0];
            int iGrade = gradeItem.miGrade;

            for ( int i = 0; i < GameManager.Instance.mUIHero.mEquipItemList.Length; ++i )
            {
                gradeItem = GameManager.Instance.mUIHero.mEquipItemList[i];
                if ( gradeItem == null )
                {
                    bSameGrade = false;
                    break;
                }

                if (gradeItem.miGrade != iGrade)
                {
                    bSameGrade = false;
                    break;
                }
            }

            if(bSameGrade)
            {
                GameManager.Instance.ResetMissionChangeValueFlag();

                // The key embeds the shared grade, e.g. grade 4 gives "HERO_4GRADE_EQUIP"; the
                // value 1 is set with GreatEqual and sent straight away.
                string key = "HERO_" + (iGrade) + "GRADE_EQUIP";
                GameManager.Instance.SetMissionValue(key, 1, MissionGroupTable.ValueSetType.GreatEqual);
                GameManager.Instance.SendMissionValue();
            }

            // The equip packet is queued only after the local changes and the mission update.
            NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_ITEM_EQUIP, new SendItemEquipRelease(1, ucEquipSlot, ulHeroUID, uiCode));
            GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_ITEM_EQUIP);
        }
    }

    /// <summary>
    /// Given to the experience-potion popup as its callback so the current inventory list is
    /// redrawn after use.
    /// </summary>
    public void UpdateUseItem()
    {
        MainRootUI.mInventoryUI.GetComponent<InventoryUI>().UpdateCurInventoryItemList();
    }
    /// <summary>
    /// Callback of the waiting popup for the random box request: consumes one USERPRESENT_BOX,
    /// grants and shows the rewards in GameManager.Instance.mRandomBoxRewardData, then redraws the
    /// inventory, so it uses whatever that field holds when the callback runs.
    /// </summary>
    private void EndUserPresentReward()
    {
        GameManager.Instance.UseItem(ITEMCODE.USERPRESENT_BOX, 1);
        GameManager.Instance.AddReward(GameManager.Instance.mRandomBoxRewardData);
        GameManager.Instance.ShowRewardPopup(LM.GetDic("유저 선물"), GameManager.Instance.mRandomBoxRewardData);

        MainRootUI.mInventoryUI.GetComponent<InventoryUI>().UpdateCurInventoryItemList();
    }

    public void ClickUseButton()
    {
        // The popup is hidden first, so every branch, including an unmatched miOption1, ends with
        // it closed.
        GameManager.Instance.HideItemPopup();

        // miOption1 picks the use action: 101 and 201 only show an information message, 301 opens
        // the experience-potion popup, 401 opens a user present box through the server; any other
        // value does nothing more.
        if(mItem.mItemData.miOption1 == 101u)
        {
            GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.INVENTORY_INSTANTITEM_INFO, null, null);
        }
        else if (mItem.mItemData.miOption1 == 201u)
        {
            GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.INVENTORY_EXPLORETICKET_INFO, null, null);
        }
        else if (mItem.mItemData.miOption1 == 301u)
        {
            GameManager.Instance.ShowUseExpPotionPopup(mItem, UpdateUseItem);
        }
        else if(mItem.mItemData.miOption1 == 401u)
        {
            // Opening waits on the server: EndUserPresentReward is handed to the waiting popup for
            // PT_G_TCP_RANDOM_BOX_OPEN instead of being called here.
            NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_RANDOM_BOX_OPEN, new SendRandomBoxOpen(0, 1));
            GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_RANDOM_BOX_OPEN, EndUserPresentReward);
        }
    }

    public void ClickEnhanceButton()
    {
        // Unlike combine and evolve, enhance makes no checks; the item and back screen are handed
        // over before the screen switch.
        HeroManageUI uiHeroManage = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
        uiHeroManage.mItem = mItem;
        uiHeroManage.meBackUIType = meBackUIType;

        GameManager.Instance.HideItemPopup();

        MainRootUI.HideAllShowUI(MainRootUI.UIType.HeroManageEnhance);
    }

    public void ClickCombineButton()
    {
        // Each rejection shows a message and returns before HideItemPopup, so the item popup stays
        // open beneath the message.
        if (mItem.mbEquip == true)
        {
            GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_CANNOT_COMBINE_EQUIP, null, null);
            return;
        }

        if (mItem.mItemData.meItemType == ItemType.EvolveStone)
        {
            GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_CANNOT_COMBINE_EVOLVESTONE, null, null);
            return;
        }

        // GetEnhanceProgress(0) must be exactly 1.0f; lower progress such as 0.75f is refused. The
        // test is exact float equality.
        if(mItem.GetEnhanceProgress(0) != 1.0f)
        {
            GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_CANNOT_COMBINE_100ENHANCE, null, null);
            return;
        }


        HeroManageUI oHeroManage = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
        oHeroManage.mItem = mItem;
        // The material is cleared so the combine screen opens with no material selected.
        oHeroManage.mMaterialItem = null;
        oHeroManage.meBackUIType = meBackUIType;

        GameManager.Instance.HideItemPopup();

        MainRootUI.HideAllShowUI(MainRootUI.UIType.HeroManageCombine);
    }
    /// <summary>
    /// Same flow as ClickCombineButton without the evolve-stone check: equipped items and items
    /// below full enhancement are refused.
    /// </summary>
    public void ClickEvolveButton()
    {
        if (mItem.mbEquip == true)
        {
            GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_CANNOT_EVOLVE_EQUIP, null, null);
            return;
        }

        if (mItem.GetEnhanceProgress(0) != 1.0f)
        {
            GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_CANNOT_EVOLVE_100ENHANCE, null, null);
            return;
        }


        HeroManageUI oHeroManage = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
        oHeroManage.mItem = mItem;
        oHeroManage.mMaterialItem = null;
        oHeroManage.meBackUIType = meBackUIType;

        GameManager.Instance.HideItemPopup();

        MainRootUI.HideAllShowUI(MainRootUI.UIType.HeroManageEvolve);
    }
    /// <summary>
    /// EquipedItem is the item to compare stats against and may be null; fX and fY become the local
    /// position under the UI root.
    /// </summary>
    public void Show(float fX, float fY, Item oItem, ItemPopupType eItemPopupType, MainRootUI.UIType eBackUIType, Item EquipedItem)
    {
        meBackUIType    = eBackUIType;
        mItem           = oItem;
        meItemPopupType = eItemPopupType;

        // Reparenting comes before position and scale so both are applied in UI Root's local
        // space.
        gameObject.transform.parent       = GameObject.Find("/UI Root").transform;
        gameObject.transform.localPosition = new Vector3(fX, fY, 0);
        gameObject.transform.localScale    = Vector3.one;

        GameObject oBackGround          = gameObject.transform.FindChild("BackSprite").gameObject;
        // The background is set to the world origin after the popup is moved, so it does not
        // follow fX and fY.
        oBackGround.transform.position  = Vector3.zero;

        UITexture oRankIcon             = gameObject.transform.FindChild("RankIcon").GetComponent<UITexture>();
        // The grade picks the texture by name, e.g. grade 3 loads "UI/Static
        // Sprite/Etc/Item_Grade3"; when no such resource exists the texture is set to null.
        oRankIcon.mainTexture           = Resources.Load("UI/Static Sprite/Etc/Item_Grade" + mItem.miGrade) as Texture;

        UILabel oNameLabel              = gameObject.transform.FindChild("NameLabel").GetComponent<UILabel>();
        oNameLabel.text                 = LM.GetDic(mItem.mItemData.mName);

        GameObject oCloseButton         = gameObject.transform.FindChild("CloseButton").gameObject;

        // 장착 버튼 대사 설정
        GameObject oReleaseButton       = gameObject.transform.FindChild("ReleaseButton").gameObject;
        // Button captions are localized through LM.GetDic on every Show.
        oReleaseButton.transform.FindChild("NameLabel").GetComponent<UILabel>().text = LM.GetDic("해제");

        GameObject oEquipButton         = gameObject.transform.FindChild("EquipButton").gameObject;
        oEquipButton.transform.FindChild("NameLabel").GetComponent<UILabel>().text = LM.GetDic("장착");
        GameObject oUseButton           = gameObject.transform.FindChild("UseButton").gameObject;
        oUseButton.transform.FindChild("NameLabel").GetComponent<UILabel>().text = LM.GetDic("사용");
        GameObject oEnhanceButton       = gameObject.transform.FindChild("EnhanceButton").gameObject;
        oEnhanceButton.transform.FindChild("NameLabel").GetComponent<UILabel>().text = LM.GetDic("강화");
        GameObject oCombineButton       = gameObject.transform.FindChild("CombineButton").gameObject;
        oCombineButton.transform.FindChild("NameLabel").GetComponent<UILabel>().text = LM.GetDic("합성");
        GameObject oEvolveButton        = gameObject.transform.FindChild("EvolveButton").gameObject;
        oEvolveButton.transform.FindChild("NameLabel").GetComponent<UILabel>().text = LM.GetDic("진화");
        
        // Each popup type sets all eight controls explicitly because the popup object is reused
        // and earlier states would otherwise persist.
        if ( eItemPopupType == ItemPopupType.Info )
        {
            oBackGround.SetActive(true);
            oCloseButton.SetActive(true);

            // 버튼
            oReleaseButton.SetActive(false);
            oEquipButton.SetActive(false);
            oUseButton.SetActive(false);
            oEnhanceButton.SetActive(false);
            oCombineButton.SetActive(false);
            oEvolveButton.SetActive(false);
        }
        else if (eItemPopupType == ItemPopupType.LobbyEquipHero)
        {
            oBackGround.SetActive(true);
            oCloseButton.SetActive(true);

            // 버튼
            oReleaseButton.SetActive(false);
            oEquipButton.SetActive(true);
            oUseButton.SetActive(false);
            oEnhanceButton.SetActive(true);
            oCombineButton.SetActive(true);
            oEvolveButton.SetActive(true);
        }
        else if (eItemPopupType == ItemPopupType.EquipInfo)
        {
            // EquipInfo is the only type that also hides the background and close button; Update's
            // back-key check still closes it.
            oBackGround.SetActive(false);
            oCloseButton.SetActive(false);

            // 버튼
            oReleaseButton.SetActive(false);
            oEquipButton.SetActive(false);
            oUseButton.SetActive(false);
            oEnhanceButton.SetActive(false);
            oCombineButton.SetActive(false);
            oEvolveButton.SetActive(false);
        }
        else if(eItemPopupType == ItemPopupType.EquipHero)
        {
            oBackGround.SetActive(true);
            oCloseButton.SetActive(true);

            // 버튼
            if( mItem.mItemData.meItemType == ItemType.Armor ||
                mItem.mItemData.meItemType == ItemType.Nacklace ||
                mItem.mItemData.meItemType == ItemType.Ring )
            {
                // When opened on the hero, only Armor, Nacklace and Ring get a release button;
                // other types do not.
                oReleaseButton.SetActive(true);
            }
            else
            {
                oReleaseButton.SetActive(false);
            }
            oEquipButton.SetActive(false);
            oUseButton.SetActive(false);
            oEnhanceButton.SetActive(true);
            oCombineButton.SetActive(true);
            oEvolveButton.SetActive(true);
        }
        else if (eItemPopupType == ItemPopupType.EquipInventory)
        {
            oBackGround.SetActive(true);
            oCloseButton.SetActive(true);

            // 버튼
            oReleaseButton.SetActive(false);

            // Non-equipable items get no action buttons; equipable Use items get only the use
            // button; other equipable items get equip, enhance, combine and evolve.
            if (mItem.mbEquipable == true)
            {
                if (mItem.mItemData.meItemType == ItemType.Use)
                {
                    oEquipButton.SetActive(false);
                    oUseButton.SetActive(true);
                    oEnhanceButton.SetActive(false);
                    oCombineButton.SetActive(false);
                    oEvolveButton.SetActive(false);
                }
                else
                {
                    oEquipButton.SetActive(true);
                    oUseButton.SetActive(false);
                    oEnhanceButton.SetActive(true);
                    oCombineButton.SetActive(true);
                    oEvolveButton.SetActive(true);
                }
            }
            else
            {
                oEquipButton.SetActive(false);
                oUseButton.SetActive(false);
                oEnhanceButton.SetActive(false);
                oCombineButton.SetActive(false);
                oEvolveButton.SetActive(false);
            }
        }
        else if (eItemPopupType == ItemPopupType.Inventory)
        {
            oBackGround.SetActive(true);
            oCloseButton.SetActive(true);

            // 버튼
            oReleaseButton.SetActive(false);
            oEquipButton.SetActive(false);

            // Same rules as EquipInventory, except that the equip button is always hidden.
            if (mItem.mbEquipable == true)
            {
                if ( mItem.mItemData.meItemType == ItemType.Use )
                {
                    oUseButton.SetActive(true);
                    oEnhanceButton.SetActive(false);
                    oCombineButton.SetActive(false);
                    oEvolveButton.SetActive(false);
                }
                else 
                {
                    oUseButton.SetActive(false);
                    oEnhanceButton.SetActive(true);
                    oCombineButton.SetActive(true);
                    oEvolveButton.SetActive(true);
                }
            }
            else
            {
                oUseButton.SetActive(false);
                oEnhanceButton.SetActive(false);
                oCombineButton.SetActive(false);
                oEvolveButton.SetActive(false);
            }
        }

        // 진화돌이면 진화, 강화 버튼 없앰
        if( mItem.mItemData.meItemType == ItemType.EvolveStone )
        {
            // Runs after the per-type setup and can only hide buttons: evolve stones of grade 5 or
            // higher lose enhance, combine and evolve, while other items at grade 6 lose combine
            // and evolve but keep enhance. Lower grades keep what the popup type chose.
            if (mItem.miGrade >= 5)
            {
                oEnhanceButton.SetActive(false);
                oCombineButton.SetActive(false);
                oEvolveButton.SetActive(false);
            }
        }
        else
        {
            if( mItem.miGrade == 6 )
            {
                oCombineButton.SetActive(false);
                oEvolveButton.SetActive(false);
            }
        }


        UILabel oTitleLabel             = gameObject.transform.FindChild("TypeLabel").GetComponent<UILabel>();
        oTitleLabel.text                = Item.GetItemTypeString(mItem.mItemData.meItemType);

        GameObject oItemIcon            = gameObject.transform.FindChild("Item").gameObject;
        GameManager.Instance.SetItemIcon(oItemIcon, mItem, GameManager.SetItemIconEnableType.Enable, 1.0f);

        // 글자 설정
        if(mItem.IsEquipItem() == true)
        {
            string sString;
            string sColor;

            // 타이틀
            sString = "[ffff00]" + Item.GetItemTypeString(mItem.mItemData.meItemType) + "[-]    " + Item.GetItemGradeString(mItem.miGrade) + "\n";
            // Evolve stones show their mInfo text in place of stat lines.
            if(mItem.mItemData.meItemType == ItemType.EvolveStone)
            {
                sString += mItem.mItemData.mInfo;
            }
            else
            { 
                int iValue;
                int iEquipValue;
                string sBaseString = "[ffff00]" + LM.GetDic("공격력") + "[-]  ";

                // 공격력
                iValue = mItem.GetATK();
                // Stats of 0 or less are left out. With an EquipedItem to compare, a higher value
                // is green with ▲, an equal one plain, a lower one red with ▼; e.g. new ATK 120
                // against an equipped 100 gives "[00ff00]120▲[-]". The [rrggbb]…[-] tags are
                // UILabel color markup.
                if (iValue > 0)
                {
                    sString = sString + sBaseString;

                    if(EquipedItem != null)
                    {
                        iEquipValue = EquipedItem.GetATK();

                               if(iEquipValue < iValue)     { sString += ("[00ff00]" + iValue + "▲[-]\n"); }
                        else if(iEquipValue == iValue)      { sString += (iValue + "\n"); }
                        else if(iEquipValue > iValue)       { sString += ("[ff0000]" + iValue + "▼[-]\n"); }                            
                    }
                    else
                    {
                     sString = sString + iValue + "\n";
                    }
                }

                sBaseString = "[ffff00]" + LM.GetDic("방어력") + "[-]  ";

                // 방어력
                iValue = mItem.GetDEF();
                // Same rule as attack, comparing GetDEF of both items.
                if (iValue > 0)
                {
                    sString = sString + sBaseString;

                    if (EquipedItem != null)
                    {
                        iEquipValue = EquipedItem.GetDEF();

                        if (iEquipValue < iValue) { sString += ("[00ff00]" + iValue + "▲[-]\n"); }
                        else if (iEquipValue == iValue) { sString += (iValue + "\n"); }
                        else if (iEquipValue > iValue) { sString += ("[ff0000]" + iValue + "▼[-]\n"); }
                    }
                    else
                    {
                        sString = sString + iValue + "\n";
                    }                
                }

                sBaseString = "[ffff00]" + LM.GetDic("생명력") + "[-]  ";

                // 생명력
                iValue = mItem.GetHP();
                // Same rule again for GetHP.
                if (iValue > 0)
                {
                    sString = sString + sBaseString;

                    if (EquipedItem != null)
                    {
                        iEquipValue = EquipedItem.GetHP();

                        if (iEquipValue < iValue) { sString += ("[00ff00]" + iValue + "▲[-]\n"); }
                        else if (iEquipValue == iValue) { sString += (iValue + "\n"); }
                        else if (iEquipValue > iValue) { sString += ("[ff0000]" + iValue + "▼[-]\n"); }
                    }
                    else
                    {
                        sString = sString + iValue + "\n";
                    }                                    
                }
            }

            mStatus01Label.text = sString;

            sString = string.Empty;
            // Option 1 is shown whenever the option table has it; options 2 to 4 are shown only
            // when their code is above 0 and the table has it.
            ItemOptionData oOptionData = GameManager.Instance.mItemOptionTable.Get(mItem.mItemData.miOption1);
            if (oOptionData != null)
            {
                sString += oOptionData.mInfo + "\n\n";
            }

            if (mItem.mItemData.miOption2 > 0)
            {
                // Option 2 unlocks at grade 3: below that it follows a blue notice built from the
                // localized "B 등급" and "오픈" strings and is drawn gray; from grade 3 it is white.
                if (mItem.miGrade >= 3)     sColor = "[ffffff]";                    
                else                        sColor = "[1daaec][" + LM.GetDic("B 등급") + " " + LM.GetDic("오픈") + "][-]\n[7f7f7f]";
                    
                oOptionData = GameManager.Instance.mItemOptionTable.Get(mItem.mItemData.miOption2);
                if (oOptionData != null)
                {
                    sString += sColor + oOptionData.mInfo + "[-]\n\n";
                }
            }

            if (mItem.mItemData.miOption3 > 0)
            {
                // Option 3 uses the same scheme, unlocking at grade 5 with the "S 등급" notice.
                if (mItem.miGrade >= 5)     sColor = "[ffffff]";
                else                        sColor = "[1daaec][" + LM.GetDic("S 등급") + " " + LM.GetDic("오픈") + "][-]\n[7f7f7f]";

                oOptionData = GameManager.Instance.mItemOptionTable.Get(mItem.mItemData.miOption3);
                if (oOptionData != null)
                {
                    sString += sColor + oOptionData.mInfo + "[-]\n\n";
                }
            }

            if (mItem.mItemData.miOption4 > 0)
            {
                // Option 4 unlocks only at grade 6, with the "SS 등급" notice.
                if (mItem.miGrade >= 6)     sColor = "[ffffff]";
                else                        sColor = "[1daaec][" + LM.GetDic("SS 등급") + " " + LM.GetDic("오픈") + "][-]\n[7f7f7f]";

                oOptionData = GameManager.Instance.mItemOptionTable.Get(mItem.mItemData.miOption4);
                if (oOptionData != null)
                {
                    sString += sColor + oOptionData.mInfo + "[-]\n\n";
                }
            }            

            mStatus02Label.text = sString;
        }
        else
        {
            mStatus01Label.text = mItem.mItemData.mInfo;
        }

        // The price is prefixed with G, e.g. 500 becomes "G500".
        mPriceLabel.text = "G" + mItem.mItemData.miPrice;
    }

    void Awake()
    {
        // Labels are found once by child name; Show writes to them, so the object must have run
        // Awake before Show.
        mStatus01Label      = gameObject.transform.FindChild("Status01Label").GetComponent<UILabel>();
        mStatus02Label      = gameObject.transform.FindChild("Status02Label").GetComponent<UILabel>();
        mPriceLabel         = gameObject.transform.FindChild("PriceLabel").GetComponent<UILabel>();
    }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.GetBackKeyDown(gameObject))
        {
            ClickCloseButton();
        }
    }
}
