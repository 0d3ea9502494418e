/*
 * Wraps one BaseSetting for display as a property row, adding a PropertyType and an enabled flag.
 * ID, Name, ResultCode, Value and RealValue all read through the current Setting, so replacing
 * Setting changes every one of them.
 */
using System;
using TagAccess.Models.Properties;
using NLog;
using TagAccess.Models.Events;
using System.Text.Json;
using TagAccess.Utilities;

namespace TagAccess.Models.Properties
{
    public class BaseProperty : PropertyUI
    {
        public EventHandler<PropertyChangeEventArgs> PropertyChangeEvent;
        public BaseSetting Setting { get; set; }
        public PropertyType Type { get; set; }
        public ConfigID ID { get { return Setting.ID; } }
        public string Name { get { return Setting.Name; } }
        public string ResultCode { get { return Setting.ResultCode; } }
        public string Value { get { return Setting.Value; } }
        public string RealValue { get { return Setting.RealValue; } }
        public bool IsEnabled { get; set; }

        public BaseProperty(PropertyType type)
        {
            Setting = new BaseSetting();
            Type = type;
            IsEnabled = true;
        }

        public BaseProperty(BaseSetting baseSetting, PropertyType type)
        {
            // Keeps the result of Copy, not the caller's instance.
            Setting = baseSetting.Copy();
            Type = type;
            IsEnabled = true;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}, Type: {2}", Setting, base.ToString(), Type);
        }

        /// <summary>
        /// Does nothing when no handler is attached. PropertyChangeEvent is a public delegate
        /// field, so assigning it with = replaces any handler already set.
        /// </summary>
        public void TriggerPropertyChangeEvent(PropertyChangeEventArgs e)
        {
            PropertyChangeEvent?.Invoke(this, e);
        }
    }

}
