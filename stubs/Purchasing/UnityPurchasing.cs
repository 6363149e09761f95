// Stand-in for Unity IAP (UnityEngine.Purchasing): the types PaymentSystem uses.
// A billing stand-in that answers UNPAID: Initialize succeeds at once with the products the builder
// added, InitiatePurchase ends in OnPurchaseFailed (PaymentDeclined), RestoreTransactions restores
// nothing. Only a test may switch it to paid (UnityPurchasing.StandInPaid); the game and the
// example never set it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
        }

        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
    }

    public class ProductCollection
    {
        public ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            // The module argument is ignored and each call gives a new, empty builder, whereas
            // Unity IAP chooses its store through the module; no store is involved here.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.RemoveAll(p => p.id == id);
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static readonly HashSet<string> s_Owned = new HashSet<string>();

        // Stand-in only: false (unpaid) unless a test sets it; the game and the example never set
        // it. While true, InitiatePurchase goes through listener.ProcessPurchase, non-consumables
        // bought are remembered as owned, and Initialize replays ProcessPurchase for each of them.
        public static bool StandInPaid { get; set; }

        // Stand-in only: back to unpaid and forgets every owned product.
        public static void StandInReset()
        {
            StandInPaid = false;
            s_Owned.Clear();
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            // Metadata is fixed here: every product is priced "$0.99", its title is its id and its
            // description is empty, unlike Unity IAP, which fills these from the store.
            // OnInitialized is also called before Initialize returns, where Unity IAP answers
            // later.
            Product[] products = builder.Products.Select(d => new Product(d, new ProductMetadata("$0.99", d.id, string.Empty))).ToArray();
            Controller controller = new Controller(listener, new ProductCollection(products));
            listener.OnInitialized(controller, new Extensions());
            if (StandInPaid)
            {
                foreach (Product p in products.Where(p => p.definition.type == ProductType.NonConsumable && s_Owned.Contains(p.definition.id)))
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(p));
                }
            }
        }

        private class Controller : IStoreController
        {
            private readonly IStoreListener m_Listener;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                m_Listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Console.WriteLine("[store] unknown product " + productId);
                    m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                }
                else if (!StandInPaid)
                {
                    Console.WriteLine("[store] purchase of " + productId + " declined (billing stand-in, unpaid)");
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    Console.WriteLine("[store] purchase of " + productId + " paid (test switch)");
                    if (product.definition.type == ProductType.NonConsumable)
                    {
                        s_Owned.Add(productId);
                    }
                    // The PurchaseProcessingResult returned here is ignored, so Pending acts like
                    // Complete, whereas Unity IAP keeps a pending purchase and delivers it again
                    // until it is confirmed.
                    m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            }
        }

        private class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Console.WriteLine("[store] restore: nothing to restore");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}
