using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for DataOutputInterfaceView.xaml.
    /// </summary>
    public partial class DataOutputInterfaceView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataOutputInterfaceView"/> class.
        /// </summary>
        public DataOutputInterfaceView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
