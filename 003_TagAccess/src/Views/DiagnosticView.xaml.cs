using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for DiagnosticView.xaml.
    /// </summary>
    public partial class DiagnosticView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticView"/> class.
        /// </summary>
        public DiagnosticView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
