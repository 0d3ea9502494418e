/*
 * Edits a case-conversion setting made of an index, a length and a lowercase/uppercase choice.
 * Settings converts between the serialized Case form and the text fields plus the combo selection.
 * Loading maps the Lowercase flag back to a selection through SyncValue. CanClose blocks closing
 * until Index parses to more than 0 and Length to 0 or more. For each rule broken, it shows a
 * message dialog.
 */
using System.Collections.Generic;
using TagAccess.Models;
using TagAccess.Models.Properties;
using TagAccess.Services;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class CaseDialogViewModel : BaseDialogViewModel
    {
        public CaseDialogViewModel()
        {
            // The order matters: Settings treats SelectedIndex 0 as lowercase. Each item's Value
            // is the text of a bool ("True" for lowercase, "False" for uppercase), which is what
            // SyncValue compares against.
            Items = new List<ItemCollection>
            {
                new ItemCollection(General.Translate("Lowercase"), true.ToString()),
                new ItemCollection(General.Translate("Uppercase"), false.ToString())
            };
        }

        ~CaseDialogViewModel()
        {
            Items.Clear();
        }

        #region Property

        public string Index { get; set; }
        public string Length { get; set; }

        public List<ItemCollection> Items { get; set; }
        public ItemCollection SelectedItem { get; set; }
        public int SelectedIndex { get; set; }

        public string Settings
        {
            get
            {
                var dataRangeParam = new Case();
                // Index and Length must hold integer text when Settings is read, or int.Parse
                // throws; CanClose checks this beforehand.
                dataRangeParam.Index = int.Parse(Index);
                dataRangeParam.Length = int.Parse(Length);
                dataRangeParam.Lowercase = SelectedIndex == 0;

                return dataRangeParam.ToString();
            }
            set
            {
                var dataRangeParam = Case.Parse(value);
                Index = dataRangeParam.Index.ToString();
                Length = dataRangeParam.Length.ToString();

                // SyncValue sets only SelectedIndex; SelectedItem is left as it was.
                SyncValue(dataRangeParam.Lowercase);
            }
        }

        #endregion

        #region Action

        /// <summary>
        /// The Index check runs first and returns on failure, so at most one message is shown per
        /// attempt. Non-numeric or empty text lands in the catch and shows the same message as an
        /// out-of-range value. Example: Index "0" is rejected; Index "1" with Length "0" passes.
        /// </summary>
        public override bool CanClose()
        {
            try
            {
                if (int.Parse(Index) <= 0)
                {
                    var dialog = new DialogService();
                    var viewModel = new MessageDialogViewModel
                    {
                        Description = General.Translate("ValueIsInvalid") + " [" + General.Translate("Index") + " > 0]"
                    };
                    dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, result => { });
                    return false;
                }
            }
            catch
            {
                var dialog = new DialogService();
                var viewModel = new MessageDialogViewModel
                {
                    Description = General.Translate("ValueIsInvalid") + " [" + General.Translate("Index") + " > 0]"
                };
                dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, result => { });
                return false;
            }

            try
            {
                if (int.Parse(Length) < 0)
                {
                    var dialog = new DialogService();
                    var viewModel = new MessageDialogViewModel
                    {
                        Description = General.Translate("ValueIsInvalid") + " [" + General.Translate("Length") + " >= 0]"
                    };
                    dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, result => { });
                    return false;
                }
            }
            catch
            {
                var dialog = new DialogService();
                var viewModel = new MessageDialogViewModel
                {
                    Description = General.Translate("ValueIsInvalid") + " [" + General.Translate("Length") + " >= 0]"
                };
                dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, result => { });
                return false;
            }


            return true;
        }

        private void SyncValue(bool value)
        {
            // Leaves SelectedIndex unchanged if no item's Value matches the bool's text.
            var index = 0;
            foreach (var item in Items)
            {
                if (item.Value.Equals(value.ToString()))
                {
                    SelectedIndex = index;
                    break;
                }

                index++;
            }
        }

        /// <summary>
        /// Matches by display Name, not Value, and returns 0 when nothing matches, so a miss cannot
        /// be told apart from a match on the first item.
        /// </summary>
        private int ValueIndex(string value)
        {
            var index = 0;
            foreach (var item in Items)
            {
                if (item.Name.Equals(value)) return index;

                index++;
            }

            return 0;
        }

        #endregion
    }
}
