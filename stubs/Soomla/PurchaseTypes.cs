// Stand-in for Soomla's purchase types and MarketItem (old unity3d-store API): they take the values given and keep none; nothing is bought.
namespace Soomla
{
	public abstract class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public PurchaseWithMarket(string productId, double price)
		{
		}

		public PurchaseWithMarket(MarketItem marketItem)
		{
		}
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
		}
	}

	public class MarketItem
	{
		public enum Consumable
		{
			NONCONSUMABLE,
			CONSUMABLE
		}

		public MarketItem(string productId, Consumable consumable, double price)
		{
		}
	}
}
