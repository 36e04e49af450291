using System;
using System.Runtime.InteropServices;


/// <summary>
/// One shop row. 19 bytes: shop code u32, shop type u8 @4 (0 Infinity, 1 BuyOne), reload time u32 @5
/// (minutes), reload gold u32 @9, reload cubic u32 @13, item count i16 @17.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefShop
{
    public UInt32 miShopCode;
    public Byte mBShopType;
    public UInt32 miReloadTime;
    public UInt32 miReloadGold;
    public UInt32 miReloadCubic;
    public Int16 msItemCount;
}
