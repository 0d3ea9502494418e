namespace TagAccess.ViewModels.Dialog
{
    /// <summary>
    /// Low battery notification dialog: the on/off choice of ComboBoxDialogViewModel plus the
    /// battery level that triggers the notification.
    /// </summary>
    public class LowBatteryViewModel : ComboBoxDialogViewModel
    {
        public string Level { get; set; }

        public LowBatteryViewModel()
        {
        }
    }
}
