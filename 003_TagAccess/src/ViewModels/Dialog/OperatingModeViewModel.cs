using System.Windows.Data;
using TagAccess.Models.Properties;

namespace TagAccess.ViewModels.Dialog
{
    /// <summary>
    /// Dialog offering operating modes as radio buttons of one group. SelectedItem returns the
    /// RealValue of the checked one.
    /// </summary>
    public class OperatingModeViewModel : BaseDialogViewModel
    {
        public CompositeCollection OperatingModeProperty { get; } = new CompositeCollection();

        public OperatingModeViewModel()
        {
        }

        public void Add(RadioProperty property)
        {
            OperatingModeProperty.Add(property);
        }

        /// <summary>
        /// Returns null when no mode is checked.
        /// </summary>
        public string SelectedItem()
        {
            foreach (RadioProperty property in OperatingModeProperty)
            {
                if (property.IsChecked)
                {
                    return property.RealValue;
                }
            }

            return null;
        }
    }
}
