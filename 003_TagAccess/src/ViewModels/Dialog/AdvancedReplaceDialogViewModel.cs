/*
 * Backs a dialog that edits an advanced-replace setting as three text fields (index, length and
 * content), converting them to and from a serialized AdvancedReplace string through the Settings
 * property. CanClose checks the numeric fields before the dialog may close. The reference command
 * raises InsertRequested so that a listener can insert a value into the Content field.
 */
using Prism.Commands;
using System;
using TagAccess.Models;
using TagAccess.Services;
using TagAccess.UI;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class AdvancedReplaceDialogViewModel : BaseDialogViewModel, IRequestInsert
    {
        private DelegateCommand<string> _referenceCmd;

        public event EventHandler<InsertRequestedEventArgs> InsertRequested;
        public DelegateCommand<string> ReferenceCommand => _referenceCmd ?? (_referenceCmd = new DelegateCommand<string>(OnReference));

        public string Index { get; set; }
        public string Length { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// The getter parses Index and Length with int.Parse, so reading it while either is not an
        /// integer throws, and a null Content is stored as an empty string; the setter splits a
        /// parsed AdvancedReplace back into the three fields.
        /// </summary>
        public string Settings {
            get {
                AdvancedReplace obj = new AdvancedReplace();
                obj.Index = int.Parse(Index);
                obj.Length = int.Parse(Length);
                obj.Content = Content ?? "";
                return obj.ToString();
            }
            set {
                AdvancedReplace obj = AdvancedReplace.Parse(value);
                Index = obj.Index.ToString();
                Length = obj.Length.ToString();
                Content = obj.Content;
            }
        }

        /// <summary>
        /// Index must be at least 1 and Length at least 0. For example, Index "0" fails while
        /// Length "0" passes. Each failure shows a message and returns false, which keeps the
        /// dialog open.
        /// </summary>
        public override bool CanClose()
        {
            try
            {
                // int.Parse throws on null, empty or non-integer text, and the catch below reports
                // that case with the same message as an out-of-range value.
                if (int.Parse(Index) <= 0)
                {
                    ((IDialogService)new DialogService()).ShowDialog(General.Translate("HomeTitle"), new MessageDialogViewModel()
                    {
                        Description = General.Translate("ValueIsInvalid") + " " + "[" + General.Translate("Index") + " > 0" + "]"
                    }, r => {});
                    return false;
                }
            }catch{
                ((IDialogService)new DialogService()).ShowDialog(General.Translate("HomeTitle"), new MessageDialogViewModel()
                {
                    Description = General.Translate("ValueIsInvalid") + " " + "[" + General.Translate("Index") + " > 0" + "]"
                }, r => { });
                return false;
            }
            try
            {
                if (int.Parse(Length) < 0)
                {
                    ((IDialogService)new DialogService()).ShowDialog(General.Translate("HomeTitle"), new MessageDialogViewModel()
                    {
                        Description = General.Translate("ValueIsInvalid") + " " + "[" + General.Translate("Length") + " >= 0" + "]"
                    }, r => {});
                    return false;
                }
            }catch{
                ((IDialogService)new DialogService()).ShowDialog(General.Translate("HomeTitle"), new MessageDialogViewModel()
                {
                    Description = General.Translate("ValueIsInvalid") + " " + "[" + General.Translate("Length") + " >= 0" + "]"
                }, r => { });
                return false;
            }
            return true;
        }

        private void OnReference(string parameter)
        {
            // The target property is always Content, and the command parameter is passed on
            // unchanged as the text to insert.
            OnInsertRequest("Content", parameter);
        }

        private void OnInsertRequest(string propertyName, string insertValue)
        {
            InsertRequested?.Invoke(this, new InsertRequestedEventArgs(propertyName, insertValue));
        }
    }
}
