/*
 * Edits a setting whose value spans several related settings, which are kept as copies in a
 * dictionary keyed by ID. A click opens either a low-battery dialog or a data-range dialog. The
 * low-battery dialog is seeded with this setting's choices and the stored level; the data-range
 * dialog gets the offset and length as JSON. When the user confirms and something changed, one
 * change event carries each related ID with its new text.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using TagAccess.Models.Events;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;
using evroBex;

namespace TagAccess.Models.Properties
{
    public class CombineProperty : BaseProperty
    {
        /// <summary>
        /// OnClick expects an entry for NotifyLowBatteryLevel, or for DataRange_Offset and
        /// DataRange_Length; a missing entry throws KeyNotFoundException.
        /// </summary>
        private Dictionary<ConfigID, BaseSetting> _combineSettings;
        public string CombineValue { get; set; }
        public Dictionary<ConfigID, BaseSetting> CombineSettings
        {
            get
            {
                return _combineSettings ?? (_combineSettings = new Dictionary<ConfigID, BaseSetting>());
            }
        }
        public CombineProperty()
            : base(PropertyType.Combine)
        {
        }
        public CombineProperty(BaseSetting baseSetting)
            : base(baseSetting, PropertyType.Combine)
        {
        }
        ~CombineProperty()
        {
            CombineSettings.Clear();
        }
        /// <summary>
        /// Keeps one copy per ID; a repeated ID overwrites the earlier copy.
        /// </summary>
        public void AddBaseSetting(BaseSetting setting)
        {
            if (!CombineSettings.ContainsKey(setting.ID))
            {
                CombineSettings.Add(setting.ID, setting.Copy());
            }
            else
            {
                CombineSettings[setting.ID] = setting.Copy();
            }
        }
        public override void OnClick()
        {
            DialogService dialog = new DialogService();
            if (ID == ConfigID.NotifyLowBattery)
            {
                var vm = new LowBatteryViewModel();
                vm.Description = this.Name;
                // Each pair in the setting's value dictionary becomes a dialog choice, and the
                // current value then preselects one of them.
                foreach (var pair in this.Setting.ValueDictionary)
                {
                    vm.Items.Add(new ItemCollection(pair.Value, pair.Key));
                }
                vm.SyncValue(this.Setting.Value);
                vm.Level = CombineSettings[ConfigID.NotifyLowBatteryLevel].RealValue;
                dialog.ShowDialog(General.Translate(ID.ToString()), vm, (result) =>
                {
                    if (bool.Parse(result))
                    {
                        // The selected Name is compared with the stored Value, but the event sends
                        // the item's Value. The level is compared untrimmed and sent trimmed, so
                        // "20 " against a stored "20" still raises an event carrying "20".
                        if (vm.SelectedItem.Name != Setting.Value || vm.Level != CombineSettings[ConfigID.NotifyLowBatteryLevel].RealValue)
                        {
                            PropertyChangeEventArgs args = new PropertyChangeEventArgs(ID, vm.SelectedItem.Value);
                            args.Add(ConfigID.NotifyLowBatteryLevel, vm.Level.Trim());
                            TriggerPropertyChangeEvent(args);
                        }
                    }
                });
            }
            else if (ID == ConfigID.DataRange)
            {
                // The dialog is seeded from Value, parsed as integers, while the change check
                // below uses RealValue.
                var vm = new DataRangeViewModel() { Description = this.Name, Settings = JsonSerializer.Serialize(new DataRangeParam { Offset = int.Parse(CombineSettings[ConfigID.DataRange_Offset].Value), Length = int.Parse(CombineSettings[ConfigID.DataRange_Length].Value) }, new JsonSerializerOptions()) };
                dialog.ShowDialog(General.Translate(ID.ToString()), vm, (result) =>
                {
                    if (bool.Parse(result))
                    {
                        var offset = vm.Offset.Trim();
                        var length = vm.Length.Trim();
                        if (offset != CombineSettings[ConfigID.DataRange_Offset].RealValue ||
                            length != CombineSettings[ConfigID.DataRange_Length].RealValue)
                        {
                            // The event is keyed by DataRange_Offset rather than this property's
                            // ID, with the length added as a second entry.
                            PropertyChangeEventArgs args = new PropertyChangeEventArgs(ConfigID.DataRange_Offset, offset);
                            args.Add(ConfigID.DataRange_Length, length);
                            TriggerPropertyChangeEvent(args);
                        }
                    }
                });
            }
        }
    }
}
