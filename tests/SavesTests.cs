using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fungus;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SavesTests : IDisposable
{
    private const string Chapter3 = "com.evtanor.onedayinlondon.chapter3";
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "saves-tests-" + Guid.NewGuid().ToString("N"));
    private readonly List<string> _log = new List<string>();

    public SavesTests()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(_dir, "data"));
        Environment.SetEnvironmentVariable("STREAMING_ASSETS_PATH", Path.Combine(_dir, "streaming"));
        Application.logMessageReceived += (text, trace, type) => _log.Add(text);
        var layers = new GameObject("Layers").AddComponent<LayersManager>();
        UnityEngine.Object.DontDestroyOnLoad(layers.gameObject);
        foreach (var type in new[] { typeof(WaitLayer), typeof(LoadingLayer), typeof(DialogsLayer) })
            layers.LayerPrefabs.Add((LayerBase)Engine.CreatePrefab(type.Name).AddComponent(type));
        var message = Engine.CreatePrefab("Message").AddComponent<MessageLayer>();
        message.Header = message.gameObject.AddComponent<Text>();
        message.Content = new GameObject("Content").AddComponent<Text>();
        message.Icon = new GameObject("Icon").AddComponent<Image>();
        layers.LayerPrefabs.Add(message);
        new GameObject("Localization").AddComponent<OwlLocalization>()._localizationFile = Resources.Load<TextAsset>("localization");
        FungusFlow.Steps(1);
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(_dir, true);
    }

    private static bool Shown<T>() where T : LayerBase
    {
        var layer = UnityEngine.Object.FindObjectOfType<T>();
        return layer != null && layer.gameObject.activeSelf;
    }

    private static string Message()
    {
        var layer = UnityEngine.Object.FindObjectOfType<MessageLayer>();
        return layer.Header.text + "|" + layer.Content.text;
    }

    // The test pays for chapter 3; buying it then installs its delivered bundle.
    private void BuyChapter3()
    {
        Directory.CreateDirectory(Application.streamingAssetsPath);
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "chapter3"), "");
        UnityPurchasing.Pay(StoreManager.Instance._controller, Chapter3);
        Assert.True(DLCManager.BuyDlc(3));
        FungusFlow.Steps(1);
    }

    [Fact]
    public void StorePurchasesFailUnpaidAndGoThroughOncePaid()
    {
        var store = StoreManager.Instance;
        Assert.Contains(_log, l => l.StartsWith(Chapter3));
        int bought = 0;
        store.Purchase(Chapter3, () => bought++);
        Assert.True(Shown<WaitLayer>());
        FungusFlow.Steps(1);
        Assert.False(Shown<WaitLayer>());
        Assert.Equal("Purchase failed: Chapter 3|Purchasing is not available.", Message());
        Assert.False(StoreManager.HasReceipt(3));

        UnityPurchasing.Pay(store._controller, Chapter3);
        store.Purchase(Chapter3, () => bought++);
        store.Purchase(Chapter3, () => bought += 10);
        FungusFlow.Steps(1);
        Assert.Equal(1, bought);
        Assert.StartsWith("Thank you!|", Message());
        Assert.True(StoreManager.HasReceipt(3));

        store.RestoreTransactions();
        Assert.True(Shown<WaitLayer>());
        FungusFlow.Steps(1);
        Assert.False(Shown<WaitLayer>());
        Assert.StartsWith("Restore purchases|", Message());
    }

    [Fact]
    public void PaidEpisodeStaysUnpaidThroughTheStoreAndInstallsOnlyWithAReceipt()
    {
        Assert.True(DLCManager.DlcCanBeDownloaded);
        Assert.Equal(DLCStatus.Locked, DLCManager.GetStatus(1));
        Assert.False(DLCManager.BuyDlc(1));
        Assert.Equal(DLCStatus.NotPurchased, DLCManager.GetStatus(3));
        Assert.True(DLCManager.BuyDlc(3));
        FungusFlow.Steps(1);
        Assert.Equal(DLCStatus.NotPurchased, DLCManager.GetStatus(3));
        Assert.False(DLCManager.InstallDlc(3));
        Assert.Equal(0f, DLCManager.GetInstallProgress(3));

        BuyChapter3();
        Assert.Equal(DLCStatus.Installed, DLCManager.GetStatus(3));
        Assert.Equal(1f, DLCManager.GetInstallProgress(3));
        Assert.True(DLCManager.UninstallDlc(3));
        Assert.Equal(DLCStatus.Purchased, DLCManager.GetStatus(3));
        Assert.False(DLCManager.UninstallDlc(3));
        Assert.True(DLCManager.InstallDlc(3));
        Assert.Equal(DLCStatus.Unavailable, DLCManager.GetStatus(7));
    }

    [Fact]
    public void ScenesLoadOnActivationAndABundleSceneAfterItsBundles()
    {
        SceneManager.RegisterScene("Day01", () => new GameObject("Room"));
        SceneManager.RegisterScene("Day02", () => { });
        AssetBundle.RegisterScene("chapter3", "Day17B", () => { });
        var load = DLCManager.LoadSceneAsync("Day01");
        FungusFlow.Steps(3);
        Assert.False(load.isDone);
        Assert.Null(GameObject.Find("Room"));
        load.allowSceneActivation = true;
        FungusFlow.Steps(3);
        Assert.True(load.isDone);
        Assert.Equal("Day01", SceneManager.GetActiveScene().name);

        DLCManager.LoadScene("Day02");
        FungusFlow.Steps(1);
        Assert.Equal("Day02", SceneManager.GetActiveScene().name);

        BuyChapter3();
        load = DLCManager.LoadSceneAsync("Day17B");
        load.allowSceneActivation = true;
        FungusFlow.Steps(5);
        Assert.True(load.isDone);
        Assert.Equal("Day17B", SceneManager.GetActiveScene().name);
        Assert.Contains(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "chapter3");
    }
}
