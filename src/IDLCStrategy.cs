/// <summary>
/// How a platform sells and installs episodes. DLCManager hands every request on to one.
/// </summary>
public interface IDLCStrategy
{
    bool DlcCanBeDownloaded { get; }

    DLCStatus GetStatus(int dlcId);

    float GetInstallProgress(int dlcId);

    bool BuyDlc(int dlcId);

    bool InstallDlc(int dlcId);

    bool UninstallDlc(int dlcId);
}
