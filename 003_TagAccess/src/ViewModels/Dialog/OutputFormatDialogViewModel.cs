/*
 * Edits an output format string with a live preview and shows antenna columns A1 to A4 according
 * to the device type. Setting Value replaces every known placeholder tag, overall and per antenna,
 * with Timestamp. General.ConvertOutputFormat then renders the result against the current time
 * into PreviewValue. Reference buttons do not edit Value themselves: they raise InsertRequested
 * with the property name "Value" and the chosen text, and the subscriber does the insertion.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using Prism.Commands;
using TagAccess.Models;
using TagAccess.UI;
using TagAccess.Utilities;
using evroBex;

namespace TagAccess.ViewModels.Dialog
{
    public class OutputFormatDialogViewModel : BaseDialogViewModel, IRequestInsert
    {
        private string _value;
        private string _previewValue;
        private DelegateCommand<string> _referenceCmd;
        public event EventHandler<InsertRequestedEventArgs> InsertRequested;

        public DelegateCommand<string> ReferenceCommand
        {
            // The command is created lazily on first access and reused afterwards.
            get { return _referenceCmd ?? (_referenceCmd = new DelegateCommand<string>(OnReference)); }
        }

        /// <summary>
        /// This text is substituted for each placeholder in the preview. It must be set before
        /// Value, because Value's setter reads it; if it is null, string.Replace removes the
        /// placeholders instead.
        /// </summary>
        public string Timestamp { get; set; }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;

                // Only the dictionary keys are used here, and the dictionary is built anew on each
                // assignment.
                var pattern = OutputFormatPattern();
                var format = _value;
                // The keys do not overlap, because "<A1LastSeen>" does not contain "<LastSeen>".
                // For example, with Timestamp "HH" the Value "<A1LastSeen>,x" becomes "HH,x"
                // before conversion. A null Value makes Contains throw.
                foreach(var key in pattern)
                {
                    if (format.Contains(key.Key))
                    {
                        format = format.Replace(key.Key, Timestamp);
                    }
                }
                // The preview is computed once, with DateTime.Now at the moment of assignment, and
                // does not refresh afterwards.
                PreviewValue = General.ConvertOutputFormat(DateTime.Now, format);
            }
        }

        private Visibility _a1Visibility = Visibility.Collapsed;
        public Visibility A1Visibility
        {
            get => _a1Visibility;
            set
            {
                if (_a1Visibility != value)
                {
                    _a1Visibility = value;
                    NotifyPropertyChanged("A1Visibility");
                }
            }
        }
        private Visibility _a2Visibility = Visibility.Collapsed;
        public Visibility A2Visibility
        {
            get => _a2Visibility;
            set
            {
                if (_a2Visibility != value)
                {
                    _a2Visibility = value;
                    NotifyPropertyChanged("A2Visibility");
                }
            }
        }
        private Visibility _a3Visibility = Visibility.Collapsed;
        public Visibility A3Visibility
        {
            get => _a3Visibility;
            set
            {
                if (_a3Visibility != value)
                {
                    _a3Visibility = value;
                    NotifyPropertyChanged("A3Visibility");
                }
            }
        }
        private Visibility _a4Visibility = Visibility.Collapsed;
        public Visibility A4Visibility
        {
            get => _a4Visibility;
            set
            {
                if (_a4Visibility != value)
                {
                    _a4Visibility = value;
                    NotifyPropertyChanged("A4Visibility");
                }
            }
        }

        /// <summary>
        /// Uses reflection to make A1 up to A{index} visible. For example, index 2 shows A1 and A2
        /// and leaves A3 and A4 collapsed. An index of 0 or less changes nothing, and numbers above
        /// 4 find no property and are skipped. Nothing is set back to Collapsed here.
        /// </summary>
        private void SetAntennaVisibility(int index)
        {
            if (index < 1) { return; }
            for (var i = 1; i <= index; i++)
            {
                var name = $"A{i}Visibility";
                var property = GetType().GetProperty(name);
                if (property != null) { property.SetValue(this, Visibility.Visible); }
            }
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public string PreviewValue
        {
            get => _previewValue;
            set
            {
                _previewValue = value;
                NotifyPropertyChanged("PreviewValue");
            }
        }

        public OutputFormatDialogViewModel(DeviceType deviceType)
        {
            // The supported antenna count for the device decides how many per-antenna columns
            // appear.
            SetAntennaVisibility(General.GetAntennaSupportedList(deviceType));
        }

        ~OutputFormatDialogViewModel()
        {

        }

        private void OnReference(string parameter)
        {
            // Reference inserts always target Value.
            OnInsertRequest(nameof(Value), parameter);
        }

        private void OnInsertRequest(string propertyName, string insertValue)
        {
            InsertRequested?.Invoke(this, new InsertRequestedEventArgs(propertyName, insertValue));
        }
        /// <summary>
        /// The values of this dictionary are not read by this class; only its keys serve as
        /// placeholder tags.
        /// </summary>
        private static Dictionary<string, string> OutputFormatPattern()
        {
            return new Dictionary<string, string>
            {
                {"<LastSeen>", "LastSeen"},
                {"<FirstSeen>", "FirstSeen"},
                {"<A1LastSeen>", "A1LastSeen"},
                {"<A1FirstSeen>", "A1FirstSeen"},
                {"<A2LastSeen>", "A2LastSeen"},
                {"<A2FirstSeen>", "A2FirstSeen"},
                {"<A3LastSeen>", "A3LastSeen"},
                {"<A3FirstSeen>", "A3FirstSeen"},
                {"<A4LastSeen>", "A4LastSeen"},
                {"<A4FirstSeen>", "A4FirstSeen"}
            };
        }
    }
}
