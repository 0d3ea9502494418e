namespace TagAccess.ViewModels.Dialog
{
    /// <summary>
    /// Dialog that shows Description with an OK button, and a Cancel button as well when
    /// ShowCancel is true.
    /// </summary>
    public class MessageDialogViewModel : BaseDialogViewModel
    {
        public bool ShowCancel { get; set; }

        public MessageDialogViewModel()
        {
        }
    }
}
