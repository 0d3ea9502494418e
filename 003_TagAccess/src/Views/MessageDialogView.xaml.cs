using System.Windows;
using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// MessageDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageDialogView : UserControl
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public MessageDialogView()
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
            // The OK button takes focus on Loaded, so keyboard input acts on it right away.
            btnOK.Focus();
        }
    }
}
