using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for DataWadgeView.xaml
    /// </summary>
    public partial class DataWadgeView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataWadgeView"/> class.
        /// </summary>
        public DataWadgeView()
        {
            // Builds the layout declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
