/*
 * Keeps a list of devices with the time each last connected, keyed by serial number and Bluetooth
 * MAC address, and answers time lookups by either key. Add normalizes both keys to upper case,
 * with colons stripped from the MAC, then updates the first matching entry or appends a new one,
 * and finally persists the whole object through ConfigUtil. The two getters apply the same
 * normalization to their argument so that it matches what Add stored, and fall back to a
 * translated "Unknown" string.
 */
using System;
using System.Collections.Generic;

using evroBex.Util.Diagnotics;

using TagAccess.Utilities;

namespace TagAccess.Models.Config
{
    public class LastConnect
    {
        /// <summary>
        /// Entries stay in insertion order, and every lookup in this class stops at the first
        /// match.
        /// </summary>
        public List<ConnectTime> LastConnectTimes { get; set; }

        public LastConnect()
        {
            LastConnectTimes = new List<ConnectTime>();
        }

        ~LastConnect()
        {
            LastConnectTimes.Clear();
        }

        public void Add(string serialNumber, string btMACAddress)
        {
            bool isNewConnectTime = true;
            // Keys are stored upper-case and the MAC without colons, so "0a:1b" becomes "0A1B"; a
            // null or empty argument becomes "" and then counts as not supplied in the matching
            // below.
            string newMACAddress = StringUtil.IsNullOrEmpty(btMACAddress) ? "" : btMACAddress.ToUpper().Replace(":", "");
            string newSerialNumber = StringUtil.IsNullOrEmpty(serialNumber) ? "" : serialNumber.ToUpper();
            // The time is stored as formatted local-time text, not as a DateTime, and the getters
            // return this text unchanged.
            string newLastConnectTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        
            Logger.Trace("Add last connect: " + newSerialNumber + ", " + newMACAddress);
            // An entry that has a MAC is matched by MAC when a MAC was given, otherwise by a
            // non-empty serial number; an entry without a MAC can only be matched by a non-empty
            // serial number.
            foreach(var connectTime in LastConnectTimes)
            {
                Logger.Trace(string.Format("Check {0}", connectTime));
                if (!StringUtil.IsNullOrEmpty(connectTime.MACAddress))
                {
                    if (newMACAddress.Length > 0)
                    {
                        if (connectTime.MACAddress == newMACAddress)
                        {
                            connectTime.Time = newLastConnectTime;
                            isNewConnectTime = false;
                            // A known MAC keeps its old serial number when none is supplied, so a
                            // later MAC-only call does not erase it.
                            if (newSerialNumber.Length > 0)
                            {
                                connectTime.SerialNumber = newSerialNumber;
                            }
                            Logger.Trace(string.Format("Update {0}", connectTime));
                            break;
                        }
                    }
                    else
                    {
                        if(!StringUtil.IsNullOrEmpty(connectTime.SerialNumber) && connectTime.SerialNumber == newSerialNumber)
                        {
                            connectTime.Time = newLastConnectTime;
                            isNewConnectTime = false;
                            Logger.Trace(string.Format("Update {0}", connectTime));
                            break;
                        }
                    }
                }
                else
                {
                    if(newSerialNumber.Length > 0)
                    {
                        if (connectTime.SerialNumber == newSerialNumber)
                        {
                            connectTime.Time = newLastConnectTime;
                            isNewConnectTime = false;
                            // The entry takes the new MAC even when it is empty, in which case it
                            // still has no MAC.
                            connectTime.MACAddress = newMACAddress;
                            Logger.Trace(string.Format("Update {0}", connectTime));
                            break;
                        }
                    }
                }
            }

            // No entry matched, so a new one is appended, possibly with an empty serial number or
            // MAC.
            if (isNewConnectTime)
            {
                ConnectTime connectTime = new ConnectTime(newSerialNumber, newMACAddress, newLastConnectTime);

                Logger.Trace(string.Format("New last connect time: {0}", connectTime));
                LastConnectTimes.Add(connectTime);
            }
            // Saving happens after every call, whether an entry was updated or appended.
            ConfigUtil.SaveLastConnectConfig(this);
        }

        public string GetTimeViaSerialNumber(string serialNumber)
        {
            if (string.IsNullOrEmpty(serialNumber))
            {
                Logger.Trace("SN is Null or Empty");
                return General.Translate("Unknown");
            }

            foreach (var lastConnectTime in LastConnectTimes)
            {
                // The argument is upper-cased to match the form Add stores; an entry with an empty
                // serial number can never match here.
                if(lastConnectTime.SerialNumber == serialNumber.ToUpper())
                {
                    Logger.Trace("Get last connect time(" + serialNumber.ToUpper() + "): " + lastConnectTime.Time);
                    return lastConnectTime.Time;
                }
            }

            Logger.Trace("Does not find last connect time with SN(" + serialNumber.ToUpper() + ")");
            return General.Translate("Unknown");
        }

        public string GetTimeViaBTMACAddress(string btMACAddress)
        {
            if (string.IsNullOrEmpty(btMACAddress))
            {
                Logger.Trace("MAC is Null or Empty");
                return General.Translate("Unknown");
            }

            foreach (var lastConnectTime in LastConnectTimes)
            {
                // The argument gets the same upper-case, colon-free form Add stores, so "0a:1b"
                // finds an entry saved as "0A1B".
                if (lastConnectTime.MACAddress == btMACAddress.ToUpper().Replace(":", ""))
                {
                    Logger.Trace("Get last connect time(" + lastConnectTime.MACAddress + "): " + lastConnectTime.Time);
                    return lastConnectTime.Time;
                }
            }

            Logger.Trace("Get last connect time with MAC(" + btMACAddress.ToUpper().Replace(":", "") + ")");
            return General.Translate("Unknown");
        }
    }
}
