using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for EditingEpcBankView.xaml
    /// </summary>
    public partial class EditingEpcBankView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML content and must run before any named element is
        /// used.
        /// </summary>
        public EditingEpcBankView()
        {
            InitializeComponent();
        }
    }
}
