/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace TagAccess.Views
{
    public partial class KillConfirmView : UserControl
    {
        public KillConfirmView()
        {
            InitializeComponent();
        }
    }
}
