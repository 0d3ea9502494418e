using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// OperatingModeView.xaml の相互作用ロジック
    /// </summary>
    public partial class OperatingModeView : UserControl
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public OperatingModeView()
        {
            // Unlike the other dialogs, this view sets no initial focus in code-behind.
            InitializeComponent();
        }
    }
}
