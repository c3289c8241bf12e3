// Stand-in for the engine's in-app purchasing package (UnityEngine.Purchasing): the store set-up
// that StoreManager calls - module, configuration builder, products and the store settings.
// The settings are kept and do nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum FakeStoreUIMode { StandardUser }

    public enum AndroidStore { GooglePlay, SamsungApps }

    public enum SamsungAppsMode { AlwaysSucceed }

    public static class MacAppStore { public const string Name = "MacAppStore"; }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        /// <summary>
        /// This is always GooglePlay in this stub, unlike the purchasing package, where it reports
        /// the Android store the build was made for.
        /// </summary>
        public AndroidStore androidStore { get { return AndroidStore.GooglePlay; } }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    /// <summary>The product's id in each store; there are no stores here, so none is kept.</summary>
    public class IDs : IEnumerable
    {
        public void Add(string id, params string[] stores) { }

        IEnumerator IEnumerable.GetEnumerator() { yield break; }
    }

    public interface IMicrosoftConfiguration { bool useMockBillingSystem { get; set; } }
    public interface IAmazonConfiguration { void WriteSandboxJSON(HashSet<ProductDefinition> products); }
    public interface ISamsungAppsConfiguration { void SetMode(SamsungAppsMode mode); }
    public interface ITizenStoreConfiguration { void SetGroupId(string group); }

    public class ConfigurationBuilder
    {
        private readonly StoreSettings _settings = new StoreSettings();

        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>()
        {
            return (T)(object)_settings;
        }

        /// <summary>
        /// Only the id is kept here; the product type and the per-store ids are ignored, unlike the
        /// package's builder, which records both on the product definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }

        private class StoreSettings : IMicrosoftConfiguration, IAmazonConfiguration, ISamsungAppsConfiguration, ITizenStoreConfiguration
        {
            public bool useMockBillingSystem { get; set; }
            public void WriteSandboxJSON(HashSet<ProductDefinition> products) { }
            public void SetMode(SamsungAppsMode mode) { }
            public void SetGroupId(string group) { }
        }
    }
}
