/*
 * Dialog model for a regex substitution. Settings round-trips RegExp and Substitute through the
 * string form of Substitution, turning nulls into empty strings when writing. Closing is decided
 * by CanCloseCallback, which receives the serialized Settings; without a callback the dialog
 * always closes.
 */
using Prism.Commands;
using TagAccess.Models;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class SubstitutionDialogViewModel : BaseDialogViewModel
    {
        public string RegExp { get; set; }
        public string Substitute { get; set; }

        public string Settings
        {
            get
            {
                var setting = new Substitution
                {
                    RegExp = RegExp ?? "",
                    Substitute = Substitute ?? ""
                };
                return setting.ToString();
            }
            set
            {
                var setting = Substitution.Parse(value);
                RegExp = setting.RegExp;
                Substitute = setting.Substitute;
            }
        }

        public SubstitutionDialogViewModel()
        {
        }

        public override bool CanClose()
        {
            if (CanCloseCallback == null) { return true; }
            return CanCloseCallback(Settings);
        }
    }
}
