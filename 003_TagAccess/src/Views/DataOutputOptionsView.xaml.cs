using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for DataOutputOptionsView.xaml.
    /// </summary>
    public partial class DataOutputOptionsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataOutputOptionsView"/> class.
        /// </summary>
        public DataOutputOptionsView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
