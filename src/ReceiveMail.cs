using System;
using System.Runtime.InteropServices;


/// <summary>
/// One mail row. 127 bytes: mail index u64, sender nick str50 @8, message type u16 @108, reward type u8
/// @110 (RewardType), item code u32 @111, value u32 @115, receive date u64 @119 (yyyyMMddHHmmssfff).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveMail
{
    public UInt64 mlMailIndex;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
    public string mSenderNick;
    public UInt16 msMessageType;
    public Byte mBRewardType;
    public UInt32 miItemCode;
    public UInt32 miValue;
    public UInt64 mlReceiveDate;
}
