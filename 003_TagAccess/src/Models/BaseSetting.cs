/*
 * Describes one configurable setting: RealValue holds the raw value, and ValueDictionary maps each
 * allowed raw value to its display text. Add fills the dictionary, Translate rewrites the name and
 * display texts through Utilities.General.Translate, and Copy gives an independent instance with
 * its own dictionary.
 */
using System.Collections.Generic;
using System.Text;

namespace TagAccess.Models
{
    public class BaseSetting
    {
        public ConfigID ID { get; set; }
        public string Name { get; set; }
        public string ResultCode { get; set; }
        /// <summary>
        /// Looks RealValue up in ValueDictionary and yields an empty string when it is absent; with
        /// {"1" = "On"}, RealValue "1" gives "On" and "2" gives "".
        /// </summary>
        public string Value
        {
            get
            {
                if (!ValueDictionary.ContainsKey(RealValue))
                {
                    return "";
                }

                return ValueDictionary[RealValue];
            }
        }
        public string RealValue { get; set; }
        public Dictionary<string, string> ValueDictionary { get; set; }
        public BaseSetting()
        {
            ID = ConfigID.None;
            Name = "";
            ResultCode = "";
            RealValue = "";
            ValueDictionary = new Dictionary<string, string>();
        }

        ~BaseSetting()
        {
            ValueDictionary.Clear();
        }

        public override string ToString()
        {
            return $"ID: {ID}, Name: {Name}, Real Value: {RealValue}, ValueDictionary: {GetValueDiction()}";
        }

        public BaseSetting Copy()
        {
            var setting = new BaseSetting();
            setting.ID = ID;
            setting.Name = Name;
            setting.ResultCode = ResultCode;
            setting.RealValue = RealValue;
            // The copy gets a new dictionary, so later Add or Translate calls on either instance
            // leave the other untouched.
            foreach (var item in ValueDictionary)
            {
                setting.ValueDictionary.Add(item.Key, item.Value);
            }
            return setting;
        }

        public void Add(string value, string translatedValue)
        {
            // Dictionary.Add throws ArgumentException when the raw value is already present.
            ValueDictionary.Add(value, translatedValue);
        }

        public void Add(string value)
        {
            Add(value, value);
        }

        public void Translate()
        {
            TranslateName();
            TranslateValue();
        }

        public void TranslateName()
        {
            // A setting with an ID is named by translating the ID's enum name; only a setting
            // without one translates its current Name.
            Name = ID == ConfigID.None ? Utilities.General.Translate(Name) : Utilities.General.Translate(ID.ToString());
        }

        public void TranslateValue()
        {
            // Rebuilds the display texts from the translated raw keys, replacing any text given
            // through Add; a setting with no ID keeps its texts.
            if (ID != ConfigID.None)
            {
                var dictionary = new Dictionary<string, string>();
                foreach (var item in ValueDictionary)
                {
                    dictionary.Add(item.Key, Utilities.General.Translate(item.Key));
                }
                ValueDictionary = dictionary;
            }
        }

        private string GetValueDiction()
        {
            var sb = new StringBuilder();
            sb.Append("[");
            var count = 0;
            foreach (var item in ValueDictionary)
            {
                sb.Append(item.Key + " = " + item.Value);
                // A separator follows every entry except the last, giving for example "[0 = Off, 1
                // = On]".
                if (ValueDictionary.Count - count != 1)
                {
                    sb.Append(", ");
                }
                count++;
            }
            sb.Append("]");
            return sb.ToString();
        }

    }
}
