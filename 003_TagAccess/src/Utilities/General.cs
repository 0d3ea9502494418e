using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Data;
using evroBex;
using evroBex.Reader;
using evroBex.Util.Diagnotics;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Properties;
using WindowsInput;

namespace TagAccess.Utilities
{
    /// <summary>
    /// Shared helpers: the interface text, the data editing engine, byte and string conversions,
    /// the model facts, and the home reader and main view model that pages reach without a
    /// reference of their own.
    /// </summary>
    public static class General
    {
        /// <summary>
        /// Name of the embedded string table (key to English text), see TagAccess.csproj.
        /// </summary>
        private const string StringTableName = "TagAccess.Strings.json";

        private static Dictionary<string, string> _strings;

        /// <summary>
        /// A token is a run of .NET date and time format letters in angle brackets, such as
        /// "&lt;yyyy&gt;" or "&lt;HH&gt;". Any other text, "&lt;EPC&gt;" included, is kept as
        /// written.
        /// </summary>
        private static readonly Regex TimestampToken = new Regex("<([dfFghHKmMstyz]+)>");

        /// <summary>
        /// The reference tokens the editing dialogs insert into a value: the read's timestamp and
        /// RSSI, and the line-ending and tab characters (IConstValue's Data Output Format
        /// symbols).
        /// </summary>
        private static readonly Regex ReferenceToken = new Regex("<(TIMESTAMP|RSSI|CRLF|CR|LF|TAB)>");

        public static ViewModels.MainViewModel MainViewModel { get; set; }

        /// <summary>
        /// The connected home reader. MainViewModel sets it with its own HomeReader.
        /// </summary>
        public static UHFReader HomeReader { get; set; }

        #region Translate

        /// <summary>
        /// The English text of an interface key. A key with no entry is returned as it is.
        /// </summary>
        public static string Translate(string key)
        {
            if (key == null)
            {
                return null;
            }

            var strings = _strings ??= LoadStrings();
            return strings.TryGetValue(key, out var text) ? text : key;
        }

        private static Dictionary<string, string> LoadStrings()
        {
            using (Stream stream = typeof(General).Assembly.GetManifestResourceStream(StringTableName))
            {
                if (stream == null)
                {
                    return new Dictionary<string, string>();
                }
                return JsonSerializer.Deserialize<Dictionary<string, string>>(stream);
            }
        }

        #endregion

        #region Data editing

        /// <summary>
        /// Runs the Basic rule (Prefix, Suffix, Terminator, Replace) on one read. A missing or
        /// disabled rule leaves the data unchanged.
        /// </summary>
        public static string ExecuteBasicRule(string src, string timestamp, string rssi, DataEditingRule rule)
        {
            return ExecuteRule(src, timestamp, rssi, rule);
        }

        /// <summary>
        /// Runs one Advanced rule on one read. Null means the read is dropped: a Validation that
        /// fails with StopAction and EmptyData set.
        /// </summary>
        public static string ExecuteAdvancedRule(string src, string timestamp, string rssi, DataEditingRule rule)
        {
            return ExecuteRule(src, timestamp, rssi, rule);
        }

        /// <summary>
        /// Applies the rule's enabled actions in list order, each to the result of the one before.
        /// Positions (Index) count characters from 1; a Length of 0 reaches to the end of the
        /// data. Insert's Index is the number of characters left in front of the inserted text.
        /// </summary>
        private static string ExecuteRule(string src, string timestamp, string rssi, DataEditingRule rule)
        {
            if (rule == null || !rule.Enabled || src == null)
            {
                return src;
            }

            string dst = src;
            foreach (DataEditingAction action in rule.Actions)
            {
                if (!action.Enabled)
                {
                    continue;
                }

                switch (action.DataEditingActionType())
                {
                    case DataEditingActionType.Prefix:
                        dst = ExpandReferences(action.Value, timestamp, rssi) + dst;
                        break;
                    case DataEditingActionType.Suffix:
                        dst = dst + ExpandReferences(action.Value, timestamp, rssi);
                        break;
                    case DataEditingActionType.Terminator:
                        dst = dst + TerminatorText(Enum.Parse<DataEditingTerminator>(action.Value));
                        break;
                    case DataEditingActionType.Replace:
                        Replace replace = Replace.Parse(action.Value);
                        if (!string.IsNullOrEmpty(replace.Target))
                        {
                            dst = dst.Replace(replace.Target, ExpandReferences(replace.Value, timestamp, rssi));
                        }
                        break;
                    case DataEditingActionType.Insert:
                        Insert insert = Insert.Parse(action.Value);
                        int at = Math.Clamp(insert.Index, 0, dst.Length);
                        dst = dst.Insert(at, ExpandReferences(insert.Content, timestamp, rssi));
                        break;
                    case DataEditingActionType.AdvancedReplace:
                        AdvancedReplace advancedReplace = AdvancedReplace.Parse(action.Value);
                        if (GetRange(dst, advancedReplace.Index, advancedReplace.Length, out int start, out int length))
                        {
                            dst = dst.Remove(start, length).Insert(start, ExpandReferences(advancedReplace.Content, timestamp, rssi));
                        }
                        break;
                    case DataEditingActionType.Case:
                        Case textCase = Case.Parse(action.Value);
                        if (GetRange(dst, textCase.Index, textCase.Length, out start, out length))
                        {
                            string part = dst.Substring(start, length);
                            part = textCase.Lowercase ? part.ToLowerInvariant() : part.ToUpperInvariant();
                            dst = dst.Remove(start, length).Insert(start, part);
                        }
                        break;
                    case DataEditingActionType.Substitution:
                        Substitution substitution = Substitution.Parse(action.Value);
                        if (!string.IsNullOrEmpty(substitution.RegExp))
                        {
                            dst = Regex.Replace(dst, substitution.RegExp, substitution.Substitute ?? "");
                        }
                        break;
                    case DataEditingActionType.Validation:
                        Validation validation = Validation.Parse(action.Value);
                        if (!Regex.IsMatch(dst, validation.RegExp ?? ""))
                        {
                            // Failed: the data goes on either as processed so far or empty, and
                            // StopAction ends the rule here. Stopping with empty data drops the read.
                            if (validation.StopAction)
                            {
                                return validation.EmptyData ? null : dst;
                            }
                            if (validation.EmptyData)
                            {
                                dst = "";
                            }
                        }
                        break;
                }
            }

            return dst;
        }

        /// <summary>
        /// Turns a 1-based Index and a Length (0 = to the end) into a range inside text. False when
        /// Index lies past the end, so there is nothing to change.
        /// </summary>
        private static bool GetRange(string text, int index, int length, out int start, out int count)
        {
            start = index - 1;
            count = 0;
            if (start < 0 || start >= text.Length)
            {
                return false;
            }
            count = (length <= 0 || start + length > text.Length) ? text.Length - start : length;
            return true;
        }

        private static string ExpandReferences(string value, string timestamp, string rssi)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }

            return ReferenceToken.Replace(value, match =>
            {
                switch (match.Groups[1].Value)
                {
                    case "TIMESTAMP": return timestamp ?? "";
                    case "RSSI": return rssi ?? "";
                    case "CRLF": return "\r\n";
                    case "CR": return "\r";
                    case "LF": return "\n";
                    default: return "\t";
                }
            });
        }

        private static string TerminatorText(DataEditingTerminator terminator)
        {
            switch (terminator)
            {
                case DataEditingTerminator.Tab: return "\t";
                case DataEditingTerminator.CR: return "\r";
                case DataEditingTerminator.LF: return "\n";
                case DataEditingTerminator.CR_LF: return "\r\n";
                default: return "";
            }
        }

        /// <summary>
        /// Formats a timestamp pattern such as IConstValue.DefaultTimestamp: each token like
        /// "&lt;yyyy&gt;" becomes that part of the time; all other text stays as written.
        /// </summary>
        public static string ConvertTimestamp(DateTime dateTime, string format)
        {
            if (format == null)
            {
                return "";
            }

            // A one-letter format is a standard format in .NET; "%" makes it the custom one.
            return TimestampToken.Replace(format, match =>
                dateTime.ToString(match.Groups[1].Length == 1 ? "%" + match.Groups[1].Value : match.Groups[1].Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Formats an output format line: its time tokens are converted as in ConvertTimestamp and
        /// its field symbols ("&lt;EPC&gt;", "&lt;Count&gt;", ...) are kept.
        /// </summary>
        public static string ConvertOutputFormat(DateTime dateTime, string format)
        {
            return ConvertTimestamp(dateTime, format);
        }

        #endregion

        #region Bytes and strings

        /// <summary>
        /// Reads bytes as ASCII text; null gives "".
        /// </summary>
        public static string BytesToString(byte[] bytes)
        {
            return bytes == null ? "" : System.Text.Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Hex text to bytes, as evroBex reads it: null for null or "", an odd length gets a
        /// trailing zero nibble.
        /// </summary>
        public static byte[] ToBytes(this string hex)
        {
            return StringUtil.ToBytes(hex);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// A bare 12-digit MAC ("0011223344AB") becomes "00:11:22:33:44:AB"; anything else is
        /// returned as given.
        /// </summary>
        public static string ConvertMACFormat(string mac)
        {
            if (mac == null || mac.Length != 12)
            {
                return mac;
            }

            return string.Join(":", mac.Substring(0, 2), mac.Substring(2, 2), mac.Substring(4, 2),
                mac.Substring(6, 2), mac.Substring(8, 2), mac.Substring(10, 2)).ToUpperInvariant();
        }

        public static bool IsAscii(string value)
        {
            if (value == null)
            {
                return false;
            }
            foreach (char c in value)
            {
                if (c > 0x7F)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool IsHexValue(string value)
        {
            return value != null && Regex.IsMatch(value, "^[0-9A-Fa-f]*$");
        }

        /// <summary>
        /// True when the typed text holds anything but the digits 0-9, so the view rejects it.
        /// </summary>
        public static bool NumberChecker(string text)
        {
            return Regex.IsMatch(text ?? "", "[^0-9]");
        }

        #endregion

        #region Views

        /// <summary>
        /// Takes the property out of the collection and puts it back at the same place, so the
        /// view redraws it. A property not in the collection is ignored.
        /// </summary>
        public static void ReInsertProperty(this CompositeCollection collection, BaseProperty property)
        {
            int index = collection.IndexOf(property);
            if (index < 0)
            {
                return;
            }
            collection.RemoveAt(index);
            collection.Insert(index, property);
        }

        #endregion

        #region Models

        /// <summary>
        /// True for a handheld device (battery, find device), false for a reader module.
        /// </summary>
        public static bool IsDevice(this DeviceType model)
        {
            return model == DeviceType.RP902;
        }

        /// <summary>
        /// The number of antennas of a model: antennas are numbered 1 to this count.
        /// </summary>
        public static int GetAntennaSupportedList(DeviceType model)
        {
            return model == DeviceType.RM300P ? 4 : 1;
        }

        /// <summary>
        /// One entry for each model TagAccess can configure without a connected reader.
        /// </summary>
        public static ObservableCollection<Device> GenerateModelList()
        {
            return new ObservableCollection<Device>
            {
                new Device(DeviceType.RP902),
                new Device(DeviceType.RM300P),
            };
        }

        #endregion

        #region Keyboard

        private const string UnshiftedSymbols = "`-=[]\\;',./";
        private const string ShiftedSymbols = "~_+{}|:\"<>?";
        private const string ShiftedDigits = ")!@#$%^&*(";

        private static readonly VirtualKeyCode[] SymbolKeys =
        {
            VirtualKeyCode.OEM_3, VirtualKeyCode.OEM_MINUS, VirtualKeyCode.OEM_PLUS, VirtualKeyCode.OEM_4,
            VirtualKeyCode.OEM_6, VirtualKeyCode.OEM_5, VirtualKeyCode.OEM_1, VirtualKeyCode.OEM_7,
            VirtualKeyCode.OEM_COMMA, VirtualKeyCode.OEM_PERIOD, VirtualKeyCode.OEM_2,
        };

        /// <summary>
        /// The keys, on a US keyboard, that type the character: Shift first where it is needed.
        /// A character no key types gives an empty array.
        /// </summary>
        public static VirtualKeyCode[] GetVirtualKeyCodes(char c)
        {
            if (c >= 'a' && c <= 'z')
            {
                return new[] { (VirtualKeyCode)((int)VirtualKeyCode.VK_A + c - 'a') };
            }
            if (c >= 'A' && c <= 'Z')
            {
                return new[] { VirtualKeyCode.SHIFT, (VirtualKeyCode)((int)VirtualKeyCode.VK_A + c - 'A') };
            }
            if (c >= '0' && c <= '9')
            {
                return new[] { (VirtualKeyCode)((int)VirtualKeyCode.VK_0 + c - '0') };
            }
            if (c == ' ')
            {
                return new[] { VirtualKeyCode.SPACE };
            }

            int i = ShiftedDigits.IndexOf(c);
            if (i >= 0)
            {
                return new[] { VirtualKeyCode.SHIFT, (VirtualKeyCode)((int)VirtualKeyCode.VK_0 + i) };
            }
            i = UnshiftedSymbols.IndexOf(c);
            if (i >= 0)
            {
                return new[] { SymbolKeys[i] };
            }
            i = ShiftedSymbols.IndexOf(c);
            if (i >= 0)
            {
                return new[] { VirtualKeyCode.SHIFT, SymbolKeys[i] };
            }
            return new VirtualKeyCode[0];
        }

        #endregion
    }
}
