/*
 * Sets up in-app purchasing in Awake and handles the store's callbacks, turning each outcome into
 * a localized message layer. Purchase allows one purchase at a time: it sets _purchaseInProgress,
 * pushes a WaitLayer and stores a callback. The store later answers through ProcessPurchase or
 * OnPurchaseFailed, and both pop the WaitLayer and clear the flag. Purchase and HasReceipt rely on
 * the controller that only OnInitialized sets.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using Fungus;

public class StoreManager : BaseManager<StoreManager>, IStoreListener
{
    /// <summary>
    /// Null until OnInitialized runs; Purchase does nothing while it is null.
    /// </summary>
    public IStoreController _controller;
    private IAppleExtensions _appleExtensions;
    private ISamsungAppsExtensions _samsungExtensions;
    /// <summary>
    /// Blocks any further Purchase call until the store reports success or failure.
    /// </summary>
    private bool _purchaseInProgress;
    /// <summary>
    /// Run by ProcessPurchase; each accepted Purchase call replaces it.
    /// </summary>
    private Action _callback;
    private bool m_IsSamsungAppsStoreSelected;

    public StoreManager()
    {
    }

    /// <summary>
    /// Builds the product id from a fixed prefix plus the episode number. Episode 3 gives the only
    /// product registered in Awake, so other episodes find no product and return false.
    /// OnInitialized must have run first.
    /// </summary>
    public static bool HasReceipt(int episode)
    {
        var product = StoreManager.Instance._controller.products.WithID("com.evtanor.onedayinlondon.chapter" + episode);
        return product != null && product.hasReceipt;
    }

    /// <summary>
    /// Called by the purchasing library once initialization succeeds. It keeps the controller and
    /// extensions, registers OnDeferred for deferred purchases and logs every product available to
    /// buy.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        _appleExtensions = extensions.GetExtension<IAppleExtensions>();
        _samsungExtensions = extensions.GetExtension<ISamsungAppsExtensions>();
        _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        Debug.Log("Available items:");
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString,
                        item.transactionID,
                        item.receipt
                    }));
            }
        }
    }

    /// <summary>
    /// Calls made while a purchase is pending, or before initialization, are dropped without
    /// feedback, and their callback is not stored.
    /// </summary>
    public void Purchase(string product, Action callback)
    {
        if (_purchaseInProgress)
        {
            return;
        }
        if (_controller == null)
        {
            return;
        }

        // The flag is set and the WaitLayer pushed before InitiatePurchase, because the store
        // answers through ProcessPurchase or OnPurchaseFailed, and both undo these steps.
        _purchaseInProgress = true;
        LayersManager.Push<WaitLayer>();
        _callback = callback;
        _controller.InitiatePurchase(product);
    }

    public void RestoreTransactions()
    {
        LayersManager.Push<WaitLayer>();
        // The WaitLayer is popped inside the completion callback, before the result message, so
        // the overlay stays up for the whole restore.
        _appleExtensions.RestoreTransactions(b =>
        {
            LayersManager.Pop<WaitLayer>();
            OnTransactionsRestored(b);
        });
    }

    /// <summary>
    /// When no callback is stored, this only clears the wait state and shows no success message.
    /// Returning Complete tells the library that processing of this purchase is finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        _purchaseInProgress = false;
        LayersManager.Pop<WaitLayer>();
        if (_callback != null)
        {
            _callback();
            LayersManager.Push<MessageLayer>().Initialize(OwlLocalization.GetLocalizedText("purchase.ok.header"),
                OwlLocalization.GetLocalizedText("purchase.ok.text1") +
                OwlLocalization.GetLocalizedText(e.purchasedProduct.definition.id) +
                OwlLocalization.GetLocalizedText("purchase.ok.text2"),
                null, false, new[] { new ShowMessage.ButtonSetting() { TextId = "popup.help.ok" } });
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        LayersManager.Pop<WaitLayer>();
        // The title appends the localized product id; each listed failure reason maps to its own
        // localized body, and any other reason gets a generic text.
        var title = OwlLocalization.GetLocalizedText("purchase.failed.header") + OwlLocalization.GetLocalizedText(item.definition.id);
        string body;
        switch (r)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                body = OwlLocalization.GetLocalizedText("purchase.failed.purchasing_unavailable");
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                body = OwlLocalization.GetLocalizedText("purchase.failed.existing_purchase_pending");
                break;
            case PurchaseFailureReason.ProductUnavailable:
                body = OwlLocalization.GetLocalizedText("purchase.failed.product_unavailable");
                break;
            case PurchaseFailureReason.SignatureInvalid:
                body = OwlLocalization.GetLocalizedText("purchase.failed.signature_invalid");
                break;
            case PurchaseFailureReason.UserCancelled:
                body = OwlLocalization.GetLocalizedText("purchase.failed.user_cancelled");
                break;

            case PurchaseFailureReason.PaymentDeclined:
                body = OwlLocalization.GetLocalizedText("purchase.failed.payment_declined");
                break;

            default:
                body = OwlLocalization.GetLocalizedText("purchase.failed.unknown");
                break;
        }
        Debug.Log(title);
        Debug.Log(r);
        // Clearing the flag lets the player retry with a new Purchase call.
        _purchaseInProgress = false;
        LayersManager.Push<MessageLayer>().Initialize(title, body, null, false, new[] { new ShowMessage.ButtonSetting() { TextId = "popup.help.ok" } });
    }

    /// <summary>
    /// Shows a localized explanation. _controller stays null, so later Purchase calls do nothing.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        var caption = OwlLocalization.GetLocalizedText("billing.init.fail_header");
        string body;
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                body = OwlLocalization.GetLocalizedText("billing.init.app_not_known");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                body = OwlLocalization.GetLocalizedText("billing.init.purchasing_unavailable");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                body = OwlLocalization.GetLocalizedText("billing.init.no_products_available");
                break;
            default:
                body = OwlLocalization.GetLocalizedText("billing.init.unknown_error");
                break;
        }
        Debug.Log(caption);
        Debug.Log(body);
        LayersManager.Push<MessageLayer>().Initialize(caption, body, null, false, new[] { new ShowMessage.ButtonSetting() { TextId = "popup.help.ok" } });
    }

    /// <summary>
    /// Builds the store configuration and registers the single non-consumable product under the
    /// same id for two stores. It then starts initialization with this object as the listener,
    /// which leads to OnInitialized or OnInitializeFailed.
    /// </summary>
    public void Awake()
    {
        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(module);
        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;
        builder.AddProduct("com.evtanor.onedayinlondon.chapter3", ProductType.NonConsumable, new IDs()
            {
                { "com.evtanor.onedayinlondon.chapter3", MacAppStore.Name},
                {"com.evtanor.onedayinlondon.chapter3", GooglePlay.Name}
            });
        builder.Configure<IAmazonConfiguration>().WriteSandboxJSON(builder.products);
        builder.Configure<ISamsungAppsConfiguration>().SetMode(SamsungAppsMode.AlwaysSucceed);
        m_IsSamsungAppsStoreSelected = module.androidStore == AndroidStore.SamsungApps;
        builder.Configure<ITizenStoreConfiguration>().SetGroupId("TIZEN_GROUP_ID");
        UnityPurchasing.Initialize(this, builder);
    }

    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
        LayersManager.Push<MessageLayer>().Initialize(OwlLocalization.GetLocalizedText("purchase.transactions_restore.header"),
            OwlLocalization.GetLocalizedText(success ? "purchase.transactions_restore.success" : "purchase.transactions_restore.failed"),
            null, false, new[] { new ShowMessage.ButtonSetting() { TextId = "popup.help.ok" } });
    }

    /// <summary>
    /// Logs the product and tells the player that the purchase is waiting for approval.
    /// </summary>
    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
        LayersManager.Push<MessageLayer>().Initialize(OwlLocalization.GetLocalizedText("purchase.deferred.header"),
            OwlLocalization.GetLocalizedText("purchase.deferred.text1") +
            OwlLocalization.GetLocalizedText(item.definition.id) +
            OwlLocalization.GetLocalizedText("purchase.deferred.text2"),
            null, false, new[] { new ShowMessage.ButtonSetting() { TextId = "popup.help.ok" } });
    }
}
