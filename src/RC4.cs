/*
 * Implements the RC4 stream cipher twice, as an instance version over sbyte tables and a static
 * version over int tables, plus helpers that make and transform four-byte keys. Both versions
 * build a 256-entry permutation from the key and XOR each data byte with the next keystream byte,
 * so applying the same key twice restores the input.
 */
using System;
using System.Security.Cryptography;

public class RC4
{
    /// <summary>
    /// Working tables; EnCode rebuilds both from the key on every call, so no keystream position
    /// carries over between calls.
    /// </summary>
    sbyte[] caBox = new sbyte[256];
    sbyte[] caKey = new sbyte[256];

    public RC4()
    {

    }

    void Clear()
    {
        for( int i = 0; i < 256; ++i )
        {
            caBox[ i ] = 0;
            caKey[ i ] = 0;
        }
    }

    void SWAP( ref sbyte a, ref sbyte b )
    {
        sbyte t = a;
        a = b;
        b = t;
    }

    /// <summary>
    /// Works in place on the first iLen bytes of cpSrc. Values above 127 are negative as sbyte, but
    /// every index is masked with 0xff, which gives the index the unsigned byte would, e.g. -1
    /// &amp; 0xff is 255. cpKey must not be empty, since it is indexed by i % keyLen.
    /// </summary>
    public void EnCode( ref byte[] cpSrc, int iLen, sbyte[] cpKey )
    {
        Clear();
        int i = 0, j = 0, tmp = 0, k = 0;
        int keyLen = cpKey.Length;

        for( i = 0; i < 256; ++i )
        {
            caKey[ i ] = cpKey[ i % keyLen ];
            caBox[ i ] = (sbyte)i;
        }

        for( i = 0; i < 256; ++i )
        {
            j = ( j + caBox[ i ] + caKey[ i ] ) & 0xff;
            SWAP( ref caBox[ i ], ref caBox[ j ] );
        }

        for( i = 0; i < iLen; ++i )
        {
            k = ( k + 1 ) & 0xff;
            tmp = ( tmp + caBox[ k ] ) & 0xff;
            SWAP( ref caBox[ k ], ref caBox[ tmp ] );
            sbyte t = caBox[ ( caBox[ k ] + caBox[ tmp ] ) & 0xff ];
            sbyte flag = (sbyte)cpSrc[ i ];
            flag ^= t;
            cpSrc[ i ] = (byte)flag;
        } // for
    }

    /// <summary>
    /// XOR with the same keystream undoes itself, so decoding is the same operation.
    /// </summary>
    public void DeCode( ref byte[] cpSrc, int iLen, sbyte[] cpKey )
    {
        EnCode( ref cpSrc, iLen, cpKey );
    }

    /// <summary>
    /// Builds four random bytes from the cryptographic generator, highest byte of the int first,
    /// and turns any zero byte into 1; e.g. 0x12003456 gives 0x12, 0x01, 0x34, 0x56.
    /// </summary>
    public static sbyte[] GetKey()
    {
        byte[] baRandom = new byte[ 4 ];
        using( RNGCryptoServiceProvider oRandom = new RNGCryptoServiceProvider() )
            oRandom.GetBytes( baRandom );

        int uKey = BitConverter.ToInt32( baRandom, 0 );

        sbyte[] Key = new sbyte[4];

        Key[ 0 ] = (sbyte)( ( uKey & 0xff000000 ) >> 24 );
        Key[ 1 ] = (sbyte)( ( uKey & 0x00ff0000 ) >> 16 );
        Key[ 2 ] = (sbyte)( ( uKey & 0x0000ff00 ) >> 8 );
        Key[ 3 ] = (sbyte)( ( uKey & 0x000000ff ) );

        for( int i = 0; i < 4; ++i )
            if( Key[ i ] == 0x00)
                Key[ i ] = 0x01;

        return Key;
    }

    // Key Swap
    public static sbyte[] SwapKey( sbyte[] key )
    {
        // Copies the first four bytes and XORs the first three with the fourth, or with 0x1A when
        // the fourth is 0. The fourth is kept, so applying this twice gives the original key back;
        // in hex, 10 20 30 05 becomes 15 25 35 05.
        sbyte[] newKey = new sbyte[ 4 ];

        newKey[ 0 ] = key[ 0 ];
        newKey[ 1 ] = key[ 1 ];
        newKey[ 2 ] = key[ 2 ];
        newKey[ 3 ] = key[ 3 ];

        sbyte sTmp = newKey[ 3 ];

        if( sTmp == 0)
            sTmp = 0x1A;

        newKey[ 0 ] ^= sTmp;
        newKey[ 1 ] ^= sTmp;
        newKey[ 2 ] ^= sTmp;

        return newKey;
    }

    /// <summary>
    /// Returns a new array and leaves data untouched; pwd must not be empty. For the same key bit
    /// patterns it yields the same output as EnCode.
    /// </summary>
    public static byte[] Encrypt( byte[] pwd, byte[] data )
    {
        int a, i, j, k, tmp;
        int[] key = new int[ 256 ], box = new int[ 256 ];
        byte[] cipher = new Byte[ data.Length ];

        for( i = 0; i < 256; i++ )
        {
            key[ i ] = pwd[ i % pwd.Length ];
            box[ i ] = i;
        }
        for( j = i = 0; i < 256; i++ )
        {
            j = ( j + box[ i ] + key[ i ] ) % 256;
            tmp = box[ i ];
            box[ i ] = box[ j ];
            box[ j ] = tmp;
        }
        for( a = j = i = 0; i < data.Length; i++ )
        {
            a++;
            a %= 256;
            j += box[ a ];
            j %= 256;
            tmp = box[ a ];
            box[ a ] = box[ j ];
            box[ j ] = tmp;
            k = box[ ( ( box[ a ] + box[ j ] ) % 256 ) ];
            cipher[ i ] = (byte)( data[ i ] ^ k );
        }
        return cipher;
    }
}
