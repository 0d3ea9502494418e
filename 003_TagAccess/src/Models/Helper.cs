/*
 * Holds the settings models behind the reader screens. Small option types (HTTP posting, insert,
 * replace, inventory output) are plain property bags that round-trip through System.Text.Json with
 * Parse and ToString. ReaderSetting reads a connected UHF reader's configuration on a background
 * task into a ConfigID-to-string dictionary and then raises SyncFinishedEvent with a copy of that
 * dictionary. CustomDefaultSettings fills a per-model BaseSetting map from TagAccessConfig, while
 * PropertyUI, DataWedgeSettings, DeviceSettings and DiagnosticSettings group values and nested
 * configs for the UI.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Commands;
using System.Windows;
using System.Text.Json;
using System.Text.Json.Serialization;
using evroBex;
using evroBex.Reader;
using evroBex.Util;
using TagAccess.Models.Config;
using TagAccess.Utilities;

namespace TagAccess.Models
{
  /// <summary>
  /// JSON-backed settings for posting data over HTTP. The constructor values act as defaults,
  /// because deserialization builds the object with the parameterless constructor and then
  /// overwrites only the properties present in the JSON.
  /// </summary>
  public class HttpPost
  {
    public String URL { get; set; }
    public Int32 Interval { get; set; }

    public HttpPost()
    {
      URL = "";
      Interval = 2;
    }

    /// <summary>
    /// Property names are matched case-sensitively under the default serializer options, so a
    /// differently cased key is ignored and keeps its default. The JSON literal null yields a null
    /// result rather than an object.
    /// </summary>
    public static HttpPost Parse(String setting)
    {
      return JsonSerializer.Deserialize<HttpPost>(setting);
    }

    /// <summary>
    /// Indented output makes the text readable when stored or shown, and Parse accepts it back
    /// unchanged.
    /// </summary>
    public override String ToString()
    {
      var options = new JsonSerializerOptions
      {
        WriteIndented = true
      };

      return JsonSerializer.Serialize(this, options);
    }
  }

  /// <summary>
  /// JSON-backed pair of a position and the text to place there. Index defaults to 1 and Content to
  /// empty when the JSON omits them.
  /// </summary>
  public class Insert
  {
    public Int32 Index { get; set; }
    public String Content { get; set; }

    public Insert()
    {
      Index = 1;
      Content = "";
    }

    public static Insert Parse(String setting)
    {
      return JsonSerializer.Deserialize<Insert>(setting);
    }

    public override String ToString()
    {
      var options = new JsonSerializerOptions
      {
        WriteIndented = true
      };

      return JsonSerializer.Serialize(this, options);
    }
  }

  /// <summary>
  /// Inventory output options where every flag is the string "On" or "Off" rather than a bool, so
  /// callers compare text. TimestampFormat and OutputFormat hold templates whose field names sit in
  /// angle brackets.
  /// </summary>
  public class InventoryOptions
  {
    public String TidEnabled { get; set; }
    public String PcEnabled { get; set; }
    public String LastSeenEnabled { get; set; }
    public String FirstSeenEnabled { get; set; }
    public String A1CountEnabled { get; set; }
    public String A1LastSeenEnabled { get; set; }
    public String A1FirstSeenEnabled { get; set; }
    public String A2CountEnabled { get; set; }
    public String A2LastSeenEnabled { get; set; }
    public String A2FirstSeenEnabled { get; set; }
    public String A3CountEnabled { get; set; }
    public String A3LastSeenEnabled { get; set; }
    public String A3FirstSeenEnabled { get; set; }
    public String A4CountEnabled { get; set; }
    public String A4LastSeenEnabled { get; set; }
    public String A4FirstSeenEnabled { get; set; }
    public String TimestampFormat { get; set; }
    public String OutputFormat { get; set; }
    public String BeepOnReadEnabled { get; set; }

    public InventoryOptions()
    {
      TidEnabled = "Off";
      PcEnabled = "On";
      LastSeenEnabled = "Off";
      FirstSeenEnabled = "On";
      A1CountEnabled = "Off";
      A1LastSeenEnabled = "Off";
      A1FirstSeenEnabled = "Off";
      A2CountEnabled = "Off";
      A2LastSeenEnabled = "Off";
      A2FirstSeenEnabled = "Off";
      A3CountEnabled = "Off";
      A3LastSeenEnabled = "Off";
      A3FirstSeenEnabled = "Off";
      A4CountEnabled = "Off";
      A4LastSeenEnabled = "Off";
      A4FirstSeenEnabled = "Off";
      TimestampFormat = "<yyyy>/<MM>/<dd>T<HH>:<mm>:<ss>";
      OutputFormat = "<FirstSeen>,<EPC>,<RSSI>,<Count>";
      BeepOnReadEnabled = "On";
    }

    public static InventoryOptions Parse(String setting)
    {
      return JsonSerializer.Deserialize<InventoryOptions>(setting);
    }

    public override String ToString()
    {
      var options = new JsonSerializerOptions
      {
        WriteIndented = true
      };

      return JsonSerializer.Serialize(this, options);
    }
  }

  /// <summary>
  /// View-model base for an indented, clickable row in a property tree. Subclasses override OnClick
  /// to react to ClickCommand.
  /// </summary>
  public class PropertyUI
  {
    private DelegateCommand _clickCommand;

    public Int32 Level { get; set; }
    /// <summary>
    /// Only the left edge is indented, by Level steps. For example, Level 2 with the defaults
    /// (DefaultMargin 0, LevelMargin 35) gives 0 + 2 * 35 = 70. The value is recomputed on each
    /// read and raises no change notification.
    /// </summary>
    public Thickness MarginValue => new Thickness(DefaultMargin + Level * LevelMargin, 0, 0, 0);
    public Int32 DefaultMargin { get; set; }
    public Int32 LevelMargin { get; set; }

    /// <summary>
    /// The command is created on first access and the same instance is returned afterwards.
    /// </summary>
    public DelegateCommand ClickCommand => _clickCommand ?? (_clickCommand = new DelegateCommand(OnClick));

    public PropertyUI()
      : this(0)
    {
    }

    /// <summary>
    /// Indentation step is 35 units per level with no base offset until the caller changes
    /// DefaultMargin or LevelMargin.
    /// </summary>
    public PropertyUI(Int32 level)
    {
      DefaultMargin = 0;
      LevelMargin = 35;
      Level = level;
    }

    public override String ToString()
    {
      return String.Format("Level: {0}, DefaultMargin: {1}, LevelMargin: {2}", Level, DefaultMargin, LevelMargin);
    }

    public virtual void OnClick() { }
  }
  
  /// <summary>
  /// Collects a reader's configuration as display strings keyed by ConfigID. SyncSetting starts the
  /// read on a background task, the model-specific method fills Settings in a fixed order, and
  /// TriggerFinishedEvent hands subscribers a copy.
  /// </summary>
  public class ReaderSetting : BaseDisposable
  {
    /// <summary>
    /// The last background sync task, which ExecuteTask waits on before starting another.
    /// </summary>
    private Task taskReader;

    public Dictionary<ConfigID, String> Settings;
    
    public DeviceType Model { get; set; }

    /// <summary>
    /// Raised from the background task, not the caller's thread, so UI subscribers must marshal
    /// back themselves.
    /// </summary>
    public EventHandler<Events.ReaderSettingEventArgs> SyncFinishedEvent;

    /// <summary>
    /// Set to true inside the task and checked between reads. Setting it to false from outside
    /// makes the running sync stop at its next check without raising SyncFinishedEvent.
    /// </summary>
    public Boolean IsSyncing { get; set; }

    public AntennaSettings AntennaSettings = new AntennaSettings();

    public ReaderSetting()
    {
      Settings = new Dictionary<ConfigID, String>();
      IsSyncing = false;
    }

    ~ReaderSetting()
    {
      Dispose(false);
    }

    /// <summary>
    /// Returns at once. Models other than RP902 and RM300P get an empty Settings and a finished
    /// event right away.
    /// </summary>
    public void SyncSetting(UHFReader reader)
    {
      if (IsSyncing)
      {
        Logger.Warn("Syncing, skip the request");
        return;
      }

      ExecuteTask(() =>
      {
        IsSyncing = true;
        Model = reader.DeviceType;

        switch (Model)
        {
          case DeviceType.RP902:
            SyncRP902(reader);
            break;

          case DeviceType.RM300P:
            SyncRM300P(reader);
            break;

          default:
            Settings.Clear();
            TriggerFinishedEvent();
            break;
        }
      });
    }

    /// <summary>
    /// Each value is read from the reader and stored before the stop flag is checked, so a stop
    /// request lets the current read finish. Any exception is logged, no event is raised, and
    /// IsSyncing is reset.
    /// </summary>
    private void SyncRP902(UHFReader reader)
    {
      Logger.Info("+++ Reader Setting Syncing RP902");

      // Cleared first because Add uses Dictionary.Add, which throws on a key that is already
      // present.
      Settings.Clear();      
      
      try
      {
        Add(ConfigID.DeviceName, reader.DeviceName);
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.Port, reader.Address);
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.ConnectionType, reader.ConnectType.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.ConnectState, reader.ConnectState.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.SerialNumber, reader.SerialNumber);
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.FirmwareVersion, reader.Version);
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.SKU, reader.SKU.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.BluetoothMAC, General.ConvertMACFormat(reader.MacAddress));
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.GlobalBand, reader.BaseUHF.GlobalBand.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.Beeper, reader.Beeper.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.Vibrator, reader.Vibrator.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        // The device clock is stored in a fixed year/month/day 24-hour text form.
        Add(ConfigID.SyncDeviceTime, reader.Time.ToString("yyyy/MM/dd HH:mm:ss"));
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        // Only 30 seconds and whole minutes of 0, 1, 2, 3, 5 or 10 are recognised. For example, 0
        // minutes 30 seconds is stored as "0.5" and 5 minutes as "5", while 4 minutes adds no
        // AutoScreenOffTime entry at all.
        var minutes = (Byte) reader.ScreenOffTime.Minutes;
        if (reader.ScreenOffTime.Seconds == 30)
          Add(ConfigID.AutoScreenOffTime, "0.5");
        else
          switch (minutes)
          {
            case 0:
            case 1:
            case 2:
            case 3:
            case 5:
            case 10:
              Add(ConfigID.AutoScreenOffTime, minutes.ToString());
              break;
          }
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.AutoPowerOffTime, reader.AutoOffTime.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.SwitchOperationMode, reader.OperatingMode.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.ReadMode, reader.ReadMode.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.DataFormat, reader.DataFormat.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.DataTerminator, reader.DataTerminator.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.DataInfo, reader.DataInfo.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        // Offset and length are stored as two entries, and the stop check covers both.
        var dataRange = reader.DataRange;
        Add(ConfigID.DataRange_Offset, dataRange.Offset.ToString());
        Add(ConfigID.DataRange_Length, dataRange.Length.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        TriggerFinishedEvent();
      }
      catch (Exception ex)
      {
        Logger.Error(String.Format("SyncRP902 Exception: {0}", ex));
      }

      IsSyncing = false;
      Logger.Info("--- Reader Setting Syncing RP902");
    }

    /// <summary>
    /// Follows the same read, store and check pattern as SyncRP902, with RM300P-specific keys such
    /// as region, temperature limits, antennas and frequencies.
    /// </summary>
    private void SyncRM300P(UHFReader reader)
    {      
      Logger.Info("+++ Reader Setting Syncing RM300P");

      Settings.Clear();
      
      try
      {
        Add(ConfigID.DeviceName, reader.DeviceName);
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.Port, reader.Address);
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.ConnectionType, reader.ConnectType.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.ConnectState, reader.ConnectState.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.SerialNumber, reader.SerialNumber);
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.FirmwareVersion, reader.Version);
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.SKU, reader.SKUID.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.BluetoothMAC, reader.MacAddress);
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.Region, reader.Region.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        // The raw value is divided by ten, so a reading of 650 becomes "65" and 655 becomes
        // "65.5".
        Add(ConfigID.AmbientTempProtection, (Single.Parse(reader.AmbientTempProtection.ToString()) / 10.0).ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.PATempProtection, (Single.Parse(reader.PATempProtection.ToString()) / 10.0).ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.UartBaudRate, reader.UartBaudRate.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        // A raw value of 1 means RAM only, and any other value means RAM and flash.
        Add(ConfigID.CfgStorageMode, Convert.ToByte(reader.CfgStorageMode) == 1 ? "SaveToRamOnlyMode" : "SaveToRamAndFlashMode");
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }
        
        // Antenna ids are 1-based, running from 1 up to the count returned for this device type.
        // Each antenna's state, dwell time and power level are read one at a time and appended to
        // AntennaSettings. The whole collection is stored as a single Antenna entry, and no stop
        // check runs inside the loop.
        int antennaAmount = General.GetAntennaSupportedList(reader.DeviceType);

        for (int id = 1; id <= antennaAmount; id++)
        {
          var state = reader.GetAntennaState(id);
          var setting = reader.GetAntennaSetting(id);
          var antenna = new AntennaSetting
          {
              Id = id,
              State = state.State.ToString(),
              DwellTime = Int32.Parse(setting.DwellTime.ToString()),
              PowerLevel = Int32.Parse(setting.PowerLevel.ToString())
          };
          AntennaSettings.Add(antenna);
        }

        Add(ConfigID.Antenna, AntennaSettings.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        // These three switches and LbtSetting map a raw 1 to "On" and anything else to "Off".
        Add(ConfigID.BiStaticAntenna, Convert.ToByte(reader.BiStaticAntenna) == 1 ? "On" : "Off");
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.AntennaSwitchMode, Convert.ToByte(reader.AntennaSwitchMode) == 1 ? "On" : "Off");
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.FrequencySwitchMode, Convert.ToByte(reader.FreqSwitchMode) == 1 ? "On" : "Off");
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        // Only the first Number entries of the frequency array are used. They are joined with ", "
        // and the trailing separator is trimmed, so three entries give "a, b, c" and zero entries
        // give an empty string.
        evroBex.Device.Params.FixedFrequency freq = reader.FixedFreq;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < freq.Number; i++)
        {
          sb.Append(freq.Frequency[i].ToString() + ", ");
        }
        if (sb.Length > 2)
          sb.Remove(sb.Length - 2, 2);
        Add(ConfigID.FixedFrequency, sb.ToString());
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        Add(ConfigID.LbtSetting, Convert.ToByte(reader.LbtSetting) == 1 ? "On" : "Off");
        if (!IsSyncing)
        {
          Logger.Warn("Sync Stoped");
          return;
        }

        TriggerFinishedEvent();
      }
      catch (Exception ex)
      {
        Logger.Error(String.Format("SyncRM300P Exception: {0}", ex));
      }

      IsSyncing = false;
      Logger.Info("--- Reader Setting Syncing RM300P");
    }

    /// <summary>
    /// Adding an id that is already present throws, and the exception ends the sync in the caller's
    /// catch. After Dispose sets Settings to null, the call does nothing.
    /// </summary>
    public void Add(ConfigID id, String value)
    {
      Settings?.Add(id, value);
    }

    /// <summary>
    /// Subscribers get their own copy of the settings in the event args, so a later sync clearing
    /// Settings does not empty what they received. A failure while copying is logged and the event
    /// is still raised with whatever was copied.
    /// </summary>
    private void TriggerFinishedEvent()
    {
      var eHandler = SyncFinishedEvent;
      var args = new Events.ReaderSettingEventArgs
      {
        Model = Model
      };
      try
      {
        foreach (var set in Settings)
        {
          args.Add(set.Key, set.Value);

        }
      }
      catch (Exception ex)
      {
        Logger.Error(String.Format("Trigger finish event exception: {0}", ex));
      }

      eHandler?.Invoke(this, args);

      IsSyncing = false;
    }

    private void WaitTask()
    {
      taskReader?.Wait();
    }

    /// <summary>
    /// Blocks the calling thread until the previous task ends, so at most one sync task runs per
    /// instance.
    /// </summary>
    private void ExecuteTask(Action action)
    {
      WaitTask();
      
      taskReader = Task.Run(action);
    }

    /// <summary>
    /// Suppresses finalization because the managed dictionary has already been released here.
    /// </summary>
    public override void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    // Protected implementation of Dispose pattern.
    protected override void Dispose(Boolean disposing)
    {
      // Repeated calls are ignored after the first. The same steps run whether called from Dispose
      // or the finalizer.
      if (_disposed) return;

      // Free any other managed objects here.
      if (Settings != null)
      {
        Settings.Clear();
        Settings = null;
      }

      _disposed = true;
    }
  }

  /// <summary>
  /// JSON-backed text substitution with a Target and a Value, both defaulting to empty.
  /// </summary>
  public class Replace
  {
    public String Target { get; set; }
    public String Value { get; set; }

    public Replace()
    {
      Target = "";
      Value = "";
    }

    public static Replace Parse(String setting)
    {
      return JsonSerializer.Deserialize<Replace>(setting);
    }

    public override String ToString()
    {
      var options = new JsonSerializerOptions
      {
        WriteIndented = true
      };

      return JsonSerializer.Serialize(this, options);
    }
  }

  /// <summary>
  /// Per-model map of default settings loaded from TagAccessConfig.
  /// </summary>
  public class CustomDefaultSettings
  {
    private Dictionary<ConfigID, BaseSetting> _properties;

    public DeviceType Model { get; set; }

    /// <summary>
    /// The dictionary is created on first access, so Release and Add never see null.
    /// </summary>
    public Dictionary<ConfigID, BaseSetting> Properties => _properties ?? (_properties = new Dictionary<ConfigID, BaseSetting>());

    public CustomDefaultSettings(DeviceType model)
    {
      Model = model;
    }

    ~CustomDefaultSettings()
    {
      Release();
    }

    /// <summary>
    /// Existing entries are dropped first. Only RP902 and RM300P have config sections, so any other
    /// model ends with an empty map.
    /// </summary>
    public void SyncWithConfig(TagAccessConfig config)
    {
      Release();

      switch (Model)
      {
        case DeviceType.RP902:
          foreach (var s in config.CustomDefaultSettingsConfig.RP902.ToBaseSettings())
          {
            Add(s.Key, s.Value);
          }
          break;

        case DeviceType.RM300P:
          foreach (var s in config.CustomDefaultSettingsConfig.RM300P.ToBaseSettings())
          {
            Add(s.Key, s.Value);
          }
          break;
      }
    }

    /// <summary>
    /// An existing id is overwritten rather than throwing, unlike ReaderSetting.Add.
    /// </summary>
    public void Add(ConfigID id, BaseSetting setting)
    {
      if (Properties.ContainsKey(id))
        Properties[id] = setting.Copy();
      else
        Properties.Add(id, setting);
    }

    public void Release()
    {
      Properties.Clear();
    }
  }

  /// <summary>
  /// Groups the active profile name, the profile list and the three output and editing configs.
  /// Each starts as a fresh default instance, and the active profile is "Default".
  /// </summary>
  public class DataWedgeSettings
  {
    public String ActiveProfile { get; set; }
    public List<String> Profiles { get; set; }
    public DataOutputInterfaceConfig DataOutputInterfaceConfig { get; set; }
    public DataOutputOptionsConfig DataOutputOptionsConfig { get; set; }
    public DataEditingOptionsConfig DataEditingOptionsConfig { get; set; }

    public DataWedgeSettings()
    {
      ActiveProfile = "Default";
      Profiles = new List<String>();
      DataOutputInterfaceConfig = new DataOutputInterfaceConfig();
      DataOutputOptionsConfig = new DataOutputOptionsConfig();
      DataEditingOptionsConfig = new DataEditingOptionsConfig();
    }
  }

  /// <summary>
  /// The constructor passes the same model to CustomDefaultSettings. HomeDeviceSettings stays null
  /// until it is assigned.
  /// </summary>
  public class DeviceSettings
  {
    public DeviceType Model { get; set; }
    public HomeDeviceSettings HomeDeviceSettings { get; set; }
    public CustomDefaultSettings CustomDefaultSettings { get; set; }

    public DeviceSettings(DeviceType model)
    {
      Model = model;
      CustomDefaultSettings = new CustomDefaultSettings(Model);
    }
  }

  /// <summary>
  /// Holds the carrier-wave and random-data transmit configs, each starting as a default instance.
  /// </summary>
  public class DiagnosticSettings
  {
    public CarrierWaveConfig CarrierWaveConfig { get; set; }
    public TxRandomDataConfig TxRandomDataConfig { get; set; }

    public DiagnosticSettings()
    {
      CarrierWaveConfig = new CarrierWaveConfig();
      TxRandomDataConfig = new TxRandomDataConfig();
    }
  }
}
