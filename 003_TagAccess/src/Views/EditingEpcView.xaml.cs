using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for EditingEpcView.xaml
    /// </summary>
    public partial class EditingEpcView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML content and must run before any named element is
        /// used.
        /// </summary>
        public EditingEpcView()
        {
            InitializeComponent();
        }
    }
}
