using System;
using System.Runtime.InteropServices;


/// <summary>
/// PT_G_TCP_ITEM_EVOLUTION: mBType 1 combines the two items, 2 evolves the source with the evolve
/// stone. The reply is the code of the combined item.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendItemEvolution
{
    public Byte mBType;
    public UInt32 miSrcItemCode;
    public UInt32 miMatItemCode;

    public SendItemEvolution(byte BType, uint iSrcItemCode, uint iMatItemCode)
    {
        this.mBType = BType;
        this.miSrcItemCode = iSrcItemCode;
        this.miMatItemCode = iMatItemCode;
    }
}
