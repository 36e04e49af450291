using System;
using System.Runtime.InteropServices;


/// <summary>
/// Reloads a shop's item list at once. 4 bytes: shop code u32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendShopReload
{
    public UInt32 miShopCode;

    public SendShopReload(uint iShopCode)
    {
        this.miShopCode = iShopCode;
    }
}
