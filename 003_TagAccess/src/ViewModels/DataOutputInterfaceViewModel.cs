/*
 * Builds the data output edit rows from a DataOutputInterfaceConfig and keeps the config and the
 * rows in step. Update(config) stores the config and rebuilds every row through InitProperties,
 * which turns the config's base settings into combo box, check box with value, and plain
 * properties. OnLoaded and Update attach OnPropertyChangeEvent to the shown rows. That handler
 * forwards each edit tagged as OutputInterface and writes it into the shared config. It then
 * either refreshes one row through Update(ConfigID) or adds and removes the username and password
 * rows as the authentication method changes. Handlers are detached before rows are cleared or
 * rewritten and attached again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using System.Windows.Data;
using TagAccess.Models.Config;
using TagAccess.Models;
using TagAccess.Models.Properties;
using TagAccess.Models.Events;

namespace TagAccess.ViewModels
{
    /// <summary>
    /// Edit rows for data output: keyboard and network forwarding, the TCP target with its port,
    /// the HTTP target with its interval, the authentication method and, only under basic
    /// authentication, username and password. Edits are written back into _config and passed on
    /// as OutputInterface changes.
    /// </summary>
    public class DataOutputInterfaceViewModel : BaseViewModel, IDisposable
    {
        #region Attributes



        #endregion


        #region Members

        /// <summary>
        /// Config the rows are built from; OnPropertyChangeEvent writes edits into it and
        /// Update(ConfigID) reads them back into the rows.
        /// </summary>
        DataOutputInterfaceConfig _config;
        CompositeCollection _outputInterfaceProperty;

        /// <summary>
        /// Created on first read, so a read before any Update returns an empty collection rather
        /// than null.
        /// </summary>
        public CompositeCollection DataOutputInterfaceProperty {
            get {
                if (_outputInterfaceProperty == null)
                    _outputInterfaceProperty = new CompositeCollection();

                return _outputInterfaceProperty;
            }
        }

        #endregion
        /// <summary>
        /// False until the first OnLoaded; before that, Update builds rows without attaching
        /// handlers and leaves the attaching to OnLoaded.
        /// </summary>
        bool _loaded;        


        #region Constructor, Destructor

        /// <summary>
        /// Builds the rows at construction; _loaded is still false here, so handlers are attached
        /// later by OnLoaded.
        /// </summary>
        public DataOutputInterfaceViewModel(DataOutputInterfaceConfig config):base() {

            Update(config);
        }

        /// <summary>
        /// Finalizer path: Dispose(false) detaches nothing and only marks the object disposed.
        /// </summary>
        ~DataOutputInterfaceViewModel()
        {
            Dispose(false);
        }

      

        /// <summary>
        /// Attaches the handler to the rows shown at first load only; later rebuilds attach their
        /// own handlers in Update because _loaded is then true, so each row is hooked once.
        /// </summary>
        protected override void OnLoaded()
        {
            if (_loaded == false)
            {
                foreach (BaseProperty properety in DataOutputInterfaceProperty)
                {
                    properety.PropertyChangeEvent += OnPropertyChangeEvent;
                }

                _loaded = true;
            }
        }


        #endregion


        #region Interface

        /// <summary>
        /// Replaces the config and rebuilds every row from it.
        /// </summary>
        public void Update(DataOutputInterfaceConfig config)
        {
            this._config = config;
            Update();
        }

        /// <summary>
        /// Order matters: ResetUI detaches handlers from the old rows and clears the collection,
        /// InitProperties builds new objects from _config, and the rows are added in a fixed
        /// display order. With basic authentication seven rows are shown; with any other method the
        /// username and password rows are left out, giving five.
        /// </summary>
        public void Update()
        {
            ResetUI();

            Dictionary<ConfigID, BaseProperty> propertyDictionary = this.InitProperties(this._config);

            this.DataOutputInterfaceProperty.Add(propertyDictionary[ConfigID.KeyboardDataWedge]);
            this.DataOutputInterfaceProperty.Add(propertyDictionary[ConfigID.NetworkDataWedge]);
            this.DataOutputInterfaceProperty.Add(propertyDictionary[ConfigID.NetworkDataWedgeTCP]);
                        
            this.DataOutputInterfaceProperty.Add(propertyDictionary[ConfigID.NetworkDataWedgeHttp]);

            this.DataOutputInterfaceProperty.Add(propertyDictionary[ConfigID.NetworkDataWedgeAuthenticationMethod]);

            // The authentication row's RealValue is compared with the text of the
            // NetworkDataWedgeBasicAuthentication enum member, the same test OnPropertyChangeEvent
            // uses when the method changes.
            if (propertyDictionary[ConfigID.NetworkDataWedgeAuthenticationMethod].RealValue == ConfigID.NetworkDataWedgeBasicAuthentication.ToString())
            {
                this.DataOutputInterfaceProperty.Add(propertyDictionary[ConfigID.NetworkDataWedgeUsername]);
                this.DataOutputInterfaceProperty.Add(propertyDictionary[ConfigID.NetworkDataWedgePassword]);
            }            

            NotifyPropertyChanged("DataOutputInterfaceProperty");
            
            // Only after the first load; before it, OnLoaded does the attaching.
            if(_loaded)
            {
                foreach (BaseProperty properety in DataOutputInterfaceProperty)
                {
                    properety.PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        /// <summary>
        /// Refreshes one shown row from _config. It finds the first row with the id and detaches
        /// the handler, so nothing raised during the rewrite reaches OnPropertyChangeEvent. It then
        /// replaces the setting values with a single entry, hands the row to
        /// General.ReInsertProperty, notifies, and attaches the handler again. A row with the id is
        /// expected to be in the collection.
        /// </summary>
        private void Update(ConfigID id)
        {
            BaseProperty property = null;
            foreach (BaseProperty prop in this.DataOutputInterfaceProperty)
            {
                if (prop.ID == id)
                {
                    property = prop;
                    break;
                }
            }

            switch (id)
            {
                // IP and port are written back, and the summary text is rebuilt as "Name=Value,
                // Name=Value"; for settings named N1 and N2 holding a and 5000 it reads "N1=a,
                // N2=5000".
                case ConfigID.NetworkDataWedgeTCP:
                    property.PropertyChangeEvent -= OnPropertyChangeEvent;

                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeIP].RealValue = _config.IP;
                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeIP].ValueDictionary.Clear();
                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeIP].Add(_config.IP);

                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgePort].RealValue = _config.Port.ToString();
                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgePort].ValueDictionary.Clear();
                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgePort].Add(_config.Port.ToString());

                    (property as CheckBoxValueProperty).CombineValue = (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeIP].Name + "=" + (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeIP].Value + ", " + (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgePort].Name + "=" + (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgePort].Value;

                    TagAccess.Utilities.General.ReInsertProperty(this.DataOutputInterfaceProperty, property);
                    NotifyPropertyChanged("DataOutputInterfaceProperty");

                    property.PropertyChangeEvent += OnPropertyChangeEvent;

                    break;
                // Same rewrite for the URL and interval pair; an interval of 500 becomes the
                // string "500" in both RealValue and the single value entry.
                case ConfigID.NetworkDataWedgeHttp:
                    property.PropertyChangeEvent -= OnPropertyChangeEvent;

                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeURL].RealValue = _config.URL;
                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeURL].ValueDictionary.Clear();
                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeURL].Add(_config.URL);

                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeInterval].RealValue = _config.Interval.ToString();
                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeInterval].ValueDictionary.Clear();
                    (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeInterval].Add(_config.Interval.ToString());

                    (property as CheckBoxValueProperty).CombineValue = (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeURL].Name + "=" + (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeURL].Value + ", " + (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeInterval].Name + "=" + (property as CheckBoxValueProperty).CombineSettings[ConfigID.NetworkDataWedgeInterval].Value;

                    TagAccess.Utilities.General.ReInsertProperty(this.DataOutputInterfaceProperty, property);
                    NotifyPropertyChanged("DataOutputInterfaceProperty");

                    property.PropertyChangeEvent += OnPropertyChangeEvent;

                    break;
                // The username is stored as a single value entry with no separate display text.
                case ConfigID.NetworkDataWedgeUsername:
                    property.PropertyChangeEvent -= OnPropertyChangeEvent;

                    property.Setting.RealValue = _config.Username;
                    property.Setting.ValueDictionary.Clear();
                    property.Setting.Add(_config.Username);

                    TagAccess.Utilities.General.ReInsertProperty(this.DataOutputInterfaceProperty, property);
                    NotifyPropertyChanged("DataOutputInterfaceProperty");

                    property.PropertyChangeEvent += OnPropertyChangeEvent;

                    break;
                // The password is added together with a run of asterisks as long as the password,
                // so a six-character password is paired with six asterisks.
                case ConfigID.NetworkDataWedgePassword:
                    property.PropertyChangeEvent -= OnPropertyChangeEvent;

                    property.Setting.RealValue = _config.Password;
                    property.Setting.ValueDictionary.Clear();
                    property.Setting.Add(_config.Password, new string('*', property.Setting.RealValue.Length));

                    TagAccess.Utilities.General.ReInsertProperty(this.DataOutputInterfaceProperty, property);
                    NotifyPropertyChanged("DataOutputInterfaceProperty");

                    property.PropertyChangeEvent += OnPropertyChangeEvent;

                    break;
            }
        }

        /// <summary>
        /// Creates a fresh set of seven property objects from config.ToBaseSettings(); each call
        /// returns new objects, so rows from an earlier call are not reused. Each looked-up id must
        /// be present in the settings, or the dictionary indexer throws KeyNotFoundException. Level
        /// ranks the rows: TCP and HTTP at 1, authentication at 2, username and password at 3.
        /// </summary>
        private Dictionary<ConfigID, BaseProperty> InitProperties(DataOutputInterfaceConfig config)
        {
            Dictionary<ConfigID, BaseSetting> settingDictionary = config.ToBaseSettings();
            Dictionary<ConfigID, BaseProperty> propertyDictionary = new Dictionary<ConfigID, BaseProperty>();

            //keyboard data wedge
            ComboBoxProperty pKeyboardDataWedgeProperty = new ComboBoxProperty(settingDictionary[ConfigID.KeyboardDataWedge]);

            // Each option becomes a combo item with the entry's value first and its key second;
            // SyncValue runs only after all items are in place.
            foreach (var keyvalue in settingDictionary[ConfigID.KeyboardDataWedge].ValueDictionary)
            {
                pKeyboardDataWedgeProperty.Items.Add(new ItemCollection(keyvalue.Value, keyvalue.Key));
            }
            pKeyboardDataWedgeProperty.SyncValue();

            propertyDictionary.Add(pKeyboardDataWedgeProperty.ID, pKeyboardDataWedgeProperty);


            //networkDataWedge
            ComboBoxProperty pNetworkDataWedgeProperty = new ComboBoxProperty(settingDictionary[ConfigID.NetworkDataWedge]);

            foreach (var keyvalue in settingDictionary[ConfigID.NetworkDataWedge].ValueDictionary)
            {
                pNetworkDataWedgeProperty.Items.Add(new ItemCollection(keyvalue.Value, keyvalue.Key));
            }
            pNetworkDataWedgeProperty.SyncValue();

            propertyDictionary.Add(pNetworkDataWedgeProperty.ID, pNetworkDataWedgeProperty);

            //tcp
            CheckBoxValueProperty pNetworkDataWedgeTCPProperty = new CheckBoxValueProperty(settingDictionary[ConfigID.NetworkDataWedgeTCP]);

            // Same IP=..., Port=... summary that Update rebuilds after IP or port edits.
            pNetworkDataWedgeTCPProperty.CombineValue = settingDictionary[ConfigID.NetworkDataWedgeIP].Name + "=" + settingDictionary[ConfigID.NetworkDataWedgeIP].Value + ", " + settingDictionary[ConfigID.NetworkDataWedgePort].Name + "=" + settingDictionary[ConfigID.NetworkDataWedgePort].Value;
            pNetworkDataWedgeTCPProperty.Level = 1;

            // The IP and port settings become the combined sub-settings that Update(ConfigID)
            // later looks up by id.
            pNetworkDataWedgeTCPProperty.AddBaseSetting(settingDictionary[ConfigID.NetworkDataWedgeIP]);
            pNetworkDataWedgeTCPProperty.AddBaseSetting(settingDictionary[ConfigID.NetworkDataWedgePort]);

            propertyDictionary.Add(pNetworkDataWedgeTCPProperty.ID, pNetworkDataWedgeTCPProperty);
            
            //http            
            CheckBoxValueProperty pNetworkDataWedgeHttpProperty = new CheckBoxValueProperty(settingDictionary[ConfigID.NetworkDataWedgeHttp]);
            
            pNetworkDataWedgeHttpProperty.CombineValue = settingDictionary[ConfigID.NetworkDataWedgeURL].Name + "=" + settingDictionary[ConfigID.NetworkDataWedgeURL].Value + ", " + settingDictionary[ConfigID.NetworkDataWedgeInterval].Name + "=" + settingDictionary[ConfigID.NetworkDataWedgeInterval].Value;

            pNetworkDataWedgeHttpProperty.Level = 1;
            
            pNetworkDataWedgeHttpProperty.AddBaseSetting(settingDictionary[ConfigID.NetworkDataWedgeURL]);
            pNetworkDataWedgeHttpProperty.AddBaseSetting(settingDictionary[ConfigID.NetworkDataWedgeInterval]);

            propertyDictionary.Add(pNetworkDataWedgeHttpProperty.ID, pNetworkDataWedgeHttpProperty);


            //authenication
            ComboBoxProperty pAuthenticationProperty = new ComboBoxProperty(settingDictionary[ConfigID.NetworkDataWedgeAuthenticationMethod]);
            
            pAuthenticationProperty.Level = 2;

            foreach (var keyvalue in settingDictionary[ConfigID.NetworkDataWedgeAuthenticationMethod].ValueDictionary)
            {
                pAuthenticationProperty.Items.Add(new ItemCollection(keyvalue.Value, keyvalue.Key));
            }
            pAuthenticationProperty.SyncValue();

            propertyDictionary.Add(pAuthenticationProperty.ID, pAuthenticationProperty);

            //username            
            Property pUserNameProperty = new Property(settingDictionary[ConfigID.NetworkDataWedgeUsername]);
            pUserNameProperty.Level = 3;

            propertyDictionary.Add(pUserNameProperty.ID, pUserNameProperty);

            //password            
            Property pPasswordProperty = new Property(settingDictionary[ConfigID.NetworkDataWedgePassword]);
            pPasswordProperty.Level = 3;

            propertyDictionary.Add(pPasswordProperty.ID, pPasswordProperty);

            return propertyDictionary;
        }

        /// <summary>
        /// Forwards the edit first, tagged as OutputInterface, then applies each changed id to
        /// _config. IP, port, URL and interval only set flags, so an event carrying both IP and
        /// port refreshes the TCP row once, after the loop. Port and interval go through int.Parse,
        /// which throws on text that is not a whole number.
        /// </summary>
        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            e.ConfigType = TagAccessConfigType.OutputInterface;
            TriggerPropertyChangeEvent(e);

            bool isChangeHttp = false;
            bool isChangeTcp = false;


            foreach (var item in e.Properties)
            {
                ConfigID id = item.Key;

                switch (id)
                {
                    case ConfigID.NetworkDataWedgeIP:
                        this._config.IP = item.Value;
                        isChangeTcp = true;
                        break;
                    case ConfigID.NetworkDataWedgePort:
                        this._config.Port = int.Parse(item.Value);
                        isChangeTcp = true;
                        break;
                    case ConfigID.NetworkDataWedgeURL:
                        this._config.URL = item.Value;                        
                        isChangeHttp = true;
                        break;
                    case ConfigID.NetworkDataWedgeInterval:
                        this._config.Interval = int.Parse(item.Value);
                        isChangeHttp = true;
                        break;
                    case ConfigID.NetworkDataWedgeAuthenticationMethod:
                        this._config.AuthenticationMethod = item.Value;

                        // Switching to basic builds a fresh property set only to take its username
                        // and password rows. Each row not already shown is added and hooked if
                        // loaded. Switching to any other method removes both rows.
                        if (_config.AuthenticationMethod == ConfigID.NetworkDataWedgeBasicAuthentication.ToString())
                        {
                            Dictionary<ConfigID, BaseProperty> newPropertyDictionary = this.InitProperties(this._config);

                            if (IsContainUI(ConfigID.NetworkDataWedgeUsername) == false)
                            {
                                this.DataOutputInterfaceProperty.Add(newPropertyDictionary[ConfigID.NetworkDataWedgeUsername]);

                                if(_loaded)
                                {
                                    newPropertyDictionary[ConfigID.NetworkDataWedgeUsername].PropertyChangeEvent += OnPropertyChangeEvent;
                                }
                            }

                            if (IsContainUI(ConfigID.NetworkDataWedgePassword) == false)
                            {
                                this.DataOutputInterfaceProperty.Add(newPropertyDictionary[ConfigID.NetworkDataWedgePassword]);

                                if (_loaded)
                                {
                                    newPropertyDictionary[ConfigID.NetworkDataWedgePassword].PropertyChangeEvent += OnPropertyChangeEvent;
                                }
                            }

                            NotifyPropertyChanged("DataOutputInterfaceProperty");
                        }
                        else
                        {
                            RemovePropertyFromUI(ConfigID.NetworkDataWedgeUsername);
                            RemovePropertyFromUI(ConfigID.NetworkDataWedgePassword);
                        }
                        
                        break;
                    // Username and password edits are stored and their row is rewritten at once
                    // through Update(ConfigID).
                    case ConfigID.NetworkDataWedgeUsername:
                        this._config.Username = item.Value;
                        Update(ConfigID.NetworkDataWedgeUsername);
                        break;
                    case ConfigID.NetworkDataWedgePassword:
                        this._config.Password = item.Value;
                        Update(ConfigID.NetworkDataWedgePassword);
                        break;
                }
            }

            // The refreshes run after every entry is applied, so they read the final IP, port, URL
            // and interval.
            if (isChangeTcp)
            {
                Update(ConfigID.NetworkDataWedgeTCP);
            }

            if (isChangeHttp)
            {
                Update(ConfigID.NetworkDataWedgeHttp);
            }
        }

       

        /// <summary>
        /// Detaches the handler from each row with the id and clears its values, then removes the
        /// last such row; with no match, only the notification is raised.
        /// </summary>
        private void RemovePropertyFromUI(ConfigID id)
        {
            BaseProperty property = null;
            foreach (BaseProperty prop in this.DataOutputInterfaceProperty)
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
                this.DataOutputInterfaceProperty.Remove(property);
            }

            NotifyPropertyChanged("DataOutputInterfaceProperty");
        }

        /// <summary>
        /// Linear search by id over the shown rows.
        /// </summary>
        private bool IsContainUI(ConfigID id)
        {
            foreach (BaseProperty prop in this.DataOutputInterfaceProperty)
            {
                if (prop.ID == id)
                {
                    return true;
                }
            }

            return false;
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
            foreach (BaseProperty property in DataOutputInterfaceProperty)
            {
                property.PropertyChangeEvent -= OnPropertyChangeEvent;
            }

            if (resetUI)
            {
                //For UI element's methods must be called from the thread that creates them.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => DataOutputInterfaceProperty.Clear()));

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
