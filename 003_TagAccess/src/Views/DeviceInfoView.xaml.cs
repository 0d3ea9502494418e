using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for DeviceInfoView.xaml.
    /// </summary>
    public partial class DeviceInfoView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoView"/> class.
        /// </summary>
        public DeviceInfoView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
