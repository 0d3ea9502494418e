using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for HomeDeviceSettingsView.xaml.
    /// </summary>
    public partial class HomeDeviceSettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HomeDeviceSettingsView"/> class.
        /// </summary>
        public HomeDeviceSettingsView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
