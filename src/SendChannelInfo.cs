/*
 * Packed record holding a platform and a version string in fixed Unicode buffers of 5 and 50
 * characters, 110 bytes total.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendChannelInfo
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
	public string mPlatform;
	
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
	public string mVersion;

    /// <summary>
    /// Stores the strings as given; fitting them to the fixed buffers is left to the marshaler.
    /// </summary>
    public SendChannelInfo(string Platform, string Version)
	{
		this.mPlatform = Platform;
		this.mVersion = Version;
	}
}
