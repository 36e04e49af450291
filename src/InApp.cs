using UnityEngine;
using System.Collections;

/// <summary>
/// Cash purchases of shop items (ShopUI.BuyShopItem), checked by the pay server:
/// 1. Buy sends PT_P_TCP_SET_CHECKINFO; ReadSetCheckInfo keeps the check key, then EndSetCheckInfo
///    runs (after error -997 NetworkInGame restores the kept key and calls it itself).
/// 2. EndSetCheckInfo asks the store's billing to buy the product (the shop item code). A purchase
///    that is not paid (cancelled) ends there: nothing is granted and nothing is sent.
/// 3. A paid purchase goes to SendBuyData: the order id, receipt and item stay in PlayerPrefs
///    (InAppParam1, InAppParam2, InAppItemID) until the pay server answers, so that ShopUI sends them
///    again if the answer never came; PT_P_TCP_GET_CHECKINFO carries them to the pay server.
/// 4. EndGetCheckInfo: miCheckPayState CHECK_PAY_OK means the pay server accepted the receipt, and
///    the cubic it reports is added.
/// </summary>
public class InApp
{
	public const int CHECK_PAY_OK = 1;

	private static InApp sInstance;

	private uint miShopItemCode;

	public static InApp Instance
	{
		get
		{
			if(sInstance == null)
			{
				sInstance = new InApp();
			}

			return sInstance;
		}
	}

	public void Buy(uint iShopItemCode, int iSlotIndex)
	{
		miShopItemCode = iShopItemCode;

		NetworkInGame.AddSendPacket(PacketType.PT_P_TCP_SET_CHECKINFO, new SendSetCheckInfo(NetworkManager.Instance.miUserIndex, iShopItemCode, (byte)(iSlotIndex + 1)));
		GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_P_TCP_SET_CHECKINFO, EndSetCheckInfo);
	}

	public void EndSetCheckInfo()
	{
		// The -997 path comes here with the waiting popup still up.
		GameManager.Instance.HideWaitingPopup();

		Billing.Purchase(miShopItemCode.ToString(), EndPurchase);
	}

	private void EndPurchase(Billing.Result oResult)
	{
		// 결제 취소 또는 미결제 : nothing granted, nothing sent.
		if(oResult.Paid == false)
		{
			return;
		}

		SendBuyData(oResult.Signature, oResult.OrderId, oResult.Receipt, miShopItemCode);
	}

	public void SendBuyData(string sSignature, string sOrderID, string sReceipt, uint iShopItemCode)
	{
		PlayerPrefs.SetString("InAppParam1", sOrderID);
		PlayerPrefs.SetString("InAppParam2", sReceipt);
		PlayerPrefs.SetInt("InAppItemID", (int)iShopItemCode);

		NetworkInGame.AddSendPacket(PacketType.PT_P_TCP_GET_CHECKINFO, new SendGetCheckInfo(NetworkManager.Instance.miUserIndex, GameManager.Instance.mlCheckKey, iShopItemCode, sOrderID, sReceipt, sSignature));
		GameManager.Instance.ShowWaitingPopup("Waiting...", PacketType.PT_P_TCP_GET_CHECKINFO, EndGetCheckInfo);
	}

	public void EndGetCheckInfo()
	{
		// The pay server has answered for this receipt, so it is not sent again.
		PlayerPrefs.DeleteKey("InAppParam1");
		PlayerPrefs.DeleteKey("InAppParam2");
		PlayerPrefs.DeleteKey("InAppItemID");
		PlayerPrefs.DeleteKey("InAppCheckIntervalTime");
		PlayerPrefs.DeleteKey("InAppCheckKey");

		if(GameManager.Instance.miCheckPayState == CHECK_PAY_OK)
		{
			int iCubic = (int)GameManager.Instance.miCheckOK_Cubic;
			GameManager.Instance.miBuyCubic += iCubic;
			GameManager.Instance.AddCubic(iCubic);
		}
	}
}
