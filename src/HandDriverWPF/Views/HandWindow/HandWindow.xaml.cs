using System.ComponentModel;
using System.Windows;
using HandDriverWPF.Setting;
using VelbeDor.libs;

namespace HandDriverWPF.Views.HandWindow
{
    /// <summary>
    /// Holds the hand view maximised. Closing only hides it and hands the view back to the main
    /// window's panel.
    /// </summary>
    public partial class HandWindow : Window
    {
        private AppContainer? _container;
        private readonly MainWindow _main;

        public HandWindow(AppContainer? container = null, MainWindow main = null)
        {
            InitializeComponent();
            _container = container;
            _main = main;
        }

        public void Show(AppContainer? container)
        {
            _container = container;
            base.Show();
            _container?.ResetHost(host);
        }

        private void Window_Closing(object? sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
            if (_container == null) return;
            OSCManager.UnityWin = "Min";
            _main?.HandViewShow();
        }
    }
}
