using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for CustomDefaultSettingsView.xaml.
    /// </summary>
    public partial class CustomDefaultSettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDefaultSettingsView"/> class.
        /// </summary>
        public CustomDefaultSettingsView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
