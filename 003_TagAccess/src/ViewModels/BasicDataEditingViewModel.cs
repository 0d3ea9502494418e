/*
 * View model for the basic data-editing mode, where the user adds one prefix, suffix, terminator
 * or replace action to the rule named "Default". Update stores the config and recomputes four
 * enabled flags, turning off each action type already present in the config's Basic rules. Each
 * command handler opens a modal dialog through a new DialogService. When the dialog's result
 * parses as true, the handler raises an Add action-change event through the base class, carrying
 * the dialog's value. The handlers never touch the flags, so those change only on a later Update
 * call.
 */
using Prism.Commands;
using System;
using System.Text.Json;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;

namespace TagAccess.ViewModels
{
    public class BasicDataEditingViewModel : BaseDataEditingViewModel
    {
        /// <summary>
        /// Set by Update(config) and read by the parameterless Update, so it must be assigned
        /// before that overload runs; the constructor guarantees this.
        /// </summary>
        private DataEditingOptionsConfig _config;

        public BasicDataEditingViewModel(DataEditingOptionsConfig config)
        {
            DataEditingType = DataEditingType.Basic;
            // Fixed to "Default", the same rule name every handler below hard-codes into its
            // event.
            SelectedRule = "Default";

            // Stores the config and computes the enabled flags, so the bound view has correct
            // button states from the start.
            Update(config);
        }

        /// <summary>
        /// Each command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public DelegateCommand PrefixCommand => _prefixCmd ?? (_prefixCmd = new DelegateCommand(OnPrefix));
        public DelegateCommand SuffixCommand => _suffixCmd ?? (_suffixCmd = new DelegateCommand(OnSuffix));
        public DelegateCommand TerminatorCommand => _terminatorCmd ?? (_terminatorCmd = new DelegateCommand(OnTerminator));
        public DelegateCommand ReplaceCommand => _replaceCmd ?? (_replaceCmd = new DelegateCommand(OnReplace));

        private DelegateCommand _prefixCmd;
        private DelegateCommand _suffixCmd;
        private DelegateCommand _terminatorCmd;
        private DelegateCommand _replaceCmd;

        /// <summary>
        /// Plain auto-properties that raise no change notification themselves; Update notifies for
        /// all four after recomputing them.
        /// </summary>
        public bool PrefixEnabled { get; set; }
        public bool SuffixEnabled { get; set; }
        public bool TerminatorEnabled { get; set; }
        public bool ReplaceEnabled { get; set; }

        public override void Update(DataEditingOptionsConfig config)
        {
            _config = config;
            Update();
        }

        public void Update()
        {
            // Every flag starts enabled and is cleared for each type found. For example, if Basic
            // holds one rule with a Prefix and a Replace action, only SuffixEnabled and
            // TerminatorEnabled stay true.
            PrefixEnabled = true;
            SuffixEnabled = true;
            TerminatorEnabled = true;
            ReplaceEnabled = true;

            // Scans every rule in Basic, not only "Default"; an empty Basic leaves all four
            // enabled.
            foreach (var r in _config.Basic)
            {
                foreach (var a in r.Actions)
                {
                    // Any action type other than these four falls through and changes nothing. A
                    // repeated type only clears the same flag again.
                    switch (a.DataEditingActionType())
                    {
                        case DataEditingActionType.Prefix: PrefixEnabled = false; break;
                        case DataEditingActionType.Suffix: SuffixEnabled = false; break;
                        case DataEditingActionType.Terminator: TerminatorEnabled = false; break;
                        case DataEditingActionType.Replace: ReplaceEnabled = false; break;
                    }
                }
            }

            NotifyPropertyChanged(nameof(PrefixEnabled));
            NotifyPropertyChanged(nameof(SuffixEnabled));
            NotifyPropertyChanged(nameof(TerminatorEnabled));
            NotifyPropertyChanged(nameof(ReplaceEnabled));
        }

        /// <summary>
        /// Asks for prefix text and, if confirmed, requests that it be added as a Prefix action.
        /// </summary>
        private void OnPrefix()
        {
            IDialogService dialog = new DialogService();
            var vm = new PrefixSuffixDialogViewModel() { Name = General.Translate(DataEditingActionType.Prefix.ToString()) };
            dialog.ShowDialog(General.Translate(DataEditingActionType.Prefix.ToString()), vm,
                (result) =>
                {
                    // The dialog reports its outcome as a string. bool.Parse accepts "True" or
                    // "False" in any letter case and throws on anything else. False adds nothing.
                    if (bool.Parse(result))
                    {
                        DataEditingActionEventArgs e = new DataEditingActionEventArgs()
                        {
                            DataEditingType = DataEditingType,
                            RuleName = "Default",
                            DataEditingAction = DataEditingActionType.Prefix,
                            Value = vm.Value,
                            ConfigAction = ConfigActionType.Add
                        };

                        TriggerActionChangeEvent(e);
                    }
                });
        }

        /// <summary>
        /// Same flow as OnPrefix, but it adds a Suffix action.
        /// </summary>
        private void OnSuffix()
        {
            IDialogService dialog = new DialogService();
            var vm = new PrefixSuffixDialogViewModel() { Name = General.Translate(DataEditingActionType.Suffix.ToString()) };
            dialog.ShowDialog(General.Translate(DataEditingActionType.Suffix.ToString()), vm,
                (result) =>
                {
                    if (bool.Parse(result))
                    {
                        DataEditingActionEventArgs e = new DataEditingActionEventArgs()
                        {
                            DataEditingType = DataEditingType,
                            RuleName = "Default",
                            DataEditingAction = DataEditingActionType.Suffix,
                            Value = vm.Value,
                            ConfigAction = ConfigActionType.Add
                        };

                        TriggerActionChangeEvent(e);
                    }
                });
        }

        /// <summary>
        /// Lets the user pick one terminator from a list rather than typing free text.
        /// </summary>
        private void OnTerminator()
        {
            IDialogService dialog = new DialogService();
            var vm = new ComboBoxDialogViewModel() { Name = General.Translate(DataEditingActionType.Terminator.ToString()) };
            // Offers every DataEditingTerminator value, showing the translated name but keeping
            // the enum name as the item's value.
            foreach (DataEditingTerminator t in Enum.GetValues(typeof(DataEditingTerminator)))
            {
                vm.Items.Add(new ItemCollection(General.Translate(t.ToString()), t.ToString()));
            }

            // Preselects None so the combo box opens with a defined selection.
            vm.SyncValue(DataEditingTerminator.None.ToString());

            dialog.ShowDialog(General.Translate(DataEditingActionType.Terminator.ToString()), vm,
                (result) =>
                {
                    if (bool.Parse(result))
                    {
                        // Sends the selected item's enum name, not its translated display text.
                        DataEditingActionEventArgs e = new DataEditingActionEventArgs()
                        {
                            DataEditingType = DataEditingType,
                            RuleName = "Default",
                            DataEditingAction = DataEditingActionType.Terminator,
                            Value = vm.SelectedItem.Value,
                            ConfigAction = ConfigActionType.Add
                        };

                        TriggerActionChangeEvent(e);
                    }
                });
        }

        /// <summary>
        /// Edits replace settings as JSON and sends that JSON string as the action value.
        /// </summary>
        private void OnReplace()
        {
            IDialogService dialog = new DialogService();
            // Seeds the dialog with the serialized form of a new Replace. Unlike the other
            // dialogs, the description is the untranslated enum name.
            var vm = new ReplaceDialogViewModel()
            {
                Description = DataEditingActionType.Replace.ToString(),
                Settings = JsonSerializer.Serialize(new Replace())
            };

            dialog.ShowDialog(General.Translate(DataEditingActionType.Replace.ToString()), vm,
                (result) =>
                {
                    if (bool.Parse(result))
                    {
                        // The value is whatever JSON the dialog leaves in Settings after editing.
                        DataEditingActionEventArgs e = new DataEditingActionEventArgs()
                        {
                            DataEditingType = DataEditingType,
                            RuleName = "Default",
                            DataEditingAction = DataEditingActionType.Replace,
                            Value = vm.Settings,
                            ConfigAction = ConfigActionType.Add
                        };

                        TriggerActionChangeEvent(e);
                    }
                });
        }
    }
}
