/*
 * Event data describing one detected device: type, name, port, serial number, Bluetooth MAC
 * address and connection type, all fixed at construction.
 */
using System;

namespace evroBex.Params
{
    public class DetectDeviceEventArgs : EventArgs
    {
        public DeviceType DeviceType { get; }

        public string Name { get; }

        public string Port { get; }

        public string SerialNumber { get; }

        public string BTMACAddress { get; }

        public ConnectType ConnectType { get; }

        /// <summary>
        /// The arguments are serialNumber, btMACAddress and then port, which is a different order
        /// from the properties, so callers must pass them by position with care.
        /// </summary>
        public DetectDeviceEventArgs(DeviceType model, string name, string serialNumber, string btMACAddress, string port, ConnectType connectType)
        {
            DeviceType = model;
            Name = name;
            SerialNumber = serialNumber;
            BTMACAddress = btMACAddress;
            Port = port;
            ConnectType = connectType;
        }

        /// <summary>
        /// Writes every property as a labelled pair on one line.
        /// </summary>
        public override string ToString()
        {
            return $"Model: {DeviceType}, Name: {Name}, Serial Number: {SerialNumber}, BT MAC Address: {BTMACAddress}, Port: {Port}, ConnectType: {ConnectType}";
        }

    }
}
