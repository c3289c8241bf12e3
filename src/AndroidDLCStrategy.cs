using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Episodes on Android: one whose content comes in asset bundles is a chapter product sold through
/// StoreManager; once it has a receipt, its bundles can be installed. Episodes without bundles are
/// part of the game.
/// </summary>
public class AndroidDLCStrategy : IDLCStrategy
{
    private const string ProductPrefix = "com.evtanor.onedayinlondon.chapter";

    private readonly Dictionary<int, AssetBundleManager.BundlesOperation> _installs = new Dictionary<int, AssetBundleManager.BundlesOperation>();

    /// <summary>
    /// Paid episodes can be had once the store is up.
    /// </summary>
    public bool DlcCanBeDownloaded
    {
        get { return StoreManager.Instance._controller != null; }
    }

    public DLCStatus GetStatus(int dlcId)
    {
        var bundles = AssetBundleManager.BundlesOfEpisode(dlcId);
        if (bundles == null)
            return DLCStatus.Unavailable;
        if (bundles.Length == 0)
            return DLCStatus.Locked;

        // Only the store's receipt makes a paid episode owned.
        if (!DlcCanBeDownloaded || !StoreManager.HasReceipt(dlcId))
            return DLCStatus.NotPurchased;

        AssetBundleManager.BundlesOperation install;
        if (_installs.TryGetValue(dlcId, out install))
        {
            if (!install.isDone)
                return DLCStatus.Installing;
            _installs.Remove(dlcId);
            PlayerPrefs.SetInt(InstalledKey(dlcId), 1);
        }

        return PlayerPrefs.GetInt(InstalledKey(dlcId), 0) == 1 ? DLCStatus.Installed : DLCStatus.Purchased;
    }

    public float GetInstallProgress(int dlcId)
    {
        switch (GetStatus(dlcId))
        {
            case DLCStatus.Installing:
                return _installs[dlcId].progress;
            case DLCStatus.Installed:
                return 1f;
            default:
                return 0f;
        }
    }

    /// <summary>
    /// Starts the purchase of a paid episode; once it is bought, it is installed.
    /// </summary>
    public bool BuyDlc(int dlcId)
    {
        if (GetStatus(dlcId) != DLCStatus.NotPurchased || !DlcCanBeDownloaded)
            return false;

        StoreManager.Instance.Purchase(ProductPrefix + dlcId, () => InstallDlc(dlcId));
        return true;
    }

    public bool InstallDlc(int dlcId)
    {
        if (GetStatus(dlcId) != DLCStatus.Purchased)
            return false;

        _installs[dlcId] = AssetBundleManager.LoadBundlesAsync(dlcId);
        return true;
    }

    public bool UninstallDlc(int dlcId)
    {
        if (GetStatus(dlcId) != DLCStatus.Installed)
            return false;

        AssetBundleManager.UnloadBundles(dlcId);
        PlayerPrefs.DeleteKey(InstalledKey(dlcId));
        return true;
    }

    private static string InstalledKey(int dlcId)
    {
        return "dlc.installed." + dlcId;
    }
}
