/*
 * Lists the active data editing rules as rule properties and moves the selection mark to the rule
 * named in a selection event. Selection changes and drag-and-drop reordering are passed on as rule
 * change events through TriggerRuleChangeEvent. Update rebuilds the list from the config, copying
 * each active rule and stamping it with the active data editing type. A drop does not move
 * anything in Rules; it raises a Switch event carrying the target index. Handlers are attached
 * once in OnLoaded, by Update after load, and detached by Release before clearing.
 */
using GongSolutions.Wpf.DragDrop;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;

namespace TagAccess.ViewModels {
    public class RuleListViewModel : BaseDataEditingViewModel, IDropTarget, IDisposable {

        private CompositeCollection _rules;
        public CompositeCollection Rules {
            get { return _rules ?? (_rules = new CompositeCollection()); }
        }

        private bool _loaded = false;

        public RuleListViewModel(DataEditingOptionsConfig config) {
            Update(config);
        }

        ~RuleListViewModel() {
            Dispose(false);
        }

        protected override void OnLoaded() {
            if (!_loaded) {
                foreach (DataEditingRuleProperty item in Rules) {
                    item.DataEditingChangeEvent += OnDataEditingChanged;
                }
                _loaded = true;
            }
        }

        public override void Update(DataEditingOptionsConfig config) {
            ResetUI();
            // With no active rules, the list stays empty after ResetUI and the method returns
            // before any subscription or notification.
            if (config.GetActiveRules().Count == 0) return;
            foreach (var rule in config.GetActiveRules()) {
                // The property wraps rule.Copy() rather than the config's own rule object.
                var ruleProperty = new DataEditingRuleProperty(rule.Copy());
                ruleProperty.DataEditingType = config.GetActiveDataEditingType();
                Rules.Add(ruleProperty);
            }
            NotifyPropertyChanged("Rules");
            if (_loaded) {
                foreach (DataEditingRuleProperty item in Rules) {
                    item.DataEditingChangeEvent += OnDataEditingChanged;
                }
            }
        }

        private void OnDataEditingChanged(object sender, DataEditingRuleEventArgs e) {
            // Other rule event types skip this block and are only forwarded.
            if (e.ConfigRule == ConfigRuleType.Selected) {
                DataEditingRuleProperty oldProperty = null;
                DataEditingRuleProperty newProperty = null;
                foreach (DataEditingRuleProperty item in Rules) {
                    // Any selected rule with another name is cleared and remembered as
                    // oldProperty, and the named rule is marked selected. For example, with A
                    // selected among A, B and C, an event for C clears A and selects C.
                    if (item.Selected && e.RuleName != item.Name) {
                        item.Selected = false;
                        oldProperty = item;
                    }
                    else if (e.RuleName == item.Name) {
                        item.Selected = true;
                        newProperty = item;
                    }
                }
                if (oldProperty != null) {
                    // Removing and reinserting at the same index keeps the order unchanged, but
                    // the collection reports the change so bound views refresh that entry.
                    int index = Rules.IndexOf(oldProperty);
                    Rules.Remove(oldProperty);
                    Rules.Insert(index, oldProperty);
                }
                if (newProperty != null) {
                    int index = Rules.IndexOf(newProperty);
                    Rules.Remove(newProperty);
                    Rules.Insert(index, newProperty);
                }
                NotifyPropertyChanged("Rules");
            }
            // Every event, whether a selection or not, is forwarded after local handling.
            TriggerRuleChangeEvent(e);
        }

        /// <summary>
        /// Returns the name of the first selected rule in list order, or null when none is
        /// selected.
        /// </summary>
        public string SelectedRuleName {
            get {
                foreach (DataEditingRuleProperty item in Rules) {
                    if (item.Selected) {
                        return item.Name;
                    }
                }
                return null;
            }
        }

        #region DragDrop

        public void DragOver(IDropInfo dropInfo) {
            // Only rule properties get the highlight adorner and the Move effect; other payloads
            // keep the defaults.
            if (dropInfo.Data is DataEditingRuleProperty) {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Move;
            }
        }

        public void Drop(IDropInfo dropInfo) {
            var eventArgs = (dropInfo.Data as DataEditingRuleProperty).ConvertToEventArgs();
            // InsertIndex, the position where the dragged item would land, is passed on as the
            // target of the Switch.
            eventArgs.TargetIndex = dropInfo.InsertIndex;
            eventArgs.ConfigRule = ConfigRuleType.Switch;
            TriggerRuleChangeEvent(eventArgs);
        }

        #endregion

        private void ResetUI() {
            Release(true);
        }

        private void Release(bool resetUI) {
            foreach (DataEditingRuleProperty item in Rules) {
                item.DataEditingChangeEvent -= OnDataEditingChanged;
            }
            if (resetUI) {
                Application.Current.Dispatcher.Invoke(new System.Action(() => {
                    Rules.Clear();
                }));
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    Release(false);
                }
                _disposed = true;
            }
        }
    }
}
