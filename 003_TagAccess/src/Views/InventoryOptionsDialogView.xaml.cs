/*
 * Code-behind that focuses the value text box on load and forwards left-button releases on the
 * timestamp and output format text boxes to matching methods on InventoryOptionsDialogViewModel.
 * Both mouse handlers read the view model from DataContext on every call and do nothing when it is
 * null or of another type.
 */
using TagAccess.ViewModels.Dialog;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// InventoryOptionsDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class InventoryOptionsDialogView : UserControl
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public InventoryOptionsDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// タイムスタンプテキストボックスでマウスの左ボタンを離すとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimestampPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The as-cast yields null instead of throwing when DataContext is missing or of
            // another type, and the check below turns that into a silent no-op.
            InventoryOptionsDialogViewModel viewModel = DataContext as InventoryOptionsDialogViewModel;

            if (viewModel == null)
                return;

            viewModel.SetTimestamp();
        }

        /// <summary>
        /// 出力フォーマットテキストボックスでマウスの左ボタンを離すとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutputFormatPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            InventoryOptionsDialogViewModel viewModel = DataContext as InventoryOptionsDialogViewModel;

            if (viewModel == null)
                return;

            viewModel.OutputFormat();
        }

        /// <summary>
        /// UserControl Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ValueTextBox.Focus();
        }
    }
}
