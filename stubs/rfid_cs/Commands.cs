// Stand-in for the RM300P module's vendor library (rfid_cs) and the module behind it:
// the connection, identification, tag, carrier and firmware commands. A command on a handle
// that is not open answers RESPONSE_FAIL.

using System;
using System.IO;
using evroBex;

namespace rfid_cs
{
    /// <summary>
    /// Opening a non-empty port opens a simulated module (fresh settings, tag field loaded from
    /// TAGACCESS_STANDIN_TAGS) and hands out a new non-zero handle.
    /// </summary>
    public class rfid_Connection
    {
        public SERIAL_IO_STATUS Connect(out IntPtr handle, string port, uint baudRate)
        {
            handle = IntPtr.Zero;
            if (string.IsNullOrEmpty(port))
                return SERIAL_IO_STATUS.IO_STATUS_ERROR;
            handle = SimulatedModule.Open(baudRate);
            return SERIAL_IO_STATUS.IO_STATUS_SUCCESS;
        }

        public SERIAL_IO_STATUS Disconnect(IntPtr handle)
        {
            return SimulatedModule.Close(handle) ? SERIAL_IO_STATUS.IO_STATUS_SUCCESS : SERIAL_IO_STATUS.IO_STATUS_ERROR;
        }
    }

    public class rfid_ResetDevice
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, ResetType resetType)
        {
            return SimulatedModule.Find(handle)?.Reset(resetType) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    // ---------------- identification ----------------------

    public class rfid_FirmwareVersion
    {
        public string Version { get; private set; }

        public RESPONSE_ERRCODE Fetch(IntPtr handle)
        {
            if (SimulatedModule.Find(handle) == null)
                return RESPONSE_ERRCODE.RESPONSE_FAIL;
            Version = SimulatedModule.FirmwareVersion;
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }
    }

    public class rfid_ModelName
    {
        public string ModelName { get; private set; }

        public RESPONSE_ERRCODE Fetch(IntPtr handle)
        {
            if (SimulatedModule.Find(handle) == null)
                return RESPONSE_ERRCODE.RESPONSE_FAIL;
            ModelName = SimulatedModule.ModelName;
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }
    }

    public class rfid_SerialNumber
    {
        public string SerialNumber { get; private set; }

        public RESPONSE_ERRCODE Fetch(IntPtr handle)
        {
            if (SimulatedModule.Find(handle) == null)
                return RESPONSE_ERRCODE.RESPONSE_FAIL;
            SerialNumber = SimulatedModule.SerialNumber;
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }
    }

    /// <summary>
    /// The library's own version; needs no module.
    /// </summary>
    public class rfid_SdkVersion
    {
        public string Version { get; private set; }

        public RESPONSE_ERRCODE Fetch()
        {
            Version = SimulatedModule.SdkVersion;
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }
    }

    /// <summary>
    /// Temperatures are in 0.1 °C.
    /// </summary>
    public class rfid_AmbientTemp
    {
        public int AmbientTemp { get; private set; }

        public RESPONSE_ERRCODE Fetch(IntPtr handle)
        {
            if (SimulatedModule.Find(handle) == null)
                return RESPONSE_ERRCODE.RESPONSE_FAIL;
            AmbientTemp = SimulatedModule.AmbientTemp;
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }
    }

    public class rfid_PATemp
    {
        public int PATemp { get; private set; }

        public RESPONSE_ERRCODE Fetch(IntPtr handle)
        {
            if (SimulatedModule.Find(handle) == null)
                return RESPONSE_ERRCODE.RESPONSE_FAIL;
            PATemp = SimulatedModule.PATemp;
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }
    }

    // ---------------- tag operations ----------------------

    public class rfid_TagInventory
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle)
        {
            return SimulatedModule.Find(handle)?.Inventory(null) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    public class rfid_TagInventoryUserSpecify
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, NativeStructs.UserInventoryParms parms)
        {
            return SimulatedModule.Find(handle)?.Inventory(parms) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    public class rfid_TagRead
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, NativeStructs.ReadParms parms)
        {
            return SimulatedModule.Find(handle)?.Read(parms) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    public class rfid_TagWrite
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, NativeStructs.WriteParms parms, string data)
        {
            return SimulatedModule.Find(handle)?.Write(parms, data, ActionState.WriteMemory6c) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    public class rfid_TagBlockWrite
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, NativeStructs.WriteParms parms, string data)
        {
            return SimulatedModule.Find(handle)?.Write(parms, data, ActionState.BlockWrite) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    public class rfid_TagKill
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, NativeStructs.KillParms parms)
        {
            return SimulatedModule.Find(handle)?.Kill(parms) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    public class rfid_TagLock
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, NativeStructs.LockParms parms)
        {
            return SimulatedModule.Find(handle)?.Lock(parms) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    public class rfid_TagSelect
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, NativeStructs.SelectParms parms, string data)
        {
            return SimulatedModule.Find(handle)?.Select(parms, data) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    public class rfid_CancelTagOperation
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle)
        {
            return SimulatedModule.Find(handle)?.Cancel() ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    // ---------------- carrier ----------------------

    /// <summary>
    /// The carrier stays on until CWOff; while it is on, inventories and accesses answer busy.
    /// </summary>
    public class rfid_CWOn
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, NativeStructs.CWParms parms)
        {
            return SimulatedModule.Find(handle)?.CarrierOn(null) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    public class rfid_CWOff
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle)
        {
            return SimulatedModule.Find(handle)?.CarrierOff() ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    /// <summary>
    /// Transmits for duration ms (or until CWOff).
    /// </summary>
    public class rfid_TxRandomData
    {
        public RESPONSE_ERRCODE Execute(IntPtr handle, NativeStructs.TxRandDataParms parms)
        {
            return SimulatedModule.Find(handle)?.CarrierOn(TimeSpan.FromMilliseconds(parms.duration)) ?? RESPONSE_ERRCODE.RESPONSE_FAIL;
        }
    }

    // ---------------- firmware ----------------------

    /// <summary>
    /// Sends the image file to the module in packets on the calling thread, raising the progress
    /// in whole percent up to 100. A missing file is an invalid parameter, an empty one an invalid
    /// format. An update that starts clears an earlier cancel; CancelUpdate set during the update
    /// stops it before its next packet.
    /// </summary>
    public class rfid_FirmwareUpdate
    {
        const int PacketSize = 256;

        public bool CancelUpdate { get; set; }

        public RESPONSE_ERRCODE Execute(IntPtr handle, string filename)
        {
            CancelUpdate = false;
            if (SimulatedModule.Find(handle) == null)
                return RESPONSE_ERRCODE.RESPONSE_FAIL;
            if (!File.Exists(filename))
                return RESPONSE_ERRCODE.RESPONSE_INVALID_PARAMETER;
            byte[] image = File.ReadAllBytes(filename);
            if (image.Length == 0)
                return RESPONSE_ERRCODE.RESPONSE_INVALID_FORMAT;
            int percent = 0;
            for (int sent = 0; sent < image.Length;)
            {
                if (CancelUpdate)
                    return RESPONSE_ERRCODE.RESPONSE_CMD_FAIL;
                sent = Math.Min(sent + PacketSize, image.Length);
                int now = (int)(sent * 100L / image.Length);
                if (now > percent)
                {
                    percent = now;
                    rfid.RaiseProgressRate(percent);
                }
            }
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }
    }
}
