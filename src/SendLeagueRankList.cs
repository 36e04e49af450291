using System;
using System.Runtime.InteropServices;


/// <summary>
/// Asks for a league's ranks. 9 bytes: league index u32, league group u32 @4, week type u8 @8
/// (LeagueWeekType: 0 this week, 1 last week), which also picks the reply layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendLeagueRankList
{
    public UInt32 miLeagueIndex;
    public UInt32 miLeagueGroup;
    public Byte mBType;

    public SendLeagueRankList(int iLeagueIndex, int iLeagueGroup, byte BType)
    {
        this.miLeagueIndex = (UInt32)iLeagueIndex;
        this.miLeagueGroup = (UInt32)iLeagueGroup;
        this.mBType = BType;
    }
}
