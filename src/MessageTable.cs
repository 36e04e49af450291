using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// 메시지 테이블
public class MessageTable : TextParse
{
	public int miCount;
	private Dictionary<uint, MessageData> mMessageDataDic;

	// Columns: code ( an LM constant ), message. The language files have the same two columns.
	void ReadStringData(MessageData oMessageData, Queue StringList)
	{
		oMessageData.miCode		= Convert.ToUInt32(StringList.Dequeue());
		oMessageData.mMessage	= (string)StringList.Dequeue();
	}

	public override void SetData()
	{
		mMessageDataDic = new Dictionary<uint, MessageData>();

		miCount = 0;
		foreach (Queue StringList in mStringArrayList)
		{
			MessageData oMessageData = new MessageData();
			ReadStringData(oMessageData, StringList);

			// 중복되는 코드가 있으면 건너뛴다
			if (mMessageDataDic.ContainsKey(oMessageData.miCode))
				continue;

			mMessageDataDic.Add(oMessageData.miCode, oMessageData);
			++miCount;
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	// Replaces the text of each loaded code with the language's text.
	public override void SetLanguageData(string LanguageStr)
	{
		foreach (Queue StringList in mStringArrayList)
		{
			MessageData oNewMessageData = new MessageData();
			ReadStringData(oNewMessageData, StringList);

			MessageData oMessageData = Get(oNewMessageData.miCode);
			oMessageData.mMessage = oNewMessageData.mMessage;
		}

		mStringArrayList.Clear();
		mStringArrayList = null;
	}

	public MessageData Get(uint iCode)
	{
		MessageData oMessageData;
		if (!mMessageDataDic.TryGetValue(iCode, out oMessageData))
			return null;

		return oMessageData;
	}
}
