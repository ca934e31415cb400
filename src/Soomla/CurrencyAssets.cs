using UnityEngine;
using System.Collections.Generic;

namespace Soomla
{
    namespace Example
    {
        /// <summary>
        /// Asset catalog handed to Soomla Store: currencies, goods, packs, categories and the ad
        /// removal item.
        /// </summary>
        public class CurrencyAssets : IStoreAssets
        {            
            /** Virtual Currency **/
            public const string STAR_CURRENCY_ITEM_ID = "currency_star";

			/// <summary>
			/// The shop item ids; SHOE_PACK packs point to SHOE_ITEM_ID, so renaming it breaks
			/// those packs.
			/// </summary>
			public const string SHOE_ITEM_ID = "Shoes";
			public const string HAMMER_ITEM_ID = "Hammer";
			public const string HOURGLASS_ITEM_ID = "Hourglass";
			public const string KOGUT_ITEM_ID = "Kogut";
			public const string SKATES_ITEM_ID = "Skates";
			public const string CUTOFF_ITEM_ID = "Cutoff";


			public const string STAR_PACK_10_ITEM_ID = "star_pack_10";
			public const string STAR_PACK_30_ITEM_ID = "star_pack_30";
			public const string STAR_PACK_100_ITEM_ID = "star_pack_100";

			public const string SHOE_PACK_8_ITEM_ID = "shoe_pack_8";
			public const string SHOE_PACK_24_ITEM_ID = "shoe_pack_24";
			public const string SHOE_PACK_80_ITEM_ID = "shoe_pack_80";

			/// <summary>
			/// One string serves as both the item id and the market product id for ad removal.
			/// </summary>
			public const string REMOVE_ADS_ID = "com.forever.millie.removeads";

            /** Virtual Currency **/

			public static VirtualCurrency STAR_CURRENCY = new VirtualCurrency(
				"Stars",
				"",
				STAR_CURRENCY_ITEM_ID
				);
                        /** Virtual Currency Packs **/

			public static VirtualCurrencyPack STAR_PACK_10 = new VirtualCurrencyPack(
				"10 Stars", // name
				"Pack of 10 stars", // description
				STAR_PACK_10_ITEM_ID, // item id
				10, // number of currencies in the pack				
				STAR_CURRENCY_ITEM_ID, // the currency associated with this pack
				new PurchaseWithMarket("com.forever.millie.stars_10", 0.99)
				);

			public static VirtualCurrencyPack STAR_PACK_30 = new VirtualCurrencyPack(
				"30 Stars", // name
				"Pack of 30 stars", // description
				STAR_PACK_30_ITEM_ID, // item id
				30, // number of currencies in the pack				
				STAR_CURRENCY_ITEM_ID, // the currency associated with this pack
				new PurchaseWithMarket("com.forever.millie.stars_30", 1.99)
				);

			public static VirtualCurrencyPack STAR_PACK_100 = new VirtualCurrencyPack(
				"100 Stars", // name
				"Pack of 100 stars", // description
				STAR_PACK_100_ITEM_ID, // item id
				100, // number of currencies in the pack				
				STAR_CURRENCY_ITEM_ID, // the currency associated with this pack
				new PurchaseWithMarket("com.forever.millie.stars_100", 4.99)
				);

			/// <summary>
			/// Shoe packs are goods bought with real money; on purchase they give that many SHOE
			/// items.
			/// </summary>
			public static SingleUsePackVG SHOE_PACK_8 = new SingleUsePackVG(
				SHOE_ITEM_ID, // associated item id
				8, // number of associated items in the pack
				"8 Shoes", // name
				"Pack of 8 shoes", // description				
				SHOE_PACK_8_ITEM_ID, // item id
				new PurchaseWithMarket("com.forever.millie.shoes_8", 0.99)
				);
			public static SingleUsePackVG SHOE_PACK_24 = new SingleUsePackVG(
				SHOE_ITEM_ID, // associated item id
				24, // number of associated items in the pack
				"24 Shoes", // name
				"Pack of 24 shoes", // description				
				SHOE_PACK_24_ITEM_ID, // item id
				new PurchaseWithMarket("com.forever.millie.shoes_24", 1.99)
				);
			public static SingleUsePackVG SHOE_PACK_80 = new SingleUsePackVG(
				SHOE_ITEM_ID, // associated item id
				80, // number of associated items in the pack
				"80 Shoes", // name
				"Pack of 80 shoes", // description				
				SHOE_PACK_80_ITEM_ID, // item id
				new PurchaseWithMarket("com.forever.millie.shoes_80", 4.99)
				);

			/// <summary>
			/// Each power-up costs 1 star. The shop slot price is checked locally against the star
			/// count.
			/// </summary>
			public static SingleUseVG SHOE = new SingleUseVG(
				"Shoe", // name
				"Shoe", // description
				SHOE_ITEM_ID, // item id	
				new PurchaseWithVirtualItem(
					STAR_CURRENCY_ITEM_ID, // item id of the currency that should be taken
					1
					)
				);
			public static SingleUseVG HAMMER = new SingleUseVG(
				"Hammer", // name
				"Hammer", // description
				HAMMER_ITEM_ID, // item id	
				new PurchaseWithVirtualItem(
					STAR_CURRENCY_ITEM_ID, // item id of the currency that should be taken
					1
					)
				);
			public static SingleUseVG HOURGLASS = new SingleUseVG(
				"Hourglass", // name
				"Hourglass", // description
				HOURGLASS_ITEM_ID, // item id	
				new PurchaseWithVirtualItem(
					STAR_CURRENCY_ITEM_ID, // item id of the currency that should be taken
					1
					)
				);
			public static SingleUseVG KOGUT = new SingleUseVG(
				"Kogut", // name
				"Kogut", // description
				KOGUT_ITEM_ID, // item id	
				new PurchaseWithVirtualItem(
					STAR_CURRENCY_ITEM_ID, // item id of the currency that should be taken
					1
					)
				);
			public static SingleUseVG SKATES = new SingleUseVG(
				"Skates", // name
				"Skates", // description
				SKATES_ITEM_ID, // item id	
				new PurchaseWithVirtualItem(
					STAR_CURRENCY_ITEM_ID, // item id of the currency that should be taken
					1
					)
				);
			public static SingleUseVG CUTOFF = new SingleUseVG(
				"Cutoff", // name
				"Cutoff", // description
				CUTOFF_ITEM_ID, // item id	
				new PurchaseWithVirtualItem(
					STAR_CURRENCY_ITEM_ID, // item id of the currency that should be taken
					1
					)
				);

            /** Virtual Categories **/
            // Note: This is just a way to categorize your virtual goods in your
            // in-game economy.  This is not part of the store.
            // Note: This is not a complete category tree.
			public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
				"General", new List<string>(new string[]{})
				);

            /** NonConsumable Items **/
			public static NonConsumableItem REMOVEADS = new NonConsumableItem(
				"Remove Ads",
				"Remove advertisement",
				REMOVE_ADS_ID,
				new PurchaseWithMarket( new MarketItem(REMOVE_ADS_ID, MarketItem.Consumable.NONCONSUMABLE, 0.99f)));

			/// <summary>
			/// Soomla compares this number with the one stored on the device; raise it whenever the
			/// assets below change.
			/// </summary>
			public int GetVersion()
			{
				return 3; 
			}

            public VirtualCurrency[] GetCurrencies() {
				return new VirtualCurrency[]{STAR_CURRENCY};
			}

            public VirtualGood[] GetGoods() {
				// Every good defined above must be listed here or the store will not know it;
				// currency packs and the non-consumable have their own getters.
				return new VirtualGood[]{
					SHOE_PACK_8, SHOE_PACK_24, SHOE_PACK_80,
					SHOE, HAMMER, HOURGLASS, KOGUT, SKATES, CUTOFF};
			}

            public VirtualCurrencyPack[] GetCurrencyPacks() {
				return new VirtualCurrencyPack[]{STAR_PACK_10, STAR_PACK_30, STAR_PACK_100};
			}

            public VirtualCategory[] GetCategories() {
				return new VirtualCategory[]{GENERAL_CATEGORY};
			}

            public NonConsumableItem[] GetNonConsumableItems() {
				return new NonConsumableItem[]{REMOVEADS};
			}
        }
    }
}
