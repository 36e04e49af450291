using System;
using System.Runtime.InteropServices;


/// <summary>
/// One this-week rank row, in rank order. 108 bytes: nick str50, hero code u32 @100, score u32 @104.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveLeagueRank
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
    public string mNick;
    public UInt32 miHeroCode;
    public UInt32 miScore;
}
