/*
 * Packed login record made of three fixed Unicode string buffers of 5, 50 and 50 characters, 210
 * bytes in all, set by the constructor.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendLogin
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
    public string mPlatform;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
	public string mID;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
    public string mVersion;

    /// <summary>
    /// Arguments are stored unchanged, in the same order as the fields they fill.
    /// </summary>
    public SendLogin(string Platform, string ID, string Version)
	{
        this.mPlatform = Platform;
		this.mID = ID;
        this.mVersion = Version;
	}
}
