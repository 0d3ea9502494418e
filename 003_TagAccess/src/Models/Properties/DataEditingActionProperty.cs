/*
 * Wraps one data-editing action for a list row. It shows a translated name, a value rendered as
 * key : value lines when it parses as a JSON object, and switch, move, edit and delete icons. The
 * row's three commands become DataEditingActionEventArgs raised through DataEditingChangeEvent.
 * Every outgoing event starts from ConvertToEventArgs, a snapshot of the current action plus
 * RuleName and DataEditingType, and only the changed fields are overwritten. Edit opens a dialog
 * chosen by the action's type and seeded with the stored value, and an Update event fires only
 * when that dialog reports true. No method here writes into the wrapped action.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// DataEditingActionProperty
    /// </summary>
    public class DataEditingActionProperty
    {
        /// <summary>
        /// Public delegate field rather than an event. TriggerDataEditingChangeEvent invokes it
        /// with this row as sender, so with no subscriber the commands still run but nobody is
        /// notified.
        /// </summary>
        public EventHandler<DataEditingActionEventArgs> DataEditingChangeEvent;

        /// <summary>
        /// Backing fields for the lazily built commands below. Each is created on the first read of
        /// its property and then reused, so every binding gets the same instance.
        /// </summary>
        private DelegateCommand _enableSwitchCmd;
        private DelegateCommand _editCmd;
        private DelegateCommand _deleteCmd;

        #region Command

        /// <summary>
        /// Gets the EnableSwitchCommand Command.
        /// </summary>
        public DelegateCommand EnableSwitchCommand
        {
            get
            {
                return _enableSwitchCmd ?? (_enableSwitchCmd = new DelegateCommand(OnEnableSwitch));
            }
        }

        /// <summary>
        /// Gets the Edit Command.
        /// </summary>
        public DelegateCommand EditCommand
        {
            get
            {
                return _editCmd ?? (_editCmd = new DelegateCommand(OnEdit));
            }
        }

        /// <summary>
        /// Gets the Delete Command.
        /// </summary>
        public DelegateCommand DeleteCommand
        {
            get
            {
                return _deleteCmd ?? (_deleteCmd = new DelegateCommand(OnDelete));
            }
        }

        #endregion Command

        #region Resource

        /// <summary>
        /// 功能開關鈕 圖片路徑(開啟)
        /// </summary>
        private readonly string _enabledImage = new Uri("pack://application:,,,/Resources/Icon/switch_on.svg").ToString();

        /// <summary>
        /// 功能開關鈕 圖片路徑(關閉)
        /// </summary>
        private readonly string _disabledImage = new Uri("pack://application:,,,/Resources/Icon/switch_off.svg").ToString();

        /// <summary>
        /// 功能開關鈕 圖片路徑
        /// </summary>
        public string EnabledImage
        {
            // Read straight from Action.Enabled each time. The class raises no property-change
            // notification, so a change to Action.Enabled is not pushed to a binding by this
            // class.
            get
            {
                if (Enabled == false)
                    return _disabledImage;
                else
                    return _enabledImage;
            }
        }

        /// <summary>
        /// 移動按紐圖片路徑
        /// </summary>
        public string DraggableImage { get; } = new Uri("pack://application:,,,/Resources/Icon/Draggable.svg").ToString();

        /// <summary>
        /// 編輯按鈕圖片路徑
        /// </summary>
        public string EditImage { get; } = new Uri("pack://application:,,,/Resources/Icon/Edit.svg").ToString();

        /// <summary>
        /// 刪除按鈕圖片路徑
        /// </summary>
        public string DeleteImage { get; } = new Uri("pack://application:,,,/Resources/Icon/Delete.svg").ToString();

        #endregion Resource

        /// <summary>
        /// 取得DataEditingAction功能名稱
        /// </summary>
        public string Name
        {
            // Action.ActionType goes through General.Translate, so the shown name is the
            // translated label, not the raw type string that ConvertToEventArgs parses.
            get { return General.Translate(Action.ActionType); }
        }

        /// <summary>
        /// 取得DataEditingAction功能值，如果可以轉成Json物件會轉成可讀的格式
        /// </summary>
        public string Value
        {
            get
            {
                // Action.Value is converted with ToString and handed to TranslateValue. That
                // yields key : value lines for a JSON object and the plain text otherwise.
                return TranslateValue(Action.Value.ToString());
            }
        }

        /// <summary>
        /// 取得DataEditAction功能開關敘述
        /// </summary>
        public bool Enabled
        {
            get { return Action.Enabled; }
        }

        /// <summary>
        /// Public field set only by the constructor. Every getter and ConvertToEventArgs reads from
        /// it, and nothing in this class writes into it.
        /// </summary>
        public DataEditingAction Action;

        /// <summary>
        /// RuleName and DataEditingType are not taken from Action. They are set on the row from
        /// outside, and ConvertToEventArgs copies both into each event.
        /// </summary>
        public string RuleName { get; set; }

        public DataEditingType DataEditingType { get; set; }

        /// <summary>
        /// DataEditingActionProperty
        /// </summary>
        /// <param name="action">DataEditingAction</param>
        public DataEditingActionProperty(DataEditingAction action)
        {
            Action = action;
        }

        /// <summary>
        /// 轉換DataEditingAction功能，如果可以轉成Json物件會轉成可讀的格式
        /// </summary>
        /// <param name="value"></param>
        private string TranslateValue(string value)
        {
            // Example: {"a":1,"b":"x"} builds "a : 1\nb : x\n", and the trailing newline is then
            // cut to give "a : 1\nb : x". Input that is not a JSON object makes JObject.Parse
            // throw, and the catch returns the input unchanged.
            string strValue = "";
            try
            {
                foreach (KeyValuePair<string, Newtonsoft.Json.Linq.JToken> kv in Newtonsoft.Json.Linq.JObject.Parse(value))
                {
                    string strKey = kv.Key;
                    // JToken.ToString renders a string value without its quotes, while a nested
                    // object or array comes out as indented multi-line JSON inside the same entry.
                    string strContent = kv.Value.ToString();
                    strValue += strKey + " : " + strContent + "\n";
                }

                // Drops the final newline. For an empty object such as {} the string is still
                // empty, so Remove(-1) throws and the catch returns the raw "{}" text instead.
                strValue = strValue.Remove(strValue.Length - 1);
            }
            catch
            {
                strValue = value;
            }
            return strValue;
        }

        private void OnEnableSwitch()
        {
            // Only the event args carry the flipped flag. Action.Enabled is left as it is here, so
            // EnabledImage changes only once Action.Enabled itself changes.
            DataEditingActionEventArgs e = ConvertToEventArgs();
            e.ConfigAction = ConfigActionType.Update;
            e.Enabled = !Enabled;
            TriggerDataEditingChangeEvent(e);
        }

        private void OnDelete()
        {
            // Sends a Remove request carrying the current index and values; the row does not take
            // itself out of any list.
            DataEditingActionEventArgs e = ConvertToEventArgs();
            e.ConfigAction = ConfigActionType.Remove;
            TriggerDataEditingChangeEvent(e);
        }

        private void OnEdit()
        {
            // Dispatches on the type reported by Action. Any type without a case falls to default,
            // and the edit command then does nothing.
            switch (Action.DataEditingActionType())
            {
                case DataEditingActionType.Prefix:
                    OnPrefix();
                    break;

                case DataEditingActionType.Suffix:
                    OnSuffix();
                    break;

                case DataEditingActionType.Terminator:
                    OnTerminator();
                    break;

                case DataEditingActionType.Replace:
                    EditReplace();
                    break;

                case DataEditingActionType.Insert:
                    OnInsert();
                    break;

                case DataEditingActionType.AdvancedReplace:
                    OnAdvancedReplace();
                    break;

                case DataEditingActionType.Case:
                    OnCase();
                    break;

                case DataEditingActionType.Substitution:
                    OnSubstitution();
                    break;

                case DataEditingActionType.Validation:
                    OnValidation();
                    break;

                default:
                    break;
            }
        }

        private void OnPrefix()
        {
            // Each dialog handler builds its own DialogService and a view model seeded from
            // Action.Value. OnSuffix differs from this one only in the translation key used for
            // the title, name and description.
            IDialogService dialogService = new DialogService();
            PrefixSuffixDialogViewModel vm = new PrefixSuffixDialogViewModel()
            {
                Description = General.Translate(DataEditingActionType.Prefix.ToString()),
                Name = General.Translate(DataEditingActionType.Prefix.ToString()),
                Value = Action.Value
            };
            dialogService.ShowDialog<PrefixSuffixDialogViewModel>(General.Translate(DataEditingActionType.Prefix.ToString()), vm, result =>
            {
                // The dialog result arrives as text. bool.Parse accepts only true or false,
                // case-insensitive, and throws on anything else; a false result leaves the action
                // untouched and raises no event.
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = ConvertToEventArgs();
                    // The event starts as a copy of the current action. Then Value is replaced
                    // with what the dialog holds and ConfigAction is set to Update.
                    e.Value = vm.Value;
                    e.ConfigAction = ConfigActionType.Update;
                    TriggerDataEditingChangeEvent(e);
                }
            });
        }

        private void OnSuffix()
        {
            IDialogService dialogService = new DialogService();
            PrefixSuffixDialogViewModel vm = new PrefixSuffixDialogViewModel()
            {
                Description = General.Translate(DataEditingActionType.Suffix.ToString()),
                Name = General.Translate(DataEditingActionType.Suffix.ToString()),
                Value = Action.Value
            };
            dialogService.ShowDialog<PrefixSuffixDialogViewModel>(General.Translate(DataEditingActionType.Suffix.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = ConvertToEventArgs();
                    e.Value = vm.Value;
                    e.ConfigAction = ConfigActionType.Update;
                    TriggerDataEditingChangeEvent(e);
                }
            });
        }

        private void OnTerminator()
        {
            IDialogService dialogService = new DialogService();
            ComboBoxDialogViewModel vm = new ComboBoxDialogViewModel()
            {
                Description = General.Translate(DataEditingActionType.Terminator.ToString()),
                Name = General.Translate(DataEditingActionType.Terminator.ToString())
            };
            // One combo item per DataEditingTerminator member. The display name is translated,
            // while the stored value is the raw member name.
            foreach (DataEditingTerminator type in Enum.GetValues(typeof(DataEditingTerminator)))
            {
                vm.Items.Add(new ItemCollection(General.Translate(type.ToString()), type.ToString()));
            }
            vm.SyncValue(Action.Value);

            dialogService.ShowDialog<ComboBoxDialogViewModel>(General.Translate(DataEditingActionType.Terminator.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = ConvertToEventArgs();
                    // Saves SelectedItem.Value, the untranslated member name, not the label shown
                    // in the list.
                    e.Value = vm.SelectedItem.Value;
                    e.ConfigAction = ConfigActionType.Update;
                    TriggerDataEditingChangeEvent(e);
                }
            });
        }

        private void EditReplace()
        {
            IDialogService dialogService = new DialogService();
            // The Replace, Insert, AdvancedReplace and Case dialogs all take the whole stored
            // value through Settings and hand back vm.Settings as the new value. Only Replace also
            // gets a translated Description.
            ReplaceDialogViewModel vm = new ReplaceDialogViewModel() { Description = General.Translate(DataEditingActionType.Replace.ToString()), Settings = this.Action.Value };
            dialogService.ShowDialog<ReplaceDialogViewModel>(General.Translate(DataEditingActionType.Replace.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = ConvertToEventArgs();
                    e.Value = vm.Settings;
                    e.ConfigAction = ConfigActionType.Update;
                    TriggerDataEditingChangeEvent(e);
                }
            });
        }

        private void OnInsert()
        {
            IDialogService dialogService = new DialogService();
            InsertDialogViewModel vm = new InsertDialogViewModel() { Settings = this.Action.Value };
            dialogService.ShowDialog<InsertDialogViewModel>(General.Translate(DataEditingActionType.Insert.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = ConvertToEventArgs();
                    e.Value = vm.Settings;
                    e.ConfigAction = ConfigActionType.Update;
                    TriggerDataEditingChangeEvent(e);
                }
            });
        }

        private void OnAdvancedReplace()
        {
            IDialogService dialogService = new DialogService();
            AdvancedReplaceDialogViewModel vm = new AdvancedReplaceDialogViewModel()
            {
                Settings = Action.Value
            };
            dialogService.ShowDialog<AdvancedReplaceDialogViewModel>(General.Translate(DataEditingActionType.AdvancedReplace.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = ConvertToEventArgs();
                    e.Value = vm.Settings;
                    e.ConfigAction = ConfigActionType.Update;
                    TriggerDataEditingChangeEvent(e);
                }
            });
        }

        private void OnCase()
        {
            IDialogService dialogService = new DialogService();
            CaseDialogViewModel vm = new CaseDialogViewModel()
            {
                Settings = Action.Value
            };
            dialogService.ShowDialog<CaseDialogViewModel>(General.Translate(DataEditingActionType.Case.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = ConvertToEventArgs();
                    e.Value = vm.Settings;
                    e.ConfigAction = ConfigActionType.Update;
                    TriggerDataEditingChangeEvent(e);
                }
            });
        }

        private void OnSubstitution()
        {
            IDialogService dialogService = new DialogService();
            // SubstitutionCanClose is handed to the dialog as its close check, so the dialog can
            // refuse to close while the regular expression in its settings does not compile.
            SubstitutionDialogViewModel vm = new SubstitutionDialogViewModel()
            {
                Description = General.Translate(DataEditingActionType.Substitution.ToString()),
                Settings = Action.Value,
                CanCloseCallback = SubstitutionCanClose
            };
            dialogService.ShowDialog<SubstitutionDialogViewModel>(General.Translate(DataEditingActionType.Substitution.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = ConvertToEventArgs();
                    Regex regExp = new Regex(vm.RegExp);
                    e.Value = vm.Settings;
                    e.ConfigAction = ConfigActionType.Update;
                    TriggerDataEditingChangeEvent(e);
                }
            });
        }

        /// <summary>
        /// Close check for the Substitution dialog. The parameter is cast to string and parsed into
        /// settings, and true is returned only if their RegExp builds a Regex. Any exception from
        /// the Regex constructor, such as a pattern like "(" or a null pattern, shows the
        /// translated RegExpFormatError message under the HomeTitle caption and returns false. The
        /// ?? "" keeps Description non-null if the translation comes back null. The cast and Parse
        /// sit outside the try, so their failures are not caught here.
        /// </summary>
        public bool SubstitutionCanClose(object parameter)
        {
            Substitution substitution = Substitution.Parse((string)parameter);
            try
            {
                Regex regExp = new Regex(substitution.RegExp);
            }
            catch
            {
                IDialogService dialogService = new DialogService();
                MessageDialogViewModel vm = new MessageDialogViewModel()
                {
                    Description = General.Translate("RegExpFormatError") ?? ""
                };
                dialogService.ShowDialog<MessageDialogViewModel>(General.Translate("HomeTitle"), vm, result => { });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same shape as OnSubstitution, but it uses ValidationCanClose as the close check and sets
        /// no Description.
        /// </summary>
        private void OnValidation()
        {
            IDialogService dialogService = new DialogService();
            ValidationDialogViewModel vm = new ValidationDialogViewModel()
            {
                Settings = Action.Value,
                CanCloseCallback = ValidationCanClose
            };
            dialogService.ShowDialog<ValidationDialogViewModel>(General.Translate(DataEditingActionType.Validation.ToString()), vm, result =>
            {
                if (bool.Parse(result))
                {
                    DataEditingActionEventArgs e = ConvertToEventArgs();
                    e.Value = vm.Settings;
                    e.ConfigAction = ConfigActionType.Update;
                    TriggerDataEditingChangeEvent(e);
                }
            });
        }

        /// <summary>
        /// Mirrors SubstitutionCanClose for Validation settings. Only failures of the Regex
        /// constructor become the error message and a false result; the cast and Validation.Parse
        /// are not guarded.
        /// </summary>
        public bool ValidationCanClose(object parameter)
        {
            Validation validation = Validation.Parse((string)parameter);
            try
            {
                Regex regExp = new Regex(validation.RegExp);
            }
            catch
            {
                IDialogService dialogService = new DialogService();
                MessageDialogViewModel vm = new MessageDialogViewModel()
                {
                    Description = General.Translate("RegExpFormatError") ?? ""
                };
                dialogService.ShowDialog<MessageDialogViewModel>(General.Translate("HomeTitle"), vm, result => { });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Public as well as used by the commands; with no handler attached the call does nothing.
        /// </summary>
        public void TriggerDataEditingChangeEvent(DataEditingActionEventArgs e)
        {
            DataEditingChangeEvent?.Invoke(this, e);
        }

        public DataEditingActionEventArgs ConvertToEventArgs()
        {
            // Snapshot of the current action plus this row's RuleName and DataEditingType; callers
            // overwrite only the fields they change. Enum.Parse needs ActionType to be an exact
            // DataEditingActionType name, compared case-sensitively, and throws ArgumentException
            // otherwise.
            return new DataEditingActionEventArgs
            {
                Index = this.Action.Index,
                DataEditingAction = Enum.Parse<DataEditingActionType>(this.Action.ActionType),
                Value = this.Action.Value,
                Enabled = this.Action.Enabled,
                DataEditingType = this.DataEditingType,
                RuleName = this.RuleName,
            };
        }
    }
}
