// Stand-in for the Soomla store plug-in: the store's item model (IStoreAssets, the virtual
// items, MarketItem, PurchaseWithMarket), holding what the game gives it.
namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;

		public MarketItem(string product_id, double price)
		{
			ProductId = product_id;
			Price = price;
		}
	}

	public class PurchaseWithMarket
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string product_id, double price)
		{
			MarketItem = new MarketItem(product_id, price);
		}
	}

	public class VirtualItem
	{
		public string Name;
		public string Description;
		public string ItemId;
	}

	public class VirtualCurrency : VirtualItem { }

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseWithMarket PurchaseType;
	}

	public class VirtualGood : PurchasableVirtualItem { }

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string item_id, int currency_amount, string currency_item_id, PurchaseWithMarket purchase_type)
		{
			Name = name;
			Description = description;
			ItemId = item_id;
			CurrencyAmount = currency_amount;
			CurrencyItemId = currency_item_id;
			PurchaseType = purchase_type;
		}
	}

	public class VirtualCategory { }
}
