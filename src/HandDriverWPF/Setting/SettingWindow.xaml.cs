/*
 * Lets the user switch the interface language and shows the result of an update check. Init must
 * run before the window is used. Init stores the hand-settings window to reload, selects the combo
 * entry from OSCManager.LanguageIndex and starts AutoUpdater. The check's outcome comes back
 * through OnCheckForUpdate, which the constructor subscribes once. A new selection writes the
 * language code to the executable's appSettings, swaps the language dictionary in the application
 * resources and reloads the hand-settings window.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AutoUpdaterDotNET;
using HandDriverWPF.Extensions;
using Microsoft.Extensions.Logging;
using VelbeDor.Views.Query;

namespace HandDriverWPF.Setting
{
    /// <summary>
    /// The language, saved as App.config's Language and applied at once, and the program's
    /// update check against the update server.
    /// </summary>
    public partial class SettingWindow : Window
    {
        /// <summary> In the order of OSCManager.LanguageIndex. </summary>
        public static readonly string[] Languages = { "zh-CN", "en-US", "ja-JP" };
        private readonly ILogger<SettingWindow> _logger;
        private readonly AboutUs _aboutUs;
        private HandSettingWindow? _handSettingWindow;

        public SettingWindow(ILogger<SettingWindow> logger, AboutUs aboutUs)
        {
            InitializeComponent();
            _logger = logger;
            _aboutUs = aboutUs;
            // CheckForUpdateEvent belongs to the AutoUpdater type, so every SettingWindow instance
            // adds one more handler.
            AutoUpdater.CheckForUpdateEvent += OnCheckForUpdate;
        }

        /// <summary> Shows the language in use and checks for an update. </summary>
        public void Init(HandSettingWindow handSettingWindow)
        {
            _handSettingWindow = handSettingWindow;
            // int.Parse throws if LanguageIndex is not a number. Setting SelectedIndex here fires
            // Language_SelectionChanged, which returns at once because the index already equals
            // LanguageIndex.
            ComboBox_Language.SelectedIndex = int.Parse(OSCManager.LanguageIndex);
            Text_Update.Text = $"{FindResource("Setting_Checking")}";
            // The "checking" text set above stays until OnCheckForUpdate replaces it with the
            // outcome.
            AutoUpdater.Start($"http://{ServiceCollectionExtensions.IP}/lorritra/update.xml");
        }

        private void OnCheckForUpdate(UpdateInfoEventArgs args)
        {
            if (args.Error != null)
            {
                _logger.LogError(args.Error, "update check");
                Text_Update.Text = $"{FindResource("Main_UpdateVersion5")}";
            }
            else
            {
                // The new-version resource text gets args.CurrentVersion in its first placeholder.
                Text_Update.Text = args.IsUpdateAvailable
                    ? string.Format($"{FindResource("Setting_NewVersion")}", args.CurrentVersion)
                    : $"{FindResource("Setting_LatestVersion")}";
            }
        }

        private void Language_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var index = ComboBox_Language.SelectedIndex;
            // A negative index means nothing is selected. An unchanged index skips the save and
            // the resource swap, which also ignores the echo of Init's own selection.
            if (index < 0 || index.ToString() == OSCManager.LanguageIndex) return;
            // LanguageIndex holds the index as a string. For example, choosing the second entry
            // stores "1" and writes Languages[1], "en-US", below.
            OSCManager.LanguageIndex = index.ToString();

            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Removing before adding leaves exactly one Language entry, whether or not one
            // existed.
            config.AppSettings.Settings.Remove("Language");
            config.AppSettings.Settings.Add("Language", Languages[index]);
            config.Save();
            // Without the refresh, later ConfigurationManager.AppSettings reads in this process
            // would still see the cached value.
            ConfigurationManager.RefreshSection("appSettings");

            var dictionaries = Application.Current.Resources.MergedDictionaries;
            // Only the first merged dictionary whose source starts with /Languages/ counts as the
            // active language. If none matches, the new one is simply added.
            var current = dictionaries.FirstOrDefault(d => d.Source?.OriginalString.StartsWith("/Languages/") == true);
            if (current != null) dictionaries.Remove(current);
            // Added last, the new dictionary's keys take precedence over earlier merged
            // dictionaries, so FindResource returns the new language's strings from here on.
            dictionaries.Add(new ResourceDictionary { Source = new Uri($"/Languages/{Languages[index]}.xaml", UriKind.Relative) });
            // Nothing is reloaded if Init has not run yet.
            _handSettingWindow?.Reload();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            // The same AboutUs instance is reused on every click and is owned by this window.
            _aboutUs.Owner = this;
            _aboutUs.Show();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        /// <summary> Hidden, not closed, so the main window can show it again. </summary>
        private void Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            Hide();
        }
    }
}
