/*
 * Edits an offset and a length, converting to and from the serialized DataRangeParam form through
 * Settings. CanClose requires Offset to parse to 0 or more and Length to more than 0. It reports
 * the first rule broken in a message dialog and refuses to close.
 */
using TagAccess.Models;
using TagAccess.Services;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class DataRangeViewModel : BaseDialogViewModel
    {
        public DataRangeViewModel()
        {
        }

        ~DataRangeViewModel()
        {
        }

        #region Property

        public string Offset { get; set; }
        public string Length { get; set; }

        public string Settings
        {
            get
            {
                var dataRangeParam = new DataRangeParam();
                // Both fields must hold integer text when Settings is read, or int.Parse throws.
                dataRangeParam.Offset = int.Parse(Offset);
                dataRangeParam.Length = int.Parse(Length);
                return dataRangeParam.ToString();
            }
            set
            {
                var dataRangeParam = DataRangeParam.Parse(value);
                Offset = dataRangeParam.Offset.ToString();
                Length = dataRangeParam.Length.ToString();
            }
        }

        #endregion Property

        /// <summary>
        /// Offset is checked before Length, and each failure returns at once. Text that cannot be
        /// parsed shows the same message as an out-of-range value. Example: Offset "0" with Length
        /// "0" fails on Length; Offset "-1" fails on Offset before Length is looked at.
        /// </summary>
        public override bool CanClose()
        {
            try
            {
                if (int.Parse(Offset) < 0)
                {
                    var dialog = new DialogService();
                    var viewModel = new MessageDialogViewModel
                    {
                        Description = General.Translate("ValueIsInvalid") + " [" + General.Translate("Offset") + " >= 0]"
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
                    Description = General.Translate("ValueIsInvalid") + " [" + General.Translate("Offset") + " >= 0]"
                };
                dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, result => { });
                return false;
            }

            try
            {
                if (int.Parse(Length) <= 0)
                {
                    var dialog = new DialogService();
                    var viewModel = new MessageDialogViewModel
                    {
                        Description = General.Translate("ValueIsInvalid") + " [" + General.Translate("Length") + " > 0]"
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
                    Description = General.Translate("ValueIsInvalid") + " [" + General.Translate("Length") + " > 0]"
                };
                dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, result => { });
                return false;
            }

            return true;
        }
    }
}
