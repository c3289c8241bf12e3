// Stand-in for the engine's in-app purchasing package (UnityEngine.Purchasing): the store set-up
// that StoreManager calls - module, configuration builder, products and the store settings.
// The settings are kept and do nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }

    public enum AndroidStore { NotSpecified, GooglePlay, AmazonAppStore, SamsungApps }

    public enum SamsungAppsMode { Production, AlwaysSucceed, AlwaysFail }

    public static class MacAppStore { public const string Name = "MacAppStore"; }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public AndroidStore androidStore { get { return AndroidStore.GooglePlay; } }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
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

    /// <summary>The product's id in each store.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
                _ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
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

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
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
