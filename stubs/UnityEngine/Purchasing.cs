// Stand-in for the Unity IAP billing service (UnityEngine.Purchasing): nothing is ever paid here.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Imitates Unity IAP with no store behind it: Initialize hands the listener a store of the
	/// built products at once, InitiatePurchase always reports PaymentDeclined, and prices stay
	/// empty, whereas Unity IAP connects to the platform's store, which can complete a purchase and
	/// supplies localized prices.
	/// </summary>
	public enum ProductType { Consumable }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum PurchaseProcessingResult { Complete, Pending }

	public class ProductDefinition
	{
		public string id { get; internal set; }
	}

	// the store's own view of a product; this store knows no prices
	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; } = string.Empty;
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; } = new ProductDefinition();
		public ProductMetadata metadata { get; internal set; } = new ProductMetadata();
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal List<Product> list = new List<Product>();
		public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IPurchasingModule { }
	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> definitions = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition { id = id });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener };
			store.products.list.AddRange(builder.definitions.Select(d => new Product { definition = d }));
			listener.OnInitialized(store, store);
		}

		// the stand-in store: every purchase is declined, so ProcessPurchase is never called
		class Store : IStoreController, IExtensionProvider
		{
			public IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();
			public void InitiatePurchase(Product product)
			{
				Debug.Log("[billing] " + product.definition.id + ": declined (nothing is paid)");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
			public void ConfirmPendingPurchase(Product product) { }
		}
	}
}
