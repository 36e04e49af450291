/*
 * Packed registration record of three 50-character Unicode buffers, 100 bytes each, 300 bytes
 * total.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendRegID
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
	public string mID;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
	public string mVersion;
	
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
	public string mNick;
	
	/// <summary>
	/// Unlike SendLogin there is no platform field; ID, version and nick are stored as given.
	/// </summary>
	public SendRegID(string ID, string Version, string Nick)
	{
		this.mID = ID;
		this.mVersion = Version;
        this.mNick = Nick;
	}
}
