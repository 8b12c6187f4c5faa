/*
 * Entry page of the calibration flow: it captures its navigation service once loaded, and its
 * public calibration handler, which CalibrationWindow also calls for the Space key and
 * AutoCalibrate, moves to step one and plays the language-specific step-one prompt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using HandDriverWPF.Services;
using HandDriverWPF.Setting;

namespace HandDriverWPF.Calibration
{
    public partial class Calib_MainPage : Page
    {
        public Calib_MainPage()
        {
            InitializeComponent();
            this.Loaded += Page_Loaded;
        }

        private NavigationService navService;

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // navService stays null until this runs, so ButtonCalibration_Click relies on the page
            // having loaded first.
            navService = NavigationService.GetNavigationService(this);
        }

        public void ButtonCalibration_Click(object sender, RoutedEventArgs e)
        {
            navService.Navigate(new Uri("/Views/Calibration/Calib_Step1.xaml", UriKind.Relative));
            var clickSound = new System.Media.SoundPlayer();
            // As on the closing page, an index other than "0", "1" or "2" leaves SoundLocation
            // unset.
            switch (OSCManager.LanguageIndex)
            {
                case "0":
                    clickSound.SoundLocation = System.AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step1_zh.wav";
                    break;
                case "1":
                    clickSound.SoundLocation = System.AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step1_en.wav";
                    break;
                case "2":
                    clickSound.SoundLocation = System.AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step1_jp.wav";
                    break;
            }
            clickSound.LoadAsync();
            clickSound.Play();
        }
        /// <summary>
        /// Unlike the closing page's Exit, this hides the window without setting
        /// OSCManager.SendOffset.
        /// </summary>
        private void Exit(object sender, RoutedEventArgs e)
        {
            ((NavigationWindow)this.Parent).Hide();
        }
    }
}
