using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for TagOperationView.xaml
    /// </summary>
    public partial class TagOperationView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML content and must run before any named element is
        /// used.
        /// </summary>
        public TagOperationView()
        {
            InitializeComponent();
        }
    }
}
