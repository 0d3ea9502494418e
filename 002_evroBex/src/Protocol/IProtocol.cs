/*
 * Raises events by command, sub-code and data, and reports device identity strings.
 */
namespace evroBex.Protocol
{
    public interface IProtocol
    {
        void TriggerEvent(int cmd, int sub, object data);

        string IdentifySerialNumber();

        string IdentifyDeviceName();

        string IdentifyBluetoothMAC();
    }
}
