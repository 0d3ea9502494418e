/*
 * Handles a click on a button-style setting by picking an action from the setting's ID and ending
 * with a property-change event. Syncing device time sends the current local time as text. GPIO pin
 * settings read the direction and state of pins 2 to 4 from the connected home reader, show them
 * in a dialog and write accepted edits straight back to the reader. Fixed frequency fills a dialog
 * from either the stored custom defaults or the live reader, and sends the accepted list as text.
 * When no branch produces a value, the ID's own name is sent instead.
 */
using System;
using TagAccess.Models.Events;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;
using evroBex;
using Reader = evroBex.Reader;

namespace TagAccess.Models.Properties
{
    public class ButtonValueProperty : BaseProperty
    {
        public string ButtonName { get; set; }
        /// <summary>
        /// When this is CustomDefaultSetting, the fixed-frequency dialog is filled from the stored
        /// custom defaults rather than from the reader.
        /// </summary>
        public TagAccessConfigType ConfigType { get; set; }
        public ButtonValueProperty()
            : base(PropertyType.ButtonValue)
        {
        }
        public ButtonValueProperty(BaseSetting baseSetting)
            : base(baseSetting, PropertyType.ButtonValue)
        {
        }
        public override void OnClick()
        {
            // Stays null unless a branch produces a value, and the check near the end then
            // substitutes the ID name.
            PropertyChangeEventArgs args = null;
            var dialog = new DialogService();
            if (ID == ConfigID.SyncDeviceTime)
            {
                // The format gives zero-padded fields and a 24-hour clock, so 5:07:09 PM shows as
                // 17:07:09; in a .NET custom format, '/' is replaced by the current culture's date
                // separator.
                args = new PropertyChangeEventArgs(ID, System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            }
            else if (ID == ConfigID.GpioPinsSettings)
            {
                try
                {
                    var deviceModel = General.MainViewModel.HomeDeviceModel;
                    // Only RM300P_LF is handled here. Any other model does nothing, and the event
                    // falls back to the ID name.
                    switch (deviceModel)
                    {
                        case DeviceType.RM300P_LF:
                            var HomeReader = General.HomeReader;
                            // Pins are read only while the reader is connected; otherwise no
                            // dialog is shown.
                            if (HomeReader.ConnectState == ConnectState.Connected)
                            {
                                var g2Direction = HomeReader.GetGpioPinsConfig(2);
                                var g2State = HomeReader.GetGpioPinsState(2);
                                var g3Direction = HomeReader.GetGpioPinsConfig(3);
                                var g3State = HomeReader.GetGpioPinsState(3);
                                var g4Direction = HomeReader.GetGpioPinsConfig(4);
                                var g4State = HomeReader.GetGpioPinsState(4);

                                var vm = new GPIOSettingDialogViewModel();
                                // The reader's values are cast by number into the dialog enums, so
                                // both enum sets must share the same numeric order.
                                vm.SyncValue(GPIOSettingDialogViewModel.GPIO.GPIO2, (GPIOSettingDialogViewModel.GPIODirection)g2Direction, (GPIOSettingDialogViewModel.GPIOState)g2State);
                                vm.SyncValue(GPIOSettingDialogViewModel.GPIO.GPIO3, (GPIOSettingDialogViewModel.GPIODirection)g3Direction, (GPIOSettingDialogViewModel.GPIOState)g3State);
                                vm.SyncValue(GPIOSettingDialogViewModel.GPIO.GPIO4, (GPIOSettingDialogViewModel.GPIODirection)g4Direction, (GPIOSettingDialogViewModel.GPIOState)g4State);
                                dialog.ShowDialog(General.Translate("GpioPinsSettings"), vm, (result) =>
                                {
                                    // bool.Parse accepts only "True" or "False" text (in any case)
                                    // and throws on anything else. A rejected dialog writes
                                    // nothing to the reader.
                                    if (bool.Parse(result))
                                    {
                                        // Selected indexes are cast back to the reader's enums, so
                                        // the order of each dialog list must match those enum
                                        // values. Each pin's direction is set before its state.
                                        HomeReader.SetGpioPinsConfig(2, (GpioPinDirection)vm.GPIO2DirectionSelectedIndex);
                                        HomeReader.SetGpioPinsState(2, (GpioPinState)vm.GPIO2StateSelectedIndex);
                                        HomeReader.SetGpioPinsConfig(3, (GpioPinDirection)vm.GPIO3DirectionSelectedIndex);
                                        HomeReader.SetGpioPinsState(3, (GpioPinState)vm.GPIO3StateSelectedIndex);
                                        HomeReader.SetGpioPinsConfig(4, (GpioPinDirection)vm.GPIO4DirectionSelectedIndex);
                                        HomeReader.SetGpioPinsState(4, (GpioPinState)vm.GPIO4StateSelectedIndex);
                                    }
                                });
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions raised inside the try are logged and not rethrown. The event
                    // below still fires with the ID name.
                    Logger.Error(string.Format("Set Gpio Pins exception: {0}", ex));
                }
            }
            else if (ID == ConfigID.FixedFrequency)
            {
                DeviceType deviceModel = DeviceType.RM300P_UHF;
                Reader.UHFReader HomeReader = null;
                // Without a home device, the offline setting model picks the branch and HomeReader
                // stays null, so only the custom-default path can fill the dialog.
                if (General.MainViewModel.HasHomeDevice)
                {
                    deviceModel = General.MainViewModel.HomeDeviceModel;
                    HomeReader = General.HomeReader;
                }
                else
                {
                    deviceModel = General.MainViewModel.OfflineSettingDevice;
                }
                switch (deviceModel)
                {
                    case DeviceType.RM300P_LF:
                        var vm = new FixedFreqDialogViewModel();
                        if (ConfigType == TagAccessConfigType.CustomDefaultSetting)
                        {
                            foreach (var freq in General.MainViewModel.TagAccessConfig.CustomDefaultSettingsConfig.RM300P.FixedFrequency.Frequency)
                            {
                                // Zero entries are skipped, so a frequency array of {3, 0, 7} adds
                                // only "3" and "7" to the dialog.
                                if (freq != 0)
                                {
                                    vm.SyncFreq(freq.ToString());
                                }
                            }
                        }
                        else if (HomeReader != null && HomeReader.ConnectState == ConnectState.Connected)
                        {
                            // Pauses the calling thread for 300 ms before reading the reader's
                            // fixed-frequency list.
                            System.Threading.Thread.Sleep(300);
                            foreach (var freq in HomeReader.FixedFreq.Frequency)
                            {
                                if (freq != 0)
                                {
                                    vm.SyncFreq(freq.ToString());
                                }
                            }
                        }
                        dialog.ShowDialog(General.Translate("FixedFrequency"), vm, (result) =>
                        {
                            if (bool.Parse(result))
                            {
                                // The view model turns the accepted list into a single text value,
                                // which becomes this ID's event value.
                                var freqs = vm.ConvertFreqsToString(vm.Freqs);
                                args = new PropertyChangeEventArgs(ID, freqs);
                            }
                        });
                        break;
                }
            }

            // If the dialog callback has set args by the time this check runs, its frequency text
            // is used; otherwise the ID name is sent.
            if (args == null)
            {
                args = new PropertyChangeEventArgs(ID, ID.ToString());
            }
            // Raised once at the end of each branch that completes without throwing.
            TriggerPropertyChangeEvent(args);
        }
    }
}
