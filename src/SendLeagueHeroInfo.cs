/*
 * Packed league record of two 32-bit values and a 50-character Unicode nick, 108 bytes, filled
 * through the constructor.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendLeagueHeroInfo
{
    public UInt32 miLeagueIndex;
    public UInt32 miLeagueGroup;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
    public string mNick;

    /// <summary>
    /// The int arguments are cast to UInt32; in an unchecked context -1 becomes 4294967295 instead
    /// of throwing.
    /// </summary>
    public SendLeagueHeroInfo(int iLeagueIndex, int iLeagueGroup, string Nick)
	{
		this.miLeagueIndex = (UInt32)iLeagueIndex;
        this.miLeagueGroup = (UInt32)iLeagueGroup;
        this.mNick = Nick;
	}
}
