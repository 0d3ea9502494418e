using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for OperationsView.xaml
    /// </summary>
    public partial class OperationsView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML content and must run before any named element is
        /// used.
        /// </summary>
        public OperationsView()
        {
            InitializeComponent();
        }
    }
}
