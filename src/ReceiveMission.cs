using System;
using System.Runtime.InteropServices;


/// <summary>
/// One row of PT_G_TCP_MISSION_LIST: the mission, its value on the server and whether its reward was
/// taken (0 no, 1 yes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveMission
{
    public UInt32 miCode;
    public UInt32 miValue;
    public Byte mBReward;
}
