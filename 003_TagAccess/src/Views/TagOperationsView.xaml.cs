using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for TagOperationsView.xaml
    /// </summary>
    public partial class TagOperationsView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML content and must run before any named element is
        /// used.
        /// </summary>
        public TagOperationsView()
        {
            InitializeComponent();
        }
    }
}
