using System;
using System.Runtime.InteropServices;


/// <summary>
/// Exp potions used on one hero (UseExpPotionPopupUI), or the instant items that a battle takes
/// (LeagueDungeonPopupUI). 26 bytes: hero index u64, then the three
/// item codes u32[3] @8 and their counts u16[3] @20, matched by index; a zero count is unused.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendItemUse
{
    public UInt64 mlHeroIndex;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public UInt32[] miaItemCodeArray = new UInt32[3];

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public UInt16[] msaItemCountArray = new UInt16[3];

    public SendItemUse(ulong lHeroIndex)
    {
        this.mlHeroIndex = lHeroIndex;
    }
}
