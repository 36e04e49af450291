using System;
using System.Runtime.InteropServices;


/// <summary>
/// Takes what a mail holds. 8 bytes: the mail index u64 (ReceiveMail.mlMailIndex).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendMailGetItem
{
    public UInt64 mlMailIndex;

    public SendMailGetItem(UInt64 MailIndex)
    {
        mlMailIndex = MailIndex;
    }
}
