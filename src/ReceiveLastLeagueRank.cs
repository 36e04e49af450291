using System;
using System.Runtime.InteropServices;


/// <summary>
/// One last-week rank row. 118 bytes: league index u32, group u32 @4, rank i16 @8, nick str50 @10,
/// hero code u32 @110, score u32 @114.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveLastLeagueRank
{
    public UInt32 miLeagueIndex;
    public UInt32 miLeagueGroup;
    public Int16 msRank;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
    public string mNick;
    public UInt32 miHeroCode;
    public UInt32 miScore;
}
