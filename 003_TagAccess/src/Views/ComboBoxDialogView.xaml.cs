using System.Windows;
using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// ComboBoxDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class ComboBoxDialogView : UserControl
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public ComboBoxDialogView()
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
            // Focus is set on Loaded, once the combo box is in the visual tree and can accept it.
            comboBoxItem.Focus();
        }
    }
}
