/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace TagAccess.Views
{
    public partial class InventoryView : UserControl
    {
        public InventoryView()
        {
            InitializeComponent();
        }
    }
}
