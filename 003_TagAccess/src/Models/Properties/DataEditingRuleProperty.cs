/*
 * Wraps one data-editing rule for a list row. It exposes the rule's name and enabled flag, plus a
 * switch icon and a background brush that depend on them. Three commands each raise
 * DataEditingChangeEvent with DataEditingRuleEventArgs built by ConvertToEventArgs. Enable sends
 * the flipped flag, Delete sends a Remove and Select sends a Selected request. None of them
 * changes the wrapped Rule or the Selected flag.
 */
using Prism.Commands;
using System;
using System.Windows.Media;
using TagAccess.Models.Config;
using TagAccess.Models.Events;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// DataEditingRuleProperty
    /// </summary>
    public class DataEditingRuleProperty
    {
        /// <summary>
        /// Public delegate field invoked by TriggerDataEditingChangeEvent with this row as sender;
        /// with no handler the commands have no effect.
        /// </summary>
        public EventHandler<DataEditingRuleEventArgs> DataEditingChangeEvent;
        private DelegateCommand _enableSwitchCmd;
        private DelegateCommand _deleteCmd;
        private DelegateCommand _selectedCmd;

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
        /// Gets the Delete Command.
        /// </summary>
        public DelegateCommand DeleteCommand
        {
            get
            {
                return _deleteCmd ?? (_deleteCmd = new DelegateCommand(OnDelete));
            }
        }

        /// <summary>
        /// Gets the Selected Command.
        /// </summary>
        public DelegateCommand SelectedCommand
        {
            get
            {
                return _selectedCmd ?? (_selectedCmd = new DelegateCommand(OnSelected));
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
            get
            {
                // Follows Rule.Enabled at read time. Nothing in this class notifies a binding when
                // that flag changes.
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
        /// 刪除按鈕圖片路徑
        /// </summary>
        public string DeleteImage { get; } = new Uri("pack://application:,,,/Resources/Icon/Delete.svg").ToString();

        /// <summary>
        /// 背景Color
        /// </summary>
        public Brush BackgroundColor
        {
            get
            {
                // White when not selected, otherwise light blue RGB(189, 223, 255). A new brush is
                // built on each read in the selected case.
                if (Selected == false)
                    return Brushes.White;
                else
                    return new SolidColorBrush(Color.FromRgb(189, 223, 255));
            }
        }

        #endregion Resource

        /// <summary>
        /// 取得DataEditingRule名稱
        /// </summary>
        public string Name { get { return Rule.Name; } }

        /// <summary>
        /// 取得DataEditingRule是否啟用
        /// </summary>
        public bool Enabled { get { return Rule.Enabled; } }

        public DataEditingRule Rule;

        public DataEditingType DataEditingType { get; set; }

        public bool Selected { get; set; }

        public DataEditingRuleProperty(DataEditingRule rule)
        {
            Rule = rule;
            // Rows start unselected. OnSelected does not set this flag, so it changes only when
            // other code assigns it.
            Selected = false;
        }

        private void OnEnableSwitch()
        {
            DataEditingRuleEventArgs e = ConvertToEventArgs();
            e.ConfigRule = ConfigRuleType.Enable;
            // Uses ConfigRuleType.Enable and carries the negated current flag. Rule.Enabled itself
            // is left unchanged.
            e.Enabled = !Enabled;
            TriggerDataEditingChangeEvent(e);
        }

        private void OnDelete()
        {
            DataEditingRuleEventArgs e = ConvertToEventArgs();
            e.ConfigRule = ConfigRuleType.Remove;
            TriggerDataEditingChangeEvent(e);
        }

        private void OnSelected()
        {
            DataEditingRuleEventArgs e = ConvertToEventArgs();
            // Reports the row's current Selected value with the request; the selection state is
            // not toggled here.
            e.ConfigRule = ConfigRuleType.Selected;
            TriggerDataEditingChangeEvent(e);
        }

        public void TriggerDataEditingChangeEvent(DataEditingRuleEventArgs e)
        {
            DataEditingChangeEvent?.Invoke(this, e);
        }

        public DataEditingRuleEventArgs ConvertToEventArgs()
        {
            // Index, name and enabled flag come from Rule, while DataEditingType and Selected come
            // from this row. Each command then sets ConfigRule on the result.
            return new DataEditingRuleEventArgs
            {
                Index = Rule.Index,
                DataEditingType = DataEditingType,
                RuleName = Rule.Name,
                Enabled = Rule.Enabled,
                Selected = Selected
            };
        }
    }
}
