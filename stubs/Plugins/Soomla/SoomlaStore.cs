// Stand-in for the Soomla store plug-in (SoomlaStore, StoreInfo): answers unpaid. A purchase
// the game asks for is cancelled at once and nothing is bought; only a test's own call,
// SoomlaStore.CompleteNextPurchaseForTest(receipt, signature), makes the next purchase succeed.
// A success does what the plug-in's Android side does: it leaves the receipt and signature in
// the files AndroidReceiptData / AndroidSignatureData under persistentDataPath (the game reads
// them there, see AppAndroidPurchaseData) and raises OnMarketPurchase.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Soomla.Store
{
	public static class StoreInfo
	{
		private static IStoreAssets s_assets;

		public static void SetStoreAssets(IStoreAssets assets)
		{
			s_assets = assets;
		}

		internal static List<PurchasableVirtualItem> GetPurchasableItems()
		{
			List<PurchasableVirtualItem> items = new List<PurchasableVirtualItem>();
			if (s_assets == null) return items;
			if (s_assets.GetCurrencyPacks() != null) items.AddRange(s_assets.GetCurrencyPacks());
			if (s_assets.GetGoods() != null) items.AddRange(s_assets.GetGoods());
			return items;
		}

		internal static PurchasableVirtualItem GetPurchasableItemWithProductId(string product_id)
		{
			foreach (PurchasableVirtualItem item in GetPurchasableItems())
			{
				if (item.PurchaseType != null && item.PurchaseType.MarketItem.ProductId == product_id) return item;
			}
			return null;
		}
	}

	public static class SoomlaStore
	{
		private const string RECEIPT_FILE_NAME = "AndroidReceiptData";
		private const string SIGNATURE_FILE_NAME = "AndroidSignatureData";

		private static bool s_complete_next;
		private static string s_receipt;
		private static string s_signature;

		// One purchase the game asked for: the product, the payload it passed (the server's
		// hash key) and whether it was completed (by a test) or cancelled.
		public class PurchaseRequest
		{
			public string ProductId;
			public string Payload;
			public bool Completed;
		}

		// The purchases the game asked for, in order.
		public static readonly List<PurchaseRequest> PurchaseRequests = new List<PurchaseRequest>();

		// The test hook: the next BuyMarketItem succeeds with this receipt and signature.
		public static void CompleteNextPurchaseForTest(string receipt, string signature)
		{
			s_complete_next = true;
			s_receipt = receipt;
			s_signature = signature;
		}

		// Billing is supported and there is nothing to restore, as on a device with an account.
		public static void Initialize(IStoreAssets assets)
		{
			StoreInfo.SetStoreAssets(assets);
			StoreEvents.OnSoomlaStoreInitialized();
			StoreEvents.OnBillingSupported();
			StoreEvents.OnRestoreTransactionsStarted();
			StoreEvents.OnRestoreTransactionsFinished(true);
			StoreEvents.OnMarketItemsRefreshStarted();
			List<MarketItem> market_items = new List<MarketItem>();
			foreach (PurchasableVirtualItem item in StoreInfo.GetPurchasableItems())
			{
				if (item.PurchaseType != null) market_items.Add(item.PurchaseType.MarketItem);
			}
			StoreEvents.OnMarketItemsRefreshFinished(market_items);
		}

		public static void BuyMarketItem(string product_id, string payload)
		{
			PurchaseRequest request = new PurchaseRequest();
			request.ProductId = product_id;
			request.Payload = payload;
			PurchaseRequests.Add(request);
			PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId(product_id);
			if (item == null)
			{
				Debug.Log("SoomlaStore.BuyMarketItem " + product_id + ": no such item");
				StoreEvents.OnUnexpectedErrorInStore("Couldn't find a purchasable item with productId: " + product_id);
				return;
			}
			StoreEvents.OnMarketPurchaseStarted(item);
			if (!s_complete_next)
			{
				Debug.Log("SoomlaStore.BuyMarketItem " + product_id + ": cancelled (unpaid)");
				StoreEvents.OnMarketPurchaseCancelled(item);
				return;
			}
			s_complete_next = false;
			request.Completed = true;
			File.WriteAllText(Path.Combine(Application.persistentDataPath, RECEIPT_FILE_NAME), s_receipt);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, SIGNATURE_FILE_NAME), s_signature);
			Dictionary<string, string> extra = new Dictionary<string, string>();
			extra["originalJson"] = s_receipt;
			extra["signature"] = s_signature;
			Debug.Log("SoomlaStore.BuyMarketItem " + product_id + ": purchased (test)");
			StoreEvents.OnMarketPurchase(item, payload, extra);
		}
	}
}
