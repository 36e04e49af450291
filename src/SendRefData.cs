using System;
using System.Runtime.InteropServices;


/// <summary>
/// Asks for one reference table (DEF.REF_TABLE_TYPE); the reply carries that table's rows.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendRefData
{
    public Byte mBTableType;

    public SendRefData(Byte BTableType)
    {
        mBTableType = BTableType;
    }
}
