/*
 * Dialog model for a find-and-replace step. Target and Value round-trip through the string form of
 * Replace via Settings. Reference buttons ask the view to insert text into Value. CanClose
 * serializes the current fields, parses them back and rejects an empty Target.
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
    public class ReplaceDialogViewModel: BaseDialogViewModel, IRequestInsert
    {
        private DelegateCommand<string> _referenceCmd;
        public event EventHandler<InsertRequestedEventArgs> InsertRequested;

        public DelegateCommand<string> ReferenceCommand
        {
            get { return _referenceCmd ?? (_referenceCmd = new DelegateCommand<string>(OnReference)); }
        }

        public string Target { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// The getter builds a Replace and returns its string form. The setter parses such a string
        /// and fills both fields, so loading saved settings means assigning this property.
        /// </summary>
        public string Settings
        {
            get
            {
                var setting = new Replace
                {
                    Target = Target,
                    Value = Value
                };
                return setting.ToString();
            }
            set
            {
                var setting = Replace.Parse(value);
                Target = setting.Target;
                Value = setting.Value;
            }
        }

        public ReplaceDialogViewModel()
        {
        }

        ~ReplaceDialogViewModel()
        {

        }

        public override bool CanClose()
        {
            // Validation checks Target as Replace.Parse rebuilds it from the serialized form, not
            // the raw property.
            var setting = Replace.Parse(Settings);
            if (setting.Target.Length == 0)
            {
                var messageDialogService = new DialogService();
                var message = new MessageDialogViewModel 
                    {Description = $"{General.Translate("ValueIsInvalid")} [{General.Translate("Find")}]"};
                messageDialogService.ShowDialog(General.Translate("HomeTitle"), message, _ =>
                {
                });
                return false;
            }
            return true;
        }

        private void OnReference(string parameter)
        {
            // Reference inserts always target Value, never Target.
            OnInsertRequest(nameof(Value), parameter);
        }

        private void OnInsertRequest(string propertyName, string insertValue)
        {
            InsertRequested?.Invoke(this, new InsertRequestedEventArgs(propertyName, insertValue));
        }
    }
}
