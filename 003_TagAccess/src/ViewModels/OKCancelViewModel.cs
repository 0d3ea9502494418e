/*
 * Exposes OK and Cancel commands, each created once on first access, that report the user's choice
 * through ClickEvent: true for OK, false for Cancel.
 */
using System;
using Prism.Commands;

namespace TagAccess.ViewModels
{
    public class OKCancelViewModel
    {
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;

        public DelegateCommand OKCommand
        {
            get { return _okCommand ?? (_okCommand = new DelegateCommand(OnOK)); }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnCancel)); }
        }

        public void OnOK()
        {
            ClickEvent?.Invoke(this, true);
        }

        public void OnCancel()
        {
            ClickEvent?.Invoke(this, false);
        }

        /// <summary>
        /// A click does nothing when no handler is attached.
        /// </summary>
        public EventHandler<bool> ClickEvent;
    }
}
