using System;
using System.Runtime.InteropServices;


/// <summary>
/// The store link after the error code of error -3008. 512 bytes: url str256.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveStoreURL
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string mURL;
}
