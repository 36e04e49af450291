/*
 * Translates between game requests and server packets: AddSendPacket turns a packet type and an
 * optional body object into a call on NetworkManager, and OnReceive turns each arriving packet
 * into updates of the GameManager, NetworkManager and table singletons through one private Read
 * method per type. A negative packet type marks an error reply carrying a 16-bit code. A few codes
 * trigger re-login, store, block or maintenance handling, and the rest show a generic message.
 * Most Read methods share one layout: an optional 16-bit count followed by fixed-size records,
 * which are copied out with Buffer.BlockCopy and unmarshalled by Packet.ByteToStructure while an
 * int offset tracks the position. State crosses calls: AddSendPacket records the league week type
 * that ReadLeagueRankList later needs, ReadSetCheckInfo saves values that the -997 error path
 * restores, and mStoreURL is set before the popup whose OK handler opens it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// A MonoBehaviour whose instance methods are handed to GameManager popups as callbacks. The static
/// AddSendPacket needs no instance and can be called from anywhere.
/// </summary>
public class NetworkInGame : MonoBehaviour
{
	/// <summary>
	/// Store link read from a -3008 error packet in OnReceive. OKMoveStoreMsg opens it, so it stays
	/// null until that error has arrived.
	/// </summary>
	private string mStoreURL;

	/// <summary>
	/// Routes an outgoing request by type. Types with a body pass oSendPacket to SendClassPacket,
	/// or to SendClassPayPacket for the PT_P_ types. Body-less requests build an empty 4096-byte
	/// IPacketStream, send it through the stream variants and ignore oSendPacket, so null is fine
	/// for them. A type with no case here is dropped without any call.
	/// </summary>
	public static void AddSendPacket(PacketType ePacketType, System.Object oSendPacket)
	{
		switch(ePacketType)
		{
		case PacketType.PT_L_TCP_CHANNEL_INFO:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_L_TCP_CHANNEL_INFO, oSendPacket);
			break;

		case PacketType.PT_G_TCP_LIVE:
			{
				// Body-less request: the stream is opened for writing but nothing is added, so
				// only the packet type goes out. The same pattern repeats for every stream case
				// below.
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_LIVE, stStream);
			}
			break;

		case PacketType.PT_G_TCP_ACCOUNT_REGID:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_ACCOUNT_REGID, oSendPacket);
			break;

		case PacketType.PT_G_TCP_ACCOUNT_LOGIN:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_ACCOUNT_LOGIN, oSendPacket);
			break;

		case PacketType.PT_G_TCP_REFDATA:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_REFDATA, oSendPacket);
			break;

		case PacketType.PT_G_TCP_HERO_LIST:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_HERO_LIST, stStream);
			}
			break;

		case PacketType.PT_G_TCP_ITEM_LIST:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_ITEM_LIST, stStream);
			}
			break;

		case PacketType.PT_G_TCP_LEAGUERANK_LIST:
			{
				// The requested week type is remembered before sending because ReadLeagueRankList
				// uses meLeagueWeekType to choose the reply's record layout and target list. If
				// oSendPacket is not a SendLeagueRankList, this cast throws InvalidCastException
				// and nothing is sent.
				GameManager.Instance.meLeagueWeekType = (LeagueWeekType)((SendLeagueRankList)oSendPacket).mBType;

				NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_LEAGUERANK_LIST, oSendPacket);
			}
			break;

		case PacketType.PT_G_TCP_LEAGUE_REWARD_LIST:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_LEAGUE_REWARD_LIST, stStream);
			}
			break;

		case PacketType.PT_G_TCP_LEAGUE_REWARD:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_LEAGUE_REWARD, stStream);
			}
			break;

		case PacketType.PT_G_TCP_LEAGUE_HERO_INFO:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_LEAGUE_HERO_INFO, oSendPacket);
			break;

		case PacketType.PT_G_TCP_LEAGUE_PRESENT:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_LEAGUE_PRESENT, oSendPacket);
			break;

		case PacketType.PT_G_TCP_MAIL_LIST:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_MAIL_LIST, stStream);
			}

			break;

		case PacketType.PT_G_TCP_MAIL_GET_ITEM:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_MAIL_GET_ITEM, oSendPacket);
			break;

		case PacketType.PT_G_TCP_RANDOM_BOX_OPEN:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_RANDOM_BOX_OPEN, oSendPacket);
			break;

		case PacketType.PT_G_TCP_HERO_REGISTER:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_HERO_REGISTER, oSendPacket);
			break;

		case PacketType.PT_G_TCP_GAMESTART:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_GAMESTART, stStream);
			}
			break;

		case PacketType.PT_G_TCP_GAMEREWARD:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_GAMEREWARD, oSendPacket);
			break;

		case PacketType.PT_G_TCP_ITEM_EQUIP:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_ITEM_EQUIP, oSendPacket);
			break;

		case PacketType.PT_G_TCP_ITEM_UPGRADE:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_ITEM_UPGRADE, oSendPacket);
			break;

		case PacketType.PT_G_TCP_ITEM_EVOLUTION:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_ITEM_EVOLUTION, oSendPacket);
			break;

		case PacketType.PT_G_TCP_ITEM_SELL:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_ITEM_SELL, oSendPacket);
			break;

		case PacketType.PT_G_TCP_ITEM_USE:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_ITEM_USE, oSendPacket);
			break;

		case PacketType.PT_G_TCP_SKILL_LEVELUP:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_SKILL_LEVELUP, oSendPacket);
			break;

		case PacketType.PT_G_TCP_MISSION_LIST:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_MISSION_LIST, stStream);
			}
			break;

		case PacketType.PT_G_TCP_MISSION_UPDATE:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_MISSION_UPDATE, oSendPacket);
			break;

		case PacketType.PT_G_TCP_MISSION_REWARD:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_MISSION_REWARD, oSendPacket);
			break;

		case PacketType.PT_G_TCP_SHOP_ITEM_LIST:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_SHOP_ITEM_LIST, stStream);
			}
			break;

		case PacketType.PT_G_TCP_SHOP_RELOAD:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_SHOP_RELOAD, oSendPacket);
			break;

		case PacketType.PT_G_TCP_SHOP_ITEM_BUY:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_SHOP_ITEM_BUY, oSendPacket);
			break;

		case PacketType.PT_G_TCP_TREASURE_BOX_OPEN:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_TREASURE_BOX_OPEN, oSendPacket);
			break;

		case PacketType.PT_G_TCP_DAILYDUNGEON_REWARD:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_DAILYDUNGEON_REWARD, oSendPacket);
			break;

		case PacketType.PT_G_TCP_EXPLOREDUNGEON_LIST:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPacket((int)PacketType.PT_G_TCP_EXPLOREDUNGEON_LIST, stStream);
			}
			break;

		case PacketType.PT_G_TCP_USE_CUBIC:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_USE_CUBIC, oSendPacket);
			break;

		case PacketType.PT_G_TCP_EXPLOREDUNGEON_OPEN:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_EXPLOREDUNGEON_OPEN, oSendPacket);
			break;

		case PacketType.PT_G_TCP_EXPLOREDUNGEON_START:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_EXPLOREDUNGEON_START, oSendPacket);
			break;

		case PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD:
			NetworkManager.Instance.SendClassPacket((int)PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD, oSendPacket);
			break;

		case PacketType.PT_P_TCP_SET_CHECKINFO:
			// PT_P_ requests go through the Pay variants of the send methods instead of the
			// game-server ones used above.
			NetworkManager.Instance.SendClassPayPacket((int)PacketType.PT_P_TCP_SET_CHECKINFO, oSendPacket);
			break;

		case PacketType.PT_P_TCP_GET_CHECKINFO:
			NetworkManager.Instance.SendClassPayPacket((int)PacketType.PT_P_TCP_GET_CHECKINFO, oSendPacket);
			break;

		case PacketType.PT_P_TCP_LIVE:
			{
				// Same empty-stream pattern as the game-server requests, but sent through
				// SendStreamPayPacket.
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPayPacket((int)PacketType.PT_P_TCP_LIVE, stStream);
			}
			break;

		case PacketType.PT_P_TCP_DISCONNECT:
			{
				IPacketStream stStream = new IPacketStream(4096);
				stStream.TCPStartWriteStream();

				NetworkManager.Instance.SendStreamPayPacket((int)PacketType.PT_P_TCP_DISCONNECT, stStream);
			}
			break;
		}
	}

	/// <summary>
	/// Callback for the waiting popup opened in the -3010 branch of OnReceive. In battle it defers
	/// to GameManager's result-popup connection check. Otherwise it refreshes user data, returns
	/// the UI to the lobby and shows the re-login message.
	/// </summary>
	public void EndReLogin()
	{
		if(GameManager.Instance.mbBattleField)
		{
			GameManager.Instance.EndResultPopupCheckConnection();
		}
		else
		{
			GameManager.Instance.UpdateUserData();

			MainRootUI.HideAllShowUI(MainRootUI.UIType.Lobby);
			GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.NETWORK_RELOGIN, null, null);
		}
	}

	/// <summary>
	/// OK handler of the new-version prompt. It opens mStoreURL, which OnReceive sets just before
	/// showing that prompt.
	/// </summary>
	public void OKMoveStoreMsg()
	{
		Application.OpenURL(mStoreURL);
	}

	/// <summary>
	/// Declining the new-version prompt quits the application; the client does not continue.
	/// </summary>
	public void CancelMoveStoreMsg()
	{
		Application.Quit();
	}

	/// <summary>
	/// The block-user message has only an OK button, and it quits the application.
	/// </summary>
	public void OKBlockUserMsg()
	{
		Application.Quit();
	}

	/// <summary>
	/// Entry point for each received packet. A negative miPacketType marks an error reply for the
	/// request whose type is its absolute value, with a 16-bit error code in the first two data
	/// bytes. Otherwise the type selects a Read method, and afterwards the waiting popup is closed
	/// if it waits on this type.
	/// </summary>
	public void OnReceive(ReceivePacket oReceivePacket)
	{
		if(oReceivePacket.miPacketType < 0)
		{
			// The error code is the first two payload bytes, read in the platform's byte order by
			// BitConverter. ReadStoreURL skips exactly these two bytes when a -3008 payload
			// follows.
			short _sErrorCode = BitConverter.ToInt16(oReceivePacket.mBaPacketData, 0);
			string sMsg = "PacketError : " + oReceivePacket.miPacketType + ", " + _sErrorCode;

			// -997: if both check-info values were saved earlier by ReadSetCheckInfo, they are
			// restored into GameManager, InApp is told setup finished, and the method returns. If
			// either key is missing, control reaches the final return with no popup and no
			// message.
			if(_sErrorCode == -997)
			{
				if(PlayerPrefs.HasKey("InAppCheckIntervalTime"))
				{
					if(PlayerPrefs.HasKey("InAppCheckKey"))
					{
						string sIntervalTime = PlayerPrefs.GetString("InAppCheckIntervalTime", string.Empty);
						string sCheckKey = PlayerPrefs.GetString("InAppCheckKey", string.Empty);

						// Convert.ToInt32 and Convert.ToUInt64 throw FormatException on
						// non-numeric text. ReadSetCheckInfo writes these strings with ToString,
						// so its own values parse back.
						GameManager.Instance.miCheckIntervalTime = Convert.ToInt32(sIntervalTime);
						GameManager.Instance.mlCheckKey = Convert.ToUInt64(sCheckKey);

						InApp.Instance.EndSetCheckInfo();

						return;
					}
				}
}
			else if(_sErrorCode == -3006)
			{
				GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.ALREADY_TAKEN_NICK, null, null);
			}
			else if(_sErrorCode == -3010)
			{
				// -3010: pending sends are dropped, then login, hero list, item list and this
				// week's ranking are queued in that order. The waiting popup is keyed to the
				// ranking reply, the last request queued, so EndReLogin is tied to it.
				NetworkManager.Instance.ClearAllSendQueue();
				AddSendPacket(PacketType.PT_G_TCP_ACCOUNT_LOGIN, new SendLogin(NetworkManager.Instance.mPlatform, NetworkManager.Instance.mUserId, NetworkManager.Instance.mServerVersion));
				AddSendPacket(PacketType.PT_G_TCP_HERO_LIST, null);
				AddSendPacket(PacketType.PT_G_TCP_ITEM_LIST, null);
				// Passing ThisWeek also sets meLeagueWeekType through AddSendPacket, so the
				// ranking reply refills mLeagueRankList, and the index and group come from the
				// last ReadHeroList.
				AddSendPacket(PacketType.PT_G_TCP_LEAGUERANK_LIST, new SendLeagueRankList(GameManager.Instance.miLeagueIndex, GameManager.Instance.miLeagueGroup, (byte)LeagueWeekType.ThisWeek));

				GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_G_TCP_LEAGUERANK_LIST, new GameManager.WaitingPopupCallback(EndReLogin), null);
			}
			else if(_sErrorCode == -3008)
			{
				GameManager.Instance.HideWaitingPopup();
				// -3008: the payload after the error code holds the store link, which is kept in
				// mStoreURL for OKMoveStoreMsg before the prompt appears.
				mStoreURL = ReadStoreURL(oReceivePacket.mBaPacketData);

				GameManager.Instance.ShowMsgPopup(MsgPopupType.OKCancel, LM.MOVE_STORE_NEWVERSION, OKMoveStoreMsg, CancelMoveStoreMsg);
			}
			else if(_sErrorCode == -3039)
			{
				GameManager.Instance.HideWaitingPopup();
				// -3039: any waiting popup is closed first so that the block message, whose OK
				// quits, is what the player sees.
				GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, LM.NETWORK_BLOCK_USER, OKBlockUserMsg);
			}
			else if(_sErrorCode == -3040)
			{
				GameManager.Instance.HideWaitingPopup();
				// -3040: as with the other terminal codes, the waiting popup is hidden before the
				// maintenance popup is shown.
				GameManager.Instance.ShowMaintainancePopup();
			}
			else
			{
				// Any other code: negating the type recovers the request type. Login and
				// registration failures show no generic message; the others show the raw text. For
				// example, type -12 with code -5 shows "PacketError : -12, -5", and iPacketType
				// becomes 12.
				int iPacketType = -oReceivePacket.miPacketType;

				if((iPacketType != (short)PacketType.PT_G_TCP_ACCOUNT_LOGIN)
				   && (iPacketType != (short)PacketType.PT_G_TCP_ACCOUNT_REGID))
				{
					GameManager.Instance.ShowMsgPopup(MsgPopupType.OK, sMsg);
				}

				// The waiting popup is closed only when it waits on the failed request, and the
				// Error callback type lets its owner tell a failure from a normal reply.
				if(iPacketType == (short)GameManager.Instance.meWaitingPacketType)
				{
					GameManager.Instance.HideWaitingPopup(GameManager.HideWatingPopupCallbackType.Error);
				}
			}

			// Error packets never reach the dispatch or the success-path popup check below.
			return;
		}

		// Cases that only break have nothing to decode here, and types with no case are ignored.
		// Both still reach the waiting-popup check below.
		switch(oReceivePacket.miPacketType)
		{
		case (short)PacketType.PT_L_TCP_CHANNEL_INFO:
			ReadChannelInfo(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_LIVE:
			break;

		case (short)PacketType.PT_G_TCP_ACCOUNT_REGID:
			break;

		case (short)PacketType.PT_G_TCP_ACCOUNT_LOGIN:
			ReadLogin(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_REFDATA:
			ReadRefData(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_HERO_LIST:
			ReadHeroList(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_ITEM_LIST:
			ReadItemList(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_LEAGUERANK_LIST:
			ReadLeagueRankList(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_LEAGUE_REWARD_LIST:
			ReadLeagueRewardList(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_LEAGUE_REWARD:
			break;

		case (short)PacketType.PT_G_TCP_LEAGUE_HERO_INFO:
			ReadLeagueHeroInfo(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_LEAGUE_PRESENT:
			break;

		case (short)PacketType.PT_G_TCP_MAIL_LIST:
			ReadMailList(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_MAIL_GET_ITEM:
			break;

		case (short)PacketType.PT_G_TCP_RANDOM_BOX_OPEN:
			ReadRandomBoxOpen(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_HERO_REGISTER:
			break;

		case (short)PacketType.PT_G_TCP_GAMESTART:
			ReadGameStart(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_GAMEREWARD:
			break;

		case (short)PacketType.PT_G_TCP_ITEM_EQUIP:
			break;

		case (short)PacketType.PT_G_TCP_ITEM_UPGRADE:
			break;

		case (short)PacketType.PT_G_TCP_ITEM_EVOLUTION:
			ReadItemCombineEvolve(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_ITEM_SELL:
			break;

		case (short)PacketType.PT_G_TCP_ITEM_USE:
			break;

		case (short)PacketType.PT_G_TCP_SKILL_LEVELUP:
			break;

		case (short)PacketType.PT_G_TCP_MISSION_LIST:
			ReadMissionList(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_MISSION_UPDATE:
			break;

		case (short)PacketType.PT_G_TCP_MISSION_REWARD:
			break;

		case (short)PacketType.PT_G_TCP_SHOP_ITEM_LIST:
			ReadShopItemList(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_SHOP_RELOAD:
			break;

		case (short)PacketType.PT_G_TCP_SHOP_ITEM_BUY:
			ReadShopItemBuy(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_TREASURE_BOX_OPEN:
			ReadTreasureBoxOpen(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_DAILYDUNGEON_REWARD:
			break;

		case (short)PacketType.PT_G_TCP_EXPLOREDUNGEON_LIST:
			ReadExploreDungeonList(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_USE_CUBIC:
			break;

		case (short)PacketType.PT_G_TCP_EXPLOREDUNGEON_OPEN:
			ReadExploreDungeonOpen(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_EXPLOREDUNGEON_START:
			ReadExploreDungeonStart(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_G_TCP_EXPLOREDUNGEON_REWARD:
			ReadExploreDungeonReward(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_P_TCP_SET_CHECKINFO:
			ReadSetCheckInfo(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_P_TCP_GET_CHECKINFO:
			ReadGetCheckInfo(oReceivePacket.mBaPacketData);
			break;

		case (short)PacketType.PT_P_TCP_LIVE:
			break;

		case (short)PacketType.PT_P_TCP_DISCONNECT:
			break;
		}

		// This check runs for every non-error type after the decode above has updated state, so a
		// waiter released with EndReceive sees the new data.
		if(oReceivePacket.miPacketType == (short)GameManager.Instance.meWaitingPacketType)
		{
			GameManager.Instance.HideWaitingPopup(GameManager.HideWatingPopupCallbackType.EndReceive);
		}
	}

	/// <summary>
	/// Offset 2 skips the error code that OnReceive already read. The next
	/// Marshal.SizeOf(ReceiveStoreURL) bytes are copied and unmarshalled. BlockCopy throws
	/// ArgumentException if the packet is shorter than the offset plus the struct size.
	/// </summary>
	private string ReadStoreURL(byte[] BaPacketData)
	{
		int iReadSize = 2;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveStoreURL));
		byte[] BaStructData = new byte[iStructSize];

		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		ReceiveStoreURL stReceiveStoreURL = (ReceiveStoreURL)Packet.ByteToStructure(BaStructData, typeof(ReceiveStoreURL));

		return stReceiveStoreURL.mURL;
	}

	/// <summary>
	/// A single record at offset 0. It copies the server number and the game and pay server
	/// addresses and ports into NetworkManager, where later connections can use them.
	/// </summary>
	private int ReadChannelInfo(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveChannelInfo));
		byte[] BaStructData = new byte[iStructSize];

		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		ReceiveChannelInfo stReceiveChannelInfo = (ReceiveChannelInfo)Packet.ByteToStructure(BaStructData, typeof(ReceiveChannelInfo));

		NetworkManager.Instance.mBServerNo = stReceiveChannelInfo.mBServerNo;
		NetworkManager.Instance.mGameServerIP = stReceiveChannelInfo.mGameServerIP;
		NetworkManager.Instance.miGameServerPort = stReceiveChannelInfo.msGameServerPort;

		NetworkManager.Instance.mPayServerIP = stReceiveChannelInfo.mPayServerIP;
		NetworkManager.Instance.miPayServerPort = stReceiveChannelInfo.msPayServerPort;

		return iReadSize;
	}

	/// <summary>
	/// The payload is two fixed structs back to back: ReceiveLogin, then ReceiveServerValue at the
	/// offset right after it. iReadSize carries that offset and ends as the sum of both sizes.
	/// </summary>
	private int ReadLogin(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveLogin));
		byte[] BaStructData = new byte[iStructSize];

		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		iReadSize += iStructSize;

		ReceiveLogin stReceiveLogin = (ReceiveLogin)Packet.ByteToStructure(BaStructData, typeof(ReceiveLogin));
		GameManager.Instance.mUserNick = stReceiveLogin.mNick;
		GameManager.Instance.miGold = (int)stReceiveLogin.miGold;
		GameManager.Instance.miCubic = (int)stReceiveLogin.miCubic;
		GameManager.Instance.miBuyCubic = (int)stReceiveLogin.miBuyCubic;
		GameManager.Instance.miUserExp = (int)stReceiveLogin.miExp;
		GameManager.Instance.miDailyDungeonTicketCount = stReceiveLogin.mBDailyDungeonTicketCount;

		GameManager.Instance.mServerDateTime = GameManager.ConvertDateTime(stReceiveLogin.mlServerDateTime);
		GameManager.Instance.SetServerLeagueResetDateTime();
		// A fresh login starts with the day-reset flag cleared, after the server time and league
		// reset time have been set from this packet.
		GameManager.Instance.mbServerDayReset = false;

		GameManager.Instance.miDay = stReceiveLogin.mBDay;

		NetworkManager.Instance.miUserIndex = stReceiveLogin.miUserIndex;

		GameManager.Instance.miLoginGold = (int)stReceiveLogin.miLoginGold;

		iStructSize = Marshal.SizeOf(typeof(ReceiveServerValue));
		BaStructData = new byte[iStructSize];

		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		iReadSize += iStructSize;

		ReceiveServerValue stReceiveServerValue = (ReceiveServerValue)Packet.ByteToStructure(BaStructData, typeof(ReceiveServerValue));
		GameManager.Instance.mServerValue.SetData(stReceiveServerValue);

		// Inventory capacity is derived after SetData from the server's base count plus the client
		// constant DEF.EXTRA_INVENTORY_COUNT. For example, a base of 50 gives 50 plus that
		// constant.
		GameManager.Instance.miInventoryMaxCount = GameManager.Instance.mServerValue.miInvenBaseCount + DEF.EXTRA_INVENTORY_COUNT;

		return iReadSize;
	}

	/// <summary>
	/// One reference-data packet carries one table. Byte 0 names the table, and the matching reader
	/// starts at offset 1 and returns the offset after its data. An unrecognised table byte is
	/// ignored, and 1 is returned.
	/// </summary>
	private int ReadRefData(byte[] BaPacketData)
	{
		int iReadSize = 0;

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;

		byte cTableName = stStream.ReadByte();
		iReadSize += 1;

		switch(cTableName)
		{
		case (byte)DEF.REF_TABLE_TYPE.Hero:
			iReadSize = ReadRefHeroList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.Monster:
			iReadSize = ReadRefMonsterList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.Boss:
			iReadSize = ReadRefBossList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.Exp:
			iReadSize = ReadRefExpList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.ItemGrade:
			iReadSize = ReadRefItemGradeList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.DailyDungeon:
			iReadSize = ReadRefDailyDungeonList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.ExploreDungeonDrop:
			iReadSize = ReadRefExploreDungeonDropList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.Shop:
			iReadSize = ReadRefShopList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.ShopItem:
			iReadSize = ReadRefShopItemList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.Skill:
			iReadSize = ReadRefSkillList(BaPacketData, iReadSize);
			break;

		case (byte)DEF.REF_TABLE_TYPE.SkillPrice:
			iReadSize = ReadRefSkillPriceList(BaPacketData, iReadSize);
			break;
		}

		return iReadSize;
	}

	/// <summary>
	/// Layout shared by the code-keyed ReadRef readers: a 16-bit count at iReadSize, then that many
	/// fixed-size records. For example, starting at 1 with a count of 3 and a 40-byte record, the
	/// method returns 1 + 2 + 120 = 123. Records update only heroes already in HeroTable.
	/// </summary>
	private int ReadRefHeroList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefHero));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		// The stream reads only the count. Records are copied straight from the byte array at
		// iReadSize, so that running offset must step past the 2-byte count by hand.
		stStream.miPointer = iReadSize;

		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;

		HeroTable stHeroTable = GameManager.Instance.mHeroTable;
		// A count that arrives as a negative short makes the loop run zero times.
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefHero stReceiveRefHero = (ReceiveRefHero)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefHero));

			HeroData stHeroData = stHeroTable.Get(stReceiveRefHero.miCode);
			if(stHeroData != null)
			{
				stHeroData.SetRefData(stReceiveRefHero);
			}

			// The offset advances outside the null check, so a record with an unknown code is
			// skipped and the next record still starts in the right place.
			iReadSize += iStructSize;
		}

		return iReadSize;
	}

	/// <summary>
	/// Same layout as ReadRefHeroList. Existing MonsterTable entries are updated by code, and
	/// unknown codes are skipped.
	/// </summary>
	private int ReadRefMonsterList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefMonster));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;

		MonsterTable stTable = GameManager.Instance.mMonsterTable;
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefMonster stReceiveRef = (ReceiveRefMonster)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefMonster));

			MonsterData stData = stTable.Get(stReceiveRef.miCode);
			if(stData != null)
			{
				stData.SetRefData(stReceiveRef);
			}
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// Same layout as ReadRefHeroList, applied to existing BossTable entries by code.
	/// </summary>
	private int ReadRefBossList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefBoss));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;

		BossTable stTable = GameManager.Instance.mBossTable;
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefBoss stReceiveRef = (ReceiveRefBoss)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefBoss));

			BossData stData = stTable.Get(stReceiveRef.miCode);
			if(stData != null)
			{
				stData.SetRefData(stReceiveRef);
			}
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// Every record becomes a new ExpData appended to ExpTable instead of updating an existing
	/// entry. The table is sorted once after the loop, so its order holds only after this returns.
	/// </summary>
	private int ReadRefExpList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefExp));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;

		ExpTable stTable = GameManager.Instance.mExpTable;
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefExp stReceiveRef = (ReceiveRefExp)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefExp));

			ExpData stData = new ExpData();
			stData.SetRefData(stReceiveRef);
			
			stTable.AddExpData(stData);
			
			iReadSize += iStructSize;
		}
		
		stTable.SortExpData();
		
		return iReadSize;
	}

	/// <summary>
	/// Records are keyed by grade byte, not by code. Precondition: every grade sent must already
	/// exist in ItemGradeTable, because the lookup result is used directly and a missing grade
	/// throws NullReferenceException.
	/// </summary>
	private int ReadRefItemGradeList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefItemGrade));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;

		ItemGradeTable stTable = GameManager.Instance.mItemGradeTable;
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefItemGrade stReceiveRef = (ReceiveRefItemGrade)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefItemGrade));

			ItemGradeData stData = GameManager.Instance.mItemGradeTable.Get(stReceiveRef.mBGrade);
			stData.SetRefData(stReceiveRef);
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// Same layout as ReadRefHeroList, updating existing DailyDungeonTable entries by code.
	/// </summary>
	private int ReadRefDailyDungeonList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefDailyDungeon));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;

		DailyDungeonTable stTable = GameManager.Instance.mDailyDungeonTable;
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefDailyDungeon stReceiveRef = (ReceiveRefDailyDungeon)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefDailyDungeon));

			DailyDungeonData stData = stTable.Get(stReceiveRef.miCode);
			if(stData != null)
			{
				stData.SetRefData(stReceiveRef);
			}
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// Each record is appended as new drop data. Afterwards every explore dungeon is relinked to
	/// the drop data for its difficulty.
	/// </summary>
	private int ReadRefExploreDungeonDropList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefExploreDungeonDrop));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;

		ExploreDungeonDropTable stTable = GameManager.Instance.mExploreDungeonDropTable;
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefExploreDungeonDrop stReceiveRef = (ReceiveRefExploreDungeonDrop)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefExploreDungeonDrop));

			ExploreDungeonDropData stData = new ExploreDungeonDropData();
			stData.SetRefData(stReceiveRef);

			stTable.AddExploreDungeonDropData(stData);
			
			iReadSize += iStructSize;
		}

		// This relink runs even when the count is zero. It reads ExploreDungeonTable, so that
		// table must already hold its dungeons, and it replaces any earlier link on each one.
		ExploreDungeonTable stExploreDungeonTable = GameManager.Instance.mExploreDungeonTable;
		for(int i = 0; i < stExploreDungeonTable.miCount; i++)
		{
			ExploreDungeonData stExploreDungeonData = stExploreDungeonTable.GetByIndex(i);
			stExploreDungeonData.mExploreDungeonDropData = stTable.GetDifficulty(stExploreDungeonData.miDifficulty);
		}

		return iReadSize;
	}

	/// <summary>
	/// Same layout as ReadRefHeroList, but shops are looked up by miShopCode, and unknown shop
	/// codes are skipped.
	/// </summary>
	private int ReadRefShopList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefShop));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;
		
		ShopTable stTable = GameManager.Instance.mShopTable;
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefShop stReceiveRef = (ReceiveRefShop)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefShop));

			ShopData stData = stTable.Get(stReceiveRef.miShopCode);
			if(stData != null)
			{
				stData.SetRefData(stReceiveRef);
			}
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// Like the Exp table, each record is appended as a new ShopItemData, with no lookup and no
	/// sorting.
	/// </summary>
	private int ReadRefShopItemList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefShopItem));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;
		
		ShopItemTable stTable = GameManager.Instance.mShopItemTable;
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefShopItem stReceiveRef = (ReceiveRefShopItem)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefShopItem));

			ShopItemData stData = new ShopItemData();
			stData.SetRefData(stReceiveRef);
			
			stTable.AddShopItemData(stData);
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// Same layout as ReadRefHeroList, updating existing SkillTable entries by code.
	/// </summary>
	private int ReadRefSkillList(byte[] BaPacketData, int iReadSize)
	{
		int iStructSize = Marshal.SizeOf(typeof(ReceiveRefSkill));

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;
		
		SkillTable stTable = GameManager.Instance.mSkillTable;
		for(int i = 0; i < sRefDataCount; i++)
		{
			byte[] BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveRefSkill stReceiveRef = (ReceiveRefSkill)Packet.ByteToStructure(BaStructData, typeof(ReceiveRefSkill));

			SkillData stData = stTable.Get(stReceiveRef.miCode);
			if(stData != null)
			{
				stData.SetRefData(stReceiveRef);
			}
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// There are no fixed records here. The count is followed by that many 32-bit prices read
	/// through the stream itself. miPriceList is replaced by a new array of exactly that length,
	/// and a negative count makes the array allocation throw OverflowException.
	/// </summary>
	private int ReadRefSkillPriceList(byte[] BaPacketData, int iReadSize)
	{
		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRefDataCount = stStream.ReadInt16();
		iReadSize += 2;
		
		SkillTable stTable = GameManager.Instance.mSkillTable;
		stTable.miPriceList = new int[sRefDataCount];
		
		for(int i = 0; i < sRefDataCount; i++)
		{
			stTable.miPriceList[i] = stStream.ReadInt32(); iReadSize += 2;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// The payload is a count, that many ReceiveHero records, then one ReceiveLeague record. Each
	/// hero updates its HeroTable entry and, when it names an explore dungeon, that dungeon's hero
	/// link, remaining time and ticket. The trailing record sets the league index, group, score and
	/// reward count that the -3010 re-login sends back.
	/// </summary>
	private int ReadHeroList(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize;
		byte[] BaStructData;

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;

		short sHeroCount = stStream.ReadInt16();
		iReadSize += 2;

		HeroTable stHeroTable = GameManager.Instance.mHeroTable;
		ExploreDungeonTable stExploreDungeonTable = GameManager.Instance.mExploreDungeonTable;

		iStructSize = Marshal.SizeOf(typeof(ReceiveHero));
		for(int i = 0; i < sHeroCount; i++)
		{
			BaStructData = new byte[iStructSize];

			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveHero stReceiveHero = (ReceiveHero)Packet.ByteToStructure(BaStructData, typeof(ReceiveHero));

			HeroData stHeroData = stHeroTable.Get(stReceiveHero.miCode);
			if(stHeroData != null)
			{
				stHeroData.SetHeroData(stReceiveHero);
			}

			// If the hero's dungeon code matches no dungeon, no dungeon is touched. Dungeons not
			// named by any hero in this packet keep their previous hero, time and ticket.
			ExploreDungeonData stExploreDungeonData = stExploreDungeonTable.Get(stReceiveHero.miExploreDungeonCode);
			if(stExploreDungeonData != null)
			{
				stExploreDungeonData.mHeroData = stHeroData;

				// Zero stays exactly zero. Any other value v becomes v*60+60, so 5 gives 360;
				// without this split, 0 would become 60.
				if(stReceiveHero.msRemainExploreTime == 0)
				{
					stExploreDungeonData.mfRemainExploreTime = 0.0f;
				}
				else
				{
					stExploreDungeonData.mfRemainExploreTime = (stReceiveHero.msRemainExploreTime * 60) + 60;
				}

				// A positive ticket code attaches a new Item with count 1. Zero clears any ticket
				// set by an earlier list.
				if(stReceiveHero.miExploreTicketItemCode > 0)
				{
					Item stTicket = new Item();
					stTicket.SetItemData(stReceiveHero.miExploreTicketItemCode, 1);

					stExploreDungeonData.mTicketItem = stTicket;
				}
				else
				{
					stExploreDungeonData.mTicketItem = null;
				}
			}

			iReadSize += iStructSize;
		}

		// This record is read at the offset left after the last hero record, so the ReceiveHero
		// size must match the sent layout for the league fields to line up.
		iStructSize = Marshal.SizeOf(typeof(ReceiveLeague));
		BaStructData = new byte[iStructSize];

		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		ReceiveLeague stReceiveLeague = (ReceiveLeague)Packet.ByteToStructure(BaStructData, typeof(ReceiveLeague));	
		GameManager.Instance.miLeagueIndex = (int)stReceiveLeague.miLeagueIndex;
		GameManager.Instance.miLeagueGroup = (int)stReceiveLeague.miLeagueGroup;
		GameManager.Instance.miScore = (int)stReceiveLeague.miScore;
		GameManager.Instance.miLeagueRewardCount = (int)stReceiveLeague.msRewardCnt;
		iReadSize += iStructSize;

		return iReadSize;
	}

	/// <summary>
	/// Rebuilds the inventory from scratch: mInvenItemList is cleared, then each record is added
	/// through AddInventory in packet order.
	/// </summary>
	private int ReadItemList(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveItem));
		byte[] BaStructData;

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;

		short sItemCount = stStream.ReadInt16();
		iReadSize += 2;

		GameManager.Instance.mInvenItemList.Clear();
		for(int i = 0; i < sItemCount; i++)
		{
			BaStructData = new byte[iStructSize];

			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveItem stReceiveItem = (ReceiveItem)Packet.ByteToStructure(BaStructData, typeof(ReceiveItem));

			ItemData itemData = GameManager.Instance.mItemTable.Get(stReceiveItem.miCode);

			// Integer division keeps the digits above the eighth as the type code. For example,
			// 312345678 / 100000000 gives 3.
			uint uItemTypeCode = stReceiveItem.miCode / 100000000u;
			// Consumables become one Item holding the full count. Anything else is split into
			// msCount separate one-count Items, so a count of 3 adds three entries and a count of
			// 0 adds none.
			if(uItemTypeCode == (uint)DEF.ITEM_TYPE_CODE.Consum)
			{
				Item item = new Item();
				item.SetItemData(stReceiveItem.miCode, (int)stReceiveItem.msCount);

				GameManager.Instance.AddInventory(item);
			}
			else
			{
				for(int j = 0; j < stReceiveItem.msCount; j++)
				{
					Item item = new Item();
					item.SetItemData(stReceiveItem.miCode, 1);
					
					GameManager.Instance.AddInventory(item);
				}
			}

			iReadSize += iStructSize;
		}

		return iReadSize;
	}

	/// <summary>
	/// meLeagueWeekType, set when the request was sent, decides both the record size and which list
	/// is refilled. The chosen list is cleared first, so a reply replaces the list instead of
	/// extending it.
	/// </summary>
	private int ReadLeagueRankList(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize;
		byte[] BaStructData;
		
		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sCount = stStream.ReadInt16();
		iReadSize += 2;

		iStructSize = 0;
		List<LeagueRank> stList = null;
		
		if(GameManager.Instance.meLeagueWeekType == LeagueWeekType.ThisWeek)
		{
			iStructSize = Marshal.SizeOf(typeof(ReceiveLeagueRank));
			stList = GameManager.Instance.mLeagueRankList;
		}
		else if(GameManager.Instance.meLeagueWeekType == LeagueWeekType.LastWeek)
		{
			iStructSize = Marshal.SizeOf(typeof(ReceiveLastLeagueRank));
			stList = GameManager.Instance.mLastLeagueRankList;
		}

		stList.Clear();

		LeagueRank stRank = null;
		// The value stays -1 unless a LastWeek record is read, which covers every ThisWeek reply
		// and an empty LastWeek one. Otherwise the index and group end as the last record's
		// values.
		GameManager.Instance.miLastLeagueIndex = -1;

		for(int i = 0; i < sCount; i++)
		{
			BaStructData = new byte[iStructSize];

			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);

			if(GameManager.Instance.meLeagueWeekType == LeagueWeekType.ThisWeek)
			{
				ReceiveLeagueRank stLeague = (ReceiveLeagueRank)Packet.ByteToStructure(BaStructData, typeof(ReceiveLeagueRank));

				stRank = new LeagueRank();
				stRank.mNick = stLeague.mNick;
				stRank.miHeroCode = stLeague.miHeroCode;
				stRank.miScore = (int)stLeague.miScore;
				// ThisWeek records carry no rank field, so miRank keeps whatever a new LeagueRank
				// starts with. Every entry begins with no present sent.
				stRank.mbSendPresent = false;
			}
			else if(GameManager.Instance.meLeagueWeekType == LeagueWeekType.LastWeek)
			{
				ReceiveLastLeagueRank stLeague = (ReceiveLastLeagueRank)Packet.ByteToStructure(BaStructData, typeof(ReceiveLastLeagueRank));

				GameManager.Instance.miLastLeagueIndex = (int)stLeague.miLeagueIndex;
				GameManager.Instance.miLastLeagueGroup = (int)stLeague.miLeagueGroup;

				stRank = new LeagueRank();
				stRank.miRank = stLeague.msRank;
				stRank.mNick = stLeague.mNick;
				stRank.miHeroCode = stLeague.miHeroCode;
				stRank.miScore = (int)stLeague.miScore;
				stRank.mbSendPresent = false;
			}

			stList.Add(stRank);

			iReadSize += iStructSize;
		}
		
		// This runs only after the list is complete, so the present-status update sees every new
		// entry.
		GameManager.Instance.UpdateLeagueUserPresentStatus();

		return iReadSize;
	}

	/// <summary>
	/// The layout is a count followed by ReceiveLeagueReward records. The return value is 2 plus
	/// the count times the record size.
	/// </summary>
	private int ReadLeagueRewardList(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveLeagueReward));
		byte[] BaStructData;

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;

		short sCount = stStream.ReadInt16();
		iReadSize += 2;

		for(int i = 0; i < sCount; i++)
		{
			BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveLeagueReward stLeagueReward = (ReceiveLeagueReward)Packet.ByteToStructure(BaStructData, typeof(ReceiveLeagueReward));

			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// The reply is a single record at offset 0 with no count prefix. It fills the hero info of the
	/// rank entry GameManager reports as selected, so a selection must exist by the time this reply
	/// arrives.
	/// </summary>
	private int ReadLeagueHeroInfo(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveLeagueHeroInfo));
		byte[] BaStructData;

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;

		BaStructData = new byte[iStructSize];
		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		ReceiveLeagueHeroInfo stReceiveLeagueHeroInfo = (ReceiveLeagueHeroInfo)Packet.ByteToStructure(BaStructData, typeof(ReceiveLeagueHeroInfo));

		LeagueRank stLeagueRank = GameManager.Instance.GetSelectLeagueRank();
		stLeagueRank.mHeroInfo = stReceiveLeagueHeroInfo.mHeroInfo;

		return iReadSize;
	}

	/// <summary>
	/// Replaces mMailList with one Mail per record, in packet order.
	/// </summary>
	private int ReadMailList(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveMail));
		byte[] BaStructData;

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;

		short sCount = stStream.ReadInt16();
		iReadSize += 2;

		GameManager.Instance.mMailList.Clear();
		for(int i = 0; i < sCount; i++)
		{
			BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveMail stReceiveMail = (ReceiveMail)Packet.ByteToStructure(BaStructData, typeof(ReceiveMail));

			Mail stMail = new Mail();
			stMail.SetData(stReceiveMail);

			GameManager.Instance.mMailList.Add(stMail);
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// Each reward record is passed in packet order to the same mRandomBoxRewardData through
	/// SetData. Nothing in this method clears that object first.
	/// </summary>
	private int ReadRandomBoxOpen(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveReward));
		byte[] BaStructData;

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;

		short sRewardCount = stStream.ReadInt16();
		iReadSize += 2;

		for(int i = 0; i < sRewardCount; i++)
		{
			BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveReward stReceiveReward = (ReceiveReward)Packet.ByteToStructure(BaStructData, typeof(ReceiveReward));
			
			GameManager.Instance.mRandomBoxRewardData.SetData(stReceiveReward);

			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// The payload is one 32-bit value at the start of the data, with no count prefix. It is stored
	/// as miRewardKey.
	/// </summary>
	private int ReadGameStart(byte[] BaPacketData)
	{
		int iReadSize = 0;

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();

		GameManager.Instance.miRewardKey = stStream.ReadInt32();
		iReadSize += 2;

		return iReadSize;
	}

	/// <summary>
	/// The payload is a single unsigned 32-bit item code, stored for the evolution result.
	/// </summary>
	private int ReadItemCombineEvolve(byte[] BaPacketData)
	{
		int iReadSize = 0;
		
		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		
		GameManager.Instance.miCombineEvolveItemCode = stStream.ReadUInt32();
		iReadSize += 2;
		
		return iReadSize;
	}

	/// <summary>
	/// Same count-and-records layout. Existing MissionTable entries are updated by code, and
	/// unknown codes are skipped while the offset still advances.
	/// </summary>
	private int ReadMissionList(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveMission));
		byte[] BaStructData;
		
		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sMissionCount = stStream.ReadInt16();
		iReadSize += 2;

		for(int i = 0; i < sMissionCount; i++)
		{
			BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveMission stReceiveData = (ReceiveMission)Packet.ByteToStructure(BaStructData, typeof(ReceiveMission));
			
			MissionData stMissionData = GameManager.Instance.mMissionTable.Get(stReceiveData.miCode);
			if(stMissionData != null)
			{
				stMissionData.SetMissionData(stReceiveData);
			}
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// There are no structs here. The count is followed by 4-byte dungeon codes read through the
	/// stream. Each listed dungeon must exist in ExploreDungeonTable, because the lookup result is
	/// used directly.
	/// </summary>
	private int ReadExploreDungeonList(byte[] BaPacketData)
	{
		int iReadSize = 0;

		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sDungeonCount = stStream.ReadInt16();
		iReadSize += 2;

		for(int i = 0; i < sDungeonCount; i++)
		{
			uint uiExploreDungeonCode = stStream.ReadUInt32();
			
			ExploreDungeonData stExploreDungeonData = GameManager.Instance.mExploreDungeonTable.Get(uiExploreDungeonCode);
			stExploreDungeonData.mbOpen = true;		//이미 오픈된 탐사 던전
			
			// Only listed dungeons are changed. Nothing here sets mbOpen back to false for
			// dungeons missing from the list.
			iReadSize += 4;
		}
		
		return iReadSize;
	}

	private int ReadExploreDungeonOpen(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveExploreDungeonOpen));
		byte[] BaStructData;
		
		BaStructData = new byte[iStructSize];
		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		ReceiveExploreDungeonOpen stReceiveExploreDungeon = (ReceiveExploreDungeonOpen)Packet.ByteToStructure(BaStructData, typeof(ReceiveExploreDungeonOpen));

		return iReadSize;
	}

	/// <summary>
	/// A single record at offset 0. Only the remaining time of the dungeon it names changes, using
	/// the same rule as ReadHeroList: zero stays zero, and v becomes v*60+60.
	/// </summary>
	private int ReadExploreDungeonStart(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveExploreDungeonStart));
		byte[] BaStructData;
		
		BaStructData = new byte[iStructSize];
		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		ReceiveExploreDungeonStart stReceiveExploreDungeon = (ReceiveExploreDungeonStart)Packet.ByteToStructure(BaStructData, typeof(ReceiveExploreDungeonStart));
		
		ExploreDungeonData stExploreDungeon = GameManager.Instance.mExploreDungeonTable.Get(stReceiveExploreDungeon.miCode);
		if(stReceiveExploreDungeon.msRemainExploreTime == 0)
		{
			stExploreDungeon.mfRemainExploreTime = 0.0f;
		}
		else
		{
			stExploreDungeon.mfRemainExploreTime = (stReceiveExploreDungeon.msRemainExploreTime * 60) + 60;
		}

		return iReadSize;
	}

	/// <summary>
	/// mExploreDungeonReward is reset, then rewards are accumulated. Item records add an Item whose
	/// count is miValue, and Gold and HeroExp records add miValue to their totals. For example,
	/// Gold 100, Gold 50 and HeroExp 30 give miGold 150 and miHeroExp 30.
	/// </summary>
	private int ReadExploreDungeonReward(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveReward));
		byte[] BaStructData;
		
		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sRewardCount = stStream.ReadInt16();
		iReadSize += 2;

		ExploreDungeonReward stReward = GameManager.Instance.mExploreDungeonReward;
		stReward.Reset();
		
		for(int i = 0; i < sRewardCount; i++)
		{
			BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveReward stReceiveReward = (ReceiveReward)Packet.ByteToStructure(BaStructData, typeof(ReceiveReward));

			// The Item test is a separate if from the Gold and HeroExp chain, but a record has one
			// type, so at most one branch applies. Other types change nothing but still advance
			// the offset.
			if(stReceiveReward.mBRewardType == (byte)DEF.REWARD_TYPE.Item)
			{
				Item stItem = new Item();
				stItem.SetItemData(stReceiveReward.miItemCode, (int)stReceiveReward.miValue);

				stReward.mItemList.Add(stItem);
			}

			if(stReceiveReward.mBRewardType == (byte)DEF.REWARD_TYPE.Gold)
			{
				stReward.miGold += (int)stReceiveReward.miValue;
			}
			else if(stReceiveReward.mBRewardType == (byte)DEF.REWARD_TYPE.HeroExp)
			{
				stReward.miHeroExp += (int)stReceiveReward.miValue;
			}
			
			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// Each record overwrites the item arrays and buyable flags of the existing ShopData it names,
	/// so every shop code sent must already be in ShopTable.
	/// </summary>
	private int ReadShopItemList(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveShopItem));
		byte[] BaStructData;
		
		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sShopCount = stStream.ReadInt16();
		iReadSize += 2;

		for(int i = 0; i < sShopCount; i++)
		{
			BaStructData = new byte[iStructSize];
			
			System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
			ReceiveShopItem stReceiveData = (ReceiveShopItem)Packet.ByteToStructure(BaStructData, typeof(ReceiveShopItem));
			
			ShopData stShopData = GameManager.Instance.mShopTable.Get(stReceiveData.miShopCode);
			stShopData.miaShopItemCode = stReceiveData.miaShopItemCode;
			stShopData.miaItemCode = stReceiveData.miaItemCode;
			stShopData.mBaShopItemBuyable = stReceiveData.mBaShopItemBuyable;

			// Unlike the explore timers, this has no zero case: 0 gives 60 and 2 gives 180.
			stShopData.mfRemainReloadTime = (stReceiveData.miRemainReloadTime * 60) + 60;

			iReadSize += iStructSize;
		}
		
		return iReadSize;
	}

	/// <summary>
	/// A single ReceiveReward at offset 0. The return value is that struct's size.
	/// </summary>
	private int ReadShopItemBuy(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveReward));
		byte[] BaStructData;
		
		BaStructData = new byte[iStructSize];
		
		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		iReadSize += iStructSize;

		ReceiveReward stReceiveReward = (ReceiveReward)Packet.ByteToStructure(BaStructData, typeof(ReceiveReward)); 
		
		return iReadSize;
	}

	/// <summary>
	/// The payload is a count followed by 4-byte item codes read through the stream.
	/// miaTreasureBoxItem is replaced by an array of exactly that length, so a count of 0 leaves an
	/// empty array, not null.
	/// </summary>
	private int ReadTreasureBoxOpen(byte[] BaPacketData)
	{
		int iReadSize= 0;
		
		IPacketStream stStream = new IPacketStream(BaPacketData);
		stStream.StartReadStream();
		stStream.miPointer = iReadSize;
		
		short sShopItemCount = stStream.ReadInt16();
		iReadSize += 2;

		GameManager.Instance.miaTreasureBoxItem = new uint[sShopItemCount];

		for(int i = 0; i < sShopItemCount; i++)
		{
			GameManager.Instance.miaTreasureBoxItem[i] = stStream.ReadUInt32();

			iReadSize += 4;
		}

		return iReadSize;
	}

	/// <summary>
	/// Stores the check key and interval in GameManager and saves both as decimal strings in
	/// PlayerPrefs. The -997 branch of OnReceive reads these two keys back when both exist.
	/// </summary>
	private int ReadSetCheckInfo(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveSetCheckInfo));
		byte[] BaStructData;
		
		BaStructData = new byte[iStructSize];
		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		iReadSize += iStructSize;

		ReceiveSetCheckInfo stReceiveSetCheckInfo = (ReceiveSetCheckInfo)Packet.ByteToStructure(BaStructData, typeof(ReceiveSetCheckInfo));

		GameManager.Instance.mlCheckKey = stReceiveSetCheckInfo.mlCheckKey;
		GameManager.Instance.miCheckIntervalTime = stReceiveSetCheckInfo.miCheckIntervalTime;

		string sIntervalTime = GameManager.Instance.miCheckIntervalTime.ToString();
		string sCheckKey = GameManager.Instance.mlCheckKey.ToString();

		// Both keys have to be written, because the restore path in OnReceive checks for both
		// before using either.
		PlayerPrefs.SetString("InAppCheckIntervalTime", sIntervalTime);
		PlayerPrefs.SetString("InAppCheckKey", sCheckKey);

		return iReadSize;
	}

	/// <summary>
	/// A single record at offset 0. Its result code and cubic count are copied into GameManager's
	/// miCheckPayState and miCheckOK_Cubic.
	/// </summary>
	private int ReadGetCheckInfo(byte[] BaPacketData)
	{
		int iReadSize = 0;
		int iStructSize = Marshal.SizeOf(typeof(ReceiveGetCheckInfo));
		byte[] BaStructData;
		
		BaStructData = new byte[iStructSize];
		System.Buffer.BlockCopy(BaPacketData, iReadSize, BaStructData, 0, iStructSize);
		iReadSize += iStructSize;

		ReceiveGetCheckInfo stReceiveGetCheckInfo = (ReceiveGetCheckInfo)Packet.ByteToStructure(BaStructData, typeof(ReceiveGetCheckInfo));

		GameManager.Instance.miCheckPayState = stReceiveGetCheckInfo.miRet;
		GameManager.Instance.miCheckOK_Cubic = stReceiveGetCheckInfo.miCubic;

		return iReadSize;
	}
}
