using System;
using System.Runtime.InteropServices;


/// <summary>
/// One boss row of PT_G_TCP_REFDATA: the same layout as a monster row (BossData casts it).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefBoss : ReceiveRefMonster
{
}
