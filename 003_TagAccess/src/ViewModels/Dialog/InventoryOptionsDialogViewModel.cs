/*
 * Holds one bool per table-column switch plus the beep switch, and two format strings; Settings
 * converts all of them to and from one InventoryOptions text. SetTimestamp and OutputFormat each
 * open a child dialog through DialogService and copy its Value back only on an OK result. Which
 * antenna columns are shown is fixed at construction.
 */
using System.Windows;
using evroBex;
using TagAccess.Models;
using TagAccess.Services;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    /// <summary>
    /// Dialog for the inventory options: the columns of the scanned data table, the beep on read,
    /// the timestamp format and the output format. Settings reads and writes them as the
    /// InventoryOptions JSON, with each switch held as "On" or "Off". The two formats are edited
    /// in their own dialogs.
    /// </summary>
    public class InventoryOptionsDialogViewModel : BaseDialogViewModel
    {
        private readonly DeviceType _deviceType;
        private string _timestampFormat;
        private string _outputFormatText;

        /// <summary>
        /// Only the antennas the device supports show their columns.
        /// </summary>
        public InventoryOptionsDialogViewModel(DeviceType deviceType)
        {
            // Kept only to pass to the output format dialog.
            _deviceType = deviceType;
            // A count, not a list: RM300P gives 4 and any other model 1. For RP902, 1 shows only
            // A1's columns and collapses A2 to A4.
            var antennaCount = General.GetAntennaSupportedList(deviceType);
            A1Visibility = antennaCount >= 1 ? Visibility.Visible : Visibility.Collapsed;
            A2Visibility = antennaCount >= 2 ? Visibility.Visible : Visibility.Collapsed;
            A3Visibility = antennaCount >= 3 ? Visibility.Visible : Visibility.Collapsed;
            A4Visibility = antennaCount >= 4 ? Visibility.Visible : Visibility.Collapsed;
            Width = "480";
            Height = "560";
        }

        #region Property

        /// <summary>
        /// These auto-properties raise no PropertyChanged, unlike the two formats below, so a bound
        /// view shows their values as they stood when the binding was made.
        /// </summary>
        public bool TidEnabled { get; set; }
        public bool PcEnabled { get; set; }
        public bool LastSeenEnabled { get; set; }
        public bool FirstSeenEnabled { get; set; }
        public bool A1CountEnabled { get; set; }
        public bool A1LastSeenEnabled { get; set; }
        public bool A1FirstSeenEnabled { get; set; }
        public bool A2CountEnabled { get; set; }
        public bool A2LastSeenEnabled { get; set; }
        public bool A2FirstSeenEnabled { get; set; }
        public bool A3CountEnabled { get; set; }
        public bool A3LastSeenEnabled { get; set; }
        public bool A3FirstSeenEnabled { get; set; }
        public bool A4CountEnabled { get; set; }
        public bool A4LastSeenEnabled { get; set; }
        public bool A4FirstSeenEnabled { get; set; }
        public bool BeepOnReadEnabled { get; set; }

        /// <summary>
        /// Get-only, so they stay as the constructor set them.
        /// </summary>
        public Visibility A1Visibility { get; }
        public Visibility A2Visibility { get; }
        public Visibility A3Visibility { get; }
        public Visibility A4Visibility { get; }

        /// <summary>
        /// Notifies so the bound text updates when SetTimestamp or the Settings setter assigns it.
        /// </summary>
        public string TimestampFormat
        {
            get => _timestampFormat;
            set
            {
                _timestampFormat = value;
                NotifyPropertyChanged(nameof(TimestampFormat));
            }
        }

        public string OutputFormatText
        {
            get => _outputFormatText;
            set
            {
                _outputFormatText = value;
                NotifyPropertyChanged(nameof(OutputFormatText));
            }
        }

        public string Settings
        {
            get
            {
                // Each read builds a new InventoryOptions from the current values. Switches of
                // collapsed antennas are still written.
                var options = new InventoryOptions
                {
                    TidEnabled = OnOff(TidEnabled),
                    PcEnabled = OnOff(PcEnabled),
                    LastSeenEnabled = OnOff(LastSeenEnabled),
                    FirstSeenEnabled = OnOff(FirstSeenEnabled),
                    A1CountEnabled = OnOff(A1CountEnabled),
                    A1LastSeenEnabled = OnOff(A1LastSeenEnabled),
                    A1FirstSeenEnabled = OnOff(A1FirstSeenEnabled),
                    A2CountEnabled = OnOff(A2CountEnabled),
                    A2LastSeenEnabled = OnOff(A2LastSeenEnabled),
                    A2FirstSeenEnabled = OnOff(A2FirstSeenEnabled),
                    A3CountEnabled = OnOff(A3CountEnabled),
                    A3LastSeenEnabled = OnOff(A3LastSeenEnabled),
                    A3FirstSeenEnabled = OnOff(A3FirstSeenEnabled),
                    A4CountEnabled = OnOff(A4CountEnabled),
                    A4LastSeenEnabled = OnOff(A4LastSeenEnabled),
                    A4FirstSeenEnabled = OnOff(A4FirstSeenEnabled),
                    TimestampFormat = TimestampFormat,
                    OutputFormat = OutputFormatText,
                    BeepOnReadEnabled = OnOff(BeepOnReadEnabled)
                };
                return options.ToString();
            }
            set
            {
                // Only an exact "On" sets a switch. "on", "true", null or a missing field all read
                // as false, so the getter then writes "Off". The two formats are copied as given,
                // null included.
                var options = InventoryOptions.Parse(value);
                TidEnabled = options.TidEnabled == "On";
                PcEnabled = options.PcEnabled == "On";
                LastSeenEnabled = options.LastSeenEnabled == "On";
                FirstSeenEnabled = options.FirstSeenEnabled == "On";
                A1CountEnabled = options.A1CountEnabled == "On";
                A1LastSeenEnabled = options.A1LastSeenEnabled == "On";
                A1FirstSeenEnabled = options.A1FirstSeenEnabled == "On";
                A2CountEnabled = options.A2CountEnabled == "On";
                A2LastSeenEnabled = options.A2LastSeenEnabled == "On";
                A2FirstSeenEnabled = options.A2FirstSeenEnabled == "On";
                A3CountEnabled = options.A3CountEnabled == "On";
                A3LastSeenEnabled = options.A3LastSeenEnabled == "On";
                A3FirstSeenEnabled = options.A3FirstSeenEnabled == "On";
                A4CountEnabled = options.A4CountEnabled == "On";
                A4LastSeenEnabled = options.A4LastSeenEnabled == "On";
                A4FirstSeenEnabled = options.A4FirstSeenEnabled == "On";
                TimestampFormat = options.TimestampFormat;
                OutputFormatText = options.OutputFormat;
                BeepOnReadEnabled = options.BeepOnReadEnabled == "On";
            }
        }

        #endregion

        #region Action

        /// <summary>
        /// Opens the timestamp dialog on the current format and keeps the edited one on OK.
        /// </summary>
        public void SetTimestamp()
        {
            var viewModel = new TimestampDialogViewModel
            {
                Description = General.Translate(ConfigID.Timestamp.ToString()),
                Value = TimestampFormat
            };
            // The callback receives the result as text. bool.Parse accepts only "True" or "False"
            // (any case) and throws on anything else. On false the current format is left
            // unchanged.
            new DialogService().ShowDialog(General.Translate(ConfigID.Timestamp.ToString()), viewModel, result =>
            {
                if (bool.Parse(result))
                {
                    TimestampFormat = viewModel.Value;
                }
            });
        }

        /// <summary>
        /// Opens the output format dialog on the current format, previewing the seen times with
        /// the current timestamp format, and keeps the edited format on OK.
        /// </summary>
        public void OutputFormat()
        {
            // Timestamp is this dialog's current, not yet saved format, so the preview matches
            // what the user has just set.
            var viewModel = new OutputFormatDialogViewModel(_deviceType)
            {
                Timestamp = TimestampFormat,
                Value = OutputFormatText
            };
            new DialogService().ShowDialog(General.Translate("OutputFormat"), viewModel, result =>
            {
                if (bool.Parse(result))
                {
                    OutputFormatText = viewModel.Value;
                }
            });
        }

        /// <summary>
        /// Matches the exact "On" test in the Settings setter, so values survive a get-then-set
        /// round trip.
        /// </summary>
        private static string OnOff(bool enabled)
        {
            return enabled ? "On" : "Off";
        }

        #endregion
    }
}
