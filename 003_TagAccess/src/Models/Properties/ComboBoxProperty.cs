/*
 * Backs a drop-down setting: it holds the choice list, the selected item and index, and a colour
 * for the result text. Selecting a different item raises a change event with that item's Value.
 * The first selection after none is silent, and so is clearing the selection to null. SyncValue
 * and ValueIndex find the item whose Name equals the setting's Value.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Windows;
using System.Windows.Media;
using TagAccess.Models.Events;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;
using evroBex;

namespace TagAccess.Models.Properties
{
    public class ComboBoxProperty : BaseProperty
    {
        private int _selectedIndex;
        private List<ItemCollection> _items;
        private ItemCollection _selectedItem;
        private bool _doNotTrigger;
        public SolidColorBrush ErrorTextColor
        {
            get
            {
                // Grey when ResultCode is exactly "[NoError]" and red for anything else; a new
                // brush is built on each read.
                return new SolidColorBrush(ResultCode == "[NoError]" ? Color.FromRgb(0x88, 0x88, 0x88) : Color.FromRgb(0xFF, 0x00, 0x00));
            }
        }
        public List<ItemCollection> Items
        {
            get
            {
                return _items ?? (_items = new List<ItemCollection>());
            }
        }
        public ItemCollection SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (_selectedItem != value)
                {
                    // Example: going from null to A is silent, A to B raises B's Value, B to null
                    // is silent, and null to C is silent again.
                    _doNotTrigger = _selectedItem == null;
                    _selectedItem = value;
                    if (_doNotTrigger || _selectedItem == null)
                    {
                        return;
                    }
                    TriggerPropertyChangeEvent(new PropertyChangeEventArgs(ID, _selectedItem.Value));
                }
            }
        }
        /// <summary>
        /// Plain storage; changing it neither updates SelectedItem nor raises an event.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
            }
        }
        public ComboBoxProperty()
            : base(PropertyType.ComboBox)
        {
        }
        public ComboBoxProperty(BaseSetting baseSetting)
            : base(baseSetting, PropertyType.ComboBox)
        {
        }
        ~ComboBoxProperty()
        {
            Items.Clear();
        }
        public void SyncValue()
        {
            var i = 0;
            foreach (var item in Items)
            {
                if (item.Name.Equals(Value))
                {
                    // With no matching Name, SelectedIndex keeps its previous value.
                    SelectedIndex = i;
                    break;
                }
                i++;
            }
        }
        public int ValueIndex()
        {
            var i = 0;
            foreach (var item in Items)
            {
                if (item.Name.Equals(Value))
                {
                    return i;
                }
                i++;
            }
            // A miss also returns 0, the same result as a match on the first item.
            return 0;
        }
    }
}
