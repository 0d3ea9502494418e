/*
 * Holds one connection record as three strings, a serial number, a MAC address and a time, and
 * formats them as a single line of text.
 */
namespace TagAccess.Models.Config
{
    public class ConnectTime
    {
        public string SerialNumber 
        { 
            get; set; 
        }
        public string MACAddress
        {
            get; set;
        }
        public string Time
        {
            get; set;
        }
        public ConnectTime()
        {
        }

        public ConnectTime(string serialNumber, string btMACAddress, string time) 
        {
            SerialNumber = serialNumber;
            MACAddress = btMACAddress;
            Time = time;
        }

        /// <summary>
        /// A null property prints as empty text, for example "SN: , MACAddress: ..." when
        /// SerialNumber is null.
        /// </summary>
        public override string ToString()
        {
            return $"SN: {SerialNumber}, MACAddress: {MACAddress}, Time: {Time}";
        }
    }
}
