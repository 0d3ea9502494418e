/*
 * Generic combo-box dialog model. Callers fill Items and use SyncValue to preselect an entry by
 * its stored Value.
 */
using System.Collections.Generic;
using TagAccess.Models.Properties;

namespace TagAccess.ViewModels.Dialog
{
    public class ComboBoxDialogViewModel : BaseDialogViewModel
    {
        public ComboBoxDialogViewModel()
        {
            Items = new List<ItemCollection>();
        }

        ~ComboBoxDialogViewModel()
        {
            Items.Clear();
        }

        #region Property

        public string Name { get; set; }
        public List<ItemCollection> Items { get; set; }
        public ItemCollection SelectedItem { get; set; }
        public int SelectedItemIndex { get; set; }

        #endregion

        #region Action

        /// <summary>
        /// Stops at the first item whose Value equals the text; with no match SelectedItemIndex
        /// keeps its previous value.
        /// </summary>
        public void SyncValue(string value)
        {
            var index = 0;
            foreach (var item in Items)
            {
                if (item.Value.Equals(value))
                {
                    SelectedItemIndex = index;
                    break;
                }

                index++;
            }
        }

        /// <summary>
        /// Looks up by Name rather than Value and falls back to 0 when nothing matches, which is
        /// also the result for a match on the first item.
        /// </summary>
        public int ValueIndex(string value)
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
