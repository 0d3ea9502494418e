using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for DeviceConfigView.xaml.
    /// </summary>
    public partial class DeviceConfigView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigView"/> class.
        /// </summary>
        public DeviceConfigView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
