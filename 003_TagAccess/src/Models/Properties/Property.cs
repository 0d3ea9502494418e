/*
 * Provides the editable row behind common settings. Clicking it opens a dialog chosen by ConfigID
 * and, once the user confirms, raises a property change event with the new value. Timestamp,
 * inventory or idle time, antenna settings and all other IDs each get their own dialog view model.
 * The number and text dialogs call CanClose before closing; it checks the typed value against the
 * rule for that ID, reports failures through Show, and returns false to keep the dialog open.
 * Frequency checks use a list of allowed channels that is built on first use from three start
 * frequencies and fixed spacings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// Implements a common property class.
    /// </summary>
    public class Property : BaseProperty
    {
        /// <summary>
        /// Start points of the three channel families accepted by CanClose. InitSupportedFreqsList
        /// steps FCC by 500 and ETSI and JAPAN by 200, with 60 channels each.
        /// </summary>
        private const int FCCstartFreq = 902750;
        private const int ETSIstartFreq = 865100;
        private const int JAPANstartFreq = 916000;

        /// <summary>
        /// Gets the text color of this property.
        /// </summary>
        public SolidColorBrush TextColor => new SolidColorBrush(IsEnabled ? Color.FromRgb(0x00, 0x00, 0x00) : Color.FromRgb(0x88, 0x88, 0x88));

        /// <summary>
        /// Gets the error text color of property.
        /// </summary>
        public SolidColorBrush ErrorTextColor => new SolidColorBrush(ResultCode == "[NoError]" ? Color.FromRgb(0x88, 0x88, 0x88) : Color.FromRgb(0xFF, 0, 0));

        /// <summary>
        /// Lists the frequencies of carrier wave of this software supports.
        /// </summary>
        private List<int> _supportedFreqsList = new List<int>();
        /// <summary>
        /// Encoding names compared with the tag operation options. Any encoding other than the
        /// ASCII string is checked as hex, and the access password always uses hex.
        /// </summary>
        private readonly string _hex = "Hex";
        private readonly string _ascii = "ASCII";

        /// <summary>
        /// Initializes a new instance of the <see cref="Property"/> class.
        /// </summary>
        public Property()
                : base(PropertyType.Common)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Property"/> class.
        /// </summary>
        public Property(BaseSetting baseSetting)
                : base(baseSetting, PropertyType.Common)
        {
        }

        /// <summary>
        /// Shows the edit dialog of the property and raises a change event when the value is changed.
        /// </summary>
        public override void OnClick()
        {
            // A new dialog service is created per click. Each branch's callback receives the
            // result as text and acts only when it parses to true.
            IDialogService dialogService = new DialogService();
            if (ID == ConfigID.Timestamp)
            {
                // The timestamp dialog has no CanClose callback, so any returned value is raised
                // as long as it differs from the stored one.
                var vm = new TimestampDialogViewModel()
                {
                    Description = Name,
                    Value = RealValue,
                };
                dialogService.ShowDialog(General.Translate(ID.ToString()), vm, (result) =>
                {
                    if (bool.Parse(result))
                    {
                        if (Setting.RealValue != vm.Value)
                        {
                            TriggerPropertyChangeEvent(new PropertyChangeEventArgs(ID, vm.Value));
                        }
                    }
                });
            }
            else if (ID == ConfigID.InventoryTime || ID == ConfigID.IdleTime)
            {
                // CanClose limits these to whole numbers from 0 to 400. The comparison uses the
                // raw text but the event carries it trimmed, so " 5" against a stored "5" still
                // raises "5".
                var vm = new NumberDialogViewModel()
                {
                    Name = Name,
                    Value = RealValue,
                    CanCloseCallback = CanClose,
                };
                dialogService.ShowDialog(General.Translate(ID.ToString()), vm, (result) =>
                {
                    if (bool.Parse(result))
                    {
                        if (Setting.RealValue != vm.Value)
                        {
                            TriggerPropertyChangeEvent(new PropertyChangeEventArgs(ID, vm.Value.Trim()));
                        }
                    }
                });
            }
            else if (ID == ConfigID.Antenna)
            {
                // The whole antenna text is passed in and returned as one string. Confirming
                // raises the event without comparing it with the old value.
                var vm = new AntennaSettingDialogViewModel()
                {
                    Settings = Setting.RealValue,
                };

                dialogService.ShowDialog(General.Translate("AntennaSettings"), vm, (result) =>
                {
                    if (bool.Parse(result))
                    {
                        TriggerPropertyChangeEvent(new PropertyChangeEventArgs(ConfigID.Antenna, vm.Settings));
                    }
                });
            }
            else
            {
                // Generic text editor for all remaining IDs; only ProfileName is trimmed before
                // the event is raised.
                var vm = new TextBoxDialogViewModel
                {
                    Description = Name,
                    Name = Name,
                    Value = RealValue,
                    CanCloseCallback = CanClose,
                };
                dialogService.ShowDialog(General.Translate(ID.ToString()), vm, (result) =>
                {
                    if (bool.Parse(result))
                    {
                        // Only a value that differs from the stored one raises the event, so
                        // confirming unchanged text does nothing.
                        if (Setting.RealValue != vm.Value)
                        {
                            if (ID == ConfigID.ProfileName)
                            {
                                TriggerPropertyChangeEvent(new PropertyChangeEventArgs(ID, vm.Value.Trim()));
                            }
                            else
                            {
                                TriggerPropertyChangeEvent(new PropertyChangeEventArgs(ID, vm.Value));
                            }
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Ensures the <paramref name="parameter"/> to set is a right value, else cancels and reminds the user to input the value again.
        /// </summary>
        public bool CanClose(object parameter)
        {
            if (this.ID == ConfigID.InventoryTime || this.ID == ConfigID.IdleTime)
            {
                try
                {
                    // The as-cast turns a non-string parameter into null, and int.Parse then
                    // throws. That case, non-numeric text and overflow all land in the catch,
                    // which shows the message without a range. For example, "401" and "-1" fail
                    // with 0~400, while "400" passes.
                    int value = int.Parse(parameter as string);
                    if (value > 400 || value < 0)
                    {
                        this.Show(General.Translate("ValueIsInvalid"), General.Translate(this.ID.ToString()), "0~400");
                        return false;
                    }
                }
                catch
                {
                    this.Show(General.Translate("ValueIsInvalid"), General.Translate(this.ID.ToString()), "");
                    return false;
                }
            }
            else if (this.ID == ConfigID.ProfileName)
            {
                // Whitespace-only names are rejected before the duplicate check runs.
                if (((string)parameter).Trim().Length == 0)
                {
                    var dialogService = new DialogService();
                    var vm = new MessageDialogViewModel
                    {
                        Description = General.Translate("NameIsEmpty")
                    };
                    // The message dialog's callback ignores its result; returning false is what
                    // keeps the edit open.
                    dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) => { });
                    return false;
                }

                // The trimmed name is matched exactly and case-sensitively against existing profile names.
                foreach (var key in Setting.ValueDictionary.Keys)
                {
                    if (key == ((string)parameter).Trim())
                    {
                        var dialogService = new DialogService();
                        var vm = new MessageDialogViewModel
                        {
                            Description = General.Translate("NameIsUsed")
                        };
                        dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) => { });
                        return false;
                    }
                }
            }
            else if (this.ID == ConfigID.Duration)
            {
                try
                {
                    // Accepts 0 up to int.MaxValue. Empty text and negatives are rejected here,
                    // while letters or numbers above 2147483647 make int.Parse throw and reach the
                    // catch, which shows the same range.
                    if (((string)parameter).Trim().Length == 0 || int.Parse(((string)parameter).Trim()) < 0)
                    {
                        this.Show(General.Translate("ValueIsInvalid"), General.Translate(ConfigID.Duration.ToString()), "0 - 2147483647");
                        return false;
                    }
                }
                catch (Exception)
                {
                    this.Show(General.Translate("ValueIsInvalid"), General.Translate(ConfigID.Duration.ToString()), "0 - 2147483647");
                    return false;
                }
            }
            else if (this.ID == ConfigID.TagOperationEPC || this.ID == ConfigID.TagOperationUser)
            {
                // Encodings come from the tag operation options fetched for the main view model's
                // home device model, so the same text can pass or fail depending on the current
                // EPC or user encoding.
                TagOperationOptions tagOperationOptions = General.MainViewModel.TagAccessConfig.GetTagOperationOptions(General.MainViewModel.HomeDeviceModel);
                var encoding = (this.ID == ConfigID.TagOperationEPC) ? tagOperationOptions.EpcEncoding : tagOperationOptions.UserEncoding;
                var value = ((string)parameter).Trim();
                // ASCII text needs an even character count and hex a multiple of four digits, all
                // measured on the trimmed text. For example, hex "3000ABCD" passes and "300A1"
                // fails.
                if (encoding == this._ascii)
                {
                    if (!General.IsAscii(value))
                    {
                        this.Show(General.Translate("IsNotAsciiValue"), General.Translate(this.ID.ToString()), "");
                        return false;
                    }
                    else if (value.Length % 2 != 0)
                    {
                        this.Show(General.Translate("LengthIsNotCorrect"), General.Translate(this.ID.ToString()), General.Translate("AsciiLengthCheck"));
                        return false;
                    }
                }
                else
                {
                    if (!General.IsHexValue(value))
                    {
                        this.Show(General.Translate("IsNotHexValue"), General.Translate(this.ID.ToString()), "");
                        return false;
                    }
                    else if (value.Length % 4 != 0)
                    {
                        this.Show(General.Translate("LengthIsNotCorrect"), General.Translate(this.ID.ToString()), General.Translate("HexLengthCheck"));
                        return false;
                    }
                }
            }
            else if (this.ID == ConfigID.TagOperationAccessPassword || this.ID == ConfigID.TagOperationAccess || this.ID == ConfigID.TagOperationKill)
            {
                TagOperationOptions tagOperationOptions = General.MainViewModel.TagAccessConfig.GetTagOperationOptions(General.MainViewModel.HomeDeviceModel);
                // Access uses AccessEncoding, while kill and access password both take
                // KillEncoding here. The access password is then forced to hex.
                var encoding = (this.ID == ConfigID.TagOperationAccess) ? tagOperationOptions.AccessEncoding : tagOperationOptions.KillEncoding;
                if (this.ID == ConfigID.TagOperationAccessPassword)
                {
                    encoding = this._hex;
                }
                var value = ((string)parameter).Trim();
                // Passwords must be exactly 4 ASCII characters or exactly 8 hex digits, such as
                // "1234ABCD" in hex; shorter or longer values are refused.
                if (encoding == this._ascii)
                {
                    if (!General.IsAscii(value))
                    {
                        this.Show(General.Translate("IsNotAsciiValue"), General.Translate(this.ID.ToString()), "");
                        return false;
                    }
                    else if (((string)parameter).Trim().Length != 4)
                    {
                        this.Show(General.Translate("LengthIsNotCorrect"), General.Translate(this.ID.ToString()), General.Translate("AsciiPasswordLengthCheck"));
                        return false;
                    }
                }
                else
                {
                    if (!General.IsHexValue(value))
                    {
                        this.Show(General.Translate("IsNotHexValue"), General.Translate(this.ID.ToString()), "");
                        return false;
                    }
                    else if (((string)parameter).Trim().Length != 8)
                    {
                        this.Show(General.Translate("LengthIsNotCorrect"), General.Translate(this.ID.ToString()), General.Translate("HexPasswordLengthCheck"));
                        return false;
                    }
                }
            }
            else if (ID == ConfigID.AmbientTempProtection || ID == ConfigID.PATempProtection)
            {
                try
                {
                    // Accepts any decimal from 0 to 85 inclusive, parsed with the current culture.
                    // Unparsable text falls to the catch, which shows the same range.
                    if (((string)parameter).Trim().Length == 0 || double.Parse(((string)parameter).Trim()) < 0 || double.Parse(((string)parameter).Trim()) > 85)
                    {
                        this.Show(General.Translate("ValueIsInvalid"), General.Translate(this.ID.ToString()), "0 - 85");
                        return false;
                    }
                }
                catch (Exception)
                {
                    this.Show(General.Translate("ValueIsInvalid"), General.Translate(this.ID.ToString()), "0 - 85");
                    return false;
                }
            }
            else if (ID == ConfigID.CarrierWaveFrequency || ID == ConfigID.TxRandomDataFrequency)
            {
                // The list is filled on the first frequency check and kept for the life of this
                // property.
                if (this._supportedFreqsList.Count == 0)
                {
                    InitSupportedFreqsList();
                }
                try
                {
                    // The text must equal one channel exactly. For example, 903250 (FCC, step 1)
                    // passes while 903000 fails; non-numeric text goes to the catch and shows the
                    // same message.
                    if (!this._supportedFreqsList.Contains(int.Parse((string)parameter)))
                    {
                        var dialogService = new DialogService();
                        var vm = new MessageDialogViewModel
                        {
                            Description = $"{General.Translate("ValueIsOverflow")}\n\n{General.Translate("FrequencyRangeFormula")}"
                        };
                        dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) => { });
                        return false;
                    }
                }
                catch (Exception)
                {
                    var dialogService = new DialogService();
                    var vm = new MessageDialogViewModel
                    {
                        Description = $"{General.Translate("ValueIsOverflow")}\n\n{General.Translate("FrequencyRangeFormula")}"
                    };
                    dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) => { });
                    return false;
                }
            }
            else if (ID == ConfigID.TxRandomDataDuration)
            {
                try
                {
                    // Zero is rejected by the lower bound. Negatives and values past 4294967295
                    // make uint.Parse throw, and the catch reports them with the same range.
                    if (((string)parameter).Trim().Length == 0 || uint.Parse(((string)parameter).Trim()) < 1 || uint.Parse(((string)parameter).Trim()) > uint.MaxValue)
                    {
                        Show(General.Translate("ValueIsInvalid"), General.Translate(ConfigID.TxRandomDataDuration.ToString()), "1 - 4294967295");
                        return false;
                    }
                }
                catch (Exception)
                {
                    Show(General.Translate("ValueIsInvalid"), General.Translate(ConfigID.TxRandomDataDuration.ToString()), "1 - 4294967295");
                    return false;
                }
            }
            // IDs without a rule here, and values that pass their rule, let the dialog close.
            return true;
        }
        /// <summary>
        /// Adds 60 channels per family: FCC from 902750 to 932250 in steps of 500, ETSI from 865100
        /// to 876900, and JAPAN from 916000 to 927800, both in steps of 200. The Contains checks
        /// keep any value from being listed twice.
        /// </summary>
        private void InitSupportedFreqsList()
        {
            for (int i = 0; i < 60; i++)
            {
                int freq = FCCstartFreq + i * 500;
                if (!_supportedFreqsList.Contains(freq))
                {
                    _supportedFreqsList.Add(freq);
                }
                freq = ETSIstartFreq + i * 200;
                if (!_supportedFreqsList.Contains(freq))
                {
                    _supportedFreqsList.Add(freq);
                }
                freq = JAPANstartFreq + i * 200;
                if (!_supportedFreqsList.Contains(freq))
                {
                    _supportedFreqsList.Add(freq);
                }
            }
        }
        /// <summary>
        /// Builds the message as "error [name] (remark)" from the already translated texts; an
        /// empty remark drops the part in parentheses.
        /// </summary>
        private void Show(string errorKey, string id, string remark = "")
        {
            var dialogService = new DialogService();
            if (string.IsNullOrEmpty(remark))
            {
                var vm = new MessageDialogViewModel
                {
                    Description = $"{errorKey} [{id}]"
                };
                dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) => { });
            }
            else
            {
                var vm = new MessageDialogViewModel
                {
                    Description = $"{errorKey} [{id}] ({remark})"
                };
                dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) => { });
            }
        }
    }
}
