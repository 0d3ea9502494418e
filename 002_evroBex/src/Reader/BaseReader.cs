using System;
using System.Collections.Generic;

using evroBex.Device;
using evroBex.Device.Params;
using evroBex.Diagnositics;
using evroBex.Params;
using evroBex.Transport;
using evroBex.UHF;
using evroBex.UHF.Module;
using evroBex.Util;
using evroBex.Util.Diagnotics;

namespace evroBex.Reader
{
	/// <summary>
	/// Provides base class for all readers.
	/// </summary>
	public abstract class BaseReader : BaseDisposable, IReader
	{
		#region Constants
		/// <summary>
		/// The default value for battery level checking interval.
		/// (3 seconds)
		/// </summary>
		private const int DEFAULT_BATTERY_CHECK_INTERVAL = 3000;

		/// <summary>
		/// The default value for retrying after an exception.
		/// There exists an exceptional case that lowBatteryException cannot be caught for 'Disconnect' command.
		/// For preventing an infinite loop on the retry. (maximum count : 3)
		/// </summary>
		private const int RETRY_COUNT = 3;
		#endregion Constants

		#region Variables
		/// <summary>
		/// Variable that indicate TAG when writing log.
		/// </summary>
		protected string TAG = "BaseReader";

		/// <summary>
		/// The list is static, so one list is shared by every reader in the process.
		/// ClearDetectedPortList empties it for all of them.
		/// </summary>
		internal static List<string> _detectedPortList = new List<string>();

		/// <summary>
		/// Serializes every device command made through this reader. Monitor locks are reentrant,
		/// so CheckError and Disconnect running inside a locked accessor do not block the thread
		/// that already holds the lock.
		/// </summary>
		private object _lockDevice = new object();

		/// <summary>
		/// ConnectState, read-only property.
		/// </summary>
		private volatile ConnectState _connectState;
		#endregion Variables

		#region Fields
		/// <summary>
		/// serial number
		/// </summary>
		protected string _serialNo;

		/// <summary>
		/// firmware version
		/// </summary>
		protected string _fwVersion;

		/// <summary>
		/// mechanism for exceptions
		/// </summary>
		protected int _failCount;

		/// <summary>
		/// Normally, if 'disconnect' is executed more than once, an exception occurs.
		/// This flag is used to distinguish this accidental case from the unexpected cause of exception.
		/// </summary>
		protected bool _isDisconnecting;

		/// <summary>
		/// Time of the last counted failure or reset.
		/// </summary>
		protected DateTime _lastTime;
		#endregion Fields

		#region Properties
		/// <summary>
		/// Read once flag of the display tags setting.
		/// </summary>
		protected bool ReadOnce { get; set; }

		/// <summary>
		/// Beep and vibrate flag of the display tags setting.
		/// </summary>
		protected bool BeepAndVibrate { get; set; }

		/// <summary>
		/// DeviceName, read-only property.
		/// </summary>
		public string DeviceName
		{
			// The naming and address properties forward to the transport. Their setters are
			// internal, so only this assembly changes them.
			get { return BaseTransport.DeviceName; }
			internal set { BaseTransport.DeviceName = value; }
		}

		/// <summary>
		/// DeviceType, read-only property.
		/// </summary>
		public DeviceType DeviceType
		{
			get { return BaseTransport.DeviceType; }
			internal set { BaseTransport.DeviceType = value; }
		}

		/// <summary>
		/// get firmware version string.
		/// </summary>
		public string Version { get { return _fwVersion; } }

		/// <summary>
		/// get serialNo string.
		/// </summary>
		public string SerialNumber { get { return _serialNo; } }
		
		/// <summary>
		/// current protocol's functions.
		/// </summary>
		public evroBex.Protocol.IProtocol Protocol { get { return BaseDevice.Protocol; } }
		
		/// <summary>
		/// lastError, read-write property.(if success then having NoError)
		/// </summary>
		public ResultCode LastError { get; set; }
		
		/// <summary>
		/// action state(play, stop, hold,...)
		/// </summary>
		public ActionState ActionState { get; internal set; }
		
		// Properties - Transport
		/// <summary>
		/// BD_ADDR of Bluetooth or COM port name of serial
		/// </summary>
		public string Address
		{
			get { return BaseTransport.Address; }
			internal set { BaseTransport.Address = value; }
		}

		/// <summary>
		/// BD_MAC of Bluetooth
		/// </summary>
		public string MacAddress
		{
			get { return BaseTransport.MacAddress; }
			internal set { BaseTransport.MacAddress = value; }
		}

		/// <summary>
		/// return current transport's functions.
		/// </summary>
		public BaseTransport BaseTransport { get; protected set; }

		/// <summary>
		/// ConnectType, read-only property.
		/// </summary>
		public ConnectType ConnectType { get { return BaseTransport.ConnectType; } }

		/// <summary>
		/// ConnectState, read-only property.
		/// </summary>
		public ConnectState ConnectState { get { return BaseTransport.ConnectState; } }
		
		// Properties - Device
		/// <summary>
		/// return current device's functions.
		/// </summary>
		protected BaseDevice BaseDevice { get; set; }
		
		// Properties - UHF
		/// <summary>
		/// return current UHF's fuctions
		/// </summary>
		public BaseUHF BaseUHF { get; protected set; }

		/// <summary>
		/// return current UHF module's functions
		/// </summary>
		internal ModuleUHFRM300P ModuleUHFRM300P { get; private set; }
		#endregion Properties

		#region Additional Property
		/// <summary>
		/// How long does the reader wait after receiving the command?
		/// Property value can be modified.
		/// </summary>
		public int CheckInterval { get; set; }

		/// <summary>
		/// Flag for indicating the transport is connected.
		/// </summary>
		public bool IsConnected { get { return (ConnectState == ConnectState.Connected); } }
		#endregion Additional Property
		
		#region Constructor
		/// <summary>
		/// Create the BaseReader
		/// </summary>
		/// <param name="baseTransport">BaseSerial or BaseBT</param>
		public BaseReader(BaseTransport baseTransport)
		{
			BaseTransport = baseTransport;

			// Subclasses assign BaseDevice and may set BaseUHF through AllocateUHF. Until they do,
			// Connect and Disconnect report InvalidModule.
			BaseDevice = null;
			BaseUHF = null;

			// The field starts Disconnected. The public ConnectState property reads the
			// transport's state, not this field.
			_connectState = ConnectState.Disconnected;
			ActionState = ActionState.Stop;

			_serialNo = "";
			_fwVersion = "";

			LastError = ResultCode.NoError;
			
			// With a null transport the reader gets no state callbacks and ModuleUHFRM300P stays
			// null. Members that read BaseTransport, such as Address, DeviceType, ToString and the
			// logging in Connect and Disconnect, would then throw NullReferenceException.
			if (BaseTransport != null)
			{
				BaseTransport.ConnectStateEvent += new EventHandler<ConnectStateEventArgs>(TransportConnectStateEvent);

				// The reader and the transport hold the same ModuleUHFRM300P instance.
				ModuleUHFRM300P = new UHF.Module.ModuleUHFRM300P(this);
				BaseTransport.ModuleUHFRM300P = ModuleUHFRM300P;
			}

			// Defaults to 3000 ms, and callers may change it at any time.
			CheckInterval = DEFAULT_BATTERY_CHECK_INTERVAL;

			_failCount = 0;
			// Starts the failure clock at construction time.
			_lastTime = DateTime.Now;
			_isDisconnecting = false;
		}

		/// <summary>
		/// Call dispose for abondoning any garbages
		/// </summary>
		~BaseReader()
		{
			// Dispose(false) only marks the reader as disposed. The transport, UHF object and
			// device are released only through Dispose().
			Dispose(false);
		}
		#endregion Constructor

		#region AbstractMethods
		/// <summary>
		/// Initialize the reader.
		/// </summary>
		/// <returns>true on success, otherwise false.</returns>
		protected abstract bool InitReader();

		/// <summary>
		/// Handles the connection state change of the transport.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event arguments</param>
		protected abstract void TransportConnectStateEvent(object sender, ConnectStateEventArgs e);
		#endregion AbstractMethods

		#region PrivateMethods
		/// <summary>
		/// Chooses the BaseUHF implementation for a module type number. Each created object
		/// receives this reader.
		/// </summary>
		protected void AllocateUHF(int value)
		{
			// Only the low 8 bits of value select the module, so n and 256 + n pick the same type.
			// A value that matches no case leaves BaseUHF as it was. None and RM100 both set it to
			// null.
			ModuleUHFType moduleUHFType = (ModuleUHFType)(byte)value;

			switch (moduleUHFType)
			{
				case ModuleUHFType.None:
					BaseUHF = null;
					break;

				case ModuleUHFType.ST25RU3993:
					BaseUHF = new UHF.UHFST25RU3993(this);
					break;

				case ModuleUHFType.RM100:
					BaseUHF = null;
					break;

				case ModuleUHFType.RM300P:
					BaseUHF = new UHFRM300P(this);
					break;
			}
		}
		#endregion PrivateMethods

		#region InheritedMethods
		/// <summary>
		/// Attempt to connect to the device.
		/// </summary>
		/// <returns>true on success, otherwise false.</returns>
		public bool Connect()
		{
			uniLogger.T(TAG, " +++ Connect() " + BaseTransport.Address);

			bool retVal = false;

			// BaseDevice is null until a subclass assigns it. Until then, Connect fails with
			// InvalidModule before the transport is touched.
			if (BaseDevice == null)
			{
				LastError = ResultCode.InvalidModule;
				uniLogger.E(TAG, "Connect() - Failed to invalid module object");
			}
			else
			{
				if (BaseTransport.Connect() == false)
				{
					// LastError is set, but CheckError is not called, so a failed connect does not
					// add to the failure count.
					LastError = ResultCode.ConnectFail;
					uniLogger.E(TAG, "Connect() - Failed to connect device");
				}
				else
				{
					// Clearing the flag here re-arms Disconnect, and this is the only place that
					// does so. LastError is not reset on success, so it can still hold an older
					// failure.
					_isDisconnecting = false;
					uniLogger.I(TAG, "Connected");

					retVal = true;
				}
			}

			uniLogger.T(TAG, " --- Connect() " + BaseTransport.Address);

			return retVal;
		}

		/// <summary>
		/// Disconnect the device
		/// </summary>
		public void Disconnect()
		{
			uniLogger.T(TAG, " +++ Disconnect() " + BaseTransport.Address);

			// There are three outcomes: no device gives InvalidModule; a disconnect already done
			// only logs; otherwise the transport is disconnected. This makes repeated calls from
			// CheckError, FactoryReset and OperatingMode harmless after the first.
			if (BaseDevice == null)
			{
				LastError = ResultCode.InvalidModule;
				uniLogger.E(TAG, "Disconnect() - Failed to invalid module object");
			}
			else if (_isDisconnecting == true)
			{
				// 인식한 디바이스를 사용하고 disable하지 않은 상태에서
				// 다시 인식 락을 놓으면 이 루틴을 타게 됨.
				uniLogger.D(TAG, "Disconnect() - Already disconnect!!!");
			}
			else
			{
				// Terminate the underlying transport
				if (BaseTransport != null)
				{
					uniLogger.T(TAG, "Trigger transport disconnect");

					// The flag is set only after BaseTransport.Disconnect returns. If that call
					// throws, the flag stays false and a later Disconnect tries again. Only a
					// successful Connect clears it.
					BaseTransport.Disconnect();

					// reset connection state
					_isDisconnecting = true;
				}

				uniLogger.I(TAG, "Disconnected");
			}

			uniLogger.T(TAG, " --- Disconnect() " + BaseTransport.Address);
		}

		internal void ClearDetectedPortList()
		{
			_detectedPortList.Clear();
		}

		// Internal
		/// <summary>
		/// For supporting multiple commands. True : cached messagebox reading to set multiple commands, otherwise false.
		/// </summary>
		internal bool MultiCmdFlag
		{
			set
			{
				lock (_lockDevice)
				{
					try
					{
						// The device flag is set first. If the device throws, the transport is
						// never touched. If the transport throws, the device keeps the new value,
						// and the two flags then differ.
						BaseDevice.MultiCmdFlag = value;
						BaseTransport.MultiCmdFlag = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set multiple commands flag ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set Multiple Commands Flag() - [{0}]", value));
			}
		}

		/// <summary>
		/// Gets the beeper state.
		/// </summary>
		/// <returns>Returns Off if the state is off, otherwise On.</returns>
		public BeeperState Beeper
		{
			get
			{
				BeeperState retVal = BeeperState.Off;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.Beeper;
					}
					catch (ReaderException e)
					{
						// Every locked accessor in this class follows the same pattern. A
						// ReaderException stores its code in LastError, counts a failure (which
						// may disconnect), is logged and is rethrown. Other exception types,
						// including NullReferenceException when BaseDevice is unset, pass through
						// without being counted. Successful calls leave LastError and the failure
						// count unchanged.
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get beeper [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get Beeper() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.Beeper = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set beeper ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set Beeper() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Gets the vibrator state.
		/// </summary>
		/// <returns>Returns Off if the state is off, otherwise On.</returns>
		public VibratorState Vibrator
		{
			get
			{
				VibratorState retVal = VibratorState.Off;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.Vibrator;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get vibrator [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get Vibrator() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.Vibrator = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set vibrator ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set Vibrator() - [{0}]", value));
			}
		}

		/// <summary>
		/// Gets the state of battery.
		/// </summary>
		/// <returns>Returns the battery level as a percentage where 0 indicates no power and 100 indicates full power.</returns>
		public int BatteryState
		{
			get
			{
				int retVal = 0;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.BatteryState;
						// BatteryStateEvent fires on every successful read, before the low-battery
						// check. Both events run synchronously on the calling thread while
						// _lockDevice is held. A handler that waits for another thread which calls
						// into this reader will therefore never return.
						TriggerBatteryStateEvent(retVal, null);
						
						// The check is strictly below, so a level equal to LowBatteryLevel raises
						// no notification. The notification carries the level as its data.
						if (retVal < BaseDevice.LowBatteryLevel)
						{
							TriggerNotifyEvent(NotificationState.LowBattery, retVal);
						}
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get battery [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get BatteryState() - [{0}]", retVal));
				return retVal;
			}
		}

		/// <summary>
		/// Get or set the reader time
		/// </summary>
		/// <value>A System.DateTime that represents the time of the reader.</value>
		public DateTime Time
		{
			get
			{
				DateTime retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.Time;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get time [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get Time() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.Time = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set time ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set Time() - [{0}]", value));
			}
		}

		/// <summary>
		/// Gets the supported of Auto Off Time.
		/// </summary>
		/// <returns>Returns the supported Auto Off Time.</returns>
		public int[] AutoOffTimeList
		{
			get
			{
				// Unlike the other accessors, this one takes no lock and counts no failures. Any
				// exception from BaseDevice reaches the caller unchanged.
				return BaseDevice.AutoOffTimeList;
			}
		}

		/// <summary>
		/// Gets or Sets the auto poweroff timeout.
		/// </summary>
		/// <returns>A System.Int32 that represents the timeout value in milliseconds.</returns>
		public int AutoOffTime
		{
			get
			{
				int retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.AutoOffTime;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get auto off time [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get AutoOffTime() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.AutoOffTime = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set auto off time ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set AutoOffTime() - [{0}]", value));
			}
		}

		/// <summary>
		/// Send factory reset command.
		/// </summary>
		/// <returns>ResultCode.NoError if successful</returns>
		public ResultCode FactoryReset()
		{
			lock (_lockDevice)
			{
				try
				{
					BaseDevice.FactoryReset();
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to factory reset [{0}]", LastError));
					return LastError;
				}

				uniLogger.I(TAG, "FactoryReset()");

				// The reader is disconnected after every successful reset, while _lockDevice is
				// still held. On failure the code is returned, and whether the link drops is left
				// to CheckError.
				Disconnect();
				return ResultCode.NoError;
			}
		}

		/// <summary>
		/// Get SKU.
		/// </summary>
		/// <returns>SaleType</returns>
		public SKUType SKU
		{
			get
			{
				SKUType retVal = SKUType.Unknown;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.SKU;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get SKU [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("SKU() - [{0}]", retVal));
				return retVal;
			}
		}

		/// <summary>
		/// Get the RFID module's temperature
		/// </summary>
		public double Temperature
		{
			get
			{
				double retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.Temperature;
						// TemperatureEvent fires on every successful read, on the calling thread
						// and inside the lock, before the value is logged and returned.
						TriggerTemperatureEvent(retVal, null);
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get temperature [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Temperature() - [{0}]", retVal));
				return retVal;
			}
		}

		/// <summary>
		/// Get or set the ReadMode
		/// </summary>
		/// <value>A System.Device.ReadMode that represents the read mode of the reader.</value>
		public ReadMode ReadMode
		{
			get
			{
				ReadMode retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.ReadMode;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get read mode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get ReadMode() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.ReadMode = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set read mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set ReadMode() - [{0}]", value));
			}
		}

		/// <summary>
		/// Get or set the RFID module's FindDevice
		/// </summary>
		/// <value>A System.Device.Params.FindDevice that represents the find device of the reader.</value>
		public FindDevice FindDevice
		{
			// Only the setter is public; the getter is limited to this assembly.
			internal get
			{
				FindDevice retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.FindDevice;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get find device mode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get FindDevice() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.FindDevice = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set find device mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set FindDevice() - [{0}]", value));
			}
		}

		/// <summary>
		/// Get or set the Operating Mode
		/// </summary>
		/// <value>A System.Device.OperatingMode that represents the OperatingMode of the reader.</value>
		public OperatingMode OperatingMode
		{
			get
			{
				OperatingMode retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.OperatingMode;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get operating mode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get OperatingMode() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.OperatingMode = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set operating mode ({0}) [{1}]", value, LastError));
						throw e;
					}

					uniLogger.I(TAG, String.Format("Set OperatingMode() - [{0}]", value));
					// A successful mode change always ends the connection, inside the lock. A
					// failed change rethrows before reaching this point and leaves the link up,
					// unless CheckError dropped it.
					Disconnect();
				}
			}
		}

		/// <summary>
		/// Get or set the Data Format
		/// </summary>
		/// <value>A System.Device.DataFormat that represents the data format of the reader.</value>
		public DataFormat DataFormat
		{
			get
			{
				DataFormat retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.DataFormat;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get data format [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get DataFormat() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.DataFormat = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set data format mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set DataFormat() - [{0}]", value));
			}
		}

		/// <summary>
		/// Get or set the Data Info
		/// </summary>
		/// <value>A System.Device.DataInfo that represents the data info of the reader.</value>
		public DataInfo DataInfo
		{
			get
			{
				DataInfo retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.DataInfo;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get data info [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get DataInfo() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.DataInfo = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set data info mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set DataInfo() - [{0}]", value));
			}
		}

		/// <summary>
		/// Get or set the Data Range
		/// </summary>
		/// <value>A System.Device.DataRange that represents the data range of the reader.</value>
		public DataRange DataRange
		{
			get
			{
				DataRange retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.DataRange;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get data range [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get DataRange() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.DataRange = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set data range mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set DataRange() - [{0}]", value));
			}
		}

		/// <summary>
		/// Get or set the Data Terminator
		/// </summary>
		/// <value>A System.Device.DataTerminator that represents the data terminator of the reader.</value>
		public DataTerminator DataTerminator
		{
			get
			{
				DataTerminator retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.DataTerminator;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get data terminator [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get DataTerminator() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.DataTerminator = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set data terminator mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set DataTerminator() - [{0}]", value));
			}
		}

		/// <summary>
		/// Get or set the Display Output
		/// </summary>
		/// <value>A System.Device.Params.DisplayOutput that represents the display output of the reader.</value>
		public DisplayOutput DisplayOutput
		{
			// Write-only: the display output cannot be read back through this class.
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.DisplayOutput = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set display output ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set DisplayOutput() - [{0}]", value));
			}
		}

		/// <summary>
		/// Set the Display Tags
		/// </summary>
		/// <value>A System.Device.Params.DisplayTags that represents the display output of the reader.</value>
		public DisplayTags DisplayTags
		{
			set
			{
				lock (_lockDevice)
				{
					try
					{
						// Both flags are stored in this reader for subclasses to use, and nothing
						// is sent to the device here.
						ReadOnce = value.ReadOnce;
						BeepAndVibrate = value.BeepAndVibrate;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set display tags ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set DisplayTags() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Get or set the Screen Off Time
		/// </summary>
		/// <value>A System.Device.Params.ScreenOffTime that represents the screen off time of the reader.</value>
		public ScreenOffTime ScreenOffTime
		{
			get
			{
				ScreenOffTime retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.ScreenOffTime;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get screen off time [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get ScreenOffTime() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						// Seconds above 59 are moved into minutes before the value is sent, so the
						// device only gets 0 to 59 seconds. For example, 2 minutes 130 seconds
						// becomes 4 minutes 10 seconds. Values of 59 seconds or less pass through
						// unchanged.
						if (value.Seconds > 59)
						{
							int minutes = value.Minutes;

							int seconds = value.Seconds;
							minutes += (seconds / 60);

							// Minutes go back into a byte, so the total is capped at 255 and the
							// seconds remainder is kept. For example, 254 minutes 180 seconds
							// gives 257, which becomes 255 minutes 0 seconds. Without the cap the
							// byte cast would turn 257 into 1.
							if (minutes > 255)
							{
								minutes = 255;
							}

							seconds %= 60;

							// The rewritten value is also what the success and failure logs show.
							value.Minutes = (byte)minutes;
							value.Seconds = (byte)seconds;
						}

						BaseDevice.ScreenOffTime = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set screen off time ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set ScreenOffTime() - [{0}]", value));
			}
		}

		/// <summary>
		/// Get the model name
		/// </summary>
		/// <returns>model name</returns>
		public string ModelName
		{
			get
			{
				string retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.ModelName;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get model name [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, "Get ModelName() - [" + retVal + "]");
				return retVal;
			}
		}

		/// <summary>
		/// Get SKU.
		/// </summary>
		/// <returns>SaleType</returns>
		public SKUId SKUID
		{
			get
			{
				SKUId retVal = SKUId.Unknown;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.SKUID;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get SKU ID [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("SKUID() - [{0}]", retVal));
				return retVal;
			}
		}

		/// <summary>
		/// Get the sdk version(version of sdk library)
		/// </summary>
		/// <value>A System.String that represents the SDK version of the reader.</value>
		public string SdkVersion
		{
			get
			{
				string retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.SdkVersion;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get sdk version [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, "Get SdkVersion() - [" + retVal + "]");
				return retVal;
			}
		}

		/// <summary>
		/// Get ambient temperature
		/// </summary>
		/// <returns>Ambient temperature</returns>
		public int AmbientTemp
		{
			get
			{
				int retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.AmbientTemp;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get ambient temperature [{0}]", LastError));
						throw e;
					}

				}

				uniLogger.I(TAG, String.Format("Get AmbientTemp() - [{0}]", retVal));
				return retVal;
			}
		}

		/// <summary>
		/// Get PA temperature
		/// </summary>
		/// <returns>PA temperature</returns>
		public int PATemp
		{
			get
			{
				int retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.PATemp;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get pa temperature [{0}]", LastError));
						throw e;
					}

				}

				uniLogger.I(TAG, String.Format("Get PATemp() - [{0}]", retVal));
				return retVal;
			}
		}

		/// <summary>
		/// Gets or sets the Query Group.
		/// </summary>
		/// <returns>A System.Device.QueryGroup that represents the group of the tag.</returns>
		public QueryGroup QueryGroup
		{
			get
			{
				QueryGroup retVal;

				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.QueryGroup;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get query group [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get QueryGroup() - selected:[{0}], session:[{1}], target:[{2}]", retVal.Selected, retVal.Session, retVal.Target));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.QueryGroup = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set query group (selected:[{0}], session:[{1}], target:[{2}]) [{3}]", value.Selected, value.Session, value.Target, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set QueryGroup() - selected:[{0}], session:[{1}], target:[{2}]", value.Selected, value.Session, value.Target));
			}
		}

		/// <summary>
		/// Gets or sets the Algorithm.
		/// </summary>
		/// <returns>A System.Device.Algorithm that represents the algorithm.</returns>
		public Algorithm Algorithm
		{
			get
			{
				Algorithm retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.Algorithm;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get algorithm [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get Algorithm() - algorithm:[{0}], initQ:[{1}], minQ:[{2}], maxQ:[{3}], dualTarget:[{4}]",
					retVal.AlgorithmSingulation,
					retVal.InitQ,
					retVal.MinQ,
					retVal.MaxQ,
					retVal.DualTarget));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.Algorithm = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set algorithm (algorithm:[{0}], initQ:[{1}], minQ:[{2}], maxQ:[{3}], dualTarget:[{4}]) [{5}]",
							value.AlgorithmSingulation,
							value.InitQ,
							value.MinQ,
							value.MaxQ,
							value.DualTarget,
							LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set Algorithm() - algorithm:[{0}], initQ:[{1}], minQ:[{2}], maxQ:[{3}], dualTarget:[{4}]",
					value.AlgorithmSingulation,
					value.InitQ,
					value.MinQ,
					value.MaxQ,
					value.DualTarget));
			}
		}

		/// <summary>
		/// Gets the antenna state.
		/// </summary>
		/// <param name="antennaId"></param>
		/// <returns>A System.Device.Params.AntennaState value that represents the antenna state.</returns>
		public Device.Params.AntennaState GetAntennaState(int antennaId)
		{
			lock (_lockDevice)
			{
				Device.Params.AntennaState retVal;
				try
				{
					// antennaId is passed on without any check here, so any range check is left to
					// BaseDevice.
					retVal = BaseDevice.GetAntennaState(antennaId);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to get antenna state [{0}]", LastError));
					throw e;
				}

				uniLogger.I(TAG, String.Format("GetAntennaState() - antennaId:[{0}], state:[{1}]", retVal.AntennaId, retVal.State));
				return retVal;
			}
		}

		/// <summary>
		/// Sets the antenna state.
		/// </summary>
		/// <param name="antennaState">A System.Device.Params.AntennaState value that represents the antenna state.</param>
		public void SetAntennaState(Device.Params.AntennaState antennaState)
		{
			lock (_lockDevice)
			{
				try
				{
					BaseDevice.SetAntennaState(antennaState);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to set antenna state (antennaId:[{0}], state:[{1}]) [{2}]", antennaState.AntennaId, antennaState.State, LastError));
					throw e;
				}

				uniLogger.I(TAG, String.Format("SetAntennaState() - antennaId:[{0}], state:[{1}]", antennaState.AntennaId, antennaState.State));
			}
		}

		/// <summary>
		/// Gets the antenna setting.
		/// </summary>
		/// <param name="antennaId"></param>
		/// <returns>A System.Device.Params.AntennaSetting value that represents the antenna setting.</returns>
		public AntennaSetting GetAntennaSetting(int antennaId)
		{
			lock (_lockDevice)
			{
				AntennaSetting retVal;
				try
				{
					retVal = BaseDevice.GetAntennaSetting(antennaId);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to get antenna setting [{0}]", LastError));
					throw e;
				}

				uniLogger.I(TAG, String.Format("AntennaSetting() - antennaId:[{0}], dwellTime:[{1}], powerLevel:[{2}]", retVal.AntennaId, retVal.DwellTime, retVal.PowerLevel));
				return retVal;
			}
		}

		/// <summary>
		/// Sets the antenna setting.
		/// </summary>
		/// <param name="antennaSetting">A System.Device.Params.AntennaSetting value that represents the antenna setting.</param>
		public void SetAntennaSetting(AntennaSetting antennaSetting)
		{
			lock (_lockDevice)
			{
				try
				{
					BaseDevice.SetAntennaSetting(antennaSetting);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to set antenna setting (antennaId:[{0}], dwellTime:[{1}], powerLevel:[{2}]) [{3}]",
						antennaSetting.AntennaId, antennaSetting.DwellTime, antennaSetting.PowerLevel, LastError));
					throw e;
				}

				uniLogger.I(TAG, String.Format("SetAntennaSetting() - antennaId:[{0}], dwellTime:[{1}], powerLevel:[{2}]", antennaSetting.AntennaId, antennaSetting.DwellTime, antennaSetting.PowerLevel));
			}
		}

		/// <summary>
		/// Get the Region
		/// </summary>
		/// <returns>A System.Device.Region that represents the region of the reader.</returns>
		public Region Region
		{
			get
			{
				Region retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.Region;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get region [{0}]", LastError));
						throw e;
					}

				}

				uniLogger.I(TAG, String.Format("Get Region() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.Region = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set region ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set Region() - [{0}]", value));
			}
		}

		/// <summary>
		/// Get the RfMode
		/// </summary>
		/// <returns>A System.Device.Params.RfMode that represents the rfMode of the reader.</returns>
		public RfMode RfMode
		{
			get
			{
				RfMode retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.RfMode;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get rfMode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get RfMode() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.RfMode = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set rfMode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set RfMode() - [{0}]", value));
			}
		}

		/// <summary>
		/// Gets or sets the UART baud rate.
		/// </summary>
		/// <returns>UART baud rate</returns>
		public uint UartBaudRate
		{
			get
			{
				uint retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.UartBaudRate;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get uartBaudRate [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get UartBaudRate() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.UartBaudRate = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set uartBaudRate ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set UartBaudRate() - [{0}]", value));
			}
		}

		/// <summary>
		/// Reads and writes the LBT setting through BaseDevice, with the same lock and error
		/// handling as the other accessors.
		/// </summary>
		public LbtSetting LbtSetting
		{
			get
			{
				LbtSetting retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.LbtSetting;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get lbtSetting [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get LbtSetting() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.LbtSetting = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set lbtSetting ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set LbtSetting() - [{0}]", value));
			}
		}

		/// <summary>
		/// Gets the gpio pins config.
		/// </summary>
		/// <param name="number"> (number of pin : 1~3)</param>
		/// <returns></returns>
		public GpioPinDirection GetGpioPinsConfig(int number)
		{
			lock (_lockDevice)
			{
				GpioPinDirection retVal;
				try
				{
					// The pin number is passed on without a check. The documented range of 1 to 3
					// is enforced, if at all, by BaseDevice.
					retVal = BaseDevice.GetGpioPinsConfig(number);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to get gpio pins config [{0}]", LastError));
					throw e;
				}

				uniLogger.I(TAG, String.Format("GetGpioPinsConfig() - number:[{0}], direction:[{1}]", number, retVal));
				return retVal;
			}
		}

		/// <summary>
		/// Sets the gpio pins config.
		/// </summary>
		/// <param name="number"> (number of pin : 1~3)</param>
		/// <param name="direction"></param>
		public void SetGpioPinsConfig(int number, GpioPinDirection direction)
		{
			lock (_lockDevice)
			{
				try
				{
					BaseDevice.SetGpioPinsConfig(number, direction);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to set gpio pins config (number:[{0}], direction:[{1}]) [{2}]", number, direction, LastError));
					throw e;
				}

				uniLogger.I(TAG, String.Format("SetGpioPinsConfig() - number:[{0}], direction:[{1}]", number, direction));
			}
		}

		/// <summary>
		/// Gets the gpio pins state.
		/// </summary>
		/// <param name="number">number of pin : 1~3</param>
		/// <returns>GpioPinState value</returns>
		public GpioPinState GetGpioPinsState(int number)
		{
			lock (_lockDevice)
			{
				GpioPinState retVal;
				try
				{
					retVal = BaseDevice.GetGpioPinsState(number);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to get gpio pins state [{0}]", LastError));
					throw e;
				}

				uniLogger.I(TAG, String.Format("GetGpioPinsState() - number:[{0}], state:[{1}]", number, retVal));
				return retVal;
			}
		}

		/// <summary>
		/// Sets the gpio pins state.
		/// </summary>
		/// <param name="number">number of pin : 1~3</param>
		/// <param name="state"></param>
		public void SetGpioPinsState(int number, GpioPinState state)
		{
			lock (_lockDevice)
			{
				try
				{
					BaseDevice.SetGpioPinsState(number, state);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to set gpio pins state (number:[{0}], state:[{1}]) [{2}]", number, state, LastError));
					throw e;
				}

				uniLogger.I(TAG, String.Format("SetGpioPinsState() - number:[{0}], state:[{1}]", number, state));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <value></value>
		public TagFocusSetting TagFocus
		{
			get
			{
				TagFocusSetting retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.TagFocus;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get tag focus [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get TagFocus() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.TagFocus = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set tag focus ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set TagFocus() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <value></value>
		public FastIdSetting FastId
		{
			get
			{
				FastIdSetting retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.FastId;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get fast id [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get FastId() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.FastId = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set fast id ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set FastId() - [{0}]", value));
			}
		}

		/// <summary>
		/// Internal 
		/// </summary>
		/// <value></value>
		public BiStaticAntennaSetting BiStaticAntenna
		{
			get
			{
				BiStaticAntennaSetting retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.BiStaticAntenna;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get bi static antenna [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get BiStaticAntenna() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.BiStaticAntenna = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set bi static antenna ({0}) [{1}]", value, LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set BiStaticAntenna() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <value></value>
		public OperationMode OperationMode
		{
			get
			{
				OperationMode retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.OperationMode;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get operation mode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get OperationMode() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.OperationMode = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set operation mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set OperationMode() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public ushort AmbientTempProtection
		{
			get
			{
				ushort retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.AmbientTempProtection;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get ambient temperature protection [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get AmbientTempProtection() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.AmbientTempProtection = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set ambient temperature protection ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set AmbientTempProtection() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public ushort PATempProtection
		{
			get
			{
				ushort retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.PATempProtection;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get pa temperature protection [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get PATempProtection() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.PATempProtection = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set pa temperature protection ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set PATempProtection() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public TempProtMode TempProtMode
		{
			get
			{
				TempProtMode retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.TempProtMode;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get temperature protection mode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get TempProtMode() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.TempProtMode = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set temperature protection mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set TempProtMode() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <value></value>
		public FixedFrequency FixedFreq
		{
			get
			{
				FixedFrequency retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.FixedFreq;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get fixed frequency [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get FixedFreq() - number:[{0}], frequency: [{1}]", retVal.Number, string.Join(", ", retVal.Frequency)));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.FixedFreq = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set fixed frequency (number:[{0}], frequency: [{1}]) [{2}]", value.Number, string.Join(", ", value.Frequency), LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Set FixedFreq() - number:[{0}], frequency: [{1}]", value.Number, string.Join(", ", value.Frequency)));
			}
		}

		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public EventNotify EventNotify
		{
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.EventNotify = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set event notify (id:[{0}], setting:[{1}]) [{2}]", value.Id, value.Setting, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set EventNotify() - id:[{0}], setting:[{1}]", value.Id, value.Setting));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public TxOnOffTime TxOnOffTime
		{
			get
			{
				TxOnOffTime retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.TxOnOffTime;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get tx on/off time [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get TxOnOffTime() - OnTime:[{0}], OffTime:[{1}]", retVal.OnTime, retVal.OffTime));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.TxOnOffTime = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();

						uniLogger.E(TAG, String.Format("Failed to set tx on/off time (OnTime:[{0}], OffTime:[{1}]) [{2}]", value.OnTime, value.OffTime, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set TxOnOffTime() - OnTime:[{0}], OffTime:[{1}]", value.OnTime, value.OffTime));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public AntennaSwitchMode AntennaSwitchMode
		{
			get
			{
				AntennaSwitchMode retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.AntennaSwitchMode;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get antenna switch mode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get AntennaSwitchMode() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.AntennaSwitchMode = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set antenna switch mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set AntennaSwitchMode() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public FreqSwitchMode FreqSwitchMode
		{
			get
			{
				FreqSwitchMode retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.FreqSwitchMode;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get frequency switch mode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get FreqSwitchMode() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.FreqSwitchMode = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set frequency switch mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set FreqSwitchMode() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public PowerSaveMode PowerSaveMode
		{
			get
			{
				PowerSaveMode retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.PowerSaveMode;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get power save mode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get PowerSaveMode() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.PowerSaveMode = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set power save mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set PowerSaveMode() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public CfgStorageMode CfgStorageMode
		{
			get
			{
				CfgStorageMode retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.CfgStorageMode;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get configuration storage mode [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get CfgStorageMode() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.CfgStorageMode = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set configuration storage mode ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set CfgStorageMode() - [{0}]", value));
			}
		}
		
		/// <summary>
		/// Internal 
		/// </summary>
		/// <remarks>
		/// internal method.<para/>
		/// [Scope] : temporal spec.<para/>
		/// </remarks>
		/// <value></value>
		public ushort LbtCfgSetting
		{
			get
			{
				ushort retVal;
				lock (_lockDevice)
				{
					try
					{
						retVal = BaseDevice.LbtCfgSetting;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to get LBT configuration setting [{0}]", LastError));
						throw e;
					}
				}

				uniLogger.I(TAG, String.Format("Get LbtCfgSetting() - [{0}]", retVal));
				return retVal;
			}
			set
			{
				lock (_lockDevice)
				{
					try
					{
						BaseDevice.LbtCfgSetting = value;
					}
					catch (ReaderException e)
					{
						LastError = e.ResultCode;
						CheckError();
						uniLogger.E(TAG, String.Format("Failed to set LBT configuration setting ({0}) [{1}]", value, LastError));
						throw e;
					}
				}
				
				uniLogger.I(TAG, String.Format("Set LbtCfgSetting() - [{0}]", value));
			}
		}
		
		// Internal Use Only
		/// <summary>
		/// CW On.
		/// </summary>
		/// <param name="parms"></param>
		/// <returns>ResultCode.NoError if successful</returns>
		public ResultCode CWOn(CarrierWave parms)
		{
			lock (_lockDevice)
			{
				ResultCode retVal;
				try
				{
					// CWOn, CWOff, TxRandomData and FirmwareUpdate return the failure code instead
					// of rethrowing it, unlike the property accessors. Only a ReaderException is
					// turned into a code. Any other exception type reaches the caller.
					retVal = BaseDevice.CWOn(parms);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to set carrier wave on (antennaId:[{0}], powerLevel:[{1}], frequency:[{2}]) [{3}]", parms.AntennaId, parms.PowerLevel, parms.Frequency, LastError));
					return LastError;
				}

				uniLogger.I(TAG, String.Format("CWOn() - antennaId:[{0}], powerLevel:[{1}], frequency:[{2}]", parms.AntennaId, parms.PowerLevel, parms.Frequency));
				return retVal;
			}
		}

		// Internal Use Only
		/// <summary>
		/// CW Off.
		/// </summary>
		/// <returns>ResultCode.NoError if successful</returns>
		public ResultCode CWOff()
		{
			lock (_lockDevice)
			{
				ResultCode retVal;
				try
				{
					retVal = BaseDevice.CWOff();
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to set carrier wave off [{0}]", LastError));
					return LastError;
				}

				uniLogger.I(TAG, "CWOff()");
				return retVal;
			}
		}

		// Internal Use Only
		/// <summary>
		/// TxRandomData.
		/// </summary>
		/// <param name="parms"></param>
		/// <returns>ResultCode.NoError if successful</returns>
		public ResultCode TxRandomData(TxRandData parms)
		{
			lock (_lockDevice)
			{
				ResultCode retVal;
				try
				{
					retVal = BaseDevice.TxRandomData(parms);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to set tx random data on (antennaId:[{0}], powerLevel:[{1}], frequency:[{2}], duration:[{3}]) [{4}]", parms.CW.AntennaId, parms.CW.PowerLevel, parms.CW.Frequency, parms.Duration, LastError));
					return LastError;
				}

				uniLogger.I(TAG, String.Format("TxRandomData() - antennaId:[{0}], powerLevel:[{1}], frequency:[{2}], duration:[{3}]", parms.CW.AntennaId, parms.CW.PowerLevel, parms.CW.Frequency, parms.Duration));
				return retVal;
			}
		}

		/// <summary>
		/// Firmware Update.
		/// </summary>
		/// <returns>ResultCode.NoError if successful</returns>
		public ResultCode FirmwareUpdate(string filename)
		{
			lock (_lockDevice)
			{
				ResultCode retVal;
				try
				{
					// The lock stays held for the whole update, so every other locked member of
					// this reader waits until this call returns.
					retVal = BaseDevice.FirmwareUpdate(filename);
				}
				catch (ReaderException e)
				{
					LastError = e.ResultCode;
					CheckError();
					uniLogger.E(TAG, String.Format("Failed to set firmware update ({0}) [{1}]", filename, LastError));
					return LastError;
				}

				uniLogger.I(TAG, "FirmwareUpdate() - [" + filename + "]");
				return retVal;
			}
		}

		/// <summary>
		/// Firmware Update Cancel.
		/// </summary>
		public void FirmwareUpdateCancel()
		{
			// This method takes no lock. FirmwareUpdate holds _lockDevice for the whole transfer,
			// so taking the lock here would make the cancel wait until the update had finished. A
			// ReaderException is counted and logged but not rethrown. The closing info log runs
			// whether or not the cancel failed.
			try
			{
				BaseDevice.FirmwareUpdateCancel();
			}
			catch (ReaderException e)
			{
				LastError = e.ResultCode;
				CheckError();
				uniLogger.E(TAG, String.Format("Failed to cancel firmware update [{0}]", LastError));
			}

			uniLogger.I(TAG, "FirmwareUpdateCancel()");
		}
		#endregion InheritedMethods

		#region Event
		/// <summary>
		/// Occurs when the connection state is changed.
		/// </summary>
		public event EventHandler<ConnectStateEventArgs> ConnectStateChangedEvent;

		/// <summary>
		/// Occurs when the battery of the device is read.
		/// </summary>
		public event EventHandler<BatteryStateEventArgs> BatteryStateEvent;

		/// <summary>
		/// Occurs when the temperature of the module is read.
		/// </summary>
		public event EventHandler<TemperatureEventArgs> TemperatureEvent;

		/// <summary>
		/// Occurs when the state of action(play, pause, stop, ...) is changed.
		/// </summary>
		public event EventHandler<ActionStateEventArgs> ActionStateChangedEvent;

		/// <summary>
		/// Occurs when the reader has a key event.
		/// </summary>
		public event EventHandler<KeyEventArgs> KeyStateEvent;

		/// <summary>
		/// Occurs when the reader has notify event.
		/// </summary>
		public event EventHandler<NotifyEventArgs> NotifyEvent;
		#endregion Event

		#region ProtectedMethod
		/// <summary>
		/// Set a connection state into connected or disconnected state.
		/// </summary>
		/// <param name="connectState">connectState</param>
		/// <param name="data">data</param>
		protected void TriggerConnectStateChangeEvent(ConnectState connectState, object data)
		{
			// The field is updated before handlers run, so they see the new state. Handlers run
			// synchronously on the caller's thread.
			_connectState = connectState;
			if (ConnectStateChangedEvent != null)
			{
				ConnectStateChangedEvent(this, new ConnectStateEventArgs(this, connectState, data));
			}
		}

		/// <summary>
		/// Set a battery state.
		/// </summary>
		/// <param name="battery">battery</param>
		/// <param name="data">data</param>
		protected void TriggerBatteryStateEvent(int battery, object data)
		{
			if (BatteryStateEvent != null)
			{
				BatteryStateEvent(this, new BatteryStateEventArgs(this, battery, data));
			}
		}

		/// <summary>
		/// Set a temperature state.
		/// </summary>
		/// <param name="temperatrue">temperatrue</param>
		/// <param name="data">data</param>
		protected void TriggerTemperatureEvent(double temperatrue, object data)
		{
			if (TemperatureEvent != null)
			{
				TemperatureEvent(this, new TemperatureEventArgs(this, temperatrue, data));
			}
		}

		/// <summary>
		/// Set an action state.
		/// </summary>
		/// <param name="resultCode">resultCode</param>
		/// <param name="actionState">actionState</param>
		/// <param name="data">data</param>
		protected void TriggerActionStateChangedEvent(ResultCode resultCode, ActionState actionState, object data)
		{
			// ActionState is updated before handlers run, so a handler reading ActionState sees
			// the new value.
			ActionState = actionState;
			if (ActionStateChangedEvent != null)
			{
				ActionStateChangedEvent(this, new ActionStateEventArgs(this, resultCode, actionState, data));
			}
		}

		/// <summary>
		/// Raises KeyStateEvent on the caller's thread, and does nothing when no handler is
		/// attached.
		/// </summary>
		protected void TriggerKeyEvent(KeyState keyState, KeyType keyType, object data)
		{
			if (KeyStateEvent != null)
			{
				KeyStateEvent(this, new KeyEventArgs(this, keyState, keyType, data));
			}
		}

		/// <summary>
		/// BatteryState also raises this for a low level, in that case while _lockDevice is held.
		/// </summary>
		protected void TriggerNotifyEvent(NotificationState notificationState, object data)
		{
			if (NotifyEvent != null)
			{
				NotifyEvent(this, new NotifyEventArgs(this, notificationState, data));
			}
		}
		#endregion ProtectedMethod

		#region CommonMethods
		/// <summary>
		/// Return a human-readable string that represents an instance of reader.
		/// </summary>
		/// <returns>human-readable string</returns>
		public override string ToString()
		{
			// Used in logs. It reads the transport, so BaseTransport must not be null.
			return String.Format("{0}<{1}>", BaseTransport.DeviceType, BaseTransport.Address);
		}

		/// <summary>
		/// To reset the error
		/// </summary>
		public void ResetError()
		{
			// Besides the constructor, this is the only place that clears _failCount. Without it,
			// older failures keep adding up toward the disconnect limit.
			LastError = ResultCode.NoError;
			_failCount = 0;
			_lastTime = DateTime.Now;
		}

		/// <summary>
		/// Check the error
		/// </summary>
		public void CheckError()
		{
			// Failures add up until ResetError is called, and a successful command does not clear
			// the count. With RETRY_COUNT at 3, the fourth failure and every one after it call
			// Disconnect. After the first of those calls, Disconnect only logs "Already
			// disconnect" until Connect succeeds again.
			_failCount++;
			// Records when the last failure was counted. The constructor and ResetError set the
			// same field.
			_lastTime = DateTime.Now;
			if (_failCount > RETRY_COUNT)
			{
				Disconnect();
			}
		}
		#endregion CommonMethods

		#region Dispose
		public override void Dispose()
		{
			Dispose(true);
			// After an explicit dispose the finalizer would only repeat the disposed marking, so
			// it is suppressed.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the transport, the UHF module and the device.
		/// </summary>
		/// <param name="disposing">true if managed objects should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// _disposed makes every call after the first a no-op.
			if (!_disposed)
			{
				if (disposing)
				{
					if (BaseTransport != null)
					{
						// The handler is removed before the transport is disposed, so no state
						// change the transport raises afterwards reaches this reader.
						BaseTransport.ConnectStateEvent -= TransportConnectStateEvent;
						// Release order is transport, then UHF object, then device. Dispose does
						// not call Disconnect first.
						BaseTransport.Dispose();
					}

					if (BaseUHF != null)
					{
						BaseUHF.Dispose();
					}

					if (BaseDevice != null)
					{
						BaseDevice.Dispose();
					}
				}

				// Set done.
				_disposed = true;
			}
		}
		#endregion Dispose
	}
}
