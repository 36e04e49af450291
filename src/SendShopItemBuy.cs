using System;
using System.Runtime.InteropServices;


/// <summary>
/// Buys a shop item. 9 bytes: shop code u32, shop item code u32 @4, slot u8 @8 (1-based).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendShopItemBuy
{
    public UInt32 miShopCode;
    public UInt32 miShopItemCode;
    public Byte mBSlot;

    public SendShopItemBuy(uint iShopCode, uint iShopItemCode, byte BSlot)
    {
        this.miShopCode = iShopCode;
        this.miShopItemCode = iShopItemCode;
        this.mBSlot = BSlot;
    }
}
