using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for RuleListView.xaml.
    /// </summary>
    public partial class RuleListView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuleListView"/> class.
        /// </summary>
        public RuleListView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
