/*
 * Exposes a setting as a boolean check box. Reading parses the stored text with bool.Parse, which
 * throws unless the text is True or False. Writing stores "True" or "False" and raises a change
 * event with that text.
 */
using TagAccess.Models.Events;

namespace TagAccess.Models.Properties
{
    public class CheckBoxProperty : BaseProperty
    {
        public bool Enabled
        {
            get
            {
                return bool.Parse(RealValue);
            }
            set
            {
                Setting.RealValue = value.ToString();
                TriggerPropertyChangeEvent(new PropertyChangeEventArgs(ID, Setting.RealValue));
            }
        }
        public CheckBoxProperty()
            : base(PropertyType.CheckBox)
        {
        }
        public CheckBoxProperty(BaseSetting baseSetting)
            : base(baseSetting, PropertyType.CheckBox)
        {
        }
    }
}
