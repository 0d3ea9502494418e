using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for ProfileEditingView.xaml
    /// </summary>
    public partial class ProfileEditingView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML content and must run before any named element is
        /// used.
        /// </summary>
        public ProfileEditingView()
        {
            InitializeComponent();
        }
    }
}
