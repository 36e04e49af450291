/*
 * Packed shop record with three 12-slot arrays followed by the remaining reload time, 116 bytes
 * overall.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveShopItem
{
    public UInt32 miShopCode;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public UInt32[] miaShopItemCode = new UInt32[12];

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public UInt32[] miaItemCode = new UInt32[12];
	
	/// <summary>
	/// One byte per slot, so these twelve flags take 12 bytes, while each UInt32 array takes 48.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public Byte[] mBaShopItemBuyable = new Byte[12]; // 상품구매 가능 여부

    public UInt32 miRemainReloadTime; // 갱신될 남은 시간
}
