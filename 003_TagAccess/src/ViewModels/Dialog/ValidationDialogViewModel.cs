/*
 * Dialog model for a regex validation step. Settings round-trips RegExp, StopAction and EmptyData
 * through the string form of Validation. Loading also sets KeepAction and ProcessedData as their
 * opposites, but only StopAction and EmptyData are written back. Closing is decided by
 * CanCloseCallback with the serialized Settings; without one the dialog always closes.
 */
using TagAccess.Models;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class ValidationDialogViewModel : BaseDialogViewModel
    {
        private bool _stopAction;

        public string RegExp { get; set; }
        /// <summary>
        /// The setter notifies ReturnDescription rather than StopAction itself, so the linking text
        /// switches between the translated "AndReturn" and "With".
        /// </summary>
        public bool StopAction
        {
            get => _stopAction;
            set
            {
                _stopAction = value;
                NotifyPropertyChanged(nameof(ReturnDescription));
            }
        }

        public bool KeepAction { get; set; }
        public bool ProcessedData { get; set; }
        public bool EmptyData { get; set; }

        public string ReturnDescription
        {
            get => General.Translate(StopAction ? "AndReturn" : "With");
        }

        public string Settings
        {
            get
            {
                var setting = new Validation
                {
                    RegExp = RegExp ?? "",
                    StopAction = StopAction,
                    EmptyData = EmptyData
                };
                return setting.ToString();
            }
            set
            {
                var setting = Validation.Parse(value);
                RegExp = setting.RegExp;
                StopAction = setting.StopAction;
                // The setter fills these partners as opposites of the loaded flags, but the getter
                // reads only StopAction and EmptyData. Changing KeepAction or ProcessedData alone
                // therefore changes nothing that is saved.
                KeepAction = !setting.StopAction;
                EmptyData = setting.EmptyData;
                ProcessedData = !setting.EmptyData;
            }
        }

        public ValidationDialogViewModel()
        {
        }

        public override bool CanClose()
        {
            if (CanCloseCallback == null) { return true; }
            return CanCloseCallback(Settings);
        }
    }
}
