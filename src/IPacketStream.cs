using System;

/// <summary>
/// A byte stream over a packet body, little-endian. The reader side walks a received body from
/// miPointer; the writer side fills a buffer of the given capacity, and GetWriteData returns the
/// bytes written so far (an empty body right after TCPStartWriteStream).
/// </summary>
public class IPacketStream
{
	public byte[] mBaBuffer;
	public int miPointer;
	public int miWriteSize;

	public IPacketStream(int iCapacity)
	{
		mBaBuffer = new byte[iCapacity];
	}

	public IPacketStream(byte[] BaData)
	{
		mBaBuffer = BaData;
		miWriteSize = BaData.Length;
	}

	// 쓰기 시작 : the body starts empty.
	public void TCPStartWriteStream()
	{
		miPointer = 0;
		miWriteSize = 0;
	}

	public void StartReadStream()
	{
		miPointer = 0;
	}

	public byte ReadByte()
	{
		byte BValue = mBaBuffer[miPointer];
		miPointer += 1;
		return BValue;
	}

	public short ReadInt16()
	{
		short sValue = (short)(mBaBuffer[miPointer] | (mBaBuffer[miPointer + 1] << 8));
		miPointer += 2;
		return sValue;
	}

	public int ReadInt32()
	{
		int iValue = mBaBuffer[miPointer] | (mBaBuffer[miPointer + 1] << 8) | (mBaBuffer[miPointer + 2] << 16) | (mBaBuffer[miPointer + 3] << 24);
		miPointer += 4;
		return iValue;
	}

	public uint ReadUInt32()
	{
		return (uint)ReadInt32();
	}

	public void WriteByte(byte BValue)
	{
		mBaBuffer[miPointer] = BValue;
		miPointer += 1;
		miWriteSize = Math.Max(miWriteSize, miPointer);
	}

	public void WriteInt16(short sValue)
	{
		WriteByte((byte)sValue);
		WriteByte((byte)(sValue >> 8));
	}

	public void WriteInt32(int iValue)
	{
		WriteByte((byte)iValue);
		WriteByte((byte)(iValue >> 8));
		WriteByte((byte)(iValue >> 16));
		WriteByte((byte)(iValue >> 24));
	}

	public void WriteUInt32(uint iValue)
	{
		WriteInt32((int)iValue);
	}

	// A marshalled struct (Packet.StructureToByte) or any raw bytes.
	public void WriteBytes(byte[] BaData)
	{
		System.Buffer.BlockCopy(BaData, 0, mBaBuffer, miPointer, BaData.Length);
		miPointer += BaData.Length;
		miWriteSize = Math.Max(miWriteSize, miPointer);
	}

	public byte[] GetWriteData()
	{
		byte[] BaData = new byte[miWriteSize];
		System.Buffer.BlockCopy(mBaBuffer, 0, BaData, 0, miWriteSize);
		return BaData;
	}
}
