using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for TxRandomDataSettingsView.xaml.
    /// </summary>
    public partial class TxRandomDataSettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TxRandomDataSettingsView"/> class.
        /// </summary>
        public TxRandomDataSettingsView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
