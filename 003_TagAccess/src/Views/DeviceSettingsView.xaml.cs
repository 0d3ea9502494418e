using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for DeviceSettingsView.xaml.
    /// </summary>
    public partial class DeviceSettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSettingsView"/> class.
        /// </summary>
        public DeviceSettingsView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
