/*
 * Backs a dialog that edits four antennas, each with a dwell time, a power level and an on/off
 * switch. The dwell time and power level are text fields that are range-checked in their setters.
 * The switch is stored as one of two icon URI strings and flipped by a command. The Settings
 * property turns the whole form into the JSON produced by AntennaSettings and back. On the way out
 * the UI power level is multiplied by 100, and on the way in it is divided by 100. Input that is
 * out of range is never stored; it opens a message dialog showing the allowed range instead.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using TagAccess.Models.Config;
using TagAccess.Services;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    /// <summary>
    /// Antennas 1 to 4 use identical code; only the backing fields and the notified property names
    /// differ.
    /// </summary>
    public class AntennaSettingDialogViewModel : BaseDialogViewModel
    {
        #region Constructor

        public AntennaSettingDialogViewModel()
        {

        }
        #endregion


        #region Property
        string _antenna1DwellTime;
        /// <summary>
        /// Stores the value and notifies only when it differs from the current text, is not null or
        /// empty, and parses to 1..65535. For example, "0" or "70000" opens the overflow dialog and
        /// the old value is kept. An empty string is ignored without any message.
        /// </summary>
        public string Antenna1DwellTime
        {
            get => _antenna1DwellTime;
            set
            {
                if (_antenna1DwellTime != value && !string.IsNullOrEmpty(value))
                {
                    // Parsing happens before the range check, so text that is not an integer makes
                    // int.Parse throw out of the setter rather than opening the dialog.
                    if(int.Parse(value) > 0 && int.Parse(value) <= _dwellTimeMaxValue) { 
                        _antenna1DwellTime = value;
                        NotifyPropertyChanged("Antenna1DwellTime");
                    }
                    else
                    {
                        InputOverflowDialog(string.Format("[{0}] (1~{1})",General.Translate("DwellTime"),_dwellTimeMaxValue.ToString()));
                    }

                }
            }
        }

        string _antenna1PowerLevel;
        /// <summary>
        /// Accepts only values from _powerLevelMinValue to _powerLevelMaxValue inclusive (5..33).
        /// Anything else opens the dialog with "[PowerLevel] (5~33)" and leaves the field
        /// unchanged. This value is in UI units; Settings scales it by 100.
        /// </summary>
        public string Antenna1PowerLevel
        {
            get => _antenna1PowerLevel;
            set
            {
                if (_antenna1PowerLevel != value && !string.IsNullOrEmpty(value))
                {
                    if (int.Parse(value) >= _powerLevelMinValue && int.Parse(value) <= _powerLevelMaxValue)
                    {
                        _antenna1PowerLevel = value;
                        NotifyPropertyChanged("Antenna1PowerLevel");
                    }
                    else
                    {
                        InputOverflowDialog(string.Format("[{0}] ({1}~{2})", General.Translate("PowerLevel"), _powerLevelMinValue, _powerLevelMaxValue));
                    }

                }
            }
        }


        DelegateCommand _antenna1EnableSwitchCommand;
        /// <summary>
        /// The command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand Antenna1EnableSwitchCommand =>
            _antenna1EnableSwitchCommand ?? (_antenna1EnableSwitchCommand = new DelegateCommand(OnAntenna1EnableSwitch));



        string _antenna1EnabledImage;
        /// <summary>
        /// Holds one of the two pack URI strings in _enabledImage or _disabledImage. Settings reads
        /// the switch state by comparing this string with _enabledImage.
        /// </summary>
        public string Antenna1EnabledImage
        {
            get => _antenna1EnabledImage;
            set
            {
                if (_antenna1EnabledImage != value)
                {
                    _antenna1EnabledImage = value;
                    NotifyPropertyChanged("Antenna1EnabledImage");
                }
            }
        }

        /// <summary>
        /// Any value other than _enabledImage, including the initial null, switches to enabled; so
        /// the first toggle before Settings is assigned turns the antenna on.
        /// </summary>
        void OnAntenna1EnableSwitch()
        {
            Antenna1EnabledImage = _antenna1EnabledImage == _enabledImage ? _disabledImage : _enabledImage;
        }



        string _antenna2DwellTime;
        /// <summary>
        /// Same rules as Antenna1DwellTime: 1..65535, and empty input is ignored.
        /// </summary>
        public string Antenna2DwellTime
        {
            get => _antenna2DwellTime;
            set
            {
                if (_antenna2DwellTime != value && !string.IsNullOrEmpty(value))
                {
                    if (int.Parse(value) > 0 && int.Parse(value) <= _dwellTimeMaxValue)
                    {
                        _antenna2DwellTime = value;
                        NotifyPropertyChanged("Antenna2DwellTime");
                    }
                    else
                    {
                        InputOverflowDialog(string.Format("[{0}] (1~{1})", General.Translate("DwellTime"), _dwellTimeMaxValue.ToString()));
                    }

                }
            }
        }

        string _antenna2PowerLevel;
        /// <summary>
        /// Same 5..33 rule as Antenna1PowerLevel.
        /// </summary>
        public string Antenna2PowerLevel
        {
            get => _antenna2PowerLevel;
            set
            {
                if (_antenna2PowerLevel != value && !string.IsNullOrEmpty(value))
                {
                    if (int.Parse(value) >= _powerLevelMinValue && int.Parse(value) <= _powerLevelMaxValue)
                    {
                        _antenna2PowerLevel = value;
                        NotifyPropertyChanged("Antenna2PowerLevel");
                    }
                    else
                    {
                        InputOverflowDialog(string.Format("[{0}] ({1}~{2})", General.Translate("PowerLevel"), _powerLevelMinValue, _powerLevelMaxValue));
                    }

                }
            }
        }


        DelegateCommand _antenna2EnableSwitchCommand;
        public DelegateCommand Antenna2EnableSwitchCommand =>
            _antenna2EnableSwitchCommand ?? (_antenna2EnableSwitchCommand = new DelegateCommand(OnAntenna2EnableSwitch));



        string _antenna2EnabledImage;
        public string Antenna2EnabledImage
        {
            get => _antenna2EnabledImage;
            set
            {
                if (_antenna2EnabledImage != value)
                {
                    _antenna2EnabledImage = value;
                    NotifyPropertyChanged("Antenna2EnabledImage");
                }
            }
        }

        void OnAntenna2EnableSwitch()
        {
            Antenna2EnabledImage = _antenna2EnabledImage == _enabledImage ? _disabledImage : _enabledImage;
        }



        string _antenna3DwellTime;
        public string Antenna3DwellTime
        {
            get => _antenna3DwellTime;
            set
            {
                if (_antenna3DwellTime != value && !string.IsNullOrEmpty(value))
                {
                    if (int.Parse(value) > 0 && int.Parse(value) <= _dwellTimeMaxValue)
                    {
                        _antenna3DwellTime = value;
                        NotifyPropertyChanged("Antenna3DwellTime");
                    }
                    else
                    {
                        InputOverflowDialog(string.Format("[{0}] (1~{1})", General.Translate("DwellTime"), _dwellTimeMaxValue.ToString()));
                    }

                }
            }
        }

        string _antenna3PowerLevel;
        public string Antenna3PowerLevel
        {
            get => _antenna3PowerLevel;
            set
            {
                if (_antenna3PowerLevel != value && !string.IsNullOrEmpty(value))
                {
                    if (int.Parse(value) >= _powerLevelMinValue && int.Parse(value) <= _powerLevelMaxValue)
                    {
                        _antenna3PowerLevel = value;
                        NotifyPropertyChanged("Antenna3PowerLevel");
                    }
                    else
                    {
                        InputOverflowDialog(string.Format("[{0}] ({1}~{2})", General.Translate("PowerLevel"), _powerLevelMinValue, _powerLevelMaxValue));
                    }

                }
            }
        }


        DelegateCommand _antenna3EnableSwitchCommand;
        public DelegateCommand Antenna3EnableSwitchCommand =>
            _antenna3EnableSwitchCommand ?? (_antenna3EnableSwitchCommand = new DelegateCommand(OnAntenna3EnableSwitch));



        string _antenna3EnabledImage;
        public string Antenna3EnabledImage
        {
            get => _antenna3EnabledImage;
            set
            {
                if (_antenna3EnabledImage != value)
                {
                    _antenna3EnabledImage = value;
                    NotifyPropertyChanged("Antenna3EnabledImage");
                }
            }
        }

        void OnAntenna3EnableSwitch()
        {
            Antenna3EnabledImage = _antenna3EnabledImage == _enabledImage ? _disabledImage : _enabledImage;
        }


        string _antenna4DwellTime;
        public string Antenna4DwellTime
        {
            get => _antenna4DwellTime;
            set
            {
                if (_antenna4DwellTime != value && !string.IsNullOrEmpty(value))
                {
                    if (int.Parse(value) > 0 && int.Parse(value) <= _dwellTimeMaxValue)
                    {
                        _antenna4DwellTime = value;
                        NotifyPropertyChanged("Antenna4DwellTime");
                    }
                    else
                    {
                        InputOverflowDialog(string.Format("[{0}] (1~{1})", General.Translate("DwellTime"), _dwellTimeMaxValue.ToString()));
                    }

                }
            }
        }

        string _antenna4PowerLevel;
        public string Antenna4PowerLevel
        {
            get => _antenna4PowerLevel;
            set
            {
                if (_antenna4PowerLevel != value && !string.IsNullOrEmpty(value))
                {
                    if (int.Parse(value) >= _powerLevelMinValue && int.Parse(value) <= _powerLevelMaxValue)
                    {
                        _antenna4PowerLevel = value;
                        NotifyPropertyChanged("Antenna4PowerLevel");
                    }
                    else
                    {
                        InputOverflowDialog(string.Format("[{0}] ({1}~{2})", General.Translate("PowerLevel"), _powerLevelMinValue, _powerLevelMaxValue));
                    }

                }
            }
        }


        DelegateCommand _antenna4EnableSwitchCommand;
        public DelegateCommand Antenna4EnableSwitchCommand =>
            _antenna4EnableSwitchCommand ?? (_antenna4EnableSwitchCommand = new DelegateCommand(OnAntenna4EnableSwitch));



        string _antenna4EnabledImage;
        public string Antenna4EnabledImage
        {
            get => _antenna4EnabledImage;
            set
            {
                if (_antenna4EnabledImage != value)
                {
                    _antenna4EnabledImage = value;
                    NotifyPropertyChanged("Antenna4EnabledImage");
                }
            }
        }

        void OnAntenna4EnableSwitch()
        {
            Antenna4EnabledImage = _antenna4EnabledImage == _enabledImage ? _disabledImage : _enabledImage;
        }


        /// <summary>
        /// Reading requires all eight dwell time and power level fields to hold integer text; a
        /// null or empty field makes int.Parse throw. Antennas are added in order with IDs 1 to 4.
        /// </summary>
        public string Settings
        {
            get
            {
                var antennaSettings = new AntennaSettings();

                // State is "On" only when the icon equals _enabledImage. Power is scaled up, so a
                // UI power level of 30 is sent as 3000.
                var antenna1 = new AntennaSetting(1, Antenna1EnabledImage == _enabledImage ? "On" : "Off", int.Parse(Antenna1DwellTime), int.Parse(Antenna1PowerLevel) * 100);
                antennaSettings.Add(antenna1);

                var antenna2 = new AntennaSetting(2, Antenna2EnabledImage == _enabledImage ? "On" : "Off", int.Parse(Antenna2DwellTime), int.Parse(Antenna2PowerLevel) * 100);
                antennaSettings.Add(antenna2);

                var antenna3 = new AntennaSetting(3, Antenna3EnabledImage == _enabledImage ? "On" : "Off", int.Parse(Antenna3DwellTime), int.Parse(Antenna3PowerLevel) * 100);
                antennaSettings.Add(antenna3);

                var antenna4 = new AntennaSetting(4, Antenna4EnabledImage == _enabledImage ? "On" : "Off", int.Parse(Antenna4DwellTime), int.Parse(Antenna4PowerLevel) * 100);
                antennaSettings.Add(antenna4);

                return antennaSettings.ToJsonString();

            }
            set
            {
                // Writing goes through the public setters, so each value is range-checked again. A
                // stored power of 400 becomes "4", which is below 5, so the dialog opens and the
                // field keeps its previous text. The parsed list must hold at least four entries,
                // or indexing throws.
                List<AntennaSetting> antennaSettingsList = AntennaSettings.ParseString(value);
                Antenna1DwellTime = antennaSettingsList[0].DwellTime.ToString();
                // Integer division drops the remainder: 3050 becomes 30, and Settings would then
                // write it back as 3000.
                Antenna1PowerLevel = (antennaSettingsList[0].PowerLevel / 100).ToString();
                // Any state text other than exactly "On" shows the switch as off.
                Antenna1EnabledImage = antennaSettingsList[0].State == "On" ? _enabledImage : _disabledImage;

                Antenna2DwellTime = antennaSettingsList[1].DwellTime.ToString();
                Antenna2PowerLevel = (antennaSettingsList[1].PowerLevel / 100).ToString();
                Antenna2EnabledImage = antennaSettingsList[1].State == "On" ? _enabledImage : _disabledImage;

                Antenna3DwellTime = antennaSettingsList[2].DwellTime.ToString();
                Antenna3PowerLevel = (antennaSettingsList[2].PowerLevel / 100).ToString();
                Antenna3EnabledImage = antennaSettingsList[2].State == "On" ? _enabledImage : _disabledImage;

                Antenna4DwellTime = antennaSettingsList[3].DwellTime.ToString();
                Antenna4PowerLevel = (antennaSettingsList[3].PowerLevel / 100).ToString();
                Antenna4EnabledImage = antennaSettingsList[3].State == "On" ? _enabledImage : _disabledImage;
            }
        }

        /// <summary>
        /// Both icons are stored as URI strings so that they can be compared by value with the
        /// image properties.
        /// </summary>
        private readonly string _enabledImage = new Uri("pack://application:,,,/Resources/Icon/switch_on.svg").ToString();
        private readonly string _disabledImage = new Uri("pack://application:,,,/Resources/Icon/switch_off.svg").ToString();
        /// <summary>
        /// Inclusive limits used both by the setter checks and in the dialog text.
        /// </summary>
        private readonly int _dwellTimeMaxValue = 65535;
        private readonly int _powerLevelMinValue = 5;
        private readonly int _powerLevelMaxValue = 33;
        #endregion

        /// <summary>
        /// Builds a message such as "&lt;ValueIsInvalid&gt; [&lt;DwellTime&gt;] (1~65535)" and
        /// shows it through a new DialogService. The result callback does nothing, so the invalid
        /// value is simply dropped.
        /// </summary>
        void InputOverflowDialog(string msg)
        {
            DialogService dialog = new DialogService();
            var viewModel = new MessageDialogViewModel
            {
                Description = General.Translate("ValueIsInvalid") + " " + msg,
            };
            dialog.ShowDialog(General.Translate("HomeTitle"), viewModel, (result) =>
            {
                return;
            });
        }
    }
}
