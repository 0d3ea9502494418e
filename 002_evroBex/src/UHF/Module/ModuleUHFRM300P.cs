/*
 * Wraps a serial-connected UHF RFID module behind properties and methods that each build a native
 * command or parameter object, run it against the connection handle and return or convert its
 * result. Connect fills the handle and nearly every later device call reads it, so Connect has to
 * come first; Disconnect clears the handle only when it succeeds. Most property accessors run one
 * Fetch or Commit per access, log the outcome and throw ReaderException on any non-OK response,
 * while tag, carrier-wave and firmware commands hand back the raw response code instead. Events
 * from the rfid source, or pushed in through PumpEvent, are re-raised on this module's own events,
 * and inventory start and cancel are announced through the protocol object before the native
 * command runs. GetConfig and SetConfig read or write a fixed group of these settings as one
 * RFIDConfig.
 */
using System;
using System.Threading.Tasks;
using rfid_cs;
using evroBex.Device.Params;
using evroBex.Diagnositics;
using evroBex.Params;
using evroBex.Protocol;
using evroBex.Reader;
using evroBex.UHF.Params;
using evroBex.Util.Diagnotics;

namespace evroBex.UHF.Module
{
    /// <summary>
    /// Module driver registered with the base class as the RM300P type, with an optional reader;
    /// each instance keeps its own connection handle, connection object and firmware-update object,
    /// so two instances do not share a serial link.
    /// </summary>
    public class ModuleUHFRM300P : BaseModuleUHF
    {
        /// <summary>
        /// Receives the session start and cancel notifications sent by TagInventory,
        /// TagInventoryUserSpecify, CancelTagOperation and TriggerEvent; nothing in this class
        /// assigns it, so it must be set by other code before any of those run, or the call throws
        /// NullReferenceException.
        /// </summary>
        internal IProtocol protocol { get; set; }

        /// <summary>
        /// Native connection handle, where IntPtr.Zero means no open connection; Connect writes it
        /// through an out argument, Disconnect resets it, and each handle-based command reads its
        /// current value at the moment of the call.
        /// </summary>
        IntPtr _handle = IntPtr.Zero;
        /// <summary>
        /// Read-only view of the handle for outside callers; this class writes the field directly
        /// rather than through the private setter.
        /// </summary>
        public IntPtr Handle
        {
            get => _handle;
            private set => _handle = value;
        }

        /// <summary>
        /// One connection object is held for the module's lifetime so that Connect and Disconnect
        /// go through the same instance.
        /// </summary>
        readonly rfid_Connection _rfidConnect = new rfid_Connection();

        /// <summary>
        /// Held as a field instead of being created per call, so that FirmwareUpdateCancel reaches
        /// the same object FirmwareUpdate is executing on.
        /// </summary>
        readonly rfid_FirmwareUpdate rfidFirmwareUpdate = new rfid_FirmwareUpdate();

        public ModuleUHFRM300P(IReader reader = null) : base(reader, ModuleUHFType.RM300P)
        {
            // TAG is the prefix on every log line this class writes through uniLogger.
            TAG = nameof(ModuleUHFRM300P);

            // Attaches the five forwarders once, at construction; this class never detaches them,
            // so they stay subscribed for as long as the rfid source holds them.
            rfid.TagReadEvent += TriggerTagReadEvent;
            rfid.AccessResultEvent += TriggerAccessResultEvent;
            rfid.InventoryDoneEvent += TriggerInventoryDoneEvent;
            rfid.ProgressRateEvent += TriggerProgressRateEvent;
            rfid.ActionStateEvent += TriggerActionStateEvent;
        }

        /// <summary>
        /// Each forwarder drops the original sender and raises its event with a null sender, so
        /// subscribers must work from the event arguments alone; the null-conditional invoke makes
        /// it a no-op when nobody is subscribed.
        /// </summary>
        private void TriggerTagReadEvent(object sender, evroBex.Params.TagReadEventArgs args)
        {
            TagReadEvent?.Invoke(null, args);
        }

        private void TriggerAccessResultEvent(object sender, evroBex.Params.AccessResultEventArgs args)
        {
            AccessResultEvent?.Invoke(null, args);
        }

        private void TriggerInventoryDoneEvent(object sender, evroBex.Params.InventoryDoneEventArgs args)
        {
            InventoryDoneEvent?.Invoke(null, args);
        }

        /// <summary>
        /// The progress value is passed on exactly as the source supplies it, with no scaling or
        /// clamping here.
        /// </summary>
        private void TriggerProgressRateEvent(object sender, double rate)
        {
            ProgressRateEvent?.Invoke(null, rate);
        }

        private void TriggerActionStateEvent(object sender, ActionState args)
        {
            ActionStateEvent?.Invoke(null, args);
        }

        /// <summary>
        /// Lets other code in the assembly publish an action state for any command type; the enum
        /// values are narrowed to the byte and int the protocol call takes, and the response code
        /// is passed through untouched.
        /// </summary>
        internal void TriggerEvent(CommandType actionCmd, ActionState actionState, RESPONSE_ERRCODE ret)
        {
            protocol.TriggerEvent((byte)actionCmd, (int)actionState, ret);
        }

        // ---------------- 设备基本操作接口 ----------------------
        public SERIAL_IO_STATUS Connect(string port, uint baudRate)
        {
            // The out argument means _handle is overwritten on every normal return, whatever
            // status comes back, so a failed connect also replaces any earlier handle value.
            return _rfidConnect.Connect(out _handle, port, baudRate);
        }

        public SERIAL_IO_STATUS Disconnect()
        {
            // A status of zero is treated as success and only then is the handle cleared; after a
            // failed disconnect the old handle stays in place, so a retry still has something to
            // close.
            SERIAL_IO_STATUS status = _rfidConnect.Disconnect(_handle);
            if (status == 0)
            {
                _handle = IntPtr.Zero;
            }
            return status;
        }

        public ResultCode ResetDevice(ResetType resetType)
        {
            // Unlike the property accessors, a failed reset does not throw; the native code is
            // mapped to a ResultCode and returned for the caller to inspect.
            rfid_ResetDevice cmdResetDevice = new rfid_ResetDevice();
            RESPONSE_ERRCODE ret = cmdResetDevice.Execute(_handle, resetType);
            return ResultCodeConvert.ValueOf(ret);
        }

        public string FirmwareVersion
        {
            get {
                // The RESPONSE_FAIL start value is always replaced by the Fetch result. The
                // getters that follow share this shape: fetch into a fresh native object, on any
                // non-OK code map it to a ResultCode, log it and throw ReaderException, otherwise
                // log and return the fetched field.
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleFirmwareVersion = new rfid_FirmwareVersion();
                ret = moduleFirmwareVersion.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get FirmwareVersion [{code}]");
                    // Nothing is cached, so each read of this property is a fresh query to the
                    // module and can throw again on the next read.
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get FirmwareVersion [{moduleFirmwareVersion.Version}]");
                return moduleFirmwareVersion.Version;
            }
        }

        public string ModelName
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Same fetch, check and throw sequence as FirmwareVersion, returning the model
                // name string the native object reports.
                var moduleModelName = new rfid_ModelName();
                ret = moduleModelName.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get ModelName [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get ModelName [{moduleModelName.ModelName}]");
                return moduleModelName.ModelName;
            }
        }

        public string SerialNumber
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Same sequence again; the serial number is returned as the string the native
                // object fills in.
                var moduleSerialNumber = new rfid_SerialNumber();
                ret = moduleSerialNumber.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get SerialNumber [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get SerialNumber [{moduleSerialNumber.SerialNumber}]");
                return moduleSerialNumber.SerialNumber;
            }
        }

        /// <summary>
        /// The module library has no SKU query, so the SKU is reported as not known.
        /// </summary>
        public SKUId SkuId => SKUId.Unknown;

        public string SdkVersion
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var sdkVersion = new rfid_SdkVersion();
                // The SDK version query takes no handle, which makes it the only getter here that
                // does not read _handle and so does not depend on Connect having run.
                ret = sdkVersion.Fetch();
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get SdkVersion [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get SdkVersion [{sdkVersion.Version}]");
                return sdkVersion.Version;
            }
        }

        public Int32 AmbientTemp
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var ambientTemp = new rfid_AmbientTemp();
                // Returned as the signed integer the native object reports; no unit conversion or
                // range check happens in this class.
                ret = ambientTemp.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get AmbientTemp [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get AmbientTemp [{ambientTemp.AmbientTemp}]");
                return ambientTemp.AmbientTemp;
            }
        }

        public Int32 PATemp
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var pATemp = new rfid_PATemp();
                // Same as AmbientTemp but for the PA temperature value; failure throws rather than
                // returning a sentinel.
                ret = pATemp.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get PATemp [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get PATemp [{pATemp.PATemp}]");
                return pATemp.PATemp;
            }
        }

        // ---------------- 高频卡操作接口 ----------------------
        internal RESPONSE_ERRCODE TagInventory()
        {
            // Session_Start is published through protocol before the native command runs, so
            // listeners see the session begin even when Execute then returns an error; the raw
            // response code is returned, not thrown.
            protocol.TriggerEvent((byte)CommandType.TagOperation, (int)ActionState.Session_Start, RESPONSE_ERRCODE.RESPONSE_OK);
            
            rfid_TagInventory cmdTagInventory = new rfid_TagInventory();
            return cmdTagInventory.Execute(_handle);
        }

        internal RESPONSE_ERRCODE TagInventoryUserSpecify(uint accessPassword, BankType memoryBank, UInt16 startAddress, byte wordLength)
        {
            // Sends the same start notification as TagInventory, then runs an inventory whose
            // parameters also name a memory area: wordLength from startAddress in memoryBank,
            // opened with accessPassword.
            protocol.TriggerEvent((byte)CommandType.TagOperation, (int)ActionState.Session_Start, RESPONSE_ERRCODE.RESPONSE_OK);

            NativeStructs.UserInventoryParms parms = new NativeStructs.UserInventoryParms
            {
                accessPassword = accessPassword,
                memoryBank = memoryBank,
                startAddress = startAddress,
                wordLength = wordLength
            };
            
            rfid_TagInventoryUserSpecify cmdTagInventoryUserSpecify = new rfid_TagInventoryUserSpecify();
            return cmdTagInventoryUserSpecify.Execute(_handle, parms);
        }

        internal RESPONSE_ERRCODE TagRead(uint accessPassword, BankType memoryBank, UInt16 startAddress, byte wordLength)
        {
            // Read, write, block write, kill and lock publish no session event and return the
            // native code unchanged, so failures here reach the caller only as a RESPONSE_ERRCODE.
            NativeStructs.ReadParms readParms = new NativeStructs.ReadParms
            {
                accessPassword = accessPassword,
                memoryBank = memoryBank,
                startAddress = startAddress,
                wordLength = wordLength
            };
            
            rfid_TagRead cmdTagReadData = new rfid_TagRead();
            return cmdTagReadData.Execute(_handle, readParms);
        }

        internal RESPONSE_ERRCODE TagWrite(uint accessPassword, BankType memoryBank, UInt16 startAddress, byte wordLength, string data)
        {
            // The data string travels beside the parameter struct rather than inside it; its
            // format and any length check against wordLength are left to the native command.
            NativeStructs.WriteParms writeParms = new NativeStructs.WriteParms
            {
                accessPassword = accessPassword,
                memoryBank = memoryBank,
                startAddress = startAddress,
                wordLength = wordLength
            };
            
            rfid_TagWrite cmdTagWriteData = new rfid_TagWrite();
            return cmdTagWriteData.Execute(_handle, writeParms, data);
        }

        internal RESPONSE_ERRCODE TagKill(uint accessPassword)
        {
            // The argument named accessPassword is the value placed in killPassword; the kill
            // command receives no separate access password.
            NativeStructs.KillParms killParms = new NativeStructs.KillParms
            {
                killPassword = accessPassword
            };
            
            rfid_TagKill cmdTagKill = new rfid_TagKill();
            return cmdTagKill.Execute(_handle, killParms);
        }

        internal RESPONSE_ERRCODE TagBlockWrite(uint accessPassword, BankType memoryBank, UInt16 startAddress, byte wordLength, string data)
        {
            // Builds the same WriteParms as TagWrite from the same arguments; only the native
            // command class differs.
            NativeStructs.WriteParms writeParms = new NativeStructs.WriteParms
            {
                accessPassword = accessPassword,
                memoryBank = memoryBank,
                startAddress = startAddress,
                wordLength = wordLength
            };
            
            rfid_TagBlockWrite cmdTagBlockWrite = new rfid_TagBlockWrite();
            return cmdTagBlockWrite.Execute(_handle, writeParms, data);
        }

        internal RESPONSE_ERRCODE TagLock(uint accessPassword, LockStateIncPerma killPasswordAction, LockStateIncPerma accessPasswordAction, LockStateIncPerma epcMemoryAction, LockStateIncPerma tidMemoryAction, LockStateIncPerma userMemoryAction)
        {
            // One LockStateIncPerma action for each of the five lockable areas, all sent together
            // in a single lock command authorised by accessPassword.
            NativeStructs.LockParms lockParms = new NativeStructs.LockParms
            {
                accessPassword = accessPassword,
                killPasswordAction = killPasswordAction,
                accessPasswordAction = accessPasswordAction,
                epcMemoryAction = epcMemoryAction,
                tidMemoryAction = tidMemoryAction,
                userMemoryAction = userMemoryAction
            };
            
            rfid_TagLock cmdTagLock = new rfid_TagLock();
            return cmdTagLock.Execute(_handle, lockParms);
        }

        internal RESPONSE_ERRCODE TagSelect(TagSelectMode mode, Mask6cTarget target, Mask6cAction action, TagSelectTruncate truncate, BankType memoryBank, UInt16 startAddress, byte bitLength, string data)
        {
            try
            {
                // Blocks the calling thread for 500 ms before touching the query group; only
                // ReaderException is caught below, so any other exception from the delay or the
                // group update propagates to the caller.
                Task.Delay(500).Wait();
                // The mode picks the Selected flag written back to the query group: Basic resets
                // it to All, WithDiagnositcs and Repeat set Asserted, SingleUse and any other
                // value leave the group unchanged. For example Repeat reads the group, keeps its
                // session and target and commits it with Asserted before the select is sent.
                switch (mode)
                {
                    case TagSelectMode.Basic:
                        SetGroupSelected();
                        break;
                    case TagSelectMode.WithDiagnositcs:
                    case TagSelectMode.Repeat:
                        SetGroupSelected(QueryGroupSelected.Asserted);
                        break;
                    case TagSelectMode.SingleUse:
                        break;
                    default:
                        break;
                }
            }
            catch (ReaderException)
            {
                // A failed group read or write becomes RESPONSE_CMD_FAIL, and the select command
                // itself is then never sent.
                return RESPONSE_ERRCODE.RESPONSE_CMD_FAIL;
            }

            // The mask data travels beside this struct in the Execute call; bitLength is a byte,
            // so the length given here can be at most 255.
            NativeStructs.SelectParms selectParms = new NativeStructs.SelectParms
            {
                mode = mode,
                target = target,
                action = action,
                truncate = truncate,
                memoryBank = memoryBank,
                startAddress = startAddress,
                bitLength = bitLength
            };

            rfid_TagSelect cmdTagSelect = new rfid_TagSelect();
            return cmdTagSelect.Execute(_handle, selectParms, data);
        }

        internal RESPONSE_ERRCODE CancelTagOperation()
        {
            // Session_Cancel is published before the native cancel runs, whatever that cancel then
            // returns.
            protocol.TriggerEvent((byte)CommandType.TagOperation, (int)ActionState.Session_Cancel, RESPONSE_ERRCODE.RESPONSE_OK);
            
            rfid_CancelTagOperation cmdCancelTagOperation = new rfid_CancelTagOperation();
            return cmdCancelTagOperation.Execute(_handle);
        }

        internal void SetGroupSelected(QueryGroupSelected selected = QueryGroupSelected.All)
        {
            try
            {
                // Read-modify-write: the current group is fetched so that session and target are
                // kept and only Selected changes, which costs two device round trips per call;
                // with no argument Selected becomes All.
                var group = QueryGroup;
                QueryGroup = new QueryGroup(selected,
                    group.Session,
                    group.Target);
            }
            catch (ReaderException ex)
            {
                // Rethrown as a new ReaderException that carries the same ResultCode as the one
                // caught.
                throw new ReaderException(ex.ResultCode);
            }
        }

        public QueryGroup QueryGroup
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleQueryGroup = new rfid_QueryGroup();
                ret = moduleQueryGroup.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get QueryGroup [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get QueryGroup selected:[{moduleQueryGroup.Group.selected}], session:[{moduleQueryGroup.Group.session}], target:[{moduleQueryGroup.Group.target}]");
                return new QueryGroup(
                    moduleQueryGroup.Group.selected,
                    moduleQueryGroup.Group.session,
                    moduleQueryGroup.Group.target);
            }
            set
            {
                // All three fields are copied into one native struct and committed together; on
                // failure the error is logged and thrown after the module has answered.
                NativeStructs.QueryGroupParms queryGroup = new NativeStructs.QueryGroupParms
                {
                    selected = value.Selected,
                    session = value.Session,
                    target = value.Target
                };
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleQueryGroup = new rfid_QueryGroup(queryGroup);
                ret = moduleQueryGroup.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set QueryGroup [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set QueryGroup selected:[{value.Selected}], session:[{value.Session}], target:[{value.Target}]");
            }
        }

        public Device.Params.Algorithm Algorithm
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleAlgorithm = new rfid_Algorithm();
                ret = moduleAlgorithm.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get Algorithm [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get Algorithm algorithm:[{moduleAlgorithm.Parms.algorithm}], initQ:[{moduleAlgorithm.Parms.initQ}], minQ:[{moduleAlgorithm.Parms.minQ}], maxQ:[{moduleAlgorithm.Parms.maxQ}], dualTarget:[{moduleAlgorithm.Parms.dualTarget}]");
                return new Device.Params.Algorithm(
                    moduleAlgorithm.Parms.algorithm,
                    moduleAlgorithm.Parms.initQ,
                    moduleAlgorithm.Parms.minQ,
                    moduleAlgorithm.Parms.maxQ,
                    moduleAlgorithm.Parms.dualTarget);
            }
            set
            {
                // InitQ, MinQ and MaxQ are passed through as given; any ordering or range rule
                // between them is left to the module to enforce.
                NativeStructs.AlgorithmParms algorithm = new NativeStructs.AlgorithmParms
                {
                    algorithm = value.AlgorithmSingulation,
                    initQ = value.InitQ,
                    minQ = value.MinQ,
                    maxQ = value.MaxQ,
                    dualTarget = value.DualTarget
                };
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleAlgorithm = new rfid_Algorithm(algorithm);
                ret = moduleAlgorithm.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set Algorithm [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set Algorithm algorithm:[{value.AlgorithmSingulation}], initQ:[{value.InitQ}], minQ:[{value.MinQ}], maxQ:[{value.MaxQ}], dualTarget:[{value.DualTarget}]");
            }
        }

        public Device.Params.AntennaState GetAntennaState(int antennaId)
        {
            // antennaId is narrowed to a byte, so unless overflow checking is enabled an id of 256
            // becomes 0 and queries antenna 0. The id in the returned object is the one the module
            // writes back into Parms, not the caller's argument.
            NativeStructs.AntennaStateParms parms = new NativeStructs.AntennaStateParms
            {
                antennaId = (byte)antennaId
            };
            RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
            var moduleAntennaState = new rfid_AntennaState(parms);
            ret = moduleAntennaState.Fetch(_handle);
            if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
            {
                var code = ResultCodeConvert.ValueOf(ret);
                uniLogger.E(this.TAG, $"Failed to get AntennaState [{code}]");
                throw new ReaderException(code);
            }
            uniLogger.I(this.TAG, $"Get AntennaState antennaId:[{moduleAntennaState.Parms.antennaId}], state:[{moduleAntennaState.Parms.state}]");
            return new Device.Params.AntennaState(moduleAntennaState.Parms.antennaId,
                moduleAntennaState.Parms.state);
        }

        public void SetAntennaState(Device.Params.AntennaState antennaState)
        {
            // The AntennaState already carries an id that fits the struct field without a cast, so
            // no narrowing happens on this path.
            NativeStructs.AntennaStateParms parms = new NativeStructs.AntennaStateParms
            {
                antennaId = antennaState.AntennaId,
                state = antennaState.State
            };
            RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
            var moduleAntennaState = new rfid_AntennaState(parms);
            ret = moduleAntennaState.Commit(_handle);
            if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
            {
                var code = ResultCodeConvert.ValueOf(ret);
                uniLogger.E(this.TAG, $"Failed to set AntennaState [{code}]");
                throw new ReaderException(code);
            }
            uniLogger.I(this.TAG, $"Set AntennaState antennaId:[{antennaState.AntennaId}], state:[{antennaState.State}]");
        }

        public AntennaSetting GetAntennaSetting(int antennaId)
        {
            // Same byte narrowing of antennaId as GetAntennaState; dwell time and power level come
            // back in the module's own units, unconverted.
            NativeStructs.AntennaSettingParms parms = new NativeStructs.AntennaSettingParms
            {
                antennaId = (byte)antennaId
            };
            RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
            var moduleAntennaSetting = new rfid_AntennaSetting(parms);
            ret = moduleAntennaSetting.Fetch(_handle);
            if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
            {
                var code = ResultCodeConvert.ValueOf(ret);
                uniLogger.E(this.TAG, $"Failed to get AntennaSetting [{code}]");
                throw new ReaderException(code);
            }
            uniLogger.I(this.TAG, $"Get AntennaSetting antennaId:[{moduleAntennaSetting.Parms.antennaId}], dwellTime:[{moduleAntennaSetting.Parms.dwellTime}], powerLevel:[{moduleAntennaSetting.Parms.powerLevel}]");
            return new AntennaSetting(moduleAntennaSetting.Parms.antennaId,
                moduleAntennaSetting.Parms.dwellTime,
                moduleAntennaSetting.Parms.powerLevel);
        }

        public void SetAntennaSetting(AntennaSetting antennaSetting)
        {
            // Id, dwell time and power level are committed in one call, so a rejected value fails
            // the whole setting.
            NativeStructs.AntennaSettingParms parms = new NativeStructs.AntennaSettingParms
            {
                antennaId = antennaSetting.AntennaId,
                dwellTime = antennaSetting.DwellTime,
                powerLevel = antennaSetting.PowerLevel
            };
            RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
            var moduleAntennaSetting = new rfid_AntennaSetting(parms);
            ret = moduleAntennaSetting.Commit(_handle);
            if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
            {
                var code = ResultCodeConvert.ValueOf(ret);
                uniLogger.E(this.TAG, $"Failed to set AntennaSetting [{code}]");
                throw new ReaderException(code);
            }
            uniLogger.I(this.TAG, $"Set AntennaSetting antennaId:[{antennaSetting.AntennaId}], dwellTime:[{antennaSetting.DwellTime}], powerLevel:[{antennaSetting.PowerLevel}]");
        }

        public Region Region
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Region and the single-value settings after it share one shape: the getter
                // fetches and returns one field, the setter wraps the new value in a fresh native
                // object and commits it, throwing ReaderException on any non-OK code.
                var moduleRegion = new rfid_Region();
                ret = moduleRegion.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get Region [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get Region [{moduleRegion.Region}]");
                return moduleRegion.Region;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleRegion = new rfid_Region(value);
                ret = moduleRegion.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set Region [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set Region [{value}]");
            }
        }

        public RfMode RfMode
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // RfMode is returned as the module reports it; GetConfig and SetConfig copy it
                // unchanged into and out of RFIDConfig.
                var moduleRfMode = new rfid_RFMode();
                ret = moduleRfMode.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get RfMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get RfMode [{moduleRfMode.RFmode}]");
                return moduleRfMode.RFmode;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleRfMode = new rfid_RFMode(value);
                ret = moduleRfMode.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set RfMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set RfMode [{value}]");
            }
        }

        public uint UartBaudRate
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Only reads or commits the module's stored UART rate; the setter does not call
                // Connect again or change _handle.
                var moduleUartBaudRate = new rfid_UartBaudRate();
                ret = moduleUartBaudRate.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get UartBaudRate [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get UartBaudRate [{moduleUartBaudRate.BaudRate}]");
                return moduleUartBaudRate.BaudRate;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleUartBaudRate = new rfid_UartBaudRate(value);
                ret = moduleUartBaudRate.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set UartBaudRate [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set UartBaudRate [{value}]");
            }
        }

        public LbtSetting LbtSetting
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // LbtSetting is the enable switch; the numeric value lives in the separate
                // LbtCfgSetting property further down.
                var moduleLbtSetting = new rfid_LbtSetting();
                ret = moduleLbtSetting.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get LbtSetting [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get LbtSetting [{moduleLbtSetting.LbtEnable}]");
                return moduleLbtSetting.LbtEnable;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleLbtSetting = new rfid_LbtSetting(value);
                ret = moduleLbtSetting.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set LbtSetting [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set LbtSetting [{value}]");
            }
        }

        public GpioPinDirection GetGpioPinsConfig(int number)
        {
            RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
            // number is narrowed to a byte as antenna ids are; only the direction is returned, and
            // the pin number the module reports back is only logged.
            var moduleGpioPinsConfig = new rfid_GpioPinsConfig((byte)number);
            ret = moduleGpioPinsConfig.Fetch(_handle);
            if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
            {
                var code = ResultCodeConvert.ValueOf(ret);
                uniLogger.E(this.TAG, $"Failed to get GpioPinsConfig [{code}]");
                throw new ReaderException(code);
            }
            uniLogger.I(this.TAG, $"Get GpioPinsConfig number:[{moduleGpioPinsConfig.Number}], direction:[{moduleGpioPinsConfig.Direction}]");
            return moduleGpioPinsConfig.Direction;
        }

        public void SetGpioPinsConfig(int number, GpioPinDirection direction)
        {
            RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
            // Number and direction are sent together in one Commit; the number is narrowed to a
            // byte before it is sent.
            var moduleGpioPinsConfig = new rfid_GpioPinsConfig((byte)number, direction);
            ret = moduleGpioPinsConfig.Commit(_handle);
            if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
            {
                var code = ResultCodeConvert.ValueOf(ret);
                uniLogger.E(this.TAG, $"Failed to set GpioPinsConfig [{code}]");
                throw new ReaderException(code);
            }
            uniLogger.I(this.TAG, $"Set GpioPinsConfig number:[{number}], direction:[{direction}]");
        }

        public GpioPinState GetGpioPinsState(int number)
        {
            RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
            // Reads one pin's state; the pin number goes through the same byte narrowing as the
            // config calls.
            var moduleGpioPinsState = new rfid_GpioPinsState((byte)number);
            ret = moduleGpioPinsState.Fetch(_handle);
            if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
            {
                var code = ResultCodeConvert.ValueOf(ret);
                uniLogger.E(this.TAG, $"Failed to get GpioPinsState [{code}]");
                throw new ReaderException(code);
            }
            uniLogger.I(this.TAG, $"Get GpioPinsState number:[{moduleGpioPinsState.Number}], state:[{moduleGpioPinsState.State}]");
            return moduleGpioPinsState.State;
        }

        public void SetGpioPinsState(int number, GpioPinState state)
        {
            RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
            // Commits the requested state for the pin; a non-OK response throws after logging.
            var moduleGpioPinsState = new rfid_GpioPinsState((byte)number, state);
            ret = moduleGpioPinsState.Commit(_handle);
            if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
            {
                var code = ResultCodeConvert.ValueOf(ret);
                uniLogger.E(this.TAG, $"Failed to set GpioPinsState [{code}]");
                throw new ReaderException(code);
            }
            uniLogger.I(this.TAG, $"Set GpioPinsState number:[{number}], state:[{state}]");
        }

        public TagFocusSetting TagFocus
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // GetConfig turns this into a boolean that is true only for TagFocusSetting.On.
                var moduleTagFocus = new rfid_TagFocus();
                ret = moduleTagFocus.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get TagFocus [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get TagFocus [{moduleTagFocus.TfEnable}]");
                return moduleTagFocus.TfEnable;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleTagFocus = new rfid_TagFocus(value);
                ret = moduleTagFocus.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set TagFocus [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set TagFocus [{value}]");
            }
        }

        public FastIdSetting FastId
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // GetConfig turns this into a boolean that is true only for FastIdSetting.On.
                var moduleFastId = new rfid_FastId();
                ret = moduleFastId.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get FastId [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get FastId [{moduleFastId.FiEnable}]");
                return moduleFastId.FiEnable;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleFastId = new rfid_FastId(value);
                ret = moduleFastId.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set FastId [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set FastId [{value}]");
            }
        }

        public BiStaticAntennaSetting BiStaticAntenna
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Same single-value shape; this setting is not part of GetConfig or SetConfig.
                var moduleBiStaticAntenna = new rfid_BiStaticAntenna();
                ret = moduleBiStaticAntenna.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get BiStaticAntenna [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get BiStaticAntenna [{moduleBiStaticAntenna.BiEnable}]");
                return moduleBiStaticAntenna.BiEnable;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleBiStaticAntenna = new rfid_BiStaticAntenna(value);
                ret = moduleBiStaticAntenna.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set BiStaticAntenna [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set BiStaticAntenna [{value}]");
            }
        }

        public OperationMode OperationMode
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // GetConfig maps only Continuous to true and SetConfig writes only Continuous or
                // NonContinuous, so any other mode the module reports reads back as false.
                var moduleOperationMode = new rfid_OperationMode();
                ret = moduleOperationMode.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get OperationMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get OperationMode [{moduleOperationMode.OpMode}]");
                return moduleOperationMode.OpMode;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleOperationMode = new rfid_OperationMode(value);
                ret = moduleOperationMode.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set OperationMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set OperationMode [{value}]");
            }
        }

        public UInt16 AmbientTempProtection
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // The threshold is a UInt16 passed through unchanged in both directions.
                var moduleAmbientTempProtection = new rfid_AmbientTempProtection();
                ret = moduleAmbientTempProtection.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get AmbientTempProtection [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get AmbientTempProtection [{moduleAmbientTempProtection.Threshold}]");
                return moduleAmbientTempProtection.Threshold;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleAmbientTempProtection = new rfid_AmbientTempProtection(value);
                ret = moduleAmbientTempProtection.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set AmbientTempProtection [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set AmbientTempProtection [{value}]");
            }
        }

        public UInt16 PATempProtection
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Same as AmbientTempProtection, for the PA temperature threshold.
                var modulePATempProtection = new rfid_PATempProtection();
                ret = modulePATempProtection.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get PATempProtection [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get PATempProtection [{modulePATempProtection.Threshold}]");
                return modulePATempProtection.Threshold;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var modulePATempProtection = new rfid_PATempProtection(value);
                ret = modulePATempProtection.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set PATempProtection [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set PATempProtection [{value}]");
            }
        }

        public TempProtMode TempProtMode
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Same single-value shape; the mode is returned as the native enum value.
                var moduleTempProtMode = new rfid_TempProtMode();
                ret = moduleTempProtMode.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get TempProtMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get TempProtMode [{moduleTempProtMode.TempMode}]");
                return moduleTempProtMode.TempMode;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleTempProtMode = new rfid_TempProtMode(value);
                ret = moduleTempProtMode.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set TempProtMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set TempProtMode [{value}]");
            }
        }

        public FixedFrequency FixedFreq
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Number and the frequency array from Parms are assigned to a new FixedFrequency
                // object.
                var moduleFixedFreq = new rfid_FixedFreq();
                ret = moduleFixedFreq.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get FixedFreq [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get FixedFreq number:[{moduleFixedFreq.Parms.number}], frequency:[{moduleFixedFreq.Parms.frequency}]");
                return new FixedFrequency()
                {
                    Number = moduleFixedFreq.Parms.number,
                    Frequency = moduleFixedFreq.Parms.frequency
                };
            }
            set
            {
                NativeStructs.FixedFreqParms parms = new NativeStructs.FixedFreqParms
                {
                    number = value.Number,
                    frequency = new uint[50],
                };
                // The frequency field ends up set to whatever value.Frequency returns, so the
                // native object receives that array at whatever length it has.
                parms.frequency = value.Frequency;
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleFixedFreq = new rfid_FixedFreq(parms);
                ret = moduleFixedFreq.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set FixedFreq [{code}]");
                    throw new ReaderException(code);
                }
                // String.Join lists every frequency, so this log line grows with the array.
                uniLogger.I(this.TAG, $"Set FixedFreq number:[{value.Number}], frequency: [{String.Join(", ", value.Frequency)}]");
            }
        }

        /// <summary>
        /// Write-only: there is no getter, so the committed Id and Setting cannot be read back
        /// through this class.
        /// </summary>
        public EventNotify EventNotify {
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleEventNotify = new rfid_EventNotify(value.Id, value.Setting);
                ret = moduleEventNotify.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set EventNotify [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set EventNotify ID:[{value.Id}], setting:[{value.Setting}]");
            }
        }

        public TxOnOffTime TxOnOffTime
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleTxOnOffTime = new rfid_TxOnOffTime();
                ret = moduleTxOnOffTime.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get TxOnOffTime [{code}]");
                    throw new ReaderException(code);
                }
                // Both times come from the same fetch, and the result object is built before the
                // success line is logged.
                TxOnOffTime onOffTime = new TxOnOffTime(moduleTxOnOffTime.OnTime, moduleTxOnOffTime.OffTime);
                uniLogger.I(this.TAG, $"Get TxOnOffTime OnTime:[{moduleTxOnOffTime.OnTime}], OffTime:[{moduleTxOnOffTime.OffTime}]");
                return onOffTime;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // On and off times are committed together in one native object.
                var moduleTxOnOffTime = new rfid_TxOnOffTime(value.OnTime, value.OffTime);
                ret = moduleTxOnOffTime.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set TxOnOffTime [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set TxOnOffTime OnTime:[{value.OnTime}], OffTime:[{value.OffTime}]");
            }
        }

        public AntennaSwitchMode AntennaSwitchMode
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Same single-value shape; the native field read here is AsMode.
                var moduleAntennaSwitchMode = new rfid_AntennaSwitchMode();
                ret = moduleAntennaSwitchMode.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get AntennaSwitchMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get AntennaSwitchMode [{moduleAntennaSwitchMode.AsMode}]");
                return moduleAntennaSwitchMode.AsMode;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleAntennaSwitchMode = new rfid_AntennaSwitchMode(value);
                ret = moduleAntennaSwitchMode.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set AntennaSwitchMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set AntennaSwitchMode [{value}]");
            }
        }

        public FreqSwitchMode FreqSwitchMode
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Same single-value shape; the native field read here is FsMode.
                var moduleFreqSwitchMode = new rfid_FreqSwitchMode();
                ret = moduleFreqSwitchMode.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get FreqSwitchMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get FreqSwitchMode [{moduleFreqSwitchMode.FsMode}]");
                return moduleFreqSwitchMode.FsMode;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleFreqSwitchMode = new rfid_FreqSwitchMode(value);
                ret = moduleFreqSwitchMode.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set FreqSwitchMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set FreqSwitchMode [{value}]");
            }
        }

        public PowerSaveMode PowerSaveMode
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Same single-value shape; the native field read here is PsMode.
                var modulePowerSaveMode = new rfid_PowerSaveMode();
                ret = modulePowerSaveMode.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get PowerSaveMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get PowerSaveMode [{modulePowerSaveMode.PsMode}]");
                return modulePowerSaveMode.PsMode;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var modulePowerSaveMode = new rfid_PowerSaveMode(value);
                ret = modulePowerSaveMode.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set PowerSaveMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set PowerSaveMode [{value}]");
            }
        }

        public CfgStorageMode CfgStorageMode
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // Same single-value shape; the native field read here is StMode.
                var moduleCfgStorageMode = new rfid_CfgStorageMode();
                ret = moduleCfgStorageMode.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get CfgStorageMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get CfgStorageMode [{moduleCfgStorageMode.StMode}]");
                return moduleCfgStorageMode.StMode;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleCfgStorageMode = new rfid_CfgStorageMode(value);
                ret = moduleCfgStorageMode.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set CfgStorageMode [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set CfgStorageMode [{value}]");
            }
        }

        public UInt16 LbtCfgSetting
        {
            get
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                // The numeric LBT value, as a UInt16; SetConfig narrows the RFIDConfig value into
                // this type before committing it.
                var moduleLbtCfgSetting = new rfid_LbtCfgSetting();
                ret = moduleLbtCfgSetting.Fetch(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to get LbtCfgSetting [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Get LbtCfgSetting [{moduleLbtCfgSetting.Threshold}]");
                return moduleLbtCfgSetting.Threshold;
            }
            set
            {
                RESPONSE_ERRCODE ret = RESPONSE_ERRCODE.RESPONSE_FAIL;
                var moduleLbtCfgSetting = new rfid_LbtCfgSetting(value);
                ret = moduleLbtCfgSetting.Commit(_handle);
                if (ret != RESPONSE_ERRCODE.RESPONSE_OK)
                {
                    var code = ResultCodeConvert.ValueOf(ret);
                    uniLogger.E(this.TAG, $"Failed to set LbtCfgSetting [{code}]");
                    throw new ReaderException(code);
                }
                uniLogger.I(this.TAG, $"Set LbtCfgSetting [{value}]");
            }
        }

        public RESPONSE_ERRCODE CWOn(CarrierWave parms)
        {
            // Copies antenna, power and frequency into the native struct and returns the code
            // without throwing; the only way shown here to stop the carrier is CWOff.
            NativeStructs.CWParms cwParms = new NativeStructs.CWParms
            {
                antennaId = parms.AntennaId,
                powerLevel = parms.PowerLevel,
                frequency = parms.Frequency
            };
            rfid_CWOn cwCmd = new rfid_CWOn();
            return cwCmd.Execute(_handle, cwParms);
        }

        public RESPONSE_ERRCODE CWOff()
        {
            rfid_CWOff cwOffCmd = new rfid_CWOff();
            return cwOffCmd.Execute(_handle);
        }

        public RESPONSE_ERRCODE TxRandomData(TxRandData parms)
        {
            // Nests the carrier settings from parms.CW inside the random-data struct together with
            // Duration, all sent in one command.
            NativeStructs.TxRandDataParms txRandDataParms = new NativeStructs.TxRandDataParms
            {
                cw = new NativeStructs.CWParms
                {
                    antennaId = parms.CW.AntennaId,
                    powerLevel = parms.CW.PowerLevel,
                    frequency = parms.CW.Frequency
                },
                duration = parms.Duration
            };
            rfid_TxRandomData txRandomDataCmd = new rfid_TxRandomData();
            return txRandomDataCmd.Execute(_handle, txRandDataParms);
        }

        public RESPONSE_ERRCODE FirmwareUpdate(string filename)
        {
            // Runs the update on the shared rfidFirmwareUpdate instance with the current handle
            // and returns its native code unconverted.
            return rfidFirmwareUpdate.Execute(_handle, filename);
        }

        public void FirmwareUpdateCancel()
        {
            // Only sets the CancelUpdate flag on that shared instance; this call neither waits for
            // nor reports on any running update.
            rfidFirmwareUpdate.CancelUpdate = true;
        }

        // ---------------- 参数配置接口 ----------------------
        public RFIDConfig GetConfig()
        {
            // Seven separate device reads in this order; the first that fails throws
            // ReaderException out of GetConfig, and no partial config is returned.
            var queryGroup = QueryGroup;
            var algorithm = Algorithm;
            RfMode rfMode = RfMode;
            var tagFocusSetting = TagFocus;
            var fastIdSetting = FastId;
            var operationMode = OperationMode;
            var lbt = LbtCfgSetting;

            // Enum settings become booleans by equality with their On or Continuous value, so
            // TagFocus On gives true and any other value gives false.
            RFIDConfig config = new RFIDConfig
            {
                Selected = queryGroup.Selected,
                Session = queryGroup.Session,
                Target = queryGroup.Target,
                Algorithm = algorithm.AlgorithmSingulation,
                StartQ = algorithm.InitQ,
                MinQ = algorithm.MinQ,
                MaxQ = algorithm.MaxQ,
                ToggleTarget = algorithm.DualTarget == AlgorithmDualTarget.On,
                RfMode = rfMode,
                TagFocus = tagFocusSetting == TagFocusSetting.On,
                FastId = fastIdSetting == FastIdSetting.On,
                ContinuousMode = operationMode == OperationMode.Continuous,
                LbtCfgSetting = lbt,
            };
            // Logged using the RM300P_BT device type formatting of the config.
            uniLogger.I(TAG, "Get Config [" + config.ToString(DeviceType.RM300P_BT) + "]");
            return config;
        }

        public void SetConfig(RFIDConfig rfidConfig)
        {
            // Selected is always written as All and rfidConfig.Selected is not read, so a config
            // that GetConfig returned with Asserted comes back as All after a round trip.
            QueryGroup queryGroup = new QueryGroup(QueryGroupSelected.All, rfidConfig.Session, rfidConfig.Target);
            // StartQ, MinQ and MaxQ are narrowed to bytes, so unless overflow checking is on a
            // value of 256 is sent as 0; ToggleTarget true maps to DualTarget On, false to Off.
            Device.Params.Algorithm algorithm = new Device.Params.Algorithm(rfidConfig.Algorithm,
                                                        (byte)rfidConfig.StartQ,
                                                        (byte)rfidConfig.MinQ,
                                                        (byte)rfidConfig.MaxQ,
                                                        rfidConfig.ToggleTarget ? AlgorithmDualTarget.On : AlgorithmDualTarget.Off);

            // Each assignment is its own Commit and may throw; a failure part-way leaves the
            // earlier settings committed and the later ones untouched, and the summary log line is
            // then skipped.
            QueryGroup = queryGroup;
            Algorithm = algorithm;
            this.RfMode = rfidConfig.RfMode;
            this.TagFocus = (rfidConfig.TagFocus ? TagFocusSetting.On : TagFocusSetting.Off);
            this.FastId = (rfidConfig.FastId ? FastIdSetting.On : FastIdSetting.Off);
            this.OperationMode = (rfidConfig.ContinuousMode ? OperationMode.Continuous : OperationMode.NonContinuous);
            // Narrowed to UInt16, so if the config holds a wider integer, 65536 would be sent as 0
            // unless overflow checking is on.
            this.LbtCfgSetting = (UInt16)rfidConfig.LbtCfgSetting;

            uniLogger.I(TAG, "Set Config [" + rfidConfig.ToString(DeviceType.RM300P_BT) + "]");
        }

        public override void PumpEvent(int subCmd, object data)
        {
            // subCmd is cast to SubCommandType, so an integer with no named member still reaches
            // the switch and falls to default.
            SubCommandType subCommandType = (SubCommandType)subCmd;
            // Trace-level log of every pumped event, including those that are then ignored.
            uniLogger.T(TAG, $"PumpEvent([{subCommandType}], [{data}])");
            // data is cast to the argument type for its sub-command, so an object of another type
            // throws InvalidCastException, while null passes through the cast; sub-commands other
            // than ReadTag and AccessResult are dropped.
            switch (subCommandType)
            {
                case SubCommandType.ReadTag:
                    TriggerTagReadEvent((evroBex.Params.TagReadEventArgs)data);
                    break;
                case SubCommandType.AccessResult:
                    TriggerAccessResultEvent((evroBex.Params.AccessResultEventArgs)data);
                    break;
                default:
                    break;
            }
        }
    }
}
