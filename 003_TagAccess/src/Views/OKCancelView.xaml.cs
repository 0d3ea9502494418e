using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// OKCancelView.xaml の相互作用ロジック
    /// </summary>
    public partial class OKCancelView : UserControl
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public OKCancelView()
        {
            // Unlike the other dialogs, this view sets no initial focus in code-behind.
            InitializeComponent();
        }
    }
}
