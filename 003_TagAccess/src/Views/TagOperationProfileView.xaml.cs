using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for TagOperationProfileView.xaml
    /// </summary>
    public partial class TagOperationProfileView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML content and must run before any named element is
        /// used.
        /// </summary>
        public TagOperationProfileView()
        {
            InitializeComponent();
        }
    }
}
