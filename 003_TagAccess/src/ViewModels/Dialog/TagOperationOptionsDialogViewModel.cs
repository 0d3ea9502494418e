/*
 * Edits the read options for five tag memory banks: TID, EPC, User, Access and Kill. Each bank's
 * on/off state is stored as which switch icon URI is shown, and its command toggles it. Each
 * encoding flips between "Hex" and "ASCII", and TID, EPC and User also carry a word offset and
 * length. Settings converts to and from the string form of TagOperationOptions. Its setter goes
 * through the public setters, so loaded offsets and lengths pass the same range checks as typed
 * input. An out-of-range entry shows a message and keeps the previous value.
 */
using System;
using System.Windows;
using Prism.Commands;
using TagAccess.Models;
using TagAccess.Services;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class TagOperationOptionsDialogViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// On or off is decided by comparing against this string. Any other value, including the
        /// initial null, reads as off in Settings and becomes on at the first toggle.
        /// </summary>
        private readonly string _enabledImage = new Uri("pack://application:,,,/Resources/Icon/switch_on.svg").ToString();
        private readonly string _disabledImage =
            new Uri("pack://application:,,,/Resources/Icon/switch_off.svg").ToString();

        /// <summary>
        /// An encoding that is neither of these strings, including the initial null, becomes "Hex"
        /// on its first toggle.
        /// </summary>
        private readonly string _hex = "Hex";
        private readonly string _ascii = "ASCII";

        /// <summary>
        /// Offsets may be at most 63 and lengths must be from 1 to 64, both counted in words.
        /// </summary>
        private readonly int _offsetMaxLength = 63;
        private readonly int _wordMaxLength = 64;

        private DelegateCommand _tidEnableSwitchCommand;
        private string _tidEnabledImage;
        private string _tidEncoding;
        private string _tidOffsetWord;
        private string _tidLengthWord;
        public DelegateCommand TidEnableSwitchCommand
        {
            get
            {
                return _tidEnableSwitchCommand
                       ?? (_tidEnableSwitchCommand = new DelegateCommand(OnTidEnableSwitch));
            }
        }

        public string TidEnabledImage
        {
            get => _tidEnabledImage;
            set
            {
                if (_tidEnabledImage != value)
                {
                    _tidEnabledImage = value;
                    NotifyPropertyChanged(nameof(TidEnabledImage));
                }
            }
        }
        /// <summary>
        /// The TID bank switch flips between the on and off icons.
        /// </summary>
        private void OnTidEnableSwitch()
        {
            TidEnabledImage = _tidEnabledImage == _enabledImage ? _disabledImage : _enabledImage;
        }

        public string TidEncoding
        {
            get => _tidEncoding;
            set
            {
                if (_tidEncoding != value)
                {
                    _tidEncoding = value;
                    NotifyPropertyChanged(nameof(TidEncoding));
                }
            }
        }

        /// <summary>
        /// A plain public method rather than a command, so the view calls it directly.
        /// </summary>
        public void TidEncodingMode()
        {
            TidEncoding = _tidEncoding == _hex ? _ascii : _hex;
        }

        public string TidOffsetWord
        {
            get => _tidOffsetWord;
            set
            {
                // An unchanged value, null or empty string is ignored, so clearing the box leaves
                // the old offset in place. Non-numeric text makes int.Parse throw out of the
                // setter.
                if (_tidOffsetWord == value || string.IsNullOrEmpty(value)) return;

                // For example, "63" is stored and notified, while "64" opens the overflow dialog
                // and leaves the field unchanged.
                if (int.Parse(value) <= _offsetMaxLength)
                {
                    _tidOffsetWord = value;
                    NotifyPropertyChanged(nameof(TidOffsetWord));
                }
                else
                    InputOverflowDialog(
                        $"[{General.Translate("TidBank")} {General.Translate("OffsetWord")}] (0~{_offsetMaxLength})");
            }
        }

        public string TidLengthWord
        {
            get => _tidLengthWord;
            set
            {
                if (_tidLengthWord == value || string.IsNullOrEmpty(value)) return;

                // "0" and "65" are rejected with the overflow dialog; "1" to "64" are stored.
                if (int.Parse(value) > 0 && int.Parse(value) <= _wordMaxLength)
                {
                    _tidLengthWord = value;
                    NotifyPropertyChanged(nameof(TidLengthWord));
                }
                else
                    InputOverflowDialog(
                        $"[{General.Translate("TidBank")} {General.Translate("LengthWord")}] (1~{_wordMaxLength})");
            }
        }

        private DelegateCommand _epcEnableSwitchCommand;
        private string _epcEnabledImage;
        private string _epcEncoding;
        private string _epcOffsetWord;
        private string _epcLengthWord;

        public DelegateCommand EpcEnableSwitchCommand
        {
            get
            {
                return _epcEnableSwitchCommand
                       ?? (_epcEnableSwitchCommand = new DelegateCommand(OnEpcEnableSwitch));
            }
        }

        public string EpcEnabledImage
        {
            get => _epcEnabledImage;
            set
            {
                if (_epcEnabledImage != value)
                {
                    _epcEnabledImage = value;
                    NotifyPropertyChanged(nameof(EpcEnabledImage));
                }
            }
        }

        /// <summary>
        /// The EPC bank switch follows the same icon toggle as TID.
        /// </summary>
        private void OnEpcEnableSwitch()
        {
            EpcEnabledImage = _epcEnabledImage == _enabledImage ? _disabledImage : _enabledImage;
        }

        public string EpcEncoding
        {
            get => _epcEncoding;
            set
            {
                if (_epcEncoding != value)
                {
                    _epcEncoding = value;
                    NotifyPropertyChanged(nameof(EpcEncoding));
                }
            }
        }

        public void EpcEncodingMode()
        {
            EpcEncoding = _epcEncoding == _hex ? _ascii : _hex;
        }

        public string EpcOffsetWord
        {
            get => _epcOffsetWord;
            set
            {
                // Same rules as TidOffsetWord, with the EPC bank named in the message.
                if (_epcOffsetWord == value || string.IsNullOrEmpty(value)) return;

                if (int.Parse(value) <= _offsetMaxLength)
                {
                    _epcOffsetWord = value;
                    NotifyPropertyChanged(nameof(EpcOffsetWord));
                }
                else
                    InputOverflowDialog(
                        $"[{General.Translate("EpcBank")} {General.Translate("OffsetWord")}] (0~{_offsetMaxLength})");
            }
        }

        public string EpcLengthWord
        {
            get => _epcLengthWord;
            set
            {
                // Same 1 to 64 rule as TidLengthWord, with the EPC bank named in the message.
                if (_epcLengthWord == value || string.IsNullOrEmpty(value)) return;

                if (int.Parse(value) > 0 && int.Parse(value) <= _wordMaxLength)
                {
                    _epcLengthWord = value;
                    NotifyPropertyChanged(nameof(EpcLengthWord));
                }
                else
                    InputOverflowDialog(
                        $"[{General.Translate("EpcBank")} {General.Translate("LengthWord")}] (1~{_wordMaxLength})");
            }
        }

        private DelegateCommand _userEnableSwitchCommand;
        private string _userEnabledImage;
        private string _userEncoding;
        private string _userOffsetWord;
        private string _userLengthWord;
        public DelegateCommand UserEnableSwitchCommand
        {
            get
            {
                return _userEnableSwitchCommand
                       ?? (_userEnableSwitchCommand = new DelegateCommand(OnUserEnableSwitch));
            }
        }

        public string UserEnabledImage
        {
            get => _userEnabledImage;
            set
            {
                if (_userEnabledImage != value)
                {
                    _userEnabledImage = value;
                    NotifyPropertyChanged(nameof(UserEnabledImage));
                }
            }
        }

        private void OnUserEnableSwitch()
        {
            UserEnabledImage = _userEnabledImage == _enabledImage ? _disabledImage : _enabledImage;
        }

        public string UserEncoding
        {
            get => _userEncoding;
            set
            {
                if (_userEncoding != value)
                {
                    _userEncoding = value;
                    NotifyPropertyChanged(nameof(UserEncoding));
                }
            }
        }

        public void UserEncodingMode()
        {
            UserEncoding = _userEncoding == _hex ? _ascii : _hex;
        }

        public string UserOffsetWord
        {
            get => _userOffsetWord;
            set
            {
                // Same offset rule as the TID and EPC banks, with the User bank named in the
                // message.
                if (_userOffsetWord == value || string.IsNullOrEmpty(value)) return;

                if (int.Parse(value) <= _offsetMaxLength)
                {
                    _userOffsetWord = value;
                    NotifyPropertyChanged(nameof(UserOffsetWord));
                }
                else
                    InputOverflowDialog(
                        $"[{General.Translate("UserBank")} {General.Translate("OffsetWord")}] (0~{_offsetMaxLength})");
            }
        }

        public string UserLengthWord
        {
            get => _userLengthWord;
            set
            {
                // Same length rule as the other banks, with the User bank named in the message.
                if (_userLengthWord == value || string.IsNullOrEmpty(value)) return;
                if (int.Parse(value) > 0 && int.Parse(value) <= _wordMaxLength)
                {
                    _userLengthWord = value;
                    NotifyPropertyChanged(nameof(UserLengthWord));
                }
                else
                    InputOverflowDialog(
                        $"[{General.Translate("UserBank")} {General.Translate("LengthWord")}] (1~{_wordMaxLength})");
            }
        }

        /// <summary>
        /// The Access bank has only an enable switch and an encoding, with no offset or length.
        /// </summary>
        private DelegateCommand _accessEnableSwitchCommand;
        private string _accessEnabledImage;
        private string _accessEncoding;
        public DelegateCommand AccessEnableSwitchCommand
        {
            get
            {
                return _accessEnableSwitchCommand
                       ?? (_accessEnableSwitchCommand = new DelegateCommand(OnAccessEnableSwitch));
            }
        }

        public string AccessEnabledImage
        {
            get => _accessEnabledImage;
            set
            {
                if (_accessEnabledImage != value)
                {
                    _accessEnabledImage = value;
                    NotifyPropertyChanged(nameof(AccessEnabledImage));
                }
            }
        }

        private void OnAccessEnableSwitch()
        {
            AccessEnabledImage = _accessEnabledImage == _enabledImage ? _disabledImage : _enabledImage;
        }

        public string AccessEncoding
        {
            get => _accessEncoding;
            set
            {
                if (_accessEncoding != value)
                {
                    _accessEncoding = value;
                    NotifyPropertyChanged(nameof(AccessEncoding));
                }
            }
        }

        public void AccessEncodingMode()
        {
            AccessEncoding = _accessEncoding == _hex ? _ascii : _hex;
        }

        /// <summary>
        /// The Kill bank, like Access, has only an enable switch and an encoding.
        /// </summary>
        private DelegateCommand _killEnableSwitchCommand;
        private string _killEnabledImage;
        private string _killEncoding;
        public DelegateCommand KillEnableSwitchCommand
        {
            get
            {
                return _killEnableSwitchCommand
                       ?? (_killEnableSwitchCommand = new DelegateCommand(OnKillEnableSwitch));
            }
        }

        public string KillEnabledImage
        {
            get => _killEnabledImage;
            set
            {
                if (_killEnabledImage != value)
                {
                    _killEnabledImage = value;
                    NotifyPropertyChanged(nameof(KillEnabledImage));
                }
            }
        }

        private void OnKillEnableSwitch()
        {
            KillEnabledImage = _killEnabledImage == _enabledImage ? _disabledImage : _enabledImage;
        }

        public string KillEncoding
        {
            get => _killEncoding;
            set
            {
                if (_killEncoding != value)
                {
                    _killEncoding = value;
                    NotifyPropertyChanged(nameof(KillEncoding));
                }
            }
        }

        public void KillEncodingMode()
        {
            KillEncoding = _killEncoding == _hex ? _ascii : _hex;
        }

        public string Settings
        {
            get
            {
                // Only an icon equal to _enabledImage yields "On"; null or any other string yields
                // "Off". The offset and length fields are written as stored, even if they are
                // still null.
                var setting = new TagOperationOptions()
                {
                    TidEnabledRead = _tidEnabledImage == _enabledImage ? "On" : "Off",
                    TidEncoding = _tidEncoding,
                    TidOffsetWord = _tidOffsetWord,
                    TidLengthWord = _tidLengthWord,
                    EpcEnabledRead = _epcEnabledImage == _enabledImage ? "On" : "Off",
                    EpcEncoding = _epcEncoding,
                    EpcOffsetWord = _epcOffsetWord,
                    EpcLengthWord = _epcLengthWord,
                    UserEnabledRead = _userEnabledImage == _enabledImage ? "On" : "Off",
                    UserEncoding = _userEncoding,
                    UserOffsetWord = _userOffsetWord,
                    UserLengthWord = _userLengthWord,
                    AccessEnabledRead = _accessEnabledImage == _enabledImage ? "On" : "Off",
                    AccessEncoding = _accessEncoding,
                    KillEnabledRead = _killEnabledImage == _enabledImage ? "On" : "Off",
                    KillEncoding = _killEncoding
                };
                return setting.ToString();
            }
            set
            {
                // Each bank is enabled only when its flag is exactly "On". Null or empty offsets
                // and lengths leave the current fields unchanged, and out-of-range ones open the
                // overflow dialog while loading.
                var setting = TagOperationOptions.Parse(value);

                TidEnabledImage = setting.TidEnabledRead == "On" ? _enabledImage : _disabledImage;
                TidEncoding = setting.TidEncoding;
                TidOffsetWord = setting.TidOffsetWord;
                TidLengthWord = setting.TidLengthWord;

                EpcEnabledImage = setting.EpcEnabledRead == "On" ? _enabledImage : _disabledImage;
                EpcEncoding = setting.EpcEncoding;
                EpcOffsetWord = setting.EpcOffsetWord;
                EpcLengthWord = setting.EpcLengthWord;

                UserEnabledImage = setting.UserEnabledRead == "On" ? _enabledImage : _disabledImage;
                UserEncoding = setting.UserEncoding;
                UserOffsetWord = setting.UserOffsetWord;
                UserLengthWord = setting.UserLengthWord;

                AccessEnabledImage = setting.AccessEnabledRead == "On" ? _enabledImage : _disabledImage;
                AccessEncoding = setting.AccessEncoding;

                KillEnabledImage = setting.KillEnabledRead == "On" ? _enabledImage : _disabledImage;
                KillEncoding = setting.KillEncoding;
            }
        }

        /// <summary>
        /// Each call builds a new DialogService and prefixes the message with the translated
        /// invalid-value text; the dialog's result is ignored.
        /// </summary>
        private void InputOverflowDialog(string msg)
        {
            var messageDialogService = new DialogService();
            var message = new MessageDialogViewModel
            {Description = $"{General.Translate("ValueIsInvalid")} {msg}"};
            messageDialogService.ShowDialog(General.Translate("HomeTitle"), message, _ =>
            {
            });
        }

        /// <summary>
        /// All fields start null, so until Settings is assigned every bank reads as Off, with null
        /// encodings and offsets.
        /// </summary>
        public TagOperationOptionsDialogViewModel()
        {
        }
    }
}
