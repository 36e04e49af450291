using System;
using System.Runtime.InteropServices;


/// <summary>
/// One inventory row. 6 bytes: item code u32, count i16 @4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveItem
{
    public UInt32 miCode;
    public Int16 msCount;
}
