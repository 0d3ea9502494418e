using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for CarrierWaveSettingsView.xaml.
    /// </summary>
    public partial class CarrierWaveSettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CarrierWaveSettingsView"/> class.
        /// </summary>
        public CarrierWaveSettingsView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
