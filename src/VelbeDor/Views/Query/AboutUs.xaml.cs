using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace VelbeDor.Views.Query
{
    /// <summary>
    /// The program's name and version.
    /// </summary>
    public partial class AboutUs : Window
    {
        public AboutUs()
        {
            InitializeComponent();
            Text_Version.Text = $"{Assembly.GetExecutingAssembly().GetName().Version}";
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        /// <summary> Hidden, not closed, so the settings window can show it again. </summary>
        private void Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            Hide();
        }
    }
}
