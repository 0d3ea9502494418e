/*
 * Combines a boolean check box with a button that opens an editor, keeping copies of related
 * settings in a dictionary keyed by ID. A click either picks a .conf file for automatic
 * configuration, edits a TCP stream's address and port, or edits an HTTP post URL and interval.
 * Edited values are compared as text with the stored copies. Only when something differs is one
 * event raised, carrying both related IDs. Two check methods return false and show a message for
 * input they reject: an empty path while enabled, or a URL that fails a simple scheme pattern.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Win32;
using TagAccess.Models.Events;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;
using static TagAccess.ViewModels.Dialog.BaseDialogViewModel;

namespace TagAccess.Models.Properties
{
    public class CheckBoxValueProperty : BaseProperty
    {
        /// <summary>
        /// Filled through AddBaseSetting. OnClick reads the NetworkDataWedge entries from it and
        /// throws KeyNotFoundException if they were never added.
        /// </summary>
        private Dictionary<ConfigID, BaseSetting> _combineSettings;
        public bool Enabled
        {
            get
            {
                return bool.Parse(RealValue);
            }
            set
            {
                // Stores "True" or "False", the same text the getter parses.
                Setting.RealValue = value.ToString();
                TriggerPropertyChangeEvent(new PropertyChangeEventArgs(ID, Setting.RealValue));
            }
        }
        public string CombineValue { get; set; }
        public Dictionary<ConfigID, BaseSetting> CombineSettings
        {
            get
            {
                // Created on first access, so callers never get null.
                return _combineSettings ?? (_combineSettings = new Dictionary<ConfigID, BaseSetting>());
            }
        }
        public CheckBoxValueProperty()
            : base(PropertyType.CheckBoxValue)
        {
        }
        public CheckBoxValueProperty(BaseSetting baseSetting)
            : base(baseSetting, PropertyType.CheckBoxValue)
        {
        }
        /// <summary>
        /// Clears through the property getter, which creates an empty dictionary if none existed
        /// yet.
        /// </summary>
        ~CheckBoxValueProperty()
        {
            CombineSettings.Clear();
        }
        public void AddBaseSetting(BaseSetting setting)
        {
            // Either branch leaves one entry per ID holding setting.Copy(). Adding the same ID
            // again replaces the earlier entry.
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
            var dialog = new DialogService();
            if (ID == ConfigID.AutoApplyConfiguration)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Config file (*.conf)|*.conf";
                // ShowDialog returns true only on confirm; cancelling raises nothing.
                if (openFileDialog.ShowDialog() == true)
                {
                    // Reports the trimmed path under AutoApplyConfigurationPath, not under this
                    // property's own ID.
                    TriggerPropertyChangeEvent(new PropertyChangeEventArgs(ConfigID.AutoApplyConfigurationPath, openFileDialog.FileName.Trim()));
                }
            }
            else if (ID == ConfigID.NetworkDataWedgeTCP)
            {
                // The current IP and port are packed into JSON for the dialog. The port text must
                // parse as an int, or int.Parse throws before the dialog opens.
                var vm = new StreamToTCPViewModel() { Description = this.Name, Settings = JsonSerializer.Serialize(new StreamToTCP { IP = CombineSettings[ConfigID.NetworkDataWedgeIP].Value, Port = int.Parse(CombineSettings[ConfigID.NetworkDataWedgePort].Value) }, new JsonSerializerOptions()) };
                dialog.ShowDialog(General.Translate(ID.ToString()), vm, (result) =>
                {
                    if (bool.Parse(result))
                    {
                        var param = StreamToTCP.Parse(vm.Settings);
                        // Compares as text. Keeping port 8080 yields "8080" and raises nothing,
                        // while changing either field sends both IP and port in one event.
                        if (CombineSettings[ConfigID.NetworkDataWedgeIP].Value != param.IP ||
                            CombineSettings[ConfigID.NetworkDataWedgePort].Value != param.Port.ToString())
                        {
                            PropertyChangeEventArgs args = new PropertyChangeEventArgs(ConfigID.NetworkDataWedgeIP, param.IP);
                            args.Add(ConfigID.NetworkDataWedgePort, param.Port.ToString());
                            TriggerPropertyChangeEvent(args);
                        }
                    }
                });
            }
            else if (ID == ConfigID.NetworkDataWedgeHttp)
            {
                // CheckHttpPost is handed to the dialog view model as its close check.
                var vm = new HttpPostViewModel() { Description = this.Name, URL = CombineSettings[ConfigID.NetworkDataWedgeURL].Value, Interval = CombineSettings[ConfigID.NetworkDataWedgeInterval].Value, CanCloseCallback = CheckHttpPost };
                dialog.ShowDialog(General.Translate(ID.ToString()), vm, (result) =>
                {
                    if (bool.Parse(result))
                    {
                        // Both edited values are trimmed before comparing, so an interval of " 500
                        // " against a stored "500" counts as unchanged.
                        if (CombineSettings[ConfigID.NetworkDataWedgeURL].Value != vm.URL.Trim() ||
                            CombineSettings[ConfigID.NetworkDataWedgeInterval].Value != vm.Interval.Trim())
                        {
                            PropertyChangeEventArgs args = new PropertyChangeEventArgs(ConfigID.NetworkDataWedgeURL, vm.URL.Trim());
                            args.Add(ConfigID.NetworkDataWedgeInterval, vm.Interval.Trim());
                            TriggerPropertyChangeEvent(args);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Rejects input only when the box is enabled and the trimmed text is empty; when disabled,
        /// the parameter is never read. An enabled check throws if the parameter is not a string or
        /// is null.
        /// </summary>
        public bool CheckAutoApplyConfigPath(object parameter)
        {
            if (Enabled && ((string)parameter).Trim().Length == 0)
            {
                DialogService dialogService = new DialogService();
                var notificationVM = new MessageDialogViewModel { Description = General.Translate("ValueIsEmpty") };
                // The message's result callback does nothing; the return value alone carries the
                // outcome.
                dialogService.ShowDialog(General.Translate("HomeTitle"), notificationVM, (result) =>
                {
                });
                return false;
            }

            return true;
        }
        public bool CheckHttpPost(object parameter)
        {
            try
            {
                // parameter as string yields null for non-string input. Any exception from parsing
                // or from a null URL lands in the catch and is reported as an invalid URL.
                var vm = HttpPost.Parse(parameter as string);
                // An empty or blank URL passes without pattern validation.
                if (vm.URL.Trim().Length == 0)
                {
                    return true;
                }
                if (!IsValidUrl(vm.URL.Trim()))
                {
                    DialogService dialogService = new DialogService();
                    var notificationVM = new MessageDialogViewModel { Description = General.Translate("ValueIsInvalid") + " [" + General.Translate(ConfigID.NetworkDataWedgeURL.ToString()) + "]" };
                    dialogService.ShowDialog(General.Translate("HomeTitle"), notificationVM, (result) =>
                    {
                    });
                    return false;
                }
            }
            catch
            {
                DialogService dialogService = new DialogService();
                var notificationVM = new MessageDialogViewModel { Description = General.Translate("ValueIsInvalid") + " [" + General.Translate(ConfigID.NetworkDataWedgeURL.ToString()) + "]" };
                dialogService.ShowDialog(General.Translate("HomeTitle"), notificationVM, (result) =>
                {
                });
                return false;
            }

            return true;
        }
        private bool IsValidUrl(string url)
        {
            string pattern = @"^(https?|ftp)://[^\s/$.?#].[^\s]*$";
            return Regex.IsMatch(url, pattern, RegexOptions.IgnoreCase);
        }
    }
}
