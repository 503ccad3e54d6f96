// Stand-in for Unity IAP, UnityEngine.Purchasing (the store is not available here): initializes at once and
// answers every purchase unpaid (UserCancelled); only a test's StoreStandIn.PayNext() makes the next one pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; } = true;
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new StoreStandIn(listener);
            foreach (var definition in builder.products)
                store.products.list.Add(new Product { definition = definition, receipt = StoreStandIn.Owned.Contains(definition.id) ? StoreStandIn.Receipt(definition.id) : null });
            listener.OnInitialized(store, store);
        }
    }

    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Test-facing: products already bought (they come with a receipt), whether the next purchase pays,
        // and the ids of every purchase asked for.
        public static readonly HashSet<string> Owned = new HashSet<string>();
        public static bool payNext;
        public static readonly List<string> Requests = new List<string>();
        static int transactions;

        readonly IStoreListener listener;

        public static void PayNext() { payNext = true; }

        internal static string Receipt(string id) { return "{\"Store\":\"StandIn\",\"TransactionID\":\"" + (++transactions) + "\",\"Payload\":\"" + id + "\"}"; }

        internal StoreStandIn(IStoreListener listener) { this.listener = listener; }

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }

        public void InitiatePurchase(Product product)
        {
            Requests.Add(product?.definition.id);
            if (product == null || !product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!payNext)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                return;
            }
            payNext = false;
            product.receipt = Receipt(product.definition.id);
            product.transactionID = transactions.ToString();
            Owned.Add(product.definition.id);
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        public void RestoreTransactions(Action<bool> callback) { callback(true); }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Thrown by receipt validation on a receipt that doesn't check out.
    public class IAPSecurityException : Exception { }

    public interface IPurchaseReceipt { string transactionID { get; } }

    // Validates receipts: only the stand-in store's own receipts check out.
    public class CrossPlatformValidator
    {
        class Receipt : IPurchaseReceipt { public string transactionID { get; set; } }

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            const string mark = "\"TransactionID\":\"";
            int at = unityIAPReceipt == null ? -1 : unityIAPReceipt.IndexOf(mark);
            if (at < 0 || !unityIAPReceipt.Contains("\"Store\":\"StandIn\"")) throw new IAPSecurityException();
            at += mark.Length;
            return new IPurchaseReceipt[] { new Receipt { transactionID = unityIAPReceipt.Substring(at, unityIAPReceipt.IndexOf('"', at) - at) } };
        }
    }

    // The store keys Unity IAP's obfuscation window generates into a project; the stand-in store needs none.
    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}
