/*
 * Dialog model for the IP address and port used to stream over TCP, serialized as a StreamToTCP
 * string through Settings. CanClose requires a parseable IP and a port from 1 to 65535; otherwise
 * it shows a MessageBox and keeps the dialog open.
 */
using System.Net;
using System.Windows;
using Prism.Commands;
using TagAccess.Models;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class StreamToTCPViewModel : BaseDialogViewModel
    {
        public string IP { get; set; }
        public string Port { get; set; }

        public string Settings
        {
            // int.Parse(Port) makes this getter throw when Port is null or not numeric, so
            // CanClose should pass before Settings is read.
            get
            {
                var setting = new StreamToTCP
                {
                    IP = IP,
                    Port = int.Parse(Port)
                };
                return setting.ToString();
            }
            set
            {
                var setting = StreamToTCP.Parse(value);
                IP = setting.IP;
                Port = setting.Port.ToString();
            }
        }

        public StreamToTCPViewModel()
        {
        }

        ~StreamToTCPViewModel()
        {
        }

        public override bool CanClose()
        {
            try
            {
                // IPAddress.Parse accepts IPv4 and IPv6 text; null or malformed input throws, and
                // the catch turns that into the message.
                IPAddress.Parse(IP);
            }
            catch
            {
                MessageBox.Show(General.Translate("ValueIsInvalid") + "[IP]");
                return false;
            }

            try
            {
                // For example, "0" or "70000" hits the range message, while "abc" or null throws
                // inside int.Parse and reaches the catch, which shows the same text.
                var port = int.Parse(Port);
                if (port <= 0 || port > 65535)
                {
                    MessageBox.Show(General.Translate("ValueIsInvalid") + "[" + General.Translate("Port") + "](1-65535)");
                    return false;
                }
            }
            catch
            {
                MessageBox.Show(General.Translate("ValueIsInvalid") + "[" + General.Translate("Port") + "](1-65535)");
                return false;
            }

            return true;
        }
    }
}
