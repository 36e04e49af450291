using System;
using System.Runtime.InteropServices;


/// <summary>
/// Opens a random (present) box. 6 bytes: box item code u32 (0 = the user present box), count u16 @4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendRandomBoxOpen
{
    public UInt32 miItemCode;
    public UInt16 msCount;

    public SendRandomBoxOpen(uint iItemCode, ushort sCount)
    {
        this.miItemCode = iItemCode;
        this.msCount = sCount;
    }
}
