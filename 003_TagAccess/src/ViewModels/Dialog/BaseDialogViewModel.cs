/*
 * Base for the dialog view models. It gives a default 320×240 size as strings and owns an
 * OK/Cancel view model. Each click on that view model is forwarded as a bool to the Close action.
 * CanClose returns true here, and subclasses override it to validate their fields.
 */
using System;
using TagAccess.UI;

namespace TagAccess.ViewModels.Dialog
{
    public class BaseDialogViewModel : BaseViewModel, ICloseWindows
    {
        public BaseDialogViewModel()
        {
            Width = "320";
            Height = "240";
            // Reading OperationViewModel creates it on first use, so the subscription always has
            // an instance to attach to.
            OperationViewModel.ClickEvent += OnClickEvent;
        }

        ~BaseDialogViewModel()
        {
            OperationViewModel.ClickEvent -= OnClickEvent;
        }

        #region Property

        private OKCancelViewModel _okCancelViewModel;


        public OKCancelViewModel OperationViewModel
        {
            get
            {
                if (_okCancelViewModel == null)
                    _okCancelViewModel = new OKCancelViewModel();
                return _okCancelViewModel;
            }
        }

        public string Description { get; set; }

        public string Width { get; set; }

        public string Height { get; set; }

        public delegate bool DelegateCanClose(object parameter);

        public DelegateCanClose CanCloseCallback;

        #endregion

        #region Action

        public Action<bool> Close { get; set; }

        public virtual bool CanClose()
        {
            return true;
        }

        private void OnClickEvent(object sender, bool e)
        {
            // Close may be unset; the null check skips the call in that case.
            Close?.Invoke(e);
        }

        #endregion
    }
}
