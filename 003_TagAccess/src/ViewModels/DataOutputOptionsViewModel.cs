/*
 * Builds the data output option rows from a DataOutputOptionsConfig and keeps the config and the
 * rows in step. Update rebuilds the collection through InitProperties. It always shows output
 * encoding, beep on read and read once, shows output method only when read once is "On", and shows
 * duration only when the method is also KeyEmulator. OnPropertyChangeEvent forwards each edit
 * tagged as OutputOptions and writes it into the shared config. It then rewrites the duration row,
 * or adds and removes the dependent rows as read once and output method change. Handlers are
 * detached before rows are cleared or rewritten.
 */
using System;
using System.Collections.Generic;

using System.Windows.Data;
using TagAccess.Models.Config;
using TagAccess.Models;
using TagAccess.Models.Properties;
using TagAccess.Models.Events;

using TagAccess.Utilities;

namespace TagAccess.ViewModels
{
    /// <summary>
    /// Edit rows for output options, built at construction, hooked on first load and unhooked on
    /// dispose.
    /// </summary>
    public class DataOutputOptionsViewModel : BaseViewModel, IDisposable
    {
        #region Attributes
               

        #endregion

        #region Members

        /// <summary>
        /// Config the rows are built from; edits are written into it and the duration row is
        /// rewritten from it.
        /// </summary>
        DataOutputOptionsConfig _config;
        CompositeCollection _dataOutputOptionsProperty;

        /// <summary>
        /// Created on first read, so a read before any Update returns an empty collection rather
        /// than null.
        /// </summary>
        public CompositeCollection DataOutputOptionsProperty
        {
            get
            {
                if (_dataOutputOptionsProperty == null)
                    _dataOutputOptionsProperty = new CompositeCollection();

                return _dataOutputOptionsProperty;
            }
        }

        #endregion
        /// <summary>
        /// False until the first OnLoaded; Update attaches handlers itself only after that.
        /// </summary>
        bool _loaded;

        #region Constructor, Destructor

        /// <summary>
        /// Builds the rows at construction while _loaded is still false, so handlers are attached
        /// later by OnLoaded.
        /// </summary>
        public DataOutputOptionsViewModel(DataOutputOptionsConfig config):base()
        {
            Update(config);
        }

        ~DataOutputOptionsViewModel()
        {
            Dispose(false);
        }


      
        /// <summary>
        /// Attaches the handler to the rows shown at first load, once; later rebuilds hook their
        /// own properties in Update.
        /// </summary>
        protected override void OnLoaded()
        {
            if (_loaded == false)
            {
                foreach (BaseProperty property in DataOutputOptionsProperty)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }

                _loaded = true;
            }
        }

        #endregion


        #region Interface

        public void Update(DataOutputOptionsConfig config)
        {
            this._config = config;
            Update();
        }

        /// <summary>
        /// ResetUI first detaches handlers and clears the collection, then rows are rebuilt from
        /// _config. With ReadOnce "On" and method KeyEmulator five rows show; with "On" and another
        /// method, four; with any other ReadOnce value, three.
        /// </summary>
        public void Update()
        {
            ResetUI();

            Dictionary<ConfigID, BaseProperty> propertyDictionary = this.InitProperties(this._config);


            this.DataOutputOptionsProperty.Add(propertyDictionary[ConfigID.OutputEncoding]);
            this.DataOutputOptionsProperty.Add(propertyDictionary[ConfigID.BeepOnRead]);
                        
            this.DataOutputOptionsProperty.Add(propertyDictionary[ConfigID.ReadOnce]);

            if (propertyDictionary[ConfigID.ReadOnce].RealValue == "On")
            {
                this.DataOutputOptionsProperty.Add(propertyDictionary[ConfigID.OutputMethod]);

                if (propertyDictionary[ConfigID.OutputMethod].RealValue == OutputMethodType.KeyEmulator.ToString())
                {
                    this.DataOutputOptionsProperty.Add(propertyDictionary[ConfigID.Duration]);
                }
            }

            NotifyPropertyChanged("DataOutputOptionsProperty");

            if (_loaded)
            {
                // Unlike OnLoaded, this hooks every built property, including output method and
                // duration objects that were not added to the collection.
                foreach (BaseProperty property in propertyDictionary.Values)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

       

        /// <summary>
        /// Builds five fresh property objects from config.ToBaseSettings(); each looked-up id must
        /// be present, or the indexer throws KeyNotFoundException. Output method is level 1 and
        /// duration level 2 beneath it.
        /// </summary>
        private Dictionary<ConfigID, BaseProperty> InitProperties(DataOutputOptionsConfig config)
        {
            Dictionary<ConfigID, BaseSetting> settingDictionary = config.ToBaseSettings();
            Dictionary<ConfigID, BaseProperty> propertyDictionary = new Dictionary<ConfigID, BaseProperty>();

            //output encoding
            ComboBoxProperty pOutputEncodingPropoery = new ComboBoxProperty(settingDictionary[ConfigID.OutputEncoding]);

            // Each option becomes a combo item with the entry's value first and its key second;
            // SyncValue runs after all items are added.
            foreach (var keyvalue in settingDictionary[ConfigID.OutputEncoding].ValueDictionary)
            {
                pOutputEncodingPropoery.Items.Add(new ItemCollection(keyvalue.Value, keyvalue.Key));
            }
            pOutputEncodingPropoery.SyncValue();
            propertyDictionary.Add(pOutputEncodingPropoery.ID, pOutputEncodingPropoery);

            //beep on read
            ComboBoxProperty pBeepOnReadPropoery = new ComboBoxProperty(settingDictionary[ConfigID.BeepOnRead]);

            foreach (var keyvalue in settingDictionary[ConfigID.BeepOnRead].ValueDictionary)
            {
                pBeepOnReadPropoery.Items.Add(new ItemCollection(keyvalue.Value, keyvalue.Key));
            }
            pBeepOnReadPropoery.SyncValue();


            //beep on erro is static config in app, so didn't include here

            propertyDictionary.Add(pBeepOnReadPropoery.ID, pBeepOnReadPropoery);
            
            //read once
            ComboBoxProperty pReadOncePropoery = new ComboBoxProperty(settingDictionary[ConfigID.ReadOnce]);

            foreach (var keyvalue in settingDictionary[ConfigID.ReadOnce].ValueDictionary)
            {
                pReadOncePropoery.Items.Add(new ItemCollection(keyvalue.Value, keyvalue.Key));
            }
            pReadOncePropoery.SyncValue();

            propertyDictionary.Add(pReadOncePropoery.ID, pReadOncePropoery);

            //output method
            ComboBoxProperty pOutputMethodProperty = new ComboBoxProperty(settingDictionary[ConfigID.OutputMethod]);

            pOutputMethodProperty.Level = 1;

            foreach (var keyvalue in settingDictionary[ConfigID.OutputMethod].ValueDictionary)
            {
                pOutputMethodProperty.Items.Add(new ItemCollection(keyvalue.Value, keyvalue.Key));
            }
            pOutputMethodProperty.SyncValue();

            propertyDictionary.Add(pOutputMethodProperty.ID, pOutputMethodProperty);


            //duration  -- key_emulator
            Property pDurationProperty = new Property(settingDictionary[ConfigID.Duration]);
            pDurationProperty.Level = 2;

            propertyDictionary.Add(pDurationProperty.ID, pDurationProperty);

            return propertyDictionary;
        }

        /// <summary>
        /// Forwards the edit first, tagged as OutputOptions, then applies each changed id to
        /// _config in turn.
        /// </summary>
        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            e.ConfigType = TagAccessConfigType.OutputOptions;
            TriggerPropertyChangeEvent(e);

            foreach (var item in e.Properties)
            {
                ConfigID id = item.Key;

                switch (id)
                {
                    // Duration goes through int.Parse, which throws on non-numeric text. Its shown
                    // row is then rewritten with the handler detached, so nothing raised meanwhile
                    // reaches this method. The row is expected to be present.
                    case ConfigID.Duration:
                        this._config.Duration = int.Parse(item.Value);

                        BaseProperty property = null;
                        foreach (BaseProperty prop in this.DataOutputOptionsProperty)
                        {
                            if (prop.ID == id)
                            {
                                property = prop;
                                break;
                            }
                        }

                        property.PropertyChangeEvent -= OnPropertyChangeEvent;

                        property.Setting.RealValue = _config.Duration.ToString();
                        property.Setting.ValueDictionary.Clear();
                        property.Setting.Add(_config.Duration.ToString());

                        Utilities.General.ReInsertProperty(this.DataOutputOptionsProperty, property);
                        NotifyPropertyChanged("DataOutputOptionsProperty");

                        property.PropertyChangeEvent += OnPropertyChangeEvent;

                        break;

                    case ConfigID.ReadOnce:
                        //update value firstly
                        this._config.ReadOnce = item.Value;

                        // Only the exact text "On" counts. The output method row is added only if
                        // absent, and the duration row only with it and only for KeyEmulator, so
                        // nothing is added while output method is already shown. Any other value
                        // removes both rows.
                        if (this._config.ReadOnce == "On")
                        {
                            Dictionary<ConfigID, BaseProperty> newPropertyDictionary = this.InitProperties(this._config);

                            if (IsContainUI(ConfigID.OutputMethod) == false)
                            {
                                this.DataOutputOptionsProperty.Add(newPropertyDictionary[ConfigID.OutputMethod]);

                                if(_loaded)
                                {
                                    newPropertyDictionary[ConfigID.OutputMethod].PropertyChangeEvent += OnPropertyChangeEvent;
                                }

                                if (newPropertyDictionary[ConfigID.OutputMethod].RealValue == OutputMethodType.KeyEmulator.ToString())
                                {
                                    this.DataOutputOptionsProperty.Add(newPropertyDictionary[ConfigID.Duration]);

                                    if(_loaded)
                                    {
                                        newPropertyDictionary[ConfigID.Duration].PropertyChangeEvent += OnPropertyChangeEvent;
                                    }
                                }

                                NotifyPropertyChanged("DataOutputOptionsProperty");
                            }
                        }
                        else
                        {
                            RemovePropertyFromUI(ConfigID.OutputMethod);
                            RemovePropertyFromUI(ConfigID.Duration);
                        }
                        
                        break;
                    case ConfigID.OutputMethod:
                        this._config.OutputMethod = item.Value;

                        // KeyEmulator adds the duration row if absent, taking it from a freshly
                        // built set and hooking it if loaded; any other method removes it.
                        if (_config.OutputMethod == OutputMethodType.KeyEmulator.ToString())
                        {
                            if (IsContainUI(ConfigID.Duration) == false)
                            {
                                Dictionary<ConfigID, BaseProperty> newPropertyDictionary = this.InitProperties(this._config);
                                this.DataOutputOptionsProperty.Add(newPropertyDictionary[ConfigID.Duration]);

                                if (_loaded)
                                {
                                    newPropertyDictionary[ConfigID.Duration].PropertyChangeEvent += OnPropertyChangeEvent;
                                }

                                NotifyPropertyChanged("DataOutputOptionsProperty");
                            }
                        }
                        else
                        {
                            RemovePropertyFromUI(ConfigID.Duration);

                        }
                        
                        break;

                }
            }

            
        }

        /// <summary>
        /// Linear search by id over the shown rows.
        /// </summary>
        private bool IsContainUI(ConfigID id)
        {
            foreach (BaseProperty prop in this.DataOutputOptionsProperty)
            {
                if (prop.ID == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Detaches the handler from each row with the id and clears its values, then removes the
        /// last such row; with no match, only the notification is raised.
        /// </summary>
        private void RemovePropertyFromUI(ConfigID id)
        {
            BaseProperty property = null;
            foreach (BaseProperty prop in this.DataOutputOptionsProperty)
            {
                if (prop.ID == id)
                {
                    property = prop;

                    property.PropertyChangeEvent -= OnPropertyChangeEvent;
                    property.Setting.ValueDictionary.Clear();
                }
            }

            if (property != null)
            {
                this.DataOutputOptionsProperty.Remove(property);
            }

            NotifyPropertyChanged("DataOutputOptionsProperty");
        }

        private void ResetUI()
        {
            Release(true);
        }

        /// <summary>
        /// Detaches the handler from every shown row; with resetUI the collection is also cleared
        /// through the dispatcher of System.Windows.Application.Current.
        /// </summary>
        private void Release(bool resetUI)
        {
            foreach (BaseProperty property in DataOutputOptionsProperty)
            {
                property.PropertyChangeEvent -= OnPropertyChangeEvent;
            }

            if (resetUI)
            {
                //For UI element's methods must be called from the thread that creates them.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => DataOutputOptionsProperty.Clear()));
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// Runs once, guarded by _disposed; only the explicit Dispose(true) path detaches handlers,
        /// and it leaves the collection filled.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed == false)
            {
                if (disposing)
                {
                    this.Release(false);
                }

                _disposed = true;
            }
            
        }

        #endregion
    }
}
