/*
 * Connects to a device over Bluetooth RFCOMM using the serial port service and exposes the link as
 * a byte stream. The constructor starts a background loop. While the client is connected, that
 * loop polls the network stream every 10 ms and pushes incoming bytes into the shared byte queue.
 * Read never touches the stream; it waits on that queue until the requested count arrives or the
 * timeout elapses. Write goes straight to the stream. Both return 0 until Connect has succeeded,
 * and Dispose cancels the background loop before disconnecting.
 */
using System;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using evroBex.Util;
using System.Net.Sockets;
using evroBex.Util.Diagnotics;
using System.Threading;  
using System.Threading.Tasks;


namespace evroBex.Transport
{
    public class TransportBluetooth : BaseTransport
    {
        /// <summary>
        /// Created in the constructor and again in Connect after Disconnect has set it to null.
        /// </summary>
        BluetoothClient bluetoothClient;
        /// <summary>
        /// Set only by a successful Connect; KeepReadThread reads from it and Write sends on it.
        /// </summary>
        NetworkStream rwStream;
        /// <summary>
        /// Stops KeepReadThread; it is cancelled and disposed in Dispose(bool).
        /// </summary>
        CancellationTokenSource _threadCancelToken;

        public TransportBluetooth(DeviceType deviceType, string  btMACAddress) : base()
        {
            TAG = "TransportBluetooth";
            ConnectType = ConnectType.Bluetooth;
            DeviceType = deviceType;
            // Stored without colons, so "AA:BB:CC:DD:EE:FF" becomes "AABBCCDDEEFF", the form later
            // passed to BluetoothAddress.Parse.
            this.MacAddress = btMACAddress.Replace(":", "");
            _threadCancelToken = new CancellationTokenSource();

            try
            {
                bluetoothClient = new BluetoothClient();
                // The loop starts at once and idles until a connection exists, so each instance,
                // including those made by Copy, runs one loop until Dispose.
                Task.Run(() => { KeepReadThread(_threadCancelToken.Token); });
            }
            catch(Exception ex)
            {
                uniLogger.E(TAG, $"New BluetoothClient Exception: {ex}");  
            }
        }

        internal override bool Connect()
        {
            uniLogger.T(TAG, " +++ Connect (" + MacAddress + ")");

            // Disconnect leaves the client null, so reconnecting needs a new one.
            if (bluetoothClient == null)
            {
                bluetoothClient = new BluetoothClient();
            }
 
            //double check by bluetoothClient
            if (bluetoothClient.Connected)
            {
                uniLogger.D(TAG, MacAddress + " already connected");
                return true;
            }

            try
            {
                ConnectState = ConnectState.Connecting;

                BluetoothDeviceInfo device = new BluetoothDeviceInfo(BluetoothAddress.Parse(this.MacAddress));
                device.SetServiceState(BluetoothService.SerialPort, true);
                // The RFCOMM channel of the SerialPort service is looked up by the connect itself.
                bluetoothClient.Connect(device.DeviceAddress, BluetoothService.SerialPort);
                // The stream is fetched only after the connect returns; AssertConnection treats a
                // null stream as not connected.
                rwStream = bluetoothClient.GetStream();
                ConnectState = ConnectState.Connected;
                return true;
            }
            catch(Exception ex)
            {
                uniLogger.E(TAG, $"Connect exception: {ex}");
                // Any failure, including an address that Parse rejects, reports false and
                // Disconnected rather than throwing.
                ConnectState = ConnectState.Disconnected; 
                return false;
            }
        }

        internal override void Disconnect()
        {
            try
            {
                bluetoothClient.Close();
                bluetoothClient.Dispose();
                bluetoothClient = null;
            }
            catch(Exception ex)
            {
                uniLogger.E(TAG, $"Dispose bluetoothClient exception: {ex}");
                bluetoothClient = null;
            }
             
            try
            {
                rwStream.Close();
                rwStream = null;
            }
            catch(Exception ex)
            {
                uniLogger.E(TAG, $"Dispose rwStream exception: {ex}");
                rwStream = null;
            }

            // Drops bytes received before the disconnect so a later Read does not return them.
            _byteQueue.Clear();
            // The Disconnected state is set on a thread-pool task, so ConnectState and its event
            // may change after this method returns.
            Task.Run(() =>
            {
                int connState = (byte)ConnectState.Disconnected;

                ConnectState state = (ConnectState)connState;
                ConnectState = (ConnectState)connState;

                return state;
            });
        }

        internal override void Listen() { throw new NotSupportedException(); }

        internal override int Read(byte[] data, int offset, int length, int timeout)
        {
            try
            {
                if (!AssertConnection())
                    return 0;

                int readLength = 0;

                // Created once, so the timeout runs from the start of the whole read, not from
                // each chunk.
                TimeoutCtrl ctrl = new TimeoutCtrl(timeout);
                while (readLength < length)
                {
                    while (_byteQueue.GetSize() == 0)
                    {
                        Thread.Sleep(10);
                        if (ctrl.IsTimeout)
                        {
                            uniLogger.E(TAG, $"Read data timeout");
                            // Returns -2 even if earlier chunks were already copied into data.
                            return -2;
                        }
                    }

                    byte[] tempArray = new byte[_byteQueue.GetSize()];  // getting the bytes from all the queue.
                    // Passes the count still missing; for example, with length 10 and 4 bytes
                    // already read, it passes 6. The amount actually taken comes back as
                    // gotBytesLen.
                    int gotBytesLen = _byteQueue.Dequeue(tempArray, length - readLength);
                    Array.Copy(tempArray, 0, data, offset + readLength, gotBytesLen);

                    readLength += gotBytesLen;

                    Thread.Sleep(10);
                }
                return readLength;
            }
            catch (Exception)
            {
                // Any exception yields 0, the same value as when there is no connection.
                return 0;
            }
        }

        private void KeepReadThread(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    if (bluetoothClient != null && bluetoothClient.Connected)
                    {
                        if(rwStream != null && rwStream.DataAvailable)
                        {
                            // A burst larger than 1024 bytes arrives over several loop iterations.
                            byte[] readBuf = new byte[1024];
                            int len = rwStream.Read(readBuf, 0, readBuf.Length);

                            uniLogger.T(TAG, "Bluetooth Read: " + BitConverter.ToString(readBuf, 0, len));
                            _byteQueue.Enqueue(readBuf, len);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and polling continues; only cancellation ends the loop.
                    uniLogger.E(TAG, $"KeepReadThread exception: {ex}");
                }

                Thread.Sleep(10);
            }
        }
        internal override int Write(byte[] data, int offset, int length, int timeout)
        {
            try
            {
                if (!AssertConnection())
                    return 0;

                uniLogger.T(TAG, "Bluetooth Write: " + BitConverter.ToString(data));

                rwStream.Write(data, offset, length);

                // Reports the full requested length once the stream write returns without
                // throwing.
                return length;
            }
            catch(Exception ex)
            {
                uniLogger.E(TAG, $"Bluetooth Write Exception: {ex}");
                return 0;
            }
        }
        internal override BaseTransport Copy()
        {
            return new TransportBluetooth(DeviceType, MacAddress);
        }

        #region Dispose
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        } 
        protected override void Dispose(bool disposing)
        {
            if (!this._disposed)
            { 
                // Cancelling first and sleeping 100 ms gives the read loop, which checks the token
                // every 10 ms, time to leave before the token source is disposed.
                _threadCancelToken.Cancel();
                Thread.Sleep(100);
                _threadCancelToken.Dispose();  

                if (disposing)
                {
                    // The connection is torn down only on the explicit Dispose path.
                    this.Disconnect();
                }

                this._disposed = true;
            }
        }
        #endregion

        private bool AssertConnection()
        { 
            // When this is false, Read and Write return 0 without touching the stream.
            return (bluetoothClient != null) && bluetoothClient.Connected && (rwStream != null);
        }
    }
}
