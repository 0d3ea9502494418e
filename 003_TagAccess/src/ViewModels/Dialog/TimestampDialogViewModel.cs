/*
 * Edits a timestamp format string. Each Value assignment renders a preview with
 * General.ConvertTimestamp against the current time. Reference buttons raise InsertRequested aimed
 * at Value, and the subscriber performs the insertion.
 */
using System;
using Prism.Commands;
using TagAccess.Utilities;
using TagAccess.Models;
using TagAccess.UI;

namespace TagAccess.ViewModels.Dialog
{
    public class TimestampDialogViewModel : BaseDialogViewModel, IRequestInsert
    {
        private string _value;
        private DelegateCommand<string> _referenceCmd;
        public event EventHandler<InsertRequestedEventArgs> InsertRequested;


        public DelegateCommand<string> ReferenceCommand
        {
            get { return _referenceCmd ?? (_referenceCmd = new DelegateCommand<string>(OnReference)); }
        }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                // PreviewValue is a plain auto-property, so its change notification is raised
                // here. Value's own change is not announced.
                PreviewValue = General.ConvertTimestamp(DateTime.Now, Value);
                NotifyPropertyChanged(nameof(PreviewValue));
            }
        }

        /// <summary>
        /// Assigning this directly does not notify the view; only Value's setter does.
        /// </summary>
        public string PreviewValue { get; set; }

        public TimestampDialogViewModel()
        {
        }

        ~TimestampDialogViewModel()
        {
            
        }

        private void OnReference(string parameter)
        {
            OnInsertRequest(nameof(Value), parameter);
        }

        private void OnInsertRequest(string propertyName, string insertValue)
        {
            InsertRequested?.Invoke(this, new InsertRequestedEventArgs(propertyName, insertValue));
        }
    }
}
