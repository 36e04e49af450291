using System;
using System.Runtime.InteropServices;


/// <summary>
/// One reward. 9 bytes: reward type u8, item code u32 @1, value u32 @5 (count or amount).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveReward
{
    public Byte mBRewardType;
    public UInt32 miItemCode;
    public UInt32 miValue;
}
