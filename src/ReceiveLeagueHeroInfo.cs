using System;
using System.Runtime.InteropServices;


/// <summary>
/// A ranked user's hero description. 512 bytes: hero info str256.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveLeagueHeroInfo
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string mHeroInfo;
}
