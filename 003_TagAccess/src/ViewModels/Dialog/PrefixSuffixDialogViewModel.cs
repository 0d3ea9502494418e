/*
 * Dialog model holding a Name and a Value. It refuses to close while Value is empty, and its
 * reference buttons ask the view, through InsertRequested, to insert text into Value.
 */
using System;
using System.Windows;
using Prism.Commands;
using TagAccess.Models;
using TagAccess.Services;
using TagAccess.UI;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class PrefixSuffixDialogViewModel : BaseDialogViewModel, IRequestInsert
    {
        private DelegateCommand<string> _referenceCmd;
        public event EventHandler<InsertRequestedEventArgs> InsertRequested;

        public DelegateCommand<string> ReferenceCommand
        {
            get { return _referenceCmd ?? (_referenceCmd = new DelegateCommand<string>(OnReference)); }
        }

        public string Name { get; set; }
        public string Value { get; set; }

        public PrefixSuffixDialogViewModel()
        {

        }

        /// <summary>
        /// A null or empty Value shows an invalid-value message and returns false, which keeps the
        /// dialog open. The catch block shows the same message and also returns false if anything
        /// in the check throws.
        /// </summary>
        public override bool CanClose()
        {
            try
            {
                if (Value == null || Value.Length <= 0)
                {
                    var messageDialogService = new DialogService();
                    var message = new MessageDialogViewModel
                    {
                        Description =
                            $"{General.Translate("ValueIsInvalid")} > 0"
                    };
                    // The callback ignores the dialog result; the message is informational only.
                    messageDialogService.ShowDialog(General.Translate("HomeTitle"), message, _ =>
                    {
                    });
                    return false;
                }
            }
            catch
            {
                var messageDialogService = new DialogService();
                var message = new MessageDialogViewModel { Description = $"{General.Translate("ValueIsInvalid")} > 0" };
                messageDialogService.ShowDialog(General.Translate("HomeTitle"), message, _ =>
                {
                });
                return false;
            }
            return true;
        }

        private void OnReference(string parameter)
        {
            // Reference inserts always target Value, never Name.
            OnInsertRequest(nameof(Value), parameter);
        }

        private void OnInsertRequest(string propertyName, string insertValue)
        {
            InsertRequested?.Invoke(this, new InsertRequestedEventArgs(propertyName, insertValue));
        }
    }
}
