/*
 * Plain event data for a data-editing rule: index, target index, type, name, value, enabled and
 * selected flags, and config rule.
 */
using System;

namespace TagAccess.Models.Events
{
    public class DataEditingRuleEventArgs : EventArgs
    {
        public int Index { get; set; }

        public DataEditingType  DataEditingType { get; set; }

        public string RuleName { get; set; }

        public string Value { get; set; }

        public bool Enabled { get; set; }

        public bool Selected { get; set; }

        public ConfigRuleType  ConfigRule { get; set; }

        public int TargetIndex { get; set; }
    }
}
