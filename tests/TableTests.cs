/*
 * Builds table files the way the build ships them and checks that DictionaryTable decrypts and
 * parses them. Three rows load as two entries, the first "상점" row wins, and "|" in a cell reads as
 * a line break.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class TableTests
{
    // A table file as the build ships it: tab-separated rows, DES-encrypted with TextParse's key.
    internal static TextAsset Encrypted(string rows)
    {
        DES des = DES.Create();
        des.Key = des.IV = Encoding.ASCII.GetBytes("CHANGEME");
        MemoryStream output = new MemoryStream();
        // Disposing the CryptoStream before ToArray flushes the final padded block; reading output
        // inside the using would miss it.
        using (CryptoStream stream = new CryptoStream(output, des.CreateEncryptor(), CryptoStreamMode.Write))
        {
            byte[] bytes = Encoding.UTF8.GetBytes(rows);
            stream.Write(bytes, 0, bytes.Length);
        }
        return new TextAsset(output.ToArray());
    }

    [Fact]
    public void DictionaryTableReadsTheEncryptedRowsAndKeepsTheFirstOfADuplicate()
    {
        DictionaryTable table = new DictionaryTable();
        table.LoadFile(Encrypted("상점\tShop\n골드\tGold|Coins\n상점\tStore\n"));

        Assert.Equal(2, table.miCount);
        Assert.Equal("Shop", table.Get("상점").maText[0]);
        Assert.Equal("Gold\nCoins", table.Get("골드").maText[0]);
        Assert.Null(table.Get("없음"));
    }
}
