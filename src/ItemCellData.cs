using UnityEngine;


/// <summary>
/// Fixed item codes; 9xxxxxxxx codes bypass the folding done in ItemTable.Get.
/// </summary>
public static class ITEMCODE
{
    // 릴레이 전투 아이템 코드
    public static uint RELAY_BATTLE = 900001001;

    // 자석 아이템 코드
    public static uint MAGNET = 900001002;

    // HP포션
    public static uint HPPOTION = 900001003;

    // 탐험시간감소 100% (영구적용) 탐험 티겟 코드
    public static uint EXPLORE_TIME100_TICKET = 900002001;
    public static uint EXPLORE_TIME50_TICKET  = 900002002;  // 탐험시간감소 50% 탐험 티겟 코드
    public static uint EXPLORE_SUCCESS10_TICKET = 900002003;    // 탐험성공확률 10% 탐험 티겟 코드
    public static uint EXPLORE_SUCCESS25_TICKET = 900002004;    // 탐험성공확률 25% 탐험 티겟 코드
    public static uint EXPLORE_SUCCESS50_TICKET = 900002005;    // 탐험성공확률 50% 탐험 티겟 코드
    public static uint EXPLORE_SUCCESS100_TICKET = 900002006;    // 탐험성공확률 100% 탐험 티겟 코드

    // 경험치 포션(일반) 아이템 코드
    public static uint EXPPOTION_NORMAL         = 900003001;

    // 경험치 포션(대형) 아이템 코드
    public static uint EXPPOTION_LARGE          = 900003002;

    // 경험치 엘릭서(일반) 
    public static uint EXPELIXIR_NORMAL = 900003003;


    // 유저 선물 상자
    public static uint USERPRESENT_BOX          = 900004001;

    // 튜토리얼 관련
    public static uint TUTORIAL_RING = 100004603;       // 히어로 카르타의 반지 아이콘
    public static uint TUTORIAL_CLAW = 100000001;       // 히어로 카르타의 클로 아이콘
}

/// <summary>
/// One row of the item table; fields are filled in ReadStringData's column order.
/// </summary>
public class ItemData
{
    public uint miRefCode;
    public string mName;
    public ItemType meItemType;
    public string mIconRightWeapon;
    public string mLeftWeapon;
    public int miATK;
    public int miDEF;
    public int miHP;
    public int miPrice;
    public int miCritical;
    public int miCDamage;
    public int miSpeed;
    public uint miOption1;
    public uint miOption2;
    public uint miOption3;
    public uint miOption4;
    public uint miOption5;
    public string mInfo;
}
/// <summary>
/// Cell data for a reusable item list; Index is the cell's position, and the popup type and back UI
/// are passed on when the item popup opens.
/// </summary>
public class ItemCellData : IReuseCellData
{
    public Item mItem;
    public ItemPopupType mItemPopupType;
    public MainRootUI.UIType meBackUIType;
    public ItemType meItemType;
    public bool mbSelect;

    private int _mIndex;
    public int Index
    {
        get
        {
            return _mIndex;
        }
        set
        {
            _mIndex = value;
        }
    }
}
