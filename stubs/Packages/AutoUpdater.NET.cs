// Stand-in for the AutoUpdater.NET package, which no registry here serves: the members that
// MainWindow.MetroWindow_Loaded uses to look for a newer version of the program.
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace AutoUpdaterDotNET
{
    public delegate void ParseUpdateInfoHandler(ParseUpdateInfoEventArgs args);

    public class ParseUpdateInfoEventArgs : EventArgs
    {
        public string RemoteData { get; }

        public UpdateInfoEventArgs UpdateInfo { get; set; }

        public ParseUpdateInfoEventArgs(string remoteData)
        {
            RemoteData = remoteData;
        }
    }

    public class UpdateInfoEventArgs : EventArgs
    {
        public string CurrentVersion { get; set; }

        public string ChangelogURL { get; set; }

        public string DownloadURL { get; set; }
    }

    public static class AutoUpdater
    {
        public static Version InstalledVersion;

        public static event ParseUpdateInfoHandler ParseUpdateInfoEvent;

        /// <summary>
        /// Fetches the update information in the background, hands it to ParseUpdateInfoEvent and
        /// offers the download when the published version is newer than the installed one.
        /// </summary>
        public static void Start(string appCast)
        {
            var dispatcher = Application.Current.Dispatcher;
            Task.Run(async () =>
            {
                using var client = new HttpClient();
                var args = new ParseUpdateInfoEventArgs(await client.GetStringAsync(appCast));
                ParseUpdateInfoEvent?.Invoke(args);
                if (new Version(args.UpdateInfo.CurrentVersion) <= InstalledVersion)
                    return;
                dispatcher.Invoke(() =>
                {
                    var text = $"Version {args.UpdateInfo.CurrentVersion} ist verfügbar (installiert: {InstalledVersion}).\n{args.UpdateInfo.ChangelogURL}\n\nJetzt herunterladen?";
                    if (MessageBox.Show(text, "Update", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        Process.Start(new ProcessStartInfo(args.UpdateInfo.DownloadURL) { UseShellExecute = true });
                });
            });
        }
    }
}
