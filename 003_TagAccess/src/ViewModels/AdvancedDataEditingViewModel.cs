/*
 * Drives the advanced data-editing panel. Its commands open dialogs to add or rename rules and to
 * add insert, replace, case, validation and substitution actions to the selected rule. Each dialog
 * callback turns a true result into rule or action event args, stamped with the Advanced editing
 * type, and raises them through the base class; nothing is written to the config here. A nested
 * RuleListViewModel supplies the selected rule, and its change events refresh IsSelectRule before
 * being forwarded. The CanClose callbacks check dialog input against the current config, and they
 * return false after showing a message when a rule name is empty or taken, or when a regular
 * expression is invalid.
 */
using Prism.Commands;
using System;
using System.Text.Json;
using System.Text.RegularExpressions;
using GongSolutions.Wpf.DragDrop;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Services;
using TagAccess.ViewModels.Dialog;
using TagAccess.Utilities;

namespace TagAccess.ViewModels
{
    public class AdvancedDataEditingViewModel : BaseDataEditingViewModel, IDisposable
    {
        /*******************************
         * 
         * Commands
         * 
         * *****************************/
        private DelegateCommand _addRuleCmd;
        /// <summary>
        /// Each command is created on first access and then reused, so bindings always get the same
        /// instance.
        /// </summary>
        public DelegateCommand AddRuleCommand
        {
            get => _addRuleCmd ??= new DelegateCommand(OnAddRule);
        }

        private DelegateCommand _renameCmd;
        public DelegateCommand RenameCommand
        {
            get => _renameCmd ??= new DelegateCommand(OnRename);
        }

        private DelegateCommand _insertCmd;
        public DelegateCommand InsertCommand
        {
            get => _insertCmd ??= new DelegateCommand(OnInsert);
        }

        private DelegateCommand _replaceCmd;
        public DelegateCommand ReplaceCommand
        {
            get => _replaceCmd ??= new DelegateCommand(OnReplace);
        }

        private DelegateCommand _caseCmd;
        public DelegateCommand CaseCommand
        {
            get => _caseCmd ??= new DelegateCommand(OnCase);
        }

        private DelegateCommand _validationCmd;
        public DelegateCommand ValidationCommand
        {
            get => _validationCmd ??= new DelegateCommand(OnValidation);
        }

        private DelegateCommand _substitutionCmd;
        public DelegateCommand SubstitutionCommand
        {
            get => _substitutionCmd ??= new DelegateCommand(OnSubstitution);
        }
        /*******************************
         * 
         * Fields
         * 
         * *****************************/
        private DataEditingOptionsConfig _config;
        /// <summary>
        /// True while the rule list has a selected rule; recomputed from the rule list on every
        /// rule change and on every config update.
        /// </summary>
        private bool _isSelectRule;

        /// <summary>
        /// Set by the add and rename handlers just before their dialog opens, so that CanClose
        /// knows which duplicate-name rule to apply.
        /// </summary>
        private DialogType _dialogType;
        /*******************************
         * 
         * Properties
         * 
         * *****************************/
        public bool IsSelectRule
        {
            get => _isSelectRule;
        }

        public RuleListViewModel RuleListViewModel { get; set; }

        /*******************************
         * 
         * Constructors
         * 
         * *****************************/
        public AdvancedDataEditingViewModel(DataEditingOptionsConfig config)
        {
            // Every rule and action event raised by this view model carries this Advanced type.
            this.DataEditingType = DataEditingType.Advanced;

            _config = config;

            RuleListViewModel = new RuleListViewModel(_config);
            // Rule-list changes come back through OnRuleChangeEvent; Dispose removes this
            // subscription again.
            RuleListViewModel.RuleChangeEvent += new EventHandler<DataEditingRuleEventArgs>(OnRuleChangeEvent);
        }

        ~AdvancedDataEditingViewModel()
        {
            Dispose(false);
        }
        /*******************************
         * 
         * Methods
         * 
         * *****************************/
        private void OnAddRule()
        {
            IDialogService dialogService = new DialogService();
            var vm = new TextBoxDialogViewModel()
            {
                Name = General.Translate("RuleName"),
                CanCloseCallback = CanClose
            };
            this._dialogType = DialogType.AddRule;
            dialogService.ShowDialog(General.Translate("AddRule"), vm, result =>
            {
                // The dialog result arrives as text. bool.Parse accepts only true or false in any
                // letter case and throws on anything else, and only true raises an event.
                if (bool.Parse(result))
                {
                    // For a new rule, RuleName and Value both hold the typed name, and the rule
                    // starts enabled.
                    DataEditingRuleEventArgs e = new DataEditingRuleEventArgs()
                    {
                        DataEditingType = this.DataEditingType,
                        RuleName = vm.Value,
                        Enabled = true,
                        Value = vm.Value,
                        ConfigRule = ConfigRuleType.Add
                    };
                    TriggerRuleChangeEvent(e);
                }
            });
        }

        private void OnRename()
        {
            IDialogService dialogService = new DialogService();
            var vm = new TextBoxDialogViewModel()
            {
                Name = General.Translate("RuleName"),
                Value = RuleListViewModel.SelectedRuleName,
                CanCloseCallback = CanClose
            };

            this._dialogType = DialogType.RenameRule;

            dialogService.ShowDialog(General.Translate("Rename"), vm, result =>
            {
                if (bool.Parse(result))
                {
                    // A rename to the unchanged name raises nothing. Otherwise RuleName carries
                    // the old name and Value the new one.
                    if (RuleListViewModel.SelectedRuleName != vm.Value)
                    {
                        DataEditingRuleEventArgs e = new DataEditingRuleEventArgs()
                        {
                            DataEditingType = this.DataEditingType,
                            RuleName = RuleListViewModel.SelectedRuleName,
                            Value = vm.Value,
                            ConfigRule = ConfigRuleType.Rename
                        };
                        TriggerRuleChangeEvent(e);
                    }
                }
            });
        }
        private void OnInsert()
        {
            IDialogService dialogService = new DialogService();
            var vm = new InsertDialogViewModel();
            dialogService.ShowDialog(General.Translate(DataEditingActionType.Insert.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    // Action events target the rule selected in the rule list when the dialog
                    // closes, and Value is the dialog's settings text.
                    DataEditingActionEventArgs e = new DataEditingActionEventArgs()
                    {
                        DataEditingType = this.DataEditingType,
                        RuleName = RuleListViewModel.SelectedRuleName,
                        DataEditingAction = DataEditingActionType.Insert,
                        Value = vm.Settings,
                        ConfigAction = ConfigActionType.Add
                    };
                    TriggerActionChangeEvent(e);
                }
            });
        }
        private void OnReplace()
        {
            IDialogService dialogService = new DialogService();
            var vm = new AdvancedReplaceDialogViewModel();
            dialogService.ShowDialog(General.Translate(DataEditingActionType.AdvancedReplace.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = new DataEditingActionEventArgs()
                    {
                        DataEditingType = this.DataEditingType,
                        RuleName = RuleListViewModel.SelectedRuleName,
                        DataEditingAction = DataEditingActionType.AdvancedReplace,
                        Value = vm.Settings,
                        ConfigAction = ConfigActionType.Add
                    };
                    TriggerActionChangeEvent(e);
                }
            });
        }

        private void OnCase()
        {
            IDialogService dialogService = new DialogService();
            var vm = new CaseDialogViewModel();
            dialogService.ShowDialog(General.Translate(DataEditingActionType.Case.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = new DataEditingActionEventArgs()
                    {
                        DataEditingType = this.DataEditingType,
                        RuleName = RuleListViewModel.SelectedRuleName,
                        DataEditingAction = DataEditingActionType.Case,
                        Value = vm.Settings,
                        ConfigAction = ConfigActionType.Add
                    };
                    TriggerActionChangeEvent(e);
                }
            });
        }

        private void OnValidation()
        {
            IDialogService dialogService = new DialogService();
            var vm = new ValidationDialogViewModel();
            // The dialog starts from the serialized form of a default Validation, and
            // ValidationCanClose checks its regular expression before the dialog may close.
            vm.Settings = JsonSerializer.Serialize(new Validation());
            vm.CanCloseCallback = ValidationCanClose;

            dialogService.ShowDialog(General.Translate(DataEditingActionType.Validation.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = new DataEditingActionEventArgs()
                    {
                        DataEditingType = this.DataEditingType,
                        RuleName = RuleListViewModel.SelectedRuleName,
                        DataEditingAction = DataEditingActionType.Validation,
                        Value = vm.Settings,
                        ConfigAction = ConfigActionType.Add
                    };
                    TriggerActionChangeEvent(e);
                }
            });
        }

        private void OnSubstitution()
        {
            IDialogService dialogService = new DialogService();
            var vm = new SubstitutionDialogViewModel();
            vm.Description = DataEditingActionType.Substitution.ToString();
            // As with validation, the dialog is seeded with a serialized default Substitution, and
            // its regular expression is checked by SubstitutionCanClose.
            vm.Settings = JsonSerializer.Serialize(new Substitution());
            vm.CanCloseCallback = SubstitutionCanClose;

            dialogService.ShowDialog(General.Translate(DataEditingActionType.Substitution.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    Regex regex = new Regex(vm.RegExp);
                    DataEditingActionEventArgs e = new DataEditingActionEventArgs()
                    {
                        DataEditingType = this.DataEditingType,
                        RuleName = RuleListViewModel.SelectedRuleName,
                        DataEditingAction = DataEditingActionType.Substitution,
                        Value = vm.Settings,
                        ConfigAction = ConfigActionType.Add
                    };

                    TriggerActionChangeEvent(e);
                }
            });
        }

        /// <summary>
        /// Returns true for an acceptable rule name. It returns false, after showing an
        /// informational message, when the typed name is blank or when it matches an active rule
        /// under the add or rename rules.
        /// </summary>
        public bool CanClose(object parameter)
        {
            // 檢查 Rule 名稱長度
            if (string.IsNullOrWhiteSpace((string)parameter))
            {
                IDialogService messageService = new DialogService();
                var message = new MessageDialogViewModel()
                {
                    Description = General.Translate("NameIsEmpty")
                };
                // The message dialog's result is ignored; it only informs the user.
                messageService.ShowDialog(General.Translate("HomeTitle"), message, result =>
                {
                    // No Implement
                });
                return false;
            }

            // 檢查是否有重複名稱
            foreach (var rule in _config.GetActiveRules())
            {
                // Example: with active rules A and B and A selected, renaming to A passes and
                // renaming to B is rejected, adding A or B is rejected, and under Insert a match
                // never blocks.
                if (rule.Name == parameter as string)
                {
                    switch (_dialogType)
                    {
                        // A rename is not blocked by a match with the rule's own current name,
                        // since its dialog starts with it. A match with another rule is an error.
                        case DialogType.RenameRule:
                            if (rule.Name == RuleListViewModel.SelectedRuleName)
                                break;
                            goto case DialogType.AddRule;
                        case DialogType.Insert:
                            break;
                        case DialogType.AddRule:
                            IDialogService messageService = new DialogService();
                            var message = new MessageDialogViewModel()
                            {
                                Description = General.Translate("NameIsUsed")
                            };
                            messageService.ShowDialog(General.Translate("HomeTitle"), message, result =>
                            {
                                // No Implement
                            });
                            return false;
                    }
                }
            }

            return true;
        }

        public bool ValidationCanClose(object parameter)
        {
            // The parameter is the dialog's settings text, parsed back into a Validation; only its
            // RegExp is checked, by trying to build a Regex from it.
            var validation = Validation.Parse((string)parameter);

            try
            {
                // Building the Regex serves only as a syntax check. Any exception, such as the one
                // an unclosed set like "[a-" raises, shows RegExpFormatError and returns false.
                Regex regex = new Regex(validation.RegExp);
            }
            catch
            {
                IDialogService messageService = new DialogService();
                var message = new MessageDialogViewModel()
                {
                    Description = General.Translate("RegExpFormatError") ?? ""
                };
                messageService.ShowDialog(General.Translate("HomeTitle"), message, result =>
                {
                    // No Implement
                });
                return false;
            }

            return true;
        }

        public bool SubstitutionCanClose(object parameter)
        {
            // Applies the same check as ValidationCanClose, this time to the RegExp of the parsed
            // Substitution settings.
            var substitution = Substitution.Parse((string)parameter);
            try
            {
                Regex regex = new Regex(substitution.RegExp);
            }
            catch
            {
                IDialogService messageService = new DialogService();
                var message = new MessageDialogViewModel()
                {
                    Description = General.Translate("RegExpFormatError") ?? ""
                };
                messageService.ShowDialog(General.Translate("HomeTitle"), message, result =>
                {
                    // No Implement
                });
                return false;
            }
            return true;
        }

        private void OnRuleChangeEvent(object sender, DataEditingRuleEventArgs e)
        {
            // The base SelectedRule is set to the rule list's selection before the event is
            // forwarded, so listeners read the new selection.
            SelectedRule = RuleListViewModel.SelectedRuleName;
            _isSelectRule = (SelectedRule != null);
            NotifyPropertyChanged(nameof(IsSelectRule));

            TriggerRuleChangeEvent(e);
        }

        public override void Update(DataEditingOptionsConfig config)
        {
            // Replacing _config also matters to CanClose, which checks for duplicate names against
            // it. The rule list is refreshed from the same config, and IsSelectRule is then
            // recomputed from it.
            _config = config;
            RuleListViewModel.Update(_config);
            _isSelectRule = (RuleListViewModel.SelectedRuleName != null);
            NotifyPropertyChanged(nameof(IsSelectRule));
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Detaches before disposing the rule list, so no rule event reaches this
                    // object afterwards.
                    RuleListViewModel.RuleChangeEvent -= OnRuleChangeEvent;
                    RuleListViewModel.Dispose();
                }
                _disposed = true;
            }
        }
        #endregion
    }
}
