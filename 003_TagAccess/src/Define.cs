namespace TagAccess
{
    /// <summary>
    /// Specifies the UI property type.
    /// </summary>
    public enum PropertyType : byte
    {
        /// <summary>
        /// Byte-backed, and numbered by position from Normal = 0.
        /// </summary>
        Normal,             // Normal MVVM property
        Category,           // Show category
        CombineProperty,    // Community.Toolkit.Mvvm.Input.IRelayCommand<T>.Execute(T paramter), MultiBinding + IMultiValueConverter => parameter for 'Value'
        HintProperty,       // Show a hint text if 'Value' is empty.
        CheckBox,           // Show a CheckBox
        CheckBoxValue,      // Show a CheckBox with hint value,
        ComboBox,           // Show a ComboBox

        Button,             // Show a Button
        ButtonValue,        // Show a Button with hint value (the display content),

        Radio,              // Show radio button list

        Inventory,          // UC for inventory

        Item,               // Show an item row with a delete button

        // Other names the property classes use for the same types
        Common = Normal,
        TitleProperty = Normal,
        CategoryProperty = Category,
        Combine = CombineProperty,
        Hint = HintProperty,
        RadioProperty = Radio,
        InventoryTable = Inventory,
    }

    /// <summary>
    /// Specifies what kind of instance is the caller.
    /// </summary>
    public enum ConfigRuleType : byte
    {
        Add,            // default ('Value' will be added if the new name does not exist)
        Remove,         // default ('Value' will be removed from the 'Values' if every element of the 'Values' is equals to the caller's name)
        Rename,         // rename operation
        Enable,         // enable operation
        Switch,         // switch operation
        Selected,       // A flag indicate which 'Value' is selected
    }

    public enum ConfigActionType : byte
    {
        Add,            // add new script
        Remove,         // remove script
        Update,         // update script
        Switch,         // switch script
    }

    /// <summary>
    /// Specifies what kind of dialog is need to pop up.
    /// </summary>
    public enum DialogType : byte
    {
        AddRule,
        RenameRule,
        Insert,
    }

    /// <summary>
    /// Int-backed, and numbered by position. Inserting a member renumbers every member after it, so
    /// anything holding these as numbers would then point at a different member.
    /// </summary>
    public enum ConfigID
    {
        /// <summary>
        /// None = 0 is default(ConfigID).
        /// </summary>
        None,

        // Device setting tag
        NoDeviceConnected,              // UC
        DeviceName,                     // UC
        SerialNumber,                   // UC
        BluetoothMAC,                   // UC
        FirmwareVersion,                // UC
        SKU,                            // UC
        Port,                           // UC
        Temperature,                    // UC
        Battery,                        // UC
        ConnectionType,                 // UC
        ConnectState,                   // UC
        GPIO,                           // UC

        AutoConfigWhileConnected,       // User setting
        Beeper,                         // User setting
        Vibrator,                       // User setting
        AutoScreenOffTime,              // User setting
        AutoPowerOffTime,               // User setting
        GlobalBand,                     // User setting
        SwitchOperationMode,            // This command will call when switch mode manually or passively.
        AutoSwitchMode,                 // User setting
        SyncDeviceTime,                 // Send a time stamp of computer via Xmodem, User setting

        // Custom default settings tag
        ReadMode,                       // Custom settings
        DataFormat,                     // Custom settings
        DataTerminator,                 // Custom settings
        DataInfo,                       // Custom settings
        DataRange,
        DataRange_Offset,
        DataRange_Length,

        ResetToDefault,                 // Factory Reset
        FactoryReset,                   // Factory Reset

        ResetToCustomDefault,           // Factory Reset

        Region,                         // UC
        AmbientTempProtection,          // User setting
        PATempProtection,               // User setting
        UartBaudRate,                   // User setting
        CfgStorageMode,                 // User setting
        Antenna,                        // User setting
        BiStaticAntenna,                // User setting
        AntennaSwitchMode,              // User setting
        FrequencySwitchMode,            // User setting
        FixedFrequency,                 // User setting
        LbtSetting,                     // User setting
        GpioPinsSettings,               // User setting
        
        // Profiles
        ProfileList,                            // Back end

        AddProfile,                     // UC => (Key: Name, Values: IEnumerable)
        RemoveProfile,                  // UC => (Key: Name, Values: IEnumerable)

        WorkingProfile,                 // ->Scripts

        /// <summary>
        /// In RP902Profile.Update this renames the profile. RP902Profiles finds profiles by name,
        /// so the old name no longer reaches it.
        /// </summary>
        ProfileName,                    // UC
        ContinuousMode,                 // User setting
        Power,                          // User setting
        InventoryTime,                  // User setting
        IdleTime,                       // User setting
        Target,                         // User setting
        Session,                        // User setting
        Encoding,                       // User setting
        /// <summary>
        /// Carries the algorithm name in RP902Profile, not a Q value.
        /// </summary>
        Q,                              // User setting
        StartQ,                         // User setting
        MaxQ,                           // User setting
        MinQ,                           // User setting
        TARI,                           // User setting
        BLF,                            // User setting
        ToggleTarget,                   // User setting
        FastMode,                       // User setting
        Selected,                       // User setting

        RfMode,                         // User setting
        TagFocus,                       // User setting
        FastId,                         // User setting
        LbtCfgSetting,                  // User setting

        // DataWedge profiles
        DataWedgeProfile,               // User setting
        KeyboardDataWedge,              // User setting
        NetworkDataWedge,               // User setting
        NetworkDataWedgeTCP,            // User setting
        NetworkDataWedgeIP,             // User setting
        NetworkDataWedgePort,           // User setting
        NetworkDataWedgeHttp,           // User setting
        NetworkDataWedgeURL,            // User setting
        NetworkDataWedgeInterval,       // User setting
        NetworkDataWedgeAuthenticationMethod,           // User setting
        NetworkDataWedgeNone,                           // User setting
        NetworkDataWedgeBasicAuthentication,            // User setting
        NetworkDataWedgeUsername,                       // User setting
        NetworkDataWedgePassword,                       // User setting
        OutputEncoding,                 // User setting
        BeepOnRead,                     // User setting
        ReadOnce,                       // User setting
        OutputMethod,                   // User setting
        Duration,                       // User setting

        Timestamp,                       // UC
        DataEditingType,                 // UC
        Prefix,                         // UC
        Suffix,                         // UC
        Terminator,                     // UC
        Replace,                        // UC

        // Inventory Operation
        InventoryProfile,               // Back end
        /// <summary>
        /// Carries the whole options text, applied in one Update call.
        /// </summary>
        InventoryOptions,               // Back end

        // Tag Operations
        TagOperationProfile,            // Back end
        /// <summary>
        /// Passed whole to TagOperationOptions.Parse by TagOperationConfig.Update.
        /// </summary>
        TagOperationOptions,            // Back end

        // EPC
        TagOperationEPC,                // Back end
        TagOperationAccessPassword,     // Back end
        TagOperationTID,                // Back end
        TagOperationUser,               // Back end
        TagOperationAccess,             // Back end
        TagOperationKill,               // Back end

        KillTag,                        // User setting

        BaudRateConfiguration,          // User setting
        Password,

        // System setting
        UserControlNotify,              // UC
        Notification,                   // UC
        NotifyConnected,                // UC
        NotifyDisconnected,             // UC
        NotifyLowBattery,               // UC
        NotifyLowBatteryLevel,          // UC

        AutoApplyConfiguration,         // User setting
        AutoApplyConfigurationPath,     // User setting

        CarrierWaveEnable,               // Back end
        CarrierWavePowerLevel,          // User setting
        CarrierWaveFrequency,           // User setting
        CarrierWaveAntenna,             // User setting

        TxRandomDataEnable,               // Back end
        /// <summary>
        /// Handled by TxRandomDataConfig.Update. The power and frequency values must be integer
        /// text.
        /// </summary>
        TxRandomDataPowerLevel,          // User setting
        TxRandomDataFrequency,           // User setting
        TxRandomDataDuration,           // User setting
        TxRandomDataAntenna,            // User setting
    }

    /// <summary>
    /// Specifies event type of device event.
    /// </summary>
    public enum DeviceEventType : byte
    {
        FindDevice,
        Disconnect,
    }

    /// <summary>
    /// The category of TagAccess tool.
    /// </summary>
    public enum DeviceCategory : byte
    {
        /// <summary>
        /// CategoryCommand matches tab tags against these names, ignoring case. Renaming a member
        /// leaves tabs that still use the old tag ignored.
        /// </summary>
        All,
        Pocket,
        Fixed,
        Handheld,
    }

    /// <summary>
    /// Specifies the encoding of output of DataWedge.
    /// </summary>
    public enum OutputEncodingType : byte
    {
        /// <summary>
        /// Returned by TagAccessConfig.Encoding. Hex = 0 is the default.
        /// </summary>
        Hex,
        ASCII,
    }

    /// <summary>
    /// Specifies the output method of DataWedge to external device.
    /// </summary>
    public enum OutputMethodType : byte
    {
        /// <summary>
        /// Returned by TagAccessConfig.OutputMethod.
        /// </summary>
        KeyEmulator,
        CopyPaste,
    }

    /// <summary>
    /// Specifies the editing options of DataWedge.
    /// </summary>
    public enum DataEditingTerminator : byte
    {
        /// <summary>
        /// None = 0 is the default.
        /// </summary>
        None,
        Tab,
        CR,
        LF,
        CR_LF,
    }

    /// <summary>
    /// Specifies which kind of editing is choosed.
    /// </summary>
    public enum DataEditingType : byte
    {
        Basic,
        Advanced,
    }

    /// <summary>
    /// Specifies the advance editing action type of DataWedge.
    /// </summary>
    public enum DataEditingActionType : byte
    {
        Prefix,
        Suffix,
        Terminator,
        Replace,
        Insert,

        AdvancedReplace,
        Case,
        Substitution,
        Validation,
    }

    public enum TagAccessConfigType : byte
    {
        /// <summary>
        /// Unknown = 0 is default(TagAccessConfigType).
        /// </summary>
        Unknown,
        HomeDeviceSetting,

        // Tag profile
        CustomDefaultSetting,
        ProfileList,
        Profile,

        // DataWedge profile
        DataWedgeProfile,
        OutputInterface,
        OutputOptions,

        // Advanced Data Editing
        EditingOptions,
        BasicDataEditing,
        AdvancedDataEditing,

        // Inventory operation
        InventoryProfile,
        InventoryScannedData,
        InventoryOptions,

        // Tag operation
        TagOperationProfile,
        TagOperationOptions,

        // EPC
        ReadTag,
        EditingEpc,
        EditingEpcBank,
        KillConfirm,

        // Carrier wave
        CarrierWaveSetting,

        // Tx random data
        TxRandomDataSetting,

        // Application settings
        AppSettings,
    }
}
