using System;
using System.Runtime.InteropServices;


/// <summary>
/// One league reward row (the client reads and drops it). 19 bytes: league index u32, group u32 @4,
/// rank i16 @8, reward type u8 @10 (RewardType), item code u32 @11, value u32 @15.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveLeagueReward
{
    public UInt32 miLeagueIndex;
    public UInt32 miLeagueGroup;
    public Int16 msRank;
    public Byte mBRewardType;
    public UInt32 miItemCode;
    public UInt32 miValue;
}
