using System;
using System.Runtime.InteropServices;


/// <summary>
/// A mission's new value. 8 bytes: mission code u32, value u32 @4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendMissionUpdate
{
    public UInt32 miMissionCode;
    public UInt32 miValue;

    public SendMissionUpdate(uint iMissionCode, uint iValue)
    {
        this.miMissionCode = iMissionCode;
        this.miValue = iValue;
    }
}
