using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using HandDriverWPF.Extensions;
using HandDriverWPF.libs;
using HandDriverWPF.Setting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Serilog;

namespace HandDriverWPF
{
    /// <summary>
    ///     App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private const uint WM_SHOWWINDOW = 0x0018;

        private readonly IHost _host;
        private readonly ILogger<App> _logger;
        private Mutex mutex;

        public App()
        {
            _host = Host
                .CreateDefaultBuilder()
                .UseSerilog((_, loggerConfiguration) =>
                {
                    loggerConfiguration.WriteTo.File(
                            "app.log",
                            outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                            fileSizeLimitBytes: 1073741824,
                            rollingInterval: RollingInterval.Day,
                            retainedFileCountLimit: 31
                        )
                        .MinimumLevel.Error()
                        .MinimumLevel.Override("VR Driver", Serilog.Events.LogEventLevel.Debug);
                })
                .ConfigureServices(services =>
                {
                    services.AddMyViews().AddMyServices();
                })
                .Build();

            _logger = _host.Services.GetRequiredService<ILogger<App>>();
        }

        /// <summary>
        ///     Raise the main interface of another process
        /// </summary>
        public static void RaiseOtherProcess()
        {
            var currentProcess = Process.GetCurrentProcess();
            var processes = Process.GetProcessesByName(currentProcess.ProcessName);
            foreach (var process in processes)
                if (currentProcess.Id != process.Id)
                {
                    var hWnd = process.MainWindowHandle;
                    if (Win32Api.IsIconic(hWnd)) Win32Api.ShowWindowAsync(hWnd, 9);
                    Win32Api.ShowWindow(hWnd, 9);
                    Win32Api.ShowWindow(hWnd, 5);
                    Win32Api.SendMessage(hWnd, WM_SHOWWINDOW, IntPtr.Zero, new IntPtr(3));
                    Win32Api.SetForegroundWindow(hWnd);
                    break;
                }
        }


        protected override void OnStartup(StartupEventArgs e)
        {
            if (e.Args.Length > 0 && e.Args[0] == "--test")
                ServiceCollectionExtensions.IsTest = true;
            else
                ServiceCollectionExtensions.IsTest = false;

            var securityPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            var isAdmin = securityPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            if (isAdmin)
            {
                _host.Start();
                //Ensure a single instance
                mutex = new Mutex(true, "Brirovan", out bool createdNew);
                if (!createdNew)
                {
                    RaiseOtherProcess();
                    Shutdown();
                    return;
                }

                var languages = new List<ResourceDictionary>();
                languages.Add(new ResourceDictionary { Source = new Uri("/Languages/zh-CN.xaml", UriKind.Relative) });
                languages.Add(new ResourceDictionary { Source = new Uri("/Languages/en-US.xaml", UriKind.Relative) });
                languages.Add(new ResourceDictionary { Source = new Uri("/Languages/ja-JP.xaml", UriKind.Relative) });

                ConfigurationManager.RefreshSection("appSettings");
                var languageConfig = ConfigurationManager.AppSettings["Language"];

                if (string.IsNullOrEmpty(languageConfig)) languageConfig = CultureInfo.CurrentUICulture.Name;

                switch (languageConfig)
                {
                    case "zh-CN":
                        OSCManager.LanguageIndex = "0";
                        break;
                    case "en-US":
                        OSCManager.LanguageIndex = "1";
                        break;
                    case "ja-JP":
                        OSCManager.LanguageIndex = "2";
                        break;
                    default:
                        OSCManager.LanguageIndex = "1";
                        languageConfig = "en-US";
                        break;
                }

                var requestedCulture = new Uri("/Languages/" + languageConfig + ".xaml", UriKind.Relative).ToString();

                var item = languages.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));

                if (item != null)
                    //移除后添加，让目标资源字典加在最后，优先生效
                {
                    Current.Resources.MergedDictionaries.Remove(item);
                    Current.Resources.MergedDictionaries.Add(item);
                }


                AppDomain.CurrentDomain.UnhandledException += (s, args) =>
                {
                    LogUnhandledException(args.ExceptionObject as Exception, "AppDomain.CurrentDomain.UnhandledException");
                    // The exception may come from any thread; the window is closed on its own UI thread.
                    Dispatcher.Invoke(() => MainWindow?.Close());
                };

                Dispatcher.UnhandledException += (s, args) =>
                {
                    LogUnhandledException(args.Exception, "Dispatcher.UnhandledException");
                };

                TaskScheduler.UnobservedTaskException += (s, args) =>
                {
                    LogUnhandledException(args.Exception, "TaskScheduler.UnobservedTaskException");
                };

                MainWindow = _host.Services.GetRequiredService<MainWindow>();
                MainWindow.Show();

                base.OnStartup(e);

                AddOpenVRPath();
            }
            else
            {
                var startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.WorkingDirectory = Environment.CurrentDirectory;
                startInfo.FileName = System.Windows.Forms.Application.ExecutablePath;
                startInfo.Verb = "runas";
                if (e.Args.Length > 0) startInfo.Arguments = e.Args[0];
                // Declining the elevation prompt throws; the program then just exits.
                try { Process.Start(startInfo); } catch (System.ComponentModel.Win32Exception) { }
                Current.Shutdown();
            }
        }

        public void AddOpenVRPath()
        {
            string vrpathFile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                          "\\openvr\\openvrpaths.vrpath";

            if (!System.IO.File.Exists(vrpathFile)) return;

            string vrpath = System.IO.File.ReadAllText(vrpathFile);

            JObject json = JObject.Parse(vrpath);

            var external_drivers = json["external_drivers"] as JArray;
            if (external_drivers == null) external_drivers = new JArray();
            for (int i = 0; i < external_drivers.Count; i++)
                if ((external_drivers.ElementAt(i).ToString()).Contains("udcap"))
                {
                    if ((external_drivers.ElementAt(i).ToString()) !=
                        AppDomain.CurrentDomain.BaseDirectory + "udcap\\")
                    {
                        external_drivers.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        return;
                    }
                }

            string driverPath = AppDomain.CurrentDomain.BaseDirectory + "udcap\\";
            external_drivers.AddFirst(driverPath);

            json["external_drivers"] = external_drivers;

            vrpath = json.ToString();

            System.IO.File.WriteAllText(vrpathFile, vrpath);
        }

        public void RemoveOpenVRPath()
        {
            string vrpathFile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                          "\\openvr\\openvrpaths.vrpath";

            if (!System.IO.File.Exists(vrpathFile)) return;

            string vrpath = System.IO.File.ReadAllText(vrpathFile);

            JObject json = JObject.Parse(vrpath);

            var external_drivers = json["external_drivers"] as JArray;
            if (external_drivers == null) return;
            for (int i = 0; i < external_drivers.Count; i++)
                if (external_drivers.ElementAt(i).ToString().Contains("udcap"))
                {
                    external_drivers.RemoveAt(i);
                    i--;
                }

            json["external_drivers"] = external_drivers;

            vrpath = json.ToString();

            System.IO.File.WriteAllText(vrpathFile, vrpath);
        }

        protected override async void OnExit(ExitEventArgs e)
        {
            await _host.StopAsync();

            _host.Dispose();

            base.OnExit(e);
        }

        private void LogUnhandledException(Exception e, string @event)
        {
            _logger.LogError(e, "Unhandled exception occured: " + @event);
        }
    }
}
