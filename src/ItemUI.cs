/*
 * Shows one inventory slot as a reusable scroll-view cell and decides what a click on it does.
 * Each time the cell is rebound, UpdateData copies the item, popup type and back-UI type out of
 * the cell data. It also greys out slots at or past the usable inventory limit and sets the
 * selection marker and status label. ClickItem then branches on the popup type: it opens item
 * popups through GameManager, or toggles the item in the hero manage screen's enhance or material
 * selection or in the inventory's sell list. Most hero-related branches first require the current
 * hero's mbOpen flag.
 */
using UnityEngine;


public class ItemUI : UIReuseScrollViewCell
{
    //Item 정보
    public Item mItem = null;
    //아이템 팝업 타입
    public ItemPopupType mItemPopupType = ItemPopupType.Info;
    //팝업 닫았을시 돌아갈 UI 타입
    public MainRootUI.UIType meBackUIType = MainRootUI.UIType.Lobby;
    //아이템 데이터 리스트
    private ItemCellData mItemCellData;


    //아이템 클릭시(아이템 팝업)
    public void ClickItem()
    {
        // A null item is an empty slot, so clicks on it do nothing.
        if(mItem != null)
        {
            if (mItemPopupType == ItemPopupType.Info)
            {
                GameManager.Instance.ShowItemPopup(0.0f, 0.0f, mItem, mItemPopupType, meBackUIType);
            }
            else if (mItemPopupType == ItemPopupType.LobbyEquipHero)
            {
                // A hero that is not open only gets a message; no popup is shown and nothing is
                // selected.
                if (GameManager.Instance.mUIHero.mHeroData.mbOpen)
                {
                    GameManager.Instance.ShowItemPopup(-320.0f, 0.0f, mItem, mItemPopupType, meBackUIType);
                }
                else
                {
                    GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_OPEN_HERO_FIRST);
                }
            }
            else if (mItemPopupType == ItemPopupType.EquipHero)
            {
                if (GameManager.Instance.mUIHero.mHeroData.mbOpen)
                {
                    GameManager.Instance.ShowItemPopup(-320.0f, 0.0f, mItem, mItemPopupType, meBackUIType);
                    HeroManageUI heroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
                    // After the popup opens, the hero manage screen switches to the equip tab that
                    // matches this item's type.
                    heroManageUI.ClickEquipTabButton(mItem.mItemData.meItemType);
                }
                else
                {
                    GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_OPEN_HERO_FIRST);
                }
            }
            else if (mItemPopupType == ItemPopupType.EquipInventory)
            {
                if (GameManager.Instance.mUIHero.mHeroData.mbOpen)
                {
                    HeroManageUI heroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
                    // Looks up what the hero already wears in this item's slot type. If something
                    // is equipped, it opens as an EquipInfo popup at x -320, and the clicked item
                    // opens at x 320 with that equipped item passed along. If nothing is equipped,
                    // only the clicked item's popup appears.
                    Item equipItem = GameManager.Instance.mUIHero.GetEquipItem(mItem.mItemData.meItemType);
                    if (equipItem != null)
                        GameManager.Instance.ShowItemPopup(-320.0f, 0.0f, equipItem, ItemPopupType.EquipInfo, meBackUIType);
                    GameManager.Instance.ShowItemPopup(320.0f, 0.0f, mItem, mItemPopupType, meBackUIType, equipItem);
                }
                else
                {
                    GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_OPEN_HERO_FIRST);
                }
            }
            else if (mItemPopupType == ItemPopupType.Enhance)
            {
                if (GameManager.Instance.mUIHero.mHeroData.mbOpen)
                {
                    HeroManageUI heroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
                    GameObject selectGObj = transform.FindChild("Select").gameObject;
                    HeroManageUI.AddEnhanceItemResult res;
                    // AddEnhanceItem reports its outcome through res, and a click works as a
                    // toggle. OK marks the cell selected. AlreadyAddItem means the item was
                    // already chosen, so it is removed and unmarked. The two max results leave the
                    // selection as it was and only show a message.
                    heroManageUI.AddEnhanceItem(mItem, out res);
                    if (res == HeroManageUI.AddEnhanceItemResult.OK)
                    {
                        mItemCellData.mbSelect = true;
                        selectGObj.SetActive(true);
                    }
                    else if (res == HeroManageUI.AddEnhanceItemResult.AlreadyAddItem)
                    {
                        heroManageUI.DeleteEnhanceItem(mItem);
                        mItemCellData.mbSelect = false;
                        selectGObj.SetActive(false);
                    }
                    else if (res == HeroManageUI.AddEnhanceItemResult.MaxEnhanceCount)
                    {
                        GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_MAX_ENHANCECOUNT);
                    }
                    else if (res == HeroManageUI.AddEnhanceItemResult.MaxEnhanceValue)
                    {
                        GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_MAX_ENHANCEVALUE);
                    }
                }
                else
                {
                    GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_OPEN_HERO_FIRST);
                }
            }
            else if (mItemPopupType == ItemPopupType.Combine)
            {
                if (GameManager.Instance.mUIHero.mHeroData.mbOpen)
                {
                    HeroManageUI heroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
                    // Combine takes a single material. Earlier inventory selections are cleared
                    // before this cell is marked and handed over as the material.
                    heroManageUI.UnselectAllInventoryItemList();
                    GameObject selectGObj = transform.FindChild("Select").gameObject;
                    mItemCellData.mbSelect = true;
                    selectGObj.SetActive(true);

                    heroManageUI.SetMaterialItem(mItem);
                }
                else
                {
                    GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_OPEN_HERO_FIRST);
                }
            }
            else if (mItemPopupType == ItemPopupType.Evolve)
            {
                if (GameManager.Instance.mUIHero.mHeroData.mbOpen)
                {
                    HeroManageUI heroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
                    // Evolve follows the same single-material flow as Combine.
                    heroManageUI.UnselectAllInventoryItemList();
                    GameObject selectGObj = transform.FindChild("Select").gameObject;
                    mItemCellData.mbSelect = true;
                    selectGObj.SetActive(true);

                    heroManageUI.SetMaterialItem(mItem);
                }
                else
                {
                    GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.HEROMANAGE_OPEN_HERO_FIRST);
                }
            }
            else if (mItemPopupType == ItemPopupType.Inventory)
            {
                HeroManageUI heroManageUI = MainRootUI.mHeroManageUI.GetComponent<HeroManageUI>();
                GameManager.Instance.ShowItemPopup(0.0f, 0.0f, mItem, mItemPopupType, meBackUIType);
            }
            else if (mItemPopupType == ItemPopupType.Sell)
            {
                InventoryUI inventoryUI = MainRootUI.mInventoryUI.GetComponent<InventoryUI>();
                GameObject selectGObj = transform.FindChild("Select").gameObject;
                InventoryUI.AddSellItemResult res;
                // Same toggle pattern for the sell list: a first click adds and marks the item, a
                // second click removes and unmarks it, and MaxSellCount only shows a message.
                inventoryUI.AddSellItem(mItem, out res);
                if(res == InventoryUI.AddSellItemResult.OK)
                {
                    mItemCellData.mbSelect = true;
                    selectGObj.SetActive(true);
                }
                else if(res == InventoryUI.AddSellItemResult.AlreadyAddItem)
                {
                    inventoryUI.DeleteSellItem(mItem);
                    mItemCellData.mbSelect = false;
                    selectGObj.SetActive(false);
                }
                else if(res == InventoryUI.AddSellItemResult.MaxSellCount)
                {
                    GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.INVENTORY_MAX_SELLCOUNT);
                }
            }
        }
        else
        {
            //빈칸 클릭시
        }
    }

    //스크롤 뷰 업데이트
    public override void UpdateData(IReuseCellData CellData)
    {
        // Cells are reused for different slots, so every field is re-read here on each rebind. The
        // cast throws if the cell is given any other IReuseCellData type.
        mItemCellData = (ItemCellData)CellData;
        mItem = mItemCellData.mItem;
        mItemPopupType = mItemCellData.mItemPopupType;
        meBackUIType = mItemCellData.meBackUIType;

        GameManager.SetItemIconEnableType seEnableType;
        // Slots in the last DEF.EXTRA_INVENTORY_COUNT positions of the inventory are drawn
        // disabled. For example, with miInventoryMaxCount 50 and an extra count of 10, indexes 0
        // to 39 are Enable and 40 to 49 are Disable.
        if (mItemCellData.Index < GameManager.Instance.miInventoryMaxCount - DEF.EXTRA_INVENTORY_COUNT)
        {
            seEnableType = GameManager.SetItemIconEnableType.Enable;
        }
        else
        {
            seEnableType = GameManager.SetItemIconEnableType.Disable;
        }
        GameManager.Instance.SetItemIcon(gameObject, mItem, seEnableType);

        //null 아이템, 보유 아이템 설정
        if (mItem != null)
        {
            // The marker is restored from the stored flag so a reused cell does not keep the
            // previous slot's selection look.
            transform.FindChild("Select").gameObject.SetActive(mItemCellData.mbSelect);

            UILabel oUILabel = transform.FindChild("StatusLabel").GetComponent<UILabel>();
            if (mItemCellData.meItemType == ItemType.Use)
            {
                // NGUI colour tags wrap the text: usable items show their stack count in yellow,
                // and RestEqipment items show a localized notice in red.
                oUILabel.text = ("[ffff00]" + mItem.miCount + "[-]");
            }
            else if (mItemCellData.meItemType == ItemType.RestEqipment)
            {
                oUILabel.text = ("[ff6363]" + LM.GetDic("착용 불가") + "[-]");
            }
            else
            {
                // Any other item type gets an empty label, so text left over from a previous slot
                // is cleared.
                oUILabel.text = "";
            }
        }
        //null 아이템 설정
        else
        {
            // Empty slots clear both the marker and the status label for the same reuse reason.
            transform.FindChild("Select").gameObject.SetActive(false);
            UILabel oUILabel = transform.FindChild("StatusLabel").GetComponent<UILabel>();
            oUILabel.text = "";
        }
    }

	// Use this for initialization
	void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {
	
	}
}
