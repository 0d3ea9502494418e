using System;

namespace TagAccess.UI
{
    /// <summary>
    /// Carries the text a dialog view model asks its view to insert, and the name of the property
    /// it goes into.
    /// </summary>
    public class InsertRequestedEventArgs : EventArgs
    {
        public string PropertyName { get; }
        public string InsertValue { get; }

        public InsertRequestedEventArgs(string propertyName, string insertValue)
        {
            PropertyName = propertyName;
            InsertValue = insertValue;
        }
    }
}
