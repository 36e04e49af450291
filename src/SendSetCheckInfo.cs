using System;
using System.Runtime.InteropServices;


/// <summary>
/// Pay server, PT_P_TCP_SET_CHECKINFO (1001): starts the check of a cash purchase. 9 bytes: user index
/// u32, shop item code u32 @4, shop slot u8 @8 (1-based). The pay header has no user index, so the
/// body carries it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendSetCheckInfo
{
    public UInt32 miUserIndex;
    public UInt32 miShopItemCode;
    public Byte mBSlot;

    public SendSetCheckInfo(uint iUserIndex, uint iShopItemCode, byte BSlot)
    {
        this.miUserIndex = iUserIndex;
        this.miShopItemCode = iShopItemCode;
        this.mBSlot = BSlot;
    }
}
