// Stand-in for the engine's in-app purchasing package (UnityEngine.Purchasing): the billing
// service. There is no store here: every product stays unpaid (no receipt), a purchase fails and
// a restore finds nothing, each answered on the next frame. Only a test's own call to Pay marks a
// product paid; its next purchase then goes through ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal bool Paid;

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // The title is the product id, the description is empty, the currency is "USD" and the
            // price is zero here; in the purchasing package these come from the store.
            metadata = new ProductMetadata { localizedTitle = definition.id, localizedDescription = string.Empty, isoCurrencyCode = "USD", localizedPriceString = "0" };
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// This is always true in this stub, unlike the package, where the store decides whether
        /// the product can be bought.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface ISamsungAppsExtensions : IStoreExtension { }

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
        void OnPurchaseFailed(Product item, PurchaseFailureReason r);
    }

    public static class UnityPurchasing
    {
        /// <summary>Calls back OnInitialized at once with the configured products, none paid.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product(d)).ToArray());
            // OnInitialized is called before Initialize returns, whereas the package answers
            // asynchronously once the store has replied.
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// For tests only: the player pays for the product, so its next purchase succeeds.
        /// </summary>
        public static void Pay(IStoreController controller, string productId)
        {
            controller.products.WithID(productId).Paid = true;
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions, ISamsungAppsExtensions
        {
            private readonly IStoreListener _listener;

            public Store(IStoreListener listener, Product[] products)
            {
                _listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                BillingAnswers.Next(() => Purchase(productId));
            }

            private void Purchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null)
                {
                    _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId)), PurchaseFailureReason.ProductUnavailable);
                }
                else if (!product.Paid)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                }
                else
                {
                    product.transactionID = Guid.NewGuid().ToString();
                    product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\"}";
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                BillingAnswers.Next(() => callback(false));
            }

            /// <summary>
            /// The callback is dropped and never called, unlike the package, which calls it when a
            /// purchase is deferred.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        }
    }

    /// <summary>The store's answers, given on the next frame as a real store answers later.</summary>
    internal class BillingAnswers : MonoBehaviour
    {
        private readonly List<Action> _answers = new List<Action>();

        public static void Next(Action answer)
        {
            var service = FindObjectOfType<BillingAnswers>();
            if (service == null)
            {
                service = new GameObject("Billing").AddComponent<BillingAnswers>();
                DontDestroyOnLoad(service.gameObject);
            }
            service._answers.Add(answer);
        }

        private void Update()
        {
            var answers = _answers.ToArray();
            _answers.Clear();
            foreach (var answer in answers)
                answer();
        }
    }
}
