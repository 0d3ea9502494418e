/*
 * Holds the editable action list for one named rule of a data-editing config and relays edits back
 * as events. Update clears the list, wraps each action of the matching active rules in a
 * DataEditingActionProperty and fills Actions. Per-item change handlers are attached only once
 * OnLoaded has run, either in OnLoaded itself or in later updates. Drag and drop does not reorder
 * the list here: Drop raises a Switch event carrying the target index, and whoever handles the
 * action change event applies it.
 */
using GongSolutions.Wpf.DragDrop;
using System;
using System.Windows;
using System.Windows.Data;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;

namespace TagAccess.ViewModels
{
    public class ActionListViewModel : BaseDataEditingViewModel, IDropTarget, IDisposable
    {
        private CompositeCollection _actions;
        public CompositeCollection Actions
        {
            get => _actions ??= new CompositeCollection();
        }

        /// <summary>
        /// Set by the first OnLoaded. Before that, Update fills Actions without subscribing, and
        /// OnLoaded subscribes the items then present; after that, Update subscribes each item it
        /// adds.
        /// </summary>
        private bool _loaded;

        private string _selectedRuleName;

        public ActionListViewModel(DataEditingOptionsConfig config)
        {
            Update(config);
        }

        ~ActionListViewModel()
        {
            Dispose(false);
        }

        protected override void OnLoaded()
        {
            if (!_loaded)
            {
                foreach (DataEditingActionProperty action in Actions)
                {
                    action.DataEditingChangeEvent += new EventHandler<DataEditingActionEventArgs>(OnDataEditingChanged);
                }
                _loaded = true;
            }
        }
        public override void Update(DataEditingOptionsConfig config)
        {
            // The single-argument form always shows the rule named "Default".
            Update(config, "Default");
        }

        public void Update(DataEditingOptionsConfig config, string ruleName)
        {
            // Detaches the handler from every current item and clears the list first, so each
            // update starts empty; an empty set of active rules or a null rule name therefore
            // leaves the list empty.
            ResetUI();

            _selectedRuleName = ruleName;

            if (config.GetActiveRules().Count == 0)
            {
                return;
            }

            if (_selectedRuleName == null)
            {
                return;
            }

            // Every active rule whose name equals the selected one adds its actions, each stamped
            // with the config's active editing type and that rule's name.
            foreach (DataEditingRule rule in config.GetActiveRules())
            {
                if (rule.Name == _selectedRuleName)
                {
                    foreach (var action in rule.Actions)
                    {
                        var actionProperty = new DataEditingActionProperty(action.Copy());

                        actionProperty.DataEditingType = config.GetActiveDataEditingType();
                        actionProperty.RuleName = rule.Name;
                        Actions.Add(actionProperty);
                    }
                    NotifyPropertyChanged(nameof(Actions));

                    // 只有 Loaded 後才對 Action 加入事件
                    if (_loaded)
                    {
                        foreach (DataEditingActionProperty action in Actions)
                        {
                            action.DataEditingChangeEvent += new EventHandler<DataEditingActionEventArgs>(OnDataEditingChanged);
                        }
                    }
                }
            }
        }

        private void OnDataEditingChanged(object sender, DataEditingActionEventArgs e)
        {
            TriggerActionChangeEvent(e);
        }

        public void DragOver(IDropInfo dropInfo)
        {
            // Only DataEditingActionProperty payloads get the highlight adorner and the Move
            // effect.
            if (dropInfo.Data is DataEditingActionProperty)
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Move;
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            // The dragged item becomes event args whose TargetIndex is the insert position, e.g.
            // dropping just above the third row gives 2, and the Switch action leaves the actual
            // reordering to the handler of the action change event.
            DataEditingActionEventArgs e = (dropInfo.Data as DataEditingActionProperty).ConvertToEventArgs();

            e.TargetIndex = dropInfo.InsertIndex;
            e.ConfigAction = ConfigActionType.Switch;
            TriggerActionChangeEvent(e);
        }

        private void ResetUI()
        {
            Release(true);
        }

        private void Release(bool resetUI)
        {
            foreach (DataEditingActionProperty action in Actions)
            {
                action.DataEditingChangeEvent -= new EventHandler<DataEditingActionEventArgs>(OnDataEditingChanged);
            }
            if (resetUI)
            {
                // Clearing runs on the UI dispatcher and Invoke waits for it, so the refill that
                // follows in Update starts from an empty list.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Actions.Clear();
                });
            }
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
                // Only an explicit Dispose detaches the item handlers, and it leaves the list
                // unchanged; the finalizer path just marks the object disposed.
                if (disposing)
                {
                    Release(false);
                }
                _disposed = true;
            }
        }
        #endregion
    }
}
