/*
 * Code-behind that puts focus in the level text box on load and filters typed text with
 * General.NumberChecker.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using TagAccess.Utilities;

namespace TagAccess.Views
{
    /// <summary>
    /// LowBatteryView.xaml の相互作用ロジック
    /// </summary>
    public partial class LowBatteryView : UserControl
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public LowBatteryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// UserControl Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LevelTextBox.Focus();
        }

        private void NumberChecker(object sender, TextCompositionEventArgs e)
        {
            // When the checker returns true, the event is marked handled and WPF never inserts the
            // characters into the text box.
            e.Handled = General.NumberChecker(e.Text);
        }
    }
}
