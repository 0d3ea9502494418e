/*
 * A button row whose click either raises a property change at once or first asks the user through
 * a dialog. OnClick branches on the setting's ID. Switching operating mode shows the other
 * available modes as radio choices, while factory reset and reset to custom default ask for
 * confirmation. Every other ID raises the change immediately, and all changes leave through
 * TriggerPropertyChangeEvent to whichever handler is attached.
 */
using System;
using System.Windows;
using TagAccess.Models.Events;
using evroBex;
using NLog;
using TagAccess.Services;
using TagAccess.ViewModels.Dialog;
using System.Windows.Media;
using TagAccess.Utilities;

namespace TagAccess.Models.Properties
{
    public class ButtonProperty : BaseProperty
    {
        public SolidColorBrush ErrorTextColor
        {
            // Red when ResultCode is anything other than "[NoError]", including null, and grey
            // otherwise. A new brush is built on every read.
            get { return new SolidColorBrush(ResultCode != "[NoError]" ? Color.FromRgb(255, 0, 0) : Color.FromRgb(136, 136, 136)); }
        }

        public string ButtonName { get; set; }
        public bool ButtonEnabled { get; set; }

        public ButtonProperty()
            : base(PropertyType.Button)
        {
        }

        public ButtonProperty(BaseSetting baseSetting) : base(baseSetting, PropertyType.Button)
        {
        }

        public override void OnClick()
        {
            switch (ID)
            {
                case ConfigID.SwitchOperationMode:
                    IDialogService dialogServiceOM = new DialogService();
                    bool dialogReslutOM = false;
                    var vmOM = new OperatingModeViewModel();
                    vmOM.Description = Name;
                    // Builds one radio choice per entry in the setting's option dictionary,
                    // skipping the entry whose key equals the current RealValue, so the dialog
                    // offers only modes other than the active one. All choices share a group name
                    // taken from the ID.
                    foreach (var item in Setting.ValueDictionary)
                    {
                        if (item.Key != Setting.RealValue)
                        {
                            // Each choice gets its own single-option setting whose RealValue is
                            // the option key, keeping the label of the original option.
                            BaseSetting setting = new BaseSetting() { ID = ConfigID.SwitchOperationMode, RealValue = item.Key };
                            setting.Add(item.Key, item.Value);
                            var radioProp = new RadioProperty(setting) { Group = setting.ID.ToString() };
                            vmOM.Add(radioProp);
                        }
                    }
                    // The callback receives the dialog result as a string. Boolean.Parse accepts
                    // "True" or "False" in any case and throws FormatException on anything else.
                    // Only on true is the change raised, with vmOM.SelectedItem() as the value.
                    dialogServiceOM.ShowDialog(General.Translate(ID.ToString()), vmOM, (result) =>
                    {
                        dialogReslutOM = Boolean.Parse(result);
                        if (dialogReslutOM)
                        {
                            //Sync to Reader
                            PropertyChangeEventArgs args = new PropertyChangeEventArgs(ID, vmOM.SelectedItem());
                            TriggerPropertyChangeEvent(args);
                        }
                    }
                    );
                    break;

                case ConfigID.FactoryReset:
                    {
                        // Confirmation comes first. On true, the handler receives the ID name
                        // itself as the value.
                        string vmFRTitle = General.Translate(ConfigID.FactoryReset.ToString());
                        string vmFRDescr = General.Translate("FactoryResetConfirm");
                        IDialogService dialogServiceFR = new DialogService();
                        bool dialogReslutFR = false;
                        var vmFR = new MessageDialogViewModel();
                        vmFR.Description = vmFRDescr;
                        vmFR.ShowCancel = true;
                        dialogServiceFR.ShowDialog(vmFRTitle, vmFR, (result) =>
                       {
                           dialogReslutFR = Boolean.Parse(result);
                           if (dialogReslutFR)
                           {
                               //Sync to Reader
                               PropertyChangeEventArgs args = new PropertyChangeEventArgs(ID, ID.ToString());
                               TriggerPropertyChangeEvent(args);
                           }
                       }
                           );
                        break;
                    }
                case ConfigID.ResetToCustomDefault:
                    {
                        // Same confirmation flow as factory reset, with its own title and message.
                        string vmRCDTitle = General.Translate(ConfigID.ResetToCustomDefault.ToString());
                        string vmRCDDescr = General.Translate("ResetToCustomDefaultConfirm");
                        IDialogService dialogServiceRCD = new DialogService();
                        bool dialogReslutRCD = false;
                        var vmRCD = new MessageDialogViewModel();
                        vmRCD.Description = vmRCDDescr;
                        vmRCD.ShowCancel = true;
                        dialogServiceRCD.ShowDialog(vmRCDTitle, vmRCD, (result) =>
                        {
                            dialogReslutRCD = Boolean.Parse(result);
                            if (dialogReslutRCD)
                            {
                                //Sync to Reader
                                PropertyChangeEventArgs args = new PropertyChangeEventArgs(ID, ID.ToString());
                                TriggerPropertyChangeEvent(args);
                            }
                        }
                            );
                        break;
                    }
                default:
                    {
                        // Any other ID raises the change at once, with the ID name as the value
                        // and no dialog.
                        PropertyChangeEventArgs args = new PropertyChangeEventArgs(ID, ID.ToString());
                        TriggerPropertyChangeEvent(args);
                        break;
                    }
            }
        }
    }
}
