using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for DataEditingOptionsView.xaml.
    /// </summary>
    public partial class DataEditingOptionsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataEditingOptionsView"/> class.
        /// </summary>
        public DataEditingOptionsView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
