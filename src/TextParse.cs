/*
 * Base class for tab-separated tables. Each line becomes a Queue of its fields, with '|' turned
 * into a newline, and every queue is added to mStringArrayList. LoadFile(string) reads a plain
 * text file from disk, while LoadFile(TextAsset) and LoadLanguageFile first decrypt a
 * DES-encrypted asset. Each loader then calls SetData or SetLanguageData, which subclasses
 * override to consume the queues.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;
using System;
using System.Security.Cryptography;

public class TextParse {
    protected ArrayList mStringArrayList = null;
	FileInfo mFileInfo = null;
	TextReader mTextReader = null;

	string mDESKey = "CHANGEME";

    public TextParse() {
    }

    ~TextParse() {

    }

    public virtual void SetData() {
		
	}

	public virtual void SetLanguageData(string LanguageStr)
	{

	}

    /// <summary>
    /// A missing file returns with an empty list and SetData is not called.
    /// </summary>
    public void LoadFile(string name) {
        mStringArrayList = new ArrayList();
		mFileInfo = new FileInfo( name );
		
		if (mFileInfo == null) {
			return;
		}
		
		if (mFileInfo.Exists == false) {
			return;
		}
		
		mTextReader = mFileInfo.OpenText();
		if (mTextReader == null)
		{
			return;
		}
		
		
		string StrLine = null;
		do
		{
			StrLine = mTextReader.ReadLine();
			if( StrLine != null )
			{
				ParseString( StrLine );
			}
		} while (StrLine != null );
		
		mTextReader.Close();
		mTextReader.Dispose();
		mTextReader = null;
		mFileInfo = null;
		
		SetData();
	}

	/// <summary>
	/// Both key and IV are the ASCII bytes of mDESKey, and DES takes an 8-byte key, so the string
	/// must be eight ASCII characters.
	/// </summary>
	private void MakeStringList(TextAsset oTextAsset)
	{
		Stream sin = new MemoryStream(oTextAsset.bytes);

		DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
		cryptoProvider.Key = Encoding.ASCII.GetBytes (mDESKey);
		cryptoProvider.IV = Encoding.ASCII.GetBytes (mDESKey);
		ICryptoTransform ct = cryptoProvider.CreateDecryptor();
		CryptoStream cs = new CryptoStream (sin, ct, CryptoStreamMode.Read);
		StreamReader sr = new StreamReader(cs);

		mStringArrayList = new ArrayList();

		string StrLine = null;
		do
		{
			StrLine = sr.ReadLine();
			if( StrLine != null )
			{
				ParseString( StrLine );
			}
		} while (StrLine != null );
	}

	public void LoadFile(TextAsset oTextAsset)
	{
		MakeStringList(oTextAsset);
		SetData();
	}

	public void LoadLanguageFile(TextAsset oTextAsset ,string LanguageStr)
	{
		MakeStringList(oTextAsset);
		SetLanguageData(LanguageStr);
	}

	/// <summary>
	/// "101\tSword|Fire\t3" becomes the queue "101", "Sword\nFire", "3", and an empty line becomes
	/// a queue holding one empty string.
	/// </summary>
	public void ParseString(string Str)
	{
		Queue StringList = new Queue();
		string[] str = Str.Split(('\t'));

		for (int i = 0; i < str.Length; i++) {
			string ParseStr = str[i];
			ParseStr = ParseStr.Replace('|', '\n');

			StringList.Enqueue(ParseStr);
		}
		
		mStringArrayList.Add(StringList);
	}
}
