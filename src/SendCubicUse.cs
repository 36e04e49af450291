using System;
using System.Runtime.InteropServices;


/// <summary>
/// A daily dungeon entry paid with cubic, logged by the server. 9 bytes: ticket type u8
/// (1 daily, 2 infinite), dungeon code u32 @1, value u32 @5 (0 from DailyDungeonUI).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendCubicUse
{
    public Byte mBTicketType;
    public UInt32 miDungeonCode;
    public UInt32 miValue;

    public SendCubicUse(byte BTicketType, uint iDungeonCode, uint iValue)
    {
        this.mBTicketType = BTicketType;
        this.miDungeonCode = iDungeonCode;
        this.miValue = iValue;
    }
}
