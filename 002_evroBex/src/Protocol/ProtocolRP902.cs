/*
 * Drives an RP902 reader through the native STUHFL library, but keeps key and inventory traffic
 * for itself. Start registers the transport in a static map keyed by a port number, connects
 * STUHFL with a write callback that sends the library's outgoing bytes to that transport, and
 * starts a background thread. The thread reads bytes from the transport, splits them into packets
 * using the header length field, and turns key-status and inventory-data packets into protocol
 * events. It hands the other packets back to STUHFL with PutData. Identification calls pause the
 * thread through a flag and exchange packets with the transport directly.
 */
using STUHFL_cs;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using evroBex.Params;
using evroBex.Transport;
using evroBex.Util;
using evroBex.Util.Collection;
using evroBex.Util.Diagnotics;
using evroBex.UHF.Module;

namespace evroBex.Protocol
{
    public class ProtocolRP902 : BaseProtocol
    {
        public ProtocolRP902(BaseTransport baseTransport) : base(baseTransport)
        {
            TAG = "ProtocolRP902";
            _recvQueue = new ByteQueue();
            // The thread entry point is built once here; each full Start creates a new Thread from
            // it.
            _backgroundThead = new ThreadStart(KeepReadThread);
            _isThreadAlive = false;
            // writeCallback is passed to native code in Start, so the delegate must stay reachable
            // while STUHFL can still call it.
            GC.KeepAlive(writeCallback);
        }

        /// <summary>
        /// Created again on each full Start and disconnected in Stop. It also receives, through
        /// PutData, the packets the read thread does not handle.
        /// </summary>
        private STUHFL stuhfl;

        /// <summary>
        /// Loop condition for KeepReadThread. The thread sets it true on entry, and Stop clears it
        /// before joining.
        /// </summary>
        private bool _isThreadAlive;
        private Thread _keepReadThread;
        private ThreadStart _backgroundThead;
        /// <summary>
        /// Bytes the background thread has read but not yet split into packets. Only KeepReadThread
        /// uses it; IdentifyProcess keeps its own local queue.
        /// </summary>
        private ByteQueue _recvQueue;

        public override bool Start(bool detectDevice)
        {
            if (_baseTransports == null) return false;
            // Port is 0 when the connection type is neither Bluetooth nor serial, so Start fails
            // for those types.
            if (Port == 0 || BaseTransport == null) return false;
            uniLogger.I(TAG, $"Start protocol ({detectDevice})");

            // Registers or replaces this transport under its port, because the static write
            // callback receives only a port number and must find the transport from it.
            if (_baseTransports.ContainsKey(Port))
            {
                _baseTransports[Port] = BaseTransport;
            }
            else
            {
                _baseTransports.Add(Port, BaseTransport);
            }

            // Detection mode stops after registration, so identify requests can use the transport
            // without a STUHFL session or a read thread.
            if (detectDevice)
            {
                return true;
            }

            stuhfl = new STUHFL();
            var ret = stuhfl.Connect(Port, null, writeCallback);

            // The thread starts whatever Connect returns; only the return value reflects the
            // connect result.
            _keepReadThread = new Thread(_backgroundThead);
            _keepReadThread.Start();

            return ret == STUHFL_ERR.STUHFL_ERR_NOERROR;
        }

        public override void Stop(bool detectDevice)
        {
            uniLogger.I(TAG, $"Stop protocol ({detectDevice})");

            // After this, STUHFL writes for the port find no transport, and the callback returns
            // 0.
            if (_baseTransports.ContainsKey(Port))
            {
                _baseTransports.Remove(Port);
            }

            // Detection mode started no thread and no STUHFL session, so nothing more needs
            // stopping.
            if (detectDevice) return;

            // exit background read thread
            _isThreadAlive = false;

            if (_keepReadThread != null && _keepReadThread.IsAlive)
            {
                try
                {
                    // Blocks until the loop sees the cleared flag and leaves.
                    _keepReadThread.Join();
                }
                catch (Exception e)
                {
                    uniLogger.E(TAG, $"Keep read thread join exception - {e}");
                }
            }

            _keepReadThread = null;

            // Runs after the thread has ended, so this loop can no longer call PutData on the
            // session being disconnected.
            stuhfl?.Disconnect();
        }

        /// <summary>
        /// Static because native code calls it with only a port number. It copies length bytes out
        /// of native memory and writes them to the transport registered for that port. It returns
        /// length on success and 0 when no transport is registered, for example after Stop.
        /// </summary>
        private static int STWriteCallback(int port, IntPtr data, int length)
        {
            byte[] bdata = new byte[length];
            Marshal.Copy(data, bdata, 0, length);

            if (_baseTransports.ContainsKey(port))
            {
                _baseTransports[port].Write(bdata);
                return length;
            }

            return 0;
        }

        /// <summary>
        /// Held in an instance field so the delegate stays reachable while native code holds a
        /// pointer to it. Field initializers run before the constructor body, so it already exists
        /// when the constructor calls GC.KeepAlive.
        /// </summary>
        private NativeDefines.WriteCallback writeCallback = new NativeDefines.WriteCallback(STWriteCallback);

        private void KeepReadThread()
        {
            _isThreadAlive = true;

            uniLogger.I(TAG, "+++ INFO. KeepReadThread()");

            // listen keyevent and other VC notification
            int recvLen = 0;
            // A WRONG_INPUT notification is raised after 5000 ms with no incoming bytes. Each
            // chunk read restarts the timer, and so does every pass while the transport's
            // MultiCmdFlag is set.
            TimeoutCtrl timeCtrl = new TimeoutCtrl(5000);   // set UHF operation time-out 

            while (_isThreadAlive)
            {
                // While an identify exchange owns the transport, this loop reads nothing, so it
                // cannot consume the identify replies.
                if (_identfingModule)
                {
                    Thread.Sleep(10);
                    continue;
                }

                if (BaseTransport.MultiCmdFlag == true)
                    timeCtrl.Reset();

                // Reads everything currently available into the queue in one chunk.
                recvLen = BaseTransport.Available();
                if (recvLen > 0)
                {
                    byte[] temp = new byte[recvLen];
                    BaseTransport.Read(temp);
                    _recvQueue.Enqueue(temp);
                    timeCtrl.Reset();
                }

                if (timeCtrl.IsTimeout)
                {
                    // time-out
                    uniLogger.E(TAG, "No data input");
                    // Reports the silence and restarts the timer, so the event repeats after each
                    // further 5000 ms without data.
                    TriggerEvent(5, (int)NotifyStateMsg.WRONG_INPUT, null);

                    timeCtrl.Reset();
                }

                // Each packet is a 10-byte header whose bytes 8 and 9 hold the payload length,
                // high byte first. The loop first waits for a full header, then for the header
                // plus the payload. For example, length bytes 0x00 and 0x1A mean a payload of 26
                // and a packet of 36 bytes.
                int packSize = MIN_PACK_LENGTH;
                while (_recvQueue.GetSize() >= packSize)
                {
                    uniLogger.T(TAG, $"_recvQueue Size: {_recvQueue.GetSize()}, Packet Size: {packSize}");

                    int packIndex = _recvQueue.GetFront();
                    int payloadLen = ((_recvQueue.Peek(packIndex + PAYLOAD_LENGTH_INDEX1) & 0xff) * 256) +
                       (_recvQueue.Peek(packIndex + PAYLOAD_LENGTH_INDEX2) & 0xff);
                    packSize = MIN_PACK_LENGTH + payloadLen;
                    uniLogger.T(TAG, $"Payload Length: {payloadLen}, Total Packet Size: {packSize}");

                    // If the payload has not fully arrived, packSize keeps the full size, so the
                    // inner loop exits. The packet is read again on a later pass, once more bytes
                    // have been queued.
                    if (_recvQueue.GetSize() >= packSize)
                    {
                        uniLogger.T(TAG, $"_recvQueue Has enough Size: {_recvQueue.GetSize()}, Total Packet Size: {packSize}");

                        byte[] packet = new byte[packSize];

                        // deqSize is the byte count used for PutData and for copying the payload
                        // below.
                        int deqSize = _recvQueue.Dequeue(packet);

                        uniLogger.T(TAG, $"Command Group: {packet[COMMAND_GROUP]}, Command Subcode: {packet[COMMAND_SUBCODE]}");

                        // check packet type
                        if ((packet[COMMAND_GROUP] == STUHFL_CG_BRINOTIA) &&
                            (packet[COMMAND_SUBCODE] == STUHFL_CC_KEY_STATUS))
                        {
                            // A key-status packet is handled here only when its first TLV has the
                            // key-status ID and length 1; the value byte after the length is the
                            // key state. Any other layout goes back to STUHFL.
                            if ((packet.Length > TLV_LENGTH_INDEX + 1) &&
                                (packet[TLV_ID_INDEX] == STUHFL_CC_KEY_STATUS) && (packet[TLV_LENGTH_INDEX] == 1))
                            {
                                // Any byte value is cast to KeyState, including values that match
                                // no named member. The event is raised with a null reader and a
                                // null payload.
                                var keyState = (KeyState)packet[TLV_LENGTH_INDEX + 1];

                                uniLogger.T(TAG, $"Get key event - {keyState}");

                                // put to user's queue
                                TriggerProtocolEvent(new ProtocolEventArgs(5, (int)NotifyStateMsg.KEY_EVENT,
                                    new KeyEventArgs(null, keyState, KeyType.Trigger, null)));
                            }
                            else
                            {
                                // back to UHFmanager handled
                                uniLogger.W(TAG, "Check key event format error, send it back to STUHFL");
                                stuhfl.PutData(packet, deqSize);
                            }
                        }
                        else if (packet[COMMAND_GROUP] == STUHFL_CG_AL)
                        {
                            // Only the inventory-data subcode is parsed here; any other subcode in
                            // this group goes back to STUHFL.
                            if (packet[COMMAND_SUBCODE] == STUHFL_CC_INVENTORY_DATA)
                            {
                                uniLogger.T(TAG, "Get inventory data packet");

                                // this is inventory data
                                int index = 0;
                                // The payload is a run of records, each made of a one-byte field
                                // ID, a one-byte length and that many value bytes. Values from
                                // earlier records stay in these locals, so a FINISHED record emits
                                // a tag built from the latest Q, frequency, antenna, PC, RSSI, EPC
                                // and TID seen so far in this packet.
                                byte tagField;
                                int tagFieldLen;
                                byte[] epc = null;
                                byte[] tid = null;
                                byte[] xpc;
                                byte[] pc = null;
                                short antenna = 0;
                                short q = 0;
                                long frequency = 0;
                                int rssi = 0;

                                // get inventory data from packet
                                byte[] tagData = new byte[deqSize - MIN_PACK_LENGTH];
                                // tagData holds only the payload, so record offsets start at 0
                                // after the 10-byte header.
                                Array.Copy(packet, MIN_PACK_LENGTH, tagData, 0, deqSize - MIN_PACK_LENGTH);

                                while (index < payloadLen)
                                {
                                    // This check and the ones below against tagData.Length stop
                                    // parsing at a truncated record instead of reading past the
                                    // payload.
                                    if (index + 2 > tagData.Length)
                                        break;

                                    // parsing
                                    tagField = tagData[index++];
                                    tagFieldLen = tagData[index++];

                                    if (index + tagFieldLen > tagData.Length)
                                    {
                                        uniLogger.E(TAG, $"Tag field length out of range: {tagField}, {tagFieldLen}");
                                        break;
                                    }

                                    if (tagField == STUHFL_TAG_INVENTORY_STATISTICS)
                                    {
                                        // Byte 11 of the value is Q, and bytes 12 to 15 are the
                                        // frequency with the lowest byte first. For example, bytes
                                        // 0x50, 0xC3, 0x00 and 0x00 give 0xC350, which is 50000.
                                        if (index + INVENTORY_STATISTICS_INDEX_FREQUENCY + 4 > tagData.Length)
                                        {
                                            uniLogger.E(TAG, "Inventory statistics field too short");
                                            break;
                                        }

                                        q = tagData[index + INVENTORY_STATISTICS_INDEX_Q];
                                        frequency = 0;
                                        for (int i = 3; i >= 0; i--)
                                        {
                                            frequency <<= 8;
                                            frequency += tagData[index + INVENTORY_STATISTICS_INDEX_FREQUENCY + i];
                                        }
                                    }
                                    else if (tagField == STUHFL_TAG_INVENTORY_TAG_INFO_HEADER)
                                    {
                                        if (index + INVENTORY_TAG_INFO_HEADER_PC + 2 > tagData.Length)
                                        {
                                            uniLogger.E(TAG, "Inventory tag info header too short");
                                            break;
                                        }

                                        antenna = tagData[index + INVENTORY_TAG_INFO_HEADER_ANTENNA];
                                        pc = new byte[2];
                                        Array.Copy(tagData, index + INVENTORY_TAG_INFO_HEADER_PC, pc, 0, 2);

                                        var logi = tagData[index + INVENTORY_TAG_INFO_HEADER_LOG_I];
                                        var logq = tagData[index + INVENTORY_TAG_INFO_HEADER_LOG_Q];

                                        // The RSSI is multiplied by 10 and truncated toward zero,
                                        // and TagReadEventArgs divides by its default of 10. So
                                        // -65.37 becomes -653 here and arrives as -65.3.
                                        rssi = (int)(ModuleUHFST25RU3993.InterpretRSSI(logi, logq) * 10);
                                    }
                                    else if (tagField == STUHFL_TAG_INVENTORY_TAG_EPC)
                                    {
                                        // An empty EPC record clears any EPC that an earlier
                                        // record in the packet set.
                                        if (tagFieldLen > 0)
                                        {
                                            epc = new byte[tagFieldLen];
                                            Array.Copy(tagData, index, epc, 0, tagFieldLen);
                                        }
                                        else
                                            epc = null;
                                    }
                                    else if (tagField == STUHFL_TAG_INVENTORY_TAG_TID)
                                    {
                                        // An empty TID record likewise clears any earlier TID.
                                        if (tagFieldLen > 0)
                                        {
                                            tid = new byte[tagFieldLen];
                                            Array.Copy(tagData, index, tid, 0, tagFieldLen);
                                        }
                                        else
                                            tid = null;
                                    }
                                    else if (tagField == STUHFL_TAG_INVENTORY_TAG_XPC)
                                    {
                                        if (tagFieldLen > 0)
                                        {
                                            xpc = new byte[tagFieldLen];
                                            Array.Copy(tagData, index, xpc, 0, tagFieldLen);
                                        }
                                        else
                                            xpc = null;
                                    }
                                    else if (tagField == STUHFL_TAG_INVENTORY_TAG_FINISHED)
                                    {
                                        // Emits one TagReadEventArgs as a TAG event. No collected
                                        // value is reset afterwards, so a later tag in the same
                                        // packet keeps every field it does not send again.
                                        uniLogger.T(TAG, "+++ Trigger read tag event");

                                        // put tag to user's queue
                                        var tagReadEventArgs = new TagReadEventArgs(epc, tid, pc, antenna, frequency, rssi, q);

                                        // put to user's queue
                                        TriggerEvent(3, (int)NotifyStateMsg.TAG, tagReadEventArgs);

                                        uniLogger.T(TAG, "--- Trigger read tag event");

                                        Thread.Sleep(1);
                                    }
                                    else
                                    {
                                        // An unknown field ID is logged and skipped by its length.
                                        uniLogger.E(TAG, $"Unknow tag: {tagField}");
                                        Thread.Sleep(1);
                                    }

                                    // Moves past the value bytes so index lands on the next
                                    // record's ID byte; a FINISHED record's length is skipped the
                                    // same way.
                                    index += tagFieldLen;
                                }
                            }
                            else
                            {
                                uniLogger.T(TAG, "Not Inventory Data, send it back to STUHFL");
                                stuhfl.PutData(packet, deqSize);
                            }
                        }
                        else
                        {
                            uniLogger.T(TAG, "Unknow command group, send it back to STUHFL");
                            stuhfl.PutData(packet, deqSize);
                        }

                        // Back to header size, so the next packet's length field is read fresh.
                        packSize = MIN_PACK_LENGTH;
                    }

                    Thread.Sleep(1);
                }

                // Waits 10 ms between polls of the transport.
                Thread.Sleep(10);
            }

            uniLogger.I(TAG, "--- INFO. KeepReadThread()");
        }

        #region Identify 

        /// <summary>
        /// Header layout: command group at byte 6, subcode at byte 7, payload length at bytes 8 and
        /// 9. The first TLV's ID and length follow at bytes 10 and 11.
        /// </summary>
        private readonly int MIN_PACK_LENGTH = 10;
        private readonly int COMMAND_GROUP = 6;
        private readonly int COMMAND_SUBCODE = 7;
        private readonly int PAYLOAD_LENGTH_INDEX1 = 8;
        private readonly int PAYLOAD_LENGTH_INDEX2 = 9;
        private readonly int TLV_ID_INDEX = 10;
        private readonly int TLV_LENGTH_INDEX = 11;

        // private commands
        private readonly byte STUHFL_CG_AL = 3;
        private readonly byte STUHFL_CG_BRINOTIA = 16;

        /// <summary>
        /// Subcode values repeat across groups, so each one means something only together with the
        /// command-group check that goes with it.
        /// </summary>
        private readonly byte STUHFL_CC_KEY_STATUS = 33;
        private readonly byte STUHFL_CC_VERSION = 1;
        private readonly byte STUHFL_CC_SERIALNUMBER = 2;
        private readonly byte STUHFL_CC_BTMAC = 3;
        private readonly byte STUHFL_CC_INVENTORY_STOP = 1;
        private readonly byte STUHFL_CC_INVENTORY_DATA = 2;

        // Tag field

        private readonly byte STUHFL_TAG_INVENTORY_STATISTICS = 2;
        private readonly byte STUHFL_TAG_INVENTORY_TAG_INFO_HEADER = 3;
        private readonly byte STUHFL_TAG_INVENTORY_TAG_EPC = 4;
        private readonly byte STUHFL_TAG_INVENTORY_TAG_TID = 5;
        private readonly byte STUHFL_TAG_INVENTORY_TAG_XPC = 6;
        private readonly byte STUHFL_TAG_INVENTORY_TAG_FINISHED = 0xff;

        /// <summary>
        /// Offsets inside a statistics value, measured from the start of that value rather than
        /// from the packet.
        /// </summary>
        private readonly int INVENTORY_STATISTICS_INDEX_Q = 11;
        private readonly int INVENTORY_STATISTICS_INDEX_FREQUENCY = 12;

        /// <summary>
        /// Offsets inside a tag info header value, also measured from the start of the value.
        /// </summary>
        private readonly int INVENTORY_TAG_INFO_HEADER_ANTENNA = 4;
        private readonly int INVENTORY_TAG_INFO_HEADER_LOG_I = 6;
        private readonly int INVENTORY_TAG_INFO_HEADER_LOG_Q = 7;
        private readonly int INVENTORY_TAG_INFO_HEADER_PC = 10;


        private string btMACAddress = "";
        /// <summary>
        /// Set by IdentifyProcess so KeepReadThread stays idle while the identify exchange reads
        /// the transport itself.
        /// </summary>
        private bool _identfingModule = false;
        /// <summary>
        /// Static so STWriteCallback can find a transport by port number. It is shared by every
        /// ProtocolRP902 instance in the process.
        /// </summary>
        private static Dictionary<int, BaseTransport> _baseTransports = new Dictionary<int, BaseTransport>();
        /// <summary>
        /// Bluetooth connections have no numeric port, so each new Bluetooth address takes the next
        /// number from 1000 upward and keeps it for the life of the process.
        /// </summary>
        private static int _btID = 1000;
        private static Dictionary<string, int> _btDictionary = new Dictionary<string, int>();

        /// <summary>
        /// Computed on each read. For Bluetooth, the first read for an address allocates its
        /// number: the first address gets 1000 and a second gets 1001. A serial address drops its
        /// first three characters and parses the rest, so "COM4" gives 4. Other connection types
        /// give 0.
        /// </summary>
        private int Port
        {
            get
            {
                switch (BaseTransport.ConnectType)
                {
                    case ConnectType.Bluetooth:
                        if (!_btDictionary.ContainsKey(BaseTransport.Address))
                        {
                            _btDictionary.Add(BaseTransport.Address, _btID);
                            _btID++;
                            return _btID - 1;
                        }
                        return _btDictionary[BaseTransport.Address];
                    case ConnectType.Serial:
                        return int.Parse(BaseTransport.Address.Substring(3));
                    default:
                        return 0;
                }
            }
        }

        public override string IdentifySerialNumber()
        {
            uniLogger.I(TAG, "IdentifySerialNumber");
            // Returns the serial number reply, or null if none arrives within 3 s.
            return IdentifyProcess(STUHFL_CC_SERIALNUMBER);
        }

        public override string IdentifyDeviceName()
        {
            uniLogger.I(TAG, "IdentifyDeviceName");

            // Asks for the MAC only when none is cached. The name is the registered transport's
            // DeviceType, an underscore, and the MAC string from index 8 onward.
            if (btMACAddress.Length == 0)
                IdentifyBluetoothMAC();

            return $"{_baseTransports[Port].DeviceType}_{btMACAddress.Substring(8)}";
        }

        public override string IdentifyBluetoothMAC()
        {
            uniLogger.I(TAG, "IdentifyBluetoothMAC");
            btMACAddress = "";
            btMACAddress = IdentifyProcess(STUHFL_CC_BTMAC);

            return btMACAddress;
        }

        /// <summary>
        /// Sends a ten-byte request with command group 0x10, which is STUHFL_CG_BRINOTIA, and the
        /// given subcode. It then reads replies directly for up to 3 s and returns null when the
        /// time runs out.
        /// </summary>
        private string IdentifyProcess(byte cmd)
        {
            _identfingModule = true;

            // send request
            byte[] request = { 0x80, 0, 0, 0, 0, 0, 0x10, cmd, 0, 0 };
            // Writes through the transport registered for this port, so Start must already have
            // run for it, for example in detection mode.
            _baseTransports[Port].Write(request);

            _isThreadAlive = true;

            // wait response util timeout (default is 3 sec.)
            TimeoutCtrl timeCtrl = new TimeoutCtrl(3000);
            int recvLen = 0;
            ByteQueue recvQueue = new ByteQueue();
            // Polls the transport into a local queue and splits packets the same way as
            // KeepReadThread.
            while (timeCtrl.IsTimeout == false)
            {
                recvLen = _baseTransports[Port].Available();
                if (recvLen > 0)
                {
                    byte[] temp = new byte[recvLen];
                    _baseTransports[Port].Read(temp);
                    recvQueue.Enqueue(temp);
                }

                int packSize = MIN_PACK_LENGTH;
                while (recvQueue.GetSize() >= packSize)
                {
                    int packIndex = recvQueue.GetFront();
                    int payloadLen = ((recvQueue.Peek(packIndex + PAYLOAD_LENGTH_INDEX1) & 0xff) * 256) + (recvQueue.Peek(packIndex + PAYLOAD_LENGTH_INDEX2) & 0xff);
                    packSize = MIN_PACK_LENGTH + payloadLen;
                    if (recvQueue.GetSize() >= packSize)
                    {
                        byte[] packet = new byte[packSize];
                        recvQueue.Dequeue(packet);

                        // A version reply is converted but not returned, so waiting goes on.
                        if ((packet[COMMAND_GROUP] == STUHFL_CG_BRINOTIA) && (packet[COMMAND_SUBCODE] == STUHFL_CC_VERSION))
                        {
                            // show product version
                            if (packet.Length > TLV_LENGTH_INDEX &&
                                TLV_LENGTH_INDEX + 1 + packet[TLV_LENGTH_INDEX] <= packet.Length)
                                BitConvert.ToString(packet, TLV_LENGTH_INDEX + 1, packet[TLV_LENGTH_INDEX]);
                        }
                        else if ((packet[COMMAND_GROUP] == STUHFL_CG_BRINOTIA) && (packet[COMMAND_SUBCODE] == STUHFL_CC_SERIALNUMBER))
                        {
                            // Counts value bytes up to the TLV length, stopping at the first zero
                            // byte or at the end of the packet. A value of 'A', 'B', 'C' and two
                            // zero bytes gives length 3.
                            int len = 0;
                            int fieldLen = packet.Length > TLV_LENGTH_INDEX ? packet[TLV_LENGTH_INDEX] : 0;
                            for (int i = 0; i < fieldLen && TLV_LENGTH_INDEX + 1 + i < packet.Length; i++)
                            {
                                if (packet[TLV_LENGTH_INDEX + 1 + i] == 0)
                                    break;

                                len++;
                            }

                            // show product serial number
                            return BitConvert.ToString(packet, TLV_LENGTH_INDEX + 1, len);
                        }
                        else if ((packet[COMMAND_GROUP] == STUHFL_CG_BRINOTIA) && (packet[COMMAND_SUBCODE] == STUHFL_CC_BTMAC) &&
                                 (packet.Length >= TLV_LENGTH_INDEX + 1 + 6))
                        {
                            // The six MAC bytes arrive in reverse order and are flipped, so bytes
                            // 01 02 03 04 05 06 are formatted as 06 05 04 03 02 01.
                            byte[] temp = new byte[6];
                            for (int i = 0; i < 6; i++)
                            {
                                temp[6 - i - 1] = packet[TLV_LENGTH_INDEX + 1 + i];
                            }

                            // show BT MAC address
                            return BitConvert.ToRawString(temp);
                        }

                        // Packets that match no request are dropped, and the next header is
                        // awaited.
                        packSize = MIN_PACK_LENGTH;
                    }

                    Thread.Sleep(10);
                }

                Thread.Sleep(10);
            }

            // When time runs out, the pause flag is cleared so KeepReadThread resumes, and null
            // tells the caller that no reply came.
            _identfingModule = false;
            return null;
        }

        #endregion

    }
}
