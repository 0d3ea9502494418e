namespace evroBex.Protocol
{
    public interface IProtocol
    {
        /// <summary>
        /// Post returns only a result code, while Send waits up to the timeout for a response.
        /// </summary>
        ResultCode Post(byte[] data);

        Response Send(byte[] data, int timeout);

        /// <summary>
        /// Read and Write take a length and return an int count.
        /// </summary>
        int Read(byte[] data, int length);

        int Write(byte[] data, int length);

        void ClearBuffer();

        /// <summary>
        /// Raises an event built from a command, a subcommand and its data.
        /// </summary>
        void TriggerEvent(int cmd, int sub, object data);

        string IdentifySerialNumber();

        string IdentifyDeviceName();

        string IdentifyBluetoothMAC();
    }
}
