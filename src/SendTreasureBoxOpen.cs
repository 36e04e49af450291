using System;
using System.Runtime.InteropServices;


/// <summary>
/// Opens treasure boxes. 5 bytes: buy code u32, box count u8 @4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendTreasureBoxOpen
{
    public UInt32 miBuyCode;
    public Byte mBCount;

    public SendTreasureBoxOpen(uint iBuyCode, byte BCount)
    {
        this.miBuyCode = iBuyCode;
        this.mBCount = BCount;
    }
}
