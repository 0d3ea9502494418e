/*
 * Protocol for an RM300P module whose identity comes from properties of the transport's
 * ModuleUHFRM300P, so Start and Stop do no work. IdentifySerialNumber caches the serial number in
 * a field, and IdentifyDeviceName reads that field for its suffix, so call IdentifySerialNumber
 * first. A lookup that throws is swallowed and leaves an empty string.
 */
using evroBex.Transport;
using evroBex.Util.Diagnotics;

namespace evroBex.Protocol
{
    public class ProtocolRM300P : BaseProtocol
    {
        public ProtocolRM300P(BaseTransport baseTransport) : base(baseTransport)
        {
            TAG = "ProtocolRM300P";
            BaseTransport = baseTransport;
        }

        private string serialNumber = string.Empty;
        private string btMACAddress = string.Empty;

        private int Port
        {
            get
            {
                switch (BaseTransport.ConnectType)
                {
                    case ConnectType.Serial:
                        return int.Parse(BaseTransport.Address.Substring(3));
                    default:
                        return 0;
                }
            }
        }

        public override bool Start(bool detectDevice)
        {
            return true;
        }

        public override void Stop(bool detectDevice)
        {
        }

        public override string IdentifySerialNumber()
        {
            uniLogger.I(TAG, "IdentifySerialNumber");

            serialNumber = string.Empty;
            try
            {
                // Any exception here is swallowed, and the cached serial number stays empty.
                serialNumber = BaseTransport.ModuleUHFRM300P.SerialNumber;
            }
            catch
            {
            }
            return serialNumber;
        }

        public override string IdentifyDeviceName()
        {
            uniLogger.I(TAG, "IdentifyDeviceName");

            var deviceName = string.Empty;
            try
            {
                deviceName = BaseTransport.ModuleUHFRM300P.ModelName;

                // Appends the last four characters of the serial only when the serial is longer
                // than four characters. For example, serial "AB123456" gives the model name plus
                // "_3456".
                if (serialNumber.Length > 4)
                    deviceName += "_" + serialNumber.Substring(serialNumber.Length - 4);
            }
            catch
            {
            }
            return deviceName;
        }

        public override string IdentifyBluetoothMAC()
        {
            uniLogger.I(TAG, "IdentifyBluetoothMAC");

            // Always clears the field and returns an empty string.
            btMACAddress = string.Empty;

            return btMACAddress;
        }
    }
}
