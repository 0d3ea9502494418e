/*
 * Backs a dialog that edits an index and a text content, converting them to and from a
 * Models.Insert settings string. A reference command forwards its parameter as an insert request
 * for the Content property, and CanClose checks that Index is a non-negative integer.
 */
using Prism.Commands;
using System;
using System.Windows;
using TagAccess.UI;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class InsertDialogViewModel : BaseDialogViewModel, IRequestInsert
    {
        public event EventHandler<InsertRequestedEventArgs> InsertRequested;
        private DelegateCommand<string> _referenceCmd;

        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public DelegateCommand<string> ReferenceCommand => _referenceCmd ??= new DelegateCommand<string>(OnReference);

        public string Index { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// The getter parses Index with int.Parse, so it throws when Index is null or not an
        /// integer; a null Content is written as an empty string.
        /// </summary>
        public string Settings
        {
            get
            {
                return new Models.Insert()
                {
                    Index = int.Parse(Index),
                    Content = Content ?? ""
                }.ToString();
            }

            set
            {
                Models.Insert param = Models.Insert.Parse(value);
                Index = param.Index.ToString();
                Content = param.Content;
            }
        }

        public InsertDialogViewModel()
        {

        }

        public override bool CanClose()
        {
            try
            {
                // A parse failure and a negative value show the same message and keep the dialog
                // open; 0 is accepted.
                if (int.Parse(Index) < 0)
                {
                    MessageBox.Show(General.Translate("ValueIsInvalid") + "[" + 
                        General.Translate("Index") + " >= 0]");
                    return false;
                }
            }
            catch
            {
                MessageBox.Show(General.Translate("ValueIsInvalid") + "[" + 
                    General.Translate("Index") + " >= 0]");
                return false;
            }

            return true;
        }

        private void OnReference(string parameter)
        {
            // Names Content as the target so a subscriber to InsertRequested can put the parameter
            // into that property; with no subscriber, nothing happens.
            OnInsertRequest(nameof(Content), parameter);
        }

        private void OnInsertRequest(string propertyName, string insertValue)
        {
            InsertRequested?.Invoke(this, new InsertRequestedEventArgs(propertyName, insertValue));
        }
    }
}
