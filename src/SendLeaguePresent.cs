using System;
using System.Runtime.InteropServices;


/// <summary>
/// A present to a user of the league group. 108 bytes: league index u32, group u32 @4, the nick of
/// the one who gets it str50 @8 (as SendLeagueHeroInfo).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendLeaguePresent
{
    public UInt32 miLeagueIndex;
    public UInt32 miLeagueGroup;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
    public string mNick;

    public SendLeaguePresent(int iLeagueIndex, int iLeagueGroup, string Nick)
    {
        this.miLeagueIndex = (UInt32)iLeagueIndex;
        this.miLeagueGroup = (UInt32)iLeagueGroup;
        this.mNick = Nick;
    }
}
