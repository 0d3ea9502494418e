using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for DataEditingTypeView.xaml.
    /// </summary>
    public partial class DataEditingTypeView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataEditingTypeView"/> class.
        /// </summary>
        public DataEditingTypeView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
