using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for FindingTagView.xaml
    /// </summary>
    public partial class FindingTagView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML content and must run before any named element is
        /// used.
        /// </summary>
        public FindingTagView()
        {
            InitializeComponent();
        }
    }
}
