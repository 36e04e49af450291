using System;
using System.Runtime.InteropServices;


/// <summary>
/// Pay server, PT_P_TCP_GET_CHECKINFO (1002): the store's answer for a paid purchase, for the server
/// to check. 3216 bytes: user index u32, check key u64 @4 (from SET_CHECKINFO), shop item code u32 @12,
/// order id str64 @16, receipt str1024 @144, signature str512 @2192.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendGetCheckInfo
{
    public UInt32 miUserIndex;
    public UInt64 mlCheckKey;
    public UInt32 miShopItemCode;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string mOrderID;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
    public string mReceipt;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
    public string mSignature;

    public SendGetCheckInfo(uint iUserIndex, ulong lCheckKey, uint iShopItemCode, string OrderID, string Receipt, string Signature)
    {
        this.miUserIndex = iUserIndex;
        this.mlCheckKey = lCheckKey;
        this.miShopItemCode = iShopItemCode;
        this.mOrderID = OrderID;
        this.mReceipt = Receipt;
        this.mSignature = Signature;
    }
}
