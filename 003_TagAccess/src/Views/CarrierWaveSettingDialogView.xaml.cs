using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace TagAccess.Views
{
    /// <summary>
    /// CarrierWaveSettingDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class CarrierWaveSettingDialogView : UserControl
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public CarrierWaveSettingDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PreviewKeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewKeyDownFormat(object sender, KeyEventArgs e)
        {
            // Disable input
            e.Handled = true;
            // D0 TO D9
            // numlock 0 to 9
            // tab, enter, escape
            // backspace, delete, left, right
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
                (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                 e.Key == Key.Tab || e.Key == Key.Enter || e.Key == Key.Escape ||
                 e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left || e.Key == Key.Right)
            {
                // Enable input
                e.Handled = false;
            }
        }

        /// <summary>
        /// PreviewTextInput
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewTextInputFormat(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digits, so one stray character in pasted or
            // composed text rejects the whole input.
            Regex inputCheck = new Regex(@"[^0-9]+");          // allowed numbers 0-9
            // Setting Handled to true cancels the text before it reaches the box; empty text does
            // not match and passes.
            e.Handled = inputCheck.IsMatch(e.Text);                // disable input if not a number
        }

        /// <summary>
        /// UserControl Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on Loaded, once the box is in the visual tree and can accept it.
            ValueTextBox.Focus();
        }
    }
}
