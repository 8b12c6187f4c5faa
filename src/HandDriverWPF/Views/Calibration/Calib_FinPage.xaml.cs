/*
 * Closing page of the calibration flow: on construction it plays a spoken prompt chosen by
 * OSCManager.LanguageIndex, and its buttons either return to the main calibration page or set
 * OSCManager.SendOffset and hide the hosting navigation window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Media;
using HandDriverWPF.Setting;

namespace HandDriverWPF.Calibration
{
    public partial class Calib_FinPage : Page
    {
        #region Private fields
        /// <summary>
        /// This player is created and started in the constructor, so the closing prompt plays
        /// whenever this page is constructed; it is closed once the prompt has played.
        /// </summary>
        private System.Windows.Media.MediaPlayer _mediaPlayer;
        #endregion

        public Calib_FinPage()
        {
            InitializeComponent();
            _mediaPlayer = new System.Windows.Media.MediaPlayer();
            // Only "0", "1" and "2" select a file; any other index leaves the player with nothing
            // opened before Play is called.
            switch (OSCManager.LanguageIndex)
            {
                case "0":
                    _mediaPlayer.Open(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "Media/Calib_Fin_zh.mp3"));
                    break;
                case "1":
                    _mediaPlayer.Open(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "Media/Calib_Fin_en.mp3"));
                    break;
                case "2":
                    _mediaPlayer.Open(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "Media/Calib_Fin_jp.mp3"));
                    break;
            }
            _mediaPlayer.Play();
            // Closing on MediaEnded releases the prompt file once it has finished playing.
            _mediaPlayer.MediaEnded += (_, _) => _mediaPlayer.Close();
        }

        private void Calib_Restart(object sender, RoutedEventArgs e)
        {
            // Returning to the main page restarts calibration from its entry point.
            this.NavigationService.Navigate(new Uri("/Views/Calibration/Calib_MainPage.xaml", UriKind.Relative));
        }

        private void Calib_Finish(object sender, RoutedEventArgs e)
        {
            // Finishing and exiting both set SendOffset before hiding; hiding rather than closing
            // keeps this window instance alive so it can be shown again, and the cast requires the
            // page to sit directly in a NavigationWindow.
            OSCManager.SendOffset = true;
            ((NavigationWindow)this.Parent).Hide();
        }
        private void Exit(object sender, RoutedEventArgs e)
        {
            OSCManager.SendOffset = true;
            ((NavigationWindow)this.Parent).Hide();
        }
    }
}
