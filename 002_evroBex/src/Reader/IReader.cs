/*
 * Reader contract with read-only access to identity strings, device type, version, protocol,
 * action state and address. Only LastError is settable, alongside the ResetError and CheckError
 * methods.
 */
using evroBex.Protocol;

namespace evroBex.Reader
{
    public interface IReader
    {
        string DeviceName { get; }

        DeviceType DeviceType { get; }

        string Version { get; }

        string SerialNumber { get; }

        IProtocol Protocol { get; }

        ResultCode LastError { get; set; }

        void ResetError();
        void CheckError();
        ActionState ActionState { get; }
        /// <summary>
        /// for specifying which reader you are using
        /// </summary>
        string Address { get; }
    }
}
