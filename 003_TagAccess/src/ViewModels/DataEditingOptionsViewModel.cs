/*
 * Presents the editing options as one bindable CompositeCollection holding a translated "Variable"
 * category header, a Timestamp property and a Basic/Advanced combo box, next to a nested
 * DataEditingTypeViewModel built from the same config. Handlers are attached only after OnLoaded
 * has run. Each Update clears the collection through the application dispatcher, rebuilds it from
 * the config, passes the config to the nested view model and, once loaded, attaches the handlers
 * again. Property changes are tagged as EditingOptions and raised onward, and a Timestamp change
 * is also written back to the config and redrawn; action and rule events from the nested view
 * model are raised onward unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Utilities;

namespace TagAccess.ViewModels
{
    public class DataEditingOptionsViewModel : BaseDataEditingViewModel, IDisposable
    {
        private CompositeCollection _dataEditingOptionsProperty;
        private DataEditingOptionsConfig _config;

        /// <summary>
        /// Set once by OnLoaded; until then Update builds the collection without attaching
        /// handlers, and OnLoaded attaches them to whatever the collection holds at that point.
        /// </summary>
        private bool _loaded;

        public CompositeCollection DataEditingOptionsProperty
        {
            get
            {
                return _dataEditingOptionsProperty ?? (_dataEditingOptionsProperty = new CompositeCollection());
            }
        }

        public DataEditingTypeViewModel DataEditingTypeViewModel { get; set; }

        public DataEditingOptionsViewModel(DataEditingOptionsConfig config)
        {
            this._config = config;
            this.DataEditingTypeViewModel = new DataEditingTypeViewModel(this._config);

            // Update runs here with _loaded still false, so the first build attaches no handlers;
            // its Release step already needs App.Current's dispatcher to clear the collection.
            Update();
        }

        ~DataEditingOptionsViewModel()
        {
            Dispose(false);
        }

        protected override void OnLoaded()
        {
            // Guarded so a second load does not attach the handlers again, which would forward
            // every event twice.
            if(!_loaded)
            {
                foreach (var item in DataEditingOptionsProperty)
                {
                    ((BaseProperty)item).PropertyChangeEvent += OnPropertyChangeEvent;
                }

                this.DataEditingTypeViewModel.ActionChangeEvent += OnActionChangeEvent;
                this.DataEditingTypeViewModel.RuleChangeEvent += OnRuleChangeEvent;

                _loaded = true;
            }
        }

        public override void Update(DataEditingOptionsConfig config)
        {
            this._config = config;
            Update();
        }

        public void Update()
        {
            // Release(true) detaches every handler and clears the collection, so the
            // resubscription at the end of this method leaves each handler attached once rather
            // than stacked.
            ResetUI();
            var propertyDict = InitProperties(this._config);

            var dataEditingCategory = new CategoryProperty(new BaseSetting() {ID = ConfigID.None, Name = "Variable".Translate() });
            this.DataEditingOptionsProperty.Add(dataEditingCategory);
            this.DataEditingOptionsProperty.Add(propertyDict[ConfigID.Timestamp]);
            this.DataEditingOptionsProperty.Add(propertyDict[ConfigID.DataEditingType]);

            NotifyPropertyChanged("DataEditingOptionsProperty");

            this.DataEditingTypeViewModel.Update(this._config);

            // When already loaded, handlers are attached to the two dictionary properties only;
            // the category header created above gets none.
            if(_loaded)
            {
                foreach (var property in propertyDict.Values)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }

                this.DataEditingTypeViewModel.ActionChangeEvent += OnActionChangeEvent;
                this.DataEditingTypeViewModel.RuleChangeEvent += OnRuleChangeEvent;
            }
        }

        private void Update(ConfigID id)
        {
            // Finds the collection entry with the given ID; only Timestamp is then refreshed, and
            // any other ID changes nothing.
            BaseProperty property = null;
            foreach (var item in DataEditingOptionsProperty)
            {
                var prop = (BaseProperty)item;
                
                if (prop.ID == id)
                {
                    property = prop;
                    break;
                }
            }

            if(id == ConfigID.Timestamp)
            {
                // The handler is detached while the setting is rewritten and reinserted, so change
                // events raised by these steps are not forwarded again; it is reattached at the
                // end.
                property.PropertyChangeEvent -= OnPropertyChangeEvent;

                property.Setting.RealValue = this._config.Timestamp;
                // The option list is emptied and refilled with just the new value, the same shape
                // InitProperties gives it with the current timestamp as the only entry.
                property.Setting.ValueDictionary.Clear();
                property.Setting.Add(this._config.Timestamp);

                this.DataEditingOptionsProperty.ReInsertProperty(property);

                NotifyPropertyChanged("DataEditingOptionsProperty");

                property.PropertyChangeEvent += OnPropertyChangeEvent;
            }
        }

        internal void UpdateRuleEdit(DataEditingOptionsConfig dataEditingOptionsConfig)
        {
            this.DataEditingTypeViewModel.Update(dataEditingOptionsConfig);
        }

        internal void UpdateActionList(DataEditingOptionsConfig dataEditingOptionsConfig)
        {
            this.DataEditingTypeViewModel.UpdateActionList(dataEditingOptionsConfig);
        }

        /// <summary>
        /// Builds the two editable properties keyed by ConfigID: Timestamp offers only the config's
        /// current value, and DataEditingType offers Basic and Advanced with the config's active
        /// type as its value.
        /// </summary>
        private Dictionary<ConfigID, BaseProperty> InitProperties(DataEditingOptionsConfig config)
        {
            Dictionary<ConfigID, BaseProperty> propertyDict = new Dictionary<ConfigID, BaseProperty>();

            BaseSetting setting = new BaseSetting() { ID = ConfigID.Timestamp, RealValue = config.Timestamp };
            setting.Add(setting.RealValue);
            setting.TranslateName();

            Property property = new Property(setting)
            {
                Level = 1
            };

            propertyDict.Add(property.ID, property);

            BaseSetting dataEditingTypeSetting = new BaseSetting() { ID = ConfigID.DataEditingType, RealValue = config.ActiveDataEditingType };
            dataEditingTypeSetting.Add(DataEditingType.Basic.ToString());
            dataEditingTypeSetting.Add(DataEditingType.Advanced.ToString());
            dataEditingTypeSetting.Translate();

            ComboBoxProperty contentProperty = new ComboBoxProperty(dataEditingTypeSetting);

            foreach (var value in dataEditingTypeSetting.ValueDictionary)
            {
                contentProperty.Items.Add(new ItemCollection(value.Value, value.Key));
            }
            contentProperty.SyncValue();

            propertyDict.Add(contentProperty.ID, contentProperty);

            return propertyDict;
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            // The args are tagged and raised onward before the Timestamp write-back below, so
            // listeners see the change before the config and the collection are refreshed.
            e.ConfigType = TagAccessConfigType.EditingOptions;
            TriggerPropertyChangeEvent(e);

            foreach (var item in e.Properties)
            {
                // Only a Timestamp entry is acted on here; for example, a DataEditingType change
                // is forwarded above and then skipped by this loop.
                if (item.Key == ConfigID.Timestamp)
                {
                    _config.Timestamp = item.Value;
                    Update(item.Key);
                }
                else
                {
                    continue;
                }
            }
        }

        private void OnActionChangeEvent(object sender, DataEditingActionEventArgs e)
        {
            TriggerActionChangeEvent(e);
        }

        private void OnRuleChangeEvent(object sender, DataEditingRuleEventArgs e)
        {
            TriggerRuleChangeEvent(e);
        }

        private void ResetUI()
        {
            this.Release(true);
        }

        private void Release(bool resetUI)
        {
            this.DataEditingTypeViewModel.ActionChangeEvent -= OnActionChangeEvent;
            this.DataEditingTypeViewModel.RuleChangeEvent -= OnRuleChangeEvent;

            foreach (var item in DataEditingOptionsProperty)
            {
                ((BaseProperty)item).PropertyChangeEvent -= OnPropertyChangeEvent;
            }

            if(resetUI)
            {
                // Clearing goes through the application dispatcher, so the bound collection is
                // changed on the UI thread even when Update is called from another thread.
                App.Current.Dispatcher.Invoke(() =>
                {
                    DataEditingOptionsProperty.Clear();
                });
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing releases the handlers without clearing the collection and disposes the nested
        /// view model; the finalizer path only sets _disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Release(false);
                    this.DataEditingTypeViewModel.Dispose();
                }

                _disposed = true;
            }
        }
    }
}
