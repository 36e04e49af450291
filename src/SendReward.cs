/*
 * Packed reward record holding a key, gold, a hero index, two experience values, 30 item slots
 * with 16-bit counts, then a score, 208 bytes.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendReward
{
    /// <summary>
    /// The only signed numeric field here, so negative keys are representable.
    /// </summary>
    public Int32 miRewardKey;
    public UInt32 miAddGold;
    public UInt64 mlHeroIndex;
    public UInt32 miAddHeroExp;
    public UInt32 miAddUserExp;
    
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    public UInt32[] miaItemCodeArray = new UInt32[30];

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    public UInt16[] msaItemCntArray = new UInt16[30];

    /// <summary>
    /// Comes after both arrays, at byte offset 204.
    /// </summary>
    public UInt32 miScore;
}
