/// <summary>
/// Episodes on Android: one whose content comes in asset bundles is a chapter product sold through
/// StoreManager; once it has the store's receipt, its bundles can be installed. Episodes without
/// bundles are part of the game.
/// </summary>
public class AndroidDLCStrategy : IDLCStrategy
{
    private const string ProductPrefix = "com.evtanor.onedayinlondon.chapter";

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

        return AssetBundleManager.InstalledPart(dlcId) == 1f ? DLCStatus.Installed : DLCStatus.Purchased;
    }

    public float GetInstallProgress(int dlcId)
    {
        return AssetBundleManager.InstalledPart(dlcId);
    }

    /// <summary>
    /// Starts the purchase of a paid episode; once it is bought, it is installed.
    /// </summary>
    public bool BuyDlc(int dlcId)
    {
        if (!DlcCanBeDownloaded || GetStatus(dlcId) != DLCStatus.NotPurchased)
            return false;

        StoreManager.Instance.Purchase(ProductPrefix + dlcId, () => InstallDlc(dlcId));
        return true;
    }

    public bool InstallDlc(int dlcId)
    {
        return GetStatus(dlcId) == DLCStatus.Purchased && AssetBundleManager.InstallBundles(dlcId);
    }

    public bool UninstallDlc(int dlcId)
    {
        if (GetStatus(dlcId) != DLCStatus.Installed)
            return false;

        AssetBundleManager.UninstallBundles(dlcId);
        return true;
    }
}
