using System;
using System.Runtime.InteropServices;


/// <summary>
/// One shop item row of PT_G_TCP_REFDATA. For cash items mBGrade is the sale percent.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefShopItem
{
    public UInt32 miShopItemCode;
    public Byte mBGrade;
    public UInt32 miGold;
    public UInt32 miCubic;
    public Int16 msItemCount;
    public UInt32 miPriceGold;
    public UInt32 miPriceCubic;
    public UInt32 miPriceCash;
}
