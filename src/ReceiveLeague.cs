using System;
using System.Runtime.InteropServices;


/// <summary>
/// The user's own league, after the hero rows. 14 bytes: league index u32, group u32 @4, score u32 @8,
/// reward count i16 @12.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveLeague
{
    public UInt32 miLeagueIndex;
    public UInt32 miLeagueGroup;
    public UInt32 miScore;
    public Int16 msRewardCnt;
}
