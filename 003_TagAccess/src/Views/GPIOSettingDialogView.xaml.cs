using System.Windows;
using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// GPIOSettingDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class GPIOSettingDialogView : UserControl
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public GPIOSettingDialogView()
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
            ValueComboBox.Focus();
        }
    }
}
