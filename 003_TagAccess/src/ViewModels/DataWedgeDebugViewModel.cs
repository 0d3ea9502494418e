using System;
using System.Collections.Generic;
using TagAccess.Models.Config;
using TagAccess.Utilities;
using Microsoft.Win32;
using Prism.Commands;

namespace TagAccess.ViewModels
{
    /// <summary>
    /// ViewModel for 'DataWedge Debug' dialog.
    /// </summary>
    public partial class DataWedgeDebugViewModel : BaseViewModel
    {
        private DataEditingOptionsConfig _config;
        private string _input;

        private DelegateCommand _startCmd;
        private DelegateCommand _saveCmd;
        private DelegateCommand _clearCmd;


        /// <summary>
        /// User input for testing data editing.
        /// </summary>
        public string Input 
        {
            get => _input;
            set
            {
                _input = value;

                if (_input != null && _input.Length > 0)
                {
                    // Every edit reruns the rules with the current time and a fixed RSSI string,
                    // because there is no real tag read to supply them.
                    Output = ExecuteDataEditing(_input, DateTime.Now, "-50");
                }
                else
                {
                    Output = "";
                }

                // Output is a plain auto-property that raises no change event, so the view only
                // refreshes because of this call.
                NotifyPropertyChanged("Output");
            }
        }

        /// <summary>
        /// Data editing result.
        /// </summary>
        public string Output { get; set; }

        /// <summary>
        /// Output textbox data.
        /// </summary>
        public string TextBoxData { get; set; }

        /// <summary>
        /// Start command.
        /// </summary>
        public DelegateCommand StartCommand 
        {
            get {
                return _startCmd ?? (_startCmd = new DelegateCommand(OnStart));
            }
        }

        /// <summary>
        /// Save command.
        /// </summary>
        public DelegateCommand SaveCommand
        {
            get
            {
                return _saveCmd ?? (_saveCmd = new DelegateCommand(OnSave));
            }
        }

        /// <summary>
        /// Clear command.
        /// </summary>
        public DelegateCommand ClearCommand
        {
            get
            {
                return _clearCmd ?? (_clearCmd = new DelegateCommand(OnClear));
            }
        }


        public DataWedgeDebugViewModel(DataEditingOptionsConfig config)
        {
            _config = config;
        }

        /// <summary>
        /// A new config is only used on the next Input change; the Output already shown is not
        /// recomputed.
        /// </summary>
        public void Update(DataEditingOptionsConfig config)
        {
            _config = config;
        }

        /// <summary>
        /// Appends the current Output to the output textbox, which Save writes and Clear empties.
        /// A dropped read (null Output) appends nothing.
        /// </summary>
        private void OnStart()
        {
            TextBoxData += Output;
            NotifyPropertyChanged("TextBoxData");
        }

        /// <summary>
        /// Saves output textbox contents to a file.
        /// </summary>
        private void OnSave()
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = "Text file (*.txt)|*.txt|All files (*.*)|*.*"
            };
            if (dialog.ShowDialog() == true)
            {
                // This saves TextBoxData, not Output. Cancelling the dialog writes nothing.
                ConfigUtil.WriteFile(dialog.FileName, TextBoxData, false);
            }
        }

        /// <summary>
        /// Clears output textbox.
        /// </summary>
        private void OnClear()
        {
            TextBoxData = "";
            NotifyPropertyChanged("TextBoxData");
        }

        /// <summary>
        /// Executes data editing.
        /// </summary>
        /// <param name="src">Source string.</param>
        /// <param name="dateTime">Timestamp.</param>
        /// <param name="rssi">RSSI.</param>
        /// <returns>Data edit result.</returns>
        private string ExecuteDataEditing(string src, DateTime dateTime, string rssi)
        {
            // The timestamp is formatted once, so every rule in an advanced chain gets the same
            // string.
            string ts = General.ConvertTimestamp(dateTime, _config.Timestamp);

            if (_config.GetActiveDataEditingType() == DataEditingType.Basic)
            {
                // Basic mode only ever uses the rule named "Default".
                return General.ExecuteBasicRule(src, ts, rssi, _config.GetRule(DataEditingType.Basic, "Default"));
            }
            else
            {
                return ExecuteAdvancedRules(src, ts, rssi, _config.GetActiveRules());
            }
        }

        /// <summary>
        /// Executes text editing rules.
        /// </summary>
        /// <param name="src">Source string.</param>
        /// <param name="dateTime">Timestamp.</param>
        /// <param name="rssi">RSSI.</param>
        /// <param name="rules">Data editing rules.</param>
        /// <returns>Data edit result.</returns>
        private string ExecuteAdvancedRules(string src, string dateTime, string rssi, List<DataEditingRule> rules)
        {
            if (rules == null)
            {
                return src;
            }

            string dst = src;

            // Rules run in list order, each taking the previous rule's result as its input, so
            // reordering the list changes the output. An empty list returns the input unchanged.
            foreach (DataEditingRule rule in rules)
            {
                string res = General.ExecuteAdvancedRule(dst, dateTime, rssi, rule);
                // A null from any rule aborts the whole chain and makes Output null, discarding
                // the results of earlier rules.
                if (res == null)
                {
                    return null;
                }
                dst = res;
            }

            return dst;
        }

    }
}
