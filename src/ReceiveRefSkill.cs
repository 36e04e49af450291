using System;
using System.Runtime.InteropServices;


/// <summary>
/// One skill row. 8 bytes: code u32, type i16 @4, open level i16 @6.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefSkill
{
    public UInt32 miCode;
    public Int16 msType;
    public Int16 msOpenLv;
}
