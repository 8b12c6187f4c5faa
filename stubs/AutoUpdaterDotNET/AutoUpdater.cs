// Stand-in for AutoUpdater.NET (no registry here serves it): the members the program calls.
// Start fetches the update description, an XML document <item><version/><url/><mandatory/></item>,
// compares its version with the running one and raises CheckForUpdateEvent on the caller's
// context; a failed fetch comes as Error, a WebException. DownloadUpdate fetches the installer
// that the description names into the temporary folder and starts it.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

    public class Mandatory
    {
        public bool Value { get; set; }
    }

    public class UpdateInfoEventArgs : EventArgs
    {
        public Exception Error { get; set; }
        public bool IsUpdateAvailable { get; set; }
        public Mandatory Mandatory { get; } = new();
        /// <summary> The version the server offers. </summary>
        public string CurrentVersion { get; set; }
        public Version InstalledVersion { get; set; }
        public string DownloadURL { get; set; }
    }

    public static class AutoUpdater
    {
        private static readonly HttpClient Http = new();

        public static event CheckForUpdateEventHandler CheckForUpdateEvent;

        public static async void Start(string appCastUrl)
        {
            var args = new UpdateInfoEventArgs { InstalledVersion = Assembly.GetEntryAssembly()?.GetName().Version };
            try
            {
                var item = XDocument.Parse(await Http.GetStringAsync(appCastUrl)).Root;
                args.CurrentVersion = (string)item.Element("version");
                args.DownloadURL = (string)item.Element("url");
                args.Mandatory.Value = (bool?)item.Element("mandatory") ?? false;
                args.IsUpdateAvailable = new Version(args.CurrentVersion) > args.InstalledVersion;
            }
            catch (HttpRequestException ex)
            {
                args.Error = new WebException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                args.Error = ex;
            }
            CheckForUpdateEvent?.Invoke(args);
        }

        /// <summary> True once the installer runs, so the program should exit. </summary>
        public static bool DownloadUpdate(UpdateInfoEventArgs args)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(args.DownloadURL).LocalPath));
            File.WriteAllBytes(path, Task.Run(() => Http.GetByteArrayAsync(args.DownloadURL)).GetAwaiter().GetResult());
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            return true;
        }
    }
}
