/*
 * Gathers the application's fixed strings as public constants on one interface that declares no
 * methods or properties, so code reads them as IConstValue.Name. The first group holds WPF pack
 * URIs for icon files built into the application assembly. The rest are file names, a date-time
 * format, angle-bracket tokens for output and timestamp templates, a numeric value kept as text,
 * and a long run of strings whose value equals their own identifier. There is no state and no
 * required call order. Every member is a compile-time constant, so other assemblies copy the
 * values in at build time and must be rebuilt when one changes.
 */
using System;

namespace TagAccess.Utilities
{
    /// <summary>
    /// Declaring constants inside an interface needs C# 8 or later. The interface has no instance
    /// members, so a class that implements it gains nothing to implement and no behaviour.
    /// </summary>
    public interface IConstValue
    {
        #region // Resource UI
        /// <summary>
        /// A pack URI with the application authority names a file compiled as a resource into the
        /// running application's assembly. The path after the three commas must therefore match the
        /// Resources/Icon folder and the file's build action in the project.
        /// </summary>
        public const string ConnectStateIamge = "pack://application:,,,/Resources/Icon/Connected.png";
        public const string DisconnectStateImage = "pack://application:,,,/Resources/Icon/Disconnected.png";
        public const string FindDeviceButtonImage = "pack://application:,,,/Resources/Icon/FindDevice.png";
        public const string FindDeviceButtonDisabledImage = "pack://application:,,,/Resources/Icon/FindDevice_Gray.png";
        public const string FirmwareUpdateButtonImage = "pack://application:,,,/Resources/Icon/FirmwareUpdate.png";
        public const string FirmwareUpdateDisabledImage = "pack://application:,,,/Resources/Icon/FirmwareUpdate_Gray.png";
        public const string DisconnectButtonImage = "pack://application:,,,/Resources/Icon/Disconnect.png";
        /// <summary>
        /// From here the icons use .svg instead of .png files, and the extension is part of the
        /// URI, so it must match the stored file exactly.
        /// </summary>
        public const string RS232Image = "pack://application:,,,/Resources/Icon/RS232.svg";
        public const string BluetoothImage = "pack://application:,,,/Resources/Icon/bluetooth.svg";
        public const string DraggableImage = "pack://application:,,,/Resources/Icon/Draggable.svg";
        public const string EditImage = "pack://application:,,,/Resources/Icon/Edit.svg";
        public const string DeleteImage = "pack://application:,,,/Resources/Icon/Delete.svg";
        /// <summary>
        /// EnabledImage and DisabledImage point at the files switch_on and switch_off, so a search
        /// by file name will not find these constant names.
        /// </summary>
        public const string EnabledImage = "pack://application:,,,/Resources/Icon/switch_on.svg";
        public const string DisabledImage = "pack://application:,,,/Resources/Icon/switch_off.svg";
        public const string NotifyCheckedImage = "pack://application:,,,/Resources/Icon/NotifyChecked.svg";
        public const string NotifyUncheckedImage = "pack://application:,,,/Resources/Icon/NotifyUnchecked.svg";

        /// <summary>
        /// GPIO icons come in three states with one URI each: disabled, input and output.
        /// </summary>
        public const string GpioDisable = "pack://application:,,,/Resources/Icon/GpioDisable.png";
        public const string GpioIn = "pack://application:,,,/Resources/Icon/GpioIn.png";
        public const string GpioOut = "pack://application:,,,/Resources/Icon/GpioOut.png";

        /// <summary>
        /// Antenna icons come in Enable/Disable pairs for antennas 1 to 4. They are fixed strings
        /// rather than URIs built from an index, so adding an antenna means adding a new pair here.
        /// </summary>
        public const string Antenna1Enable = "pack://application:,,,/Resources/Icon/Antenna1Enable.png";
        public const string Antenna1Disable = "pack://application:,,,/Resources/Icon/Antenna1Disable.png";

        public const string Antenna2Enable = "pack://application:,,,/Resources/Icon/Antenna2Enable.png";
        public const string Antenna2Disable = "pack://application:,,,/Resources/Icon/Antenna2Disable.png";

        public const string Antenna3Enable = "pack://application:,,,/Resources/Icon/Antenna3Enable.png";
        public const string Antenna3Disable = "pack://application:,,,/Resources/Icon/Antenna3Disable.png";

        public const string Antenna4Enable = "pack://application:,,,/Resources/Icon/Antenna4Enable.png";
        public const string Antenna4Disable = "pack://application:,,,/Resources/Icon/Antenna4Disable.png";
        #endregion
        #region // Common
        /// <summary>
        /// AppFolder and the two .conf names are bare names with no directory part, so a full path
        /// has to be joined onto them before use.
        /// </summary>
        public const string AppFolder = "TagAccess";
        public const string DefaultConfigFile = "TagAccess.conf";
        public const string LastConnectConfigFile = "LastConnect.conf";
        /// <summary>
        /// In .NET custom format terms this gives a four-digit year, two-digit month and day, and a
        /// 24-hour HH, so 2 PM prints as 14. In .NET format strings '/' and ':' are
        /// culture-sensitive and become the current culture's date and time separators unless an
        /// invariant culture is passed.
        /// </summary>
        public const string DefaultTimeFormat = "yyyy/MM/dd HH:mm:ss";
        /// <summary>
        /// This template has the same fields as DefaultTimeFormat, but each is written as an
        /// angle-bracket token, with a literal T between date and time and no space.
        /// </summary>
        public const string DefaultTimestamp = "<yyyy>/<MM>/<dd>T<HH>:<mm>:<ss>";
        public const string Default = "Default";
        public const string Unknown = "Unknown";
        #endregion
        #region // QT950 UI
        /// <summary>
        /// From here on most constants hold a string identical to their identifier. Renaming a
        /// constant does not change its value, and changing a value does not rename it, so keep the
        /// two in step by hand.
        /// </summary>
        public const string HomeTitle = "HomeTitle";
        public const string AvailableDevices = "AvailableDevices";
        public const string SetAsHome = "SetAsHome";
        public const string HomeDevice = "HomeDevice";
        #region // User Mode
        /// <summary>
        /// Admin and User hold the two mode names as text, so any == test against them is ordinal
        /// and case-sensitive.
        /// </summary>
        public const string Admin = "Admin";
        public const string User = "User";
        public const string CouldNotToUserMode = "CouldNotToUserMode";
        public const string Password = "Password";
        public const string PasswordInvalid = "PasswordInvalid";
        #endregion
        #region // Setting
        public const string ResetSettingTip = "ResetSettingTip";
        public const string BaudRateSettingTip = "BaudRateSettingTip";
        public const string ConfirmResetSetting = "ConfirmResetSetting";
        public const string Basic = "Basic";
        public const string Advanced = "Advanced";
        #endregion
        #region // Profile Create
        public const string RegExpFormatError = "RegExpFormatError";
        public const string NoError = "NoError";
        public const string ActiveProfile = "ActiveProfile";
        public const string AddProfile = "AddProfile";
        public const string ProfileName = "ProfileName";
        #endregion
        #region // Profile Tag Ops UI
        //ReadingTag
        //LockUnlockTag
        //KillTag
        //FindTag
        public const string ReadingTag = "ReadingTag";
        public const string LockUnlockTag = "LockUnlockTag";
        public const string KillTag = "KillTag";
        public const string FindTag = "FindTag";
        //EPC
        //AccessPassword
        //KillPassword
        //TID
        //User
        //Access
        //Kill
        //NoChanged
        //UnLock
        //Lock
        //PermaLock
        //PermaUnlock
        public const string TagOperationEPC = "TagOperationEPC";
        /// <summary>
        /// The memory-area constants carry a TagOperation prefix while NoChanged through
        /// PermaUnlock do not, so a search by that prefix finds only the first seven.
        /// </summary>
        public const string TagOperationAccessPassword = "TagOperationAccessPassword";
        public const string TagOperationKillPassword = "TagOperationKillPassword";
        public const string TagOperationTID = "TagOperationTID";
        public const string TagOperationUser = "TagOperationUser";
        public const string TagOperationAccess = "TagOperationAccess";
        public const string TagOperationKill = "TagOperationKill";
        /// <summary>
        /// UnLock and PermaUnlock capitalise the word differently. Since values equal names, any
        /// case-sensitive match must use each one exactly as written.
        /// </summary>
        public const string NoChanged = "NoChanged";
        public const string UnLock = "UnLock";
        public const string Lock = "Lock";
        public const string PermaLock = "PermaLock";
        public const string PermaUnlock = "PermaUnlock";
        //ConfirmLockTag
        //NoChangedSettings
        //Execute
        public const string ConfirmLockTag = "ConfirmLockTag";
        public const string NoChangedSettings = "NoChangedSettings";
        public const string Execute = "Execute";
        //KillTagInfo
        //Warning
        //ConfirmKillTag
        public const string KillTagInfo = "KillTagInfo";
        public const string Warning = "Warning";
        public const string ConfirmKillTag = "ConfirmKillTag";
        //LengthIsNotCorrect
        //IsNotHexValue
        //IsNotAsciiValue
        //ValueIsEmptySettingFailed        
        public const string LengthIsNotCorrect = "LengthIsNotCorrect";
        /// <summary>
        /// These validation strings are separate from the Message Define strings further down, such
        /// as ValueIsInvalid and ValueIsEmpty, and none of their values coincide.
        /// </summary>
        public const string IsNotHexValue = "IsNotHexValue";
        public const string IsNotAsciiValue = "IsNotAsciiValue";
        public const string ValueIsEmptySettingFailed = "ValueIsEmptySettingFailed";
        #endregion
        #region // Inventory Bar
        //StartScan
        //StopScan
        //InventoryOptions
        //ReadWriteOptions
        public const string StartScan = "StartScan";
        public const string StopScan = "StopScan";
        public const string InventoryOptions = "InventoryOptions";
        public const string ReadWriteOptions = "ReadWriteOptions";
        #endregion
        #region // ReadWrite Options
        //TidBank
        //EpcBank
        //UserBank
        //OffsetWord
        //LengthWord
        //TimestampFormat
        //OutputFormat
        public const string TidBank = "TidBank";
        /// <summary>
        /// The bank names and the OffsetWord/LengthWord pair are plain word values; they hold no
        /// offset or length numbers themselves.
        /// </summary>
        public const string EpcBank = "EpcBank";
        public const string UserBank = "UserBank";
        public const string OffsetWord = "OffsetWord";
        public const string LengthWord = "LengthWord";
        public const string TimestampFormat = "TimestampFormat";
        public const string OutputFormat = "OutputFormat";
        #endregion
        #region // Output Format Symbol
        //<EPC>
        //<TID>
        //<Count>
        //<PC>
        //<LastSeen>
        //<FirstSeen>
        //<A1Count>
        //<A1LastSeen>
        //<A1FirstSeen>
        //<A2Count>
        //<A2LastSeen>
        //<A2FirstSeen>
        //<A3Count>
        //<A3LastSeen>
        //<A3FirstSeen>
        //<A4Count>
        //<A4LastSeen>
        //<A4FirstSeen>

        public const string EPCSymbol = "<EPC>";
        /// <summary>
        /// Each token is wrapped in angle brackets, which keeps one token from being a substring of
        /// another. For example, &lt;Count&gt; does not occur inside &lt;A1Count&gt;, because the
        /// character before C there is 1, not &lt;. New tokens should keep this form.
        /// </summary>
        public const string TIDSymbol = "<TID>";
        public const string CountSymbol = "<Count>";
        public const string PCSymbol = "<PC>";
        public const string LastSeenSymbol = "<LastSeen>";
        public const string FirstSeenSymbol = "<FirstSeen>";

        /// <summary>
        /// The per-antenna tokens repeat the Count, LastSeen and FirstSeen trio with an A1 to A4
        /// prefix, giving twelve tokens alongside the six overall ones above.
        /// </summary>
        public const string A1CountSymbol = "<A1Count>";
        public const string A1LastSeenSymbol = "<A1LastSeen>";
        public const string A1FirstSeenSymbol = "<A1FirstSeen>";

        public const string A2CountSymbol = "<A2Count>";
        public const string A2LastSeenSymbol = "<A2LastSeen>";
        public const string A2FirstSeenSymbol = "<A2FirstSeen>";

        public const string A3CountSymbol = "<A3Count>";
        public const string A3LastSeenSymbol = "<A3LastSeen>";
        public const string A3FirstSeenSymbol = "<A3FirstSeen>";

        public const string A4CountSymbol = "<A4Count>";
        public const string A4LastSeenSymbol = "<A4LastSeen>";
        public const string A4FirstSeenSymbol = "<A4FirstSeen>";
        #endregion
        #region // GPIO Tab
        //AntennaAbnormality
        //Input
        //Output
        public const string AntennaAbnormality = "AntennaAbnormality";

        /// <summary>
        /// Input and Output hold full words, unlike the one-letter GPIO level values that follow.
        /// </summary>
        public const string Input = "Input";
        public const string Output = "Output";
        //L
        //H
        public const string GpioLow = "L";
        /// <summary>
        /// GpioLow and GpioHigh are the single letters L and H, while Low and High in the next
        /// region hold the full words. The two pairs have different values and cannot stand in for
        /// each other.
        /// </summary>
        public const string GpioHigh = "H";
        #endregion
        #region // RSSI Filter UI
        //AddRule
        public const string AddRule = "AddRule";
        //Tab  Rule Title
        //RuleName
        //Rename
        public const string RuleName = "RuleName";
        public const string Rename = "Rename";
        //Tab  Filter  Configurations
        //Antenna
        //DwellTime
        //PowerLevel
        //Frequency
        //Duration
        public const string Antenna = "Antenna";
        public const string DwellTime = "DwellTime";
        public const string PowerLevel = "PowerLevel";
        public const string Frequency = "Frequency";
        public const string Duration = "Duration";
        //Off
        //On
        //Yes
        //No
        //In
        //Out
        //Low
        //High
        public const string On = "On";
        public const string Off = "Off";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string In = "In";
        public const string Out = "Out";
        public const string Low = "Low";
        public const string High = "High";
        #endregion
        #region // Device Tab
        //SaveToRamAndFlashMode
        //SaveToRamOnlyMode
        //Seconds
        //Minute
        //Minutes
        public const string SaveToRamAndFlashMode = "SaveToRamAndFlashMode";
        /// <summary>
        /// The two save modes differ only in RamAndFlash versus RamOnly. Minute and Minutes are
        /// separate strings for the singular and the plural.
        /// </summary>
        public const string SaveToRamOnlyMode = "SaveToRamOnlyMode";
        public const string Seconds = "Seconds";
        public const string Minute = "Minute";
        public const string Minutes = "Minutes";
        //UI_Setting
        public const string Setting = "Setting";
        //UI_ReSet
        public const string Reset = "Reset";
        //UI_Settings
        public const string Sync = "Sync";
        //UI_Switch
        public const string Switch = "Switch";
        //UI_Variable
        public const string Variable = "Variable";
        #endregion
        #region //RF Tab
        public const string Configurations = "Configurations";
        public const string HIDBufferModeSettings = "HIDBufferModeSettings";
        public const string AntennaSettings = "AntennaSettings";
        public const string GpioPinsSettings = "GpioPinsSettings";
        public const string FixedFrequency = "FixedFrequency";
        //Dianostic
        public const string Diagnostic = "Diagnostic";
        public const string DiagnosticOpenFailed = "DiagnosticOpenFailed";
        public const string CarrierWaveSettings = "CarrierWaveSettings";
        public const string TxRandomDataSettings = "TxRandomDataSettings";
        #endregion
        #region // HEX and ASCII String Checking
        /// <summary>
        /// There are four length-check strings, one for each mix of Hex or Ascii with a general
        /// value or a password.
        /// </summary>
        public const string HexLengthCheck = "HexLengthCheck";
        public const string AsciiLengthCheck = "AsciiLengthCheck";
        public const string HexPasswordLengthCheck = "HexPasswordLengthCheck";
        public const string AsciiPasswordLengthCheck = "AsciiPasswordLengthCheck";
        #endregion
        #region // Frequency formula 軟體用
        /// <summary>
        /// FrequencyRangeFormula is a single string equal to its own name; it holds no formula
        /// itself.
        /// </summary>
        public const string FrequencyRangeFormula = "FrequencyRangeFormula";
        #endregion
        #region // Data Output Format
        /// <summary>
        /// &lt;TIMESTAMP&gt; and &lt;RSSI&gt; use the same bracketed form as the output-format
        /// tokens. &lt;CRLF&gt; is not a substring of &lt;CR&gt; or &lt;LF&gt;, nor the reverse,
        /// because CR is followed by &gt; in one and by L in the other.
        /// </summary>
        public const string TimestampSymbol = "<TIMESTAMP>";
        public const string RSSISymbol = "<RSSI>";
        //<CR>
        //<LF>
        //<CRLF>
        //<TAB>
        public const string CRSymbol = "<CR>";
        public const string LFSymbol = "<LF>";
        public const string CRLFSymbol = "<CRLF>";
        public const string TabSymbol = "<TAB>";

        /// <summary>
        /// Lowercase and Uppercase are word values. ConstRSSI below holds the number -50 as a
        /// string, so any arithmetic on it first needs parsing.
        /// </summary>
        public const string Lowercase = "Lowercase";
        public const string Uppercase = "Uppercase";
        #endregion
        #region // Const Value
        //SessionConsts.READ_DEF_RSSI
        //SessionConsts.LOCK_DEF_RSSI
        public const string ConstRSSI = "-50";
        #endregion    
        #endregion
        #region // QT900 UI
        //Tab        
        public const string AndReturn = "AndReturn";

        /// <summary>
        /// AndReturn and With are the only two entries in this region.
        /// </summary>
        public const string With = "With";
        #endregion        
        #region Message Define        
        public const string Device = "Device";
        public const string ConnectNotifyDescription = "ConnectNotifyDescription";
        public const string DisconnectNotifyDescription = "DisconnectNotifyDescription";
        /// <summary>
        /// The low-battery message is kept as three separate pieces, prefix, middle and suffix,
        /// rather than one string.
        /// </summary>
        public const string LowBatteryNotifyDescriptionPrefix = "LowBatteryNotifyDescriptionPrefix";
        public const string LowBatteryNotifyDescriptionMiddle = "LowBatteryNotifyDescriptionMiddle";
        public const string LowBatteryNotifyDescriptionSuffix = "LowBatteryNotifyDescriptionSuffix";
        public const string FactoryResetConfirm = "FactoryResetConfirm";
        public const string ResetToCustomDefaultConfirm = "ResetToCustomDefaultConfirm";                        
        public const string FirmwareUpdateFailed = "FirmwareUpdateFailed";
        public const string NameIsEmpty = "NameIsEmpty";
        public const string NameIsUsed = "NameIsUsed";        
        public const string ValueIsInvalid = "ValueIsInvalid";
        public const string ValueIsEmpty = "ValueIsEmpty";
        public const string CountIsOverflow = "CountIsOverflow";
        public const string ValueIsOverflow = "ValueIsOverflow";
        public const string ValueIsUsed = "ValueIsUsed";        
        public const string LoadConfigFail = "LoadConfigFail";
        public const string NotFoundConfig = "NotFoundConfig";
        #endregion
        #region // Common Define       
        public const string SelectOne = "SelectOne";        
        public const string Index = "Index";
        public const string Length = "Length";
        public const string Offset = "Offset";
        public const string Find = "Find";
        public const string Port = "Port";
        /// <summary>
        /// COMPort and Port are separate values, as are Bluetooth here and UI_Bluetooth below.
        /// </summary>
        public const string COMPort = "COMPort";
        public const string Bluetooth = "Bluetooth";
        /// <summary>
        /// The UI_ prefixed constants keep the prefix in their values too, so UI_SN holds UI_SN,
        /// not SN.
        /// </summary>
        public const string UI_Name = "UI_Name";
        public const string UI_SN = "UI_SN";
        public const string UI_Bluetooth = "UI_Bluetooth";
        public const string UI_FWVersion = "UI_FWVersion";
        public const string UI_Temperature = "UI_Temperature";
        public const string UI_Battery = "UI_Battery";
        public const string UI_ConnectionType = "UI_ConnectionType";
        public const string UI_GPIO = "UI_GPIO";
        #endregion
    }
}
