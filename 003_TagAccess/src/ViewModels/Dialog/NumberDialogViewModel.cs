namespace TagAccess.ViewModels.Dialog
{
    /// <summary>
    /// Dialog for a single named number; the view lets only digits in. Name, Value and
    /// CanCloseCallback work as in TextBoxDialogViewModel.
    /// </summary>
    public class NumberDialogViewModel : TextBoxDialogViewModel
    {
        public NumberDialogViewModel()
        {
        }
    }
}
