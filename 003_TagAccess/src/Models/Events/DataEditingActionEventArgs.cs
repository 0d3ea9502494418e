/*
 * Plain event data for a data-editing action: rule type and name, index, target index, action,
 * config action, value and enabled flag.
 */
using System;

namespace TagAccess.Models.Events
{
    public class DataEditingActionEventArgs : EventArgs
    {
        public DataEditingType DataEditingType { get; set; }

        public string RuleName { get; set; }

        public int Index { get; set; }

        public DataEditingActionType  DataEditingAction { get; set; }

        public string Value { get; set; }

        public bool Enabled { get; set; }

        public ConfigActionType  ConfigAction { get; set; }

        public int TargetIndex { get; set; }
    }
}
