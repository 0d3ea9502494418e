/*
 * Holds the choices and current selections for a dialog that sets the direction and level of three
 * GPIO pins. The constructor fills one direction list and one state list per pin from the
 * GPIODirection and GPIOState enums. Each item pairs a translated label with the untranslated enum
 * name as its value. SyncValue and ValueIndex find a position in those lists by comparing item
 * values with enum names, so they depend on the lists the constructor builds. Assigning a pin's
 * direction item recomputes whether that pin's state choice is enabled, which is on for every
 * direction except Input, and raises change notifications.
 */
using System.Collections.Generic;
using TagAccess.Models.Properties;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    /// <summary>
    /// Each pin has its own pair of lists, selections and enable flag, handled by three parallel
    /// copies of the same code, so a change made for one pin usually needs the same change for the
    /// other two.
    /// </summary>
    public class GPIOSettingDialogViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// General Purpose Input Output (GPIO) numbers.
        /// </summary>
        public enum GPIO
        {
            /// <summary>
            /// The underlying values 0 to 2 do not match the pin numbers in the member names; the
            /// switch statements below compare members, not numbers.
            /// </summary>
            GPIO2 = 0,
            GPIO3 = 1,
            GPIO4 = 2
        }

        /// <summary>
        /// GPIO directions.
        /// </summary>
        public enum GPIODirection
        {
            /// <summary>
            /// The constructor adds members in ascending underlying value, so Input sits at index 0
            /// and Output at index 1 in every direction list.
            /// </summary>
            Input = 0,
            Output = 1
        }

        /// <summary>
        /// GPIO states.
        /// </summary>
        public enum GPIOState
        {
            /// <summary>
            /// Low becomes index 0 and High index 1 in each state list, and the member names from
            /// ToString are the stored item values.
            /// </summary>
            Low = 0,
            High = 1
        }

        /// <summary>
        /// These start false, so a pin's state choice stays disabled until a direction item other
        /// than Input is assigned.
        /// </summary>
        private bool _gpio2StateEnabled = false;
        private bool _gpio3StateEnabled = false;
        private bool _gpio4StateEnabled = false;

        /// <summary>
        /// Backing fields for the direction selections; the setters compare against them to skip
        /// repeat assignments.
        /// </summary>
        private ItemCollection _gpio2DirectionSelectedItem;
        private ItemCollection _gpio3DirectionSelectedItem;
        private ItemCollection _gpio4DirectionSelectedItem;

        /// <summary>
        /// Construction function.
        /// </summary>
        public GPIOSettingDialogViewModel()
        {
            GPIO2DirectionItems = new List<ItemCollection>();
            GPIO2StateItems = new List<ItemCollection>();

            GPIO3DirectionItems = new List<ItemCollection>();
            GPIO3StateItems = new List<ItemCollection>();

            GPIO4DirectionItems = new List<ItemCollection>();
            GPIO4StateItems = new List<ItemCollection>();

            // Enum.GetValues returns members sorted by underlying value, which fixes the item
            // order that the index lookups report.
            foreach (var direction in System.Enum.GetValues(typeof(GPIODirection)))
            {
                // The label is translated once and reused for all three pins, while the
                // untranslated name stays as the item value so lookups work in any language.
                var name = General.Translate(direction.ToString());

                // A separate ItemCollection is created for each pin's list, so no item object is
                // shared between pins.
                GPIO2DirectionItems.Add(new ItemCollection(name, direction.ToString()));
                GPIO3DirectionItems.Add(new ItemCollection(name, direction.ToString()));
                GPIO4DirectionItems.Add(new ItemCollection(name, direction.ToString()));
            }

            foreach (var state in System.Enum.GetValues(typeof(GPIOState)))
            {
                var name = General.Translate(state.ToString());

                GPIO2StateItems.Add(new ItemCollection(name, state.ToString()));
                GPIO3StateItems.Add(new ItemCollection(name, state.ToString()));
                GPIO4StateItems.Add(new ItemCollection(name, state.ToString()));
            }
        }

        /// <summary>
        /// Destruction function.
        /// </summary>
        ~GPIOSettingDialogViewModel()
        {
            // Runs on the finalizer thread when the collector reclaims the instance, and only
            // empties the six lists.
            GPIO2DirectionItems.Clear();
            GPIO2StateItems.Clear();

            GPIO3DirectionItems.Clear();
            GPIO3StateItems.Clear();

            GPIO4DirectionItems.Clear();
            GPIO4StateItems.Clear();
        }

        /// <summary>
        /// Synchronize values of comboboxes.
        /// </summary>
        /// <param name="key">GPIO number.</param>
        /// <param name="direction">Direction of GPIO.</param>
        /// <param name="state">State of GPIO.</param>
        public void SyncValue(GPIO key, GPIODirection direction, GPIOState state)
        {
            // Enum names are what the constructor stored as item values, so they are the search
            // keys; for GPIO3 with Output and High, the loops set GPIO3DirectionSelectedIndex to 1
            // and GPIO3StateSelectedIndex to 1.
            string directionValue = direction.ToString();
            string stateValue = state.ToString();
            int index = 0;

            // A key outside the three members matches no case and leaves every index unchanged; a
            // direction or state with no matching item likewise leaves its index as it was.
            switch (key)
            {
                case GPIO.GPIO2:
                    foreach (var item in GPIO2DirectionItems)
                    {
                        if (item.Value.Equals(directionValue))
                        {
                            // GPIO2DirectionSelectedIndex is an auto-property, so this assignment
                            // does not call NotifyPropertyChanged by itself.
                            GPIO2DirectionSelectedIndex = index;
                            break;
                        }

                        index++;
                    }

                    // Reset so the state search counts from the start of its own list rather than
                    // continuing the direction count.
                    index = 0;

                    foreach (var item in GPIO2StateItems)
                    {
                        if (item.Value.Equals(stateValue))
                        {
                            GPIO2StateSelectedIndex = index;
                            break;
                        }

                        index++;
                    }

                    break;

                case GPIO.GPIO3:
                    foreach (var item in GPIO3DirectionItems)
                    {
                        if (item.Value.Equals(directionValue))
                        {
                            GPIO3DirectionSelectedIndex = index;
                            break;
                        }

                        index++;
                    }

                    index = 0;

                    foreach (var item in GPIO3StateItems)
                    {
                        if (item.Value.Equals(stateValue))
                        {
                            GPIO3StateSelectedIndex = index;
                            break;
                        }

                        index++;
                    }

                    break;

                case GPIO.GPIO4:
                    foreach (var item in GPIO4DirectionItems)
                    {
                        if (item.Value.Equals(directionValue))
                        {
                            GPIO4DirectionSelectedIndex = index;
                            break;
                        }

                        index++;
                    }

                    index = 0;

                    foreach (var item in GPIO4StateItems)
                    {
                        if (item.Value.Equals(stateValue))
                        {
                            GPIO4StateSelectedIndex = index;
                            break;
                        }

                        index++;
                    }

                    break;
            }
        }

        /// <summary>
        /// Get value index of combobox for specified GPIO condition.
        /// </summary>
        /// <param name="key">GPIO number.</param>
        /// <param name="direction">Direction of GPIO.</param>
        /// <param name="state">State of GPIO.</param>
        /// <returns>Index in combobox.</returns>
        public int ValueIndex(GPIO key, GPIODirection direction, GPIOState state)
        {
            // Only one index comes back: the direction position when the direction matches an
            // item, otherwise the state position.
            string directionText = direction.ToString();
            string stateText = state.ToString();
            int index = 0;

            switch (key)
            {
                case GPIO.GPIO2:
                    foreach (var item in GPIO2DirectionItems)
                    {
                        if (item.Value.Equals(directionText))
                        {
                            // Every defined GPIODirection has an item, so a defined direction
                            // returns here; for example, Output gives 1 and the state loop below
                            // is not reached.
                            return index;
                        }

                        index++;
                    }

                    index = 0;

                    // This runs only when directionText matched no item, such as for an integer
                    // cast to GPIODirection outside 0 and 1, whose ToString gives digits.
                    foreach (var item in GPIO2StateItems)
                    {
                        if (item.Value.Equals(stateText))
                        {
                            return index;
                        }

                        index++;
                    }

                    break;

                case GPIO.GPIO3:
                    foreach (var item in GPIO3DirectionItems)
                    {
                        if (item.Value.Equals(directionText))
                        {
                            return index;
                        }

                        index++;
                    }

                    index = 0;

                    foreach (var item in GPIO3StateItems)
                    {
                        if (item.Value.Equals(stateText))
                        {
                            return index;
                        }

                        index++;
                    }

                    break;

                case GPIO.GPIO4:
                    foreach (var item in GPIO4DirectionItems)
                    {
                        if (item.Value.Equals(directionText))
                        {
                            return index;
                        }

                        index++;
                    }

                    index = 0;

                    foreach (var item in GPIO4StateItems)
                    {
                        if (item.Value.Equals(stateText))
                        {
                            return index;
                        }

                        index++;
                    }

                    break;
            }

            // Reached when no item value matches, or when key is none of the three pins.
            return 0;
        }

        /// <summary>
        /// GPIO2 direction items.
        /// </summary>
        public List<ItemCollection> GPIO2DirectionItems { get; set; }

        /// <summary>
        /// GPIO2 state items.
        /// </summary>
        public List<ItemCollection> GPIO2StateItems { get; set; }

        /// <summary>
        /// GPIO3 direction items.
        /// </summary>
        public List<ItemCollection> GPIO3DirectionItems { get; set; }

        /// <summary>
        /// GPIO3 state items.
        /// </summary>
        public List<ItemCollection> GPIO3StateItems { get; set; }

        /// <summary>
        /// GPIO4 direction items.
        /// </summary>
        public List<ItemCollection> GPIO4DirectionItems { get; set; }

        /// <summary>
        /// GPIO4 state items.
        /// </summary>
        public List<ItemCollection> GPIO4StateItems { get; set; }

        /// <summary>
        /// GPIO2 direction item.
        /// </summary>
        public ItemCollection GPIO2DirectionSelectedItem
        {
            get
            {
                return _gpio2DirectionSelectedItem;
            }

            set
            {
                // Assigning the current item again returns without recomputing state enablement or
                // raising a notification.
                if (_gpio2DirectionSelectedItem == value)
                {
                    return;
                }

                _gpio2DirectionSelectedItem = value;

                // The value must be non-null because its Value is read here. Output enables the
                // state choice and Input disables it, and the enable flag is set and notified
                // before the direction change notification below.
                GPIO2StateEnabled = !value.Value.Equals(GPIODirection.Input.ToString());
                NotifyPropertyChanged("GPIO2DirectionSelectedItem");
            }
        }

        /// <summary>
        /// GPIO2 state item.
        /// </summary>
        public ItemCollection GPIO2StateSelectedItem { get; set; }

        /// <summary>
        /// GPIO3 direction item.
        /// </summary>
        public ItemCollection GPIO3DirectionSelectedItem
        {
            get
            {
                return _gpio3DirectionSelectedItem;
            }

            set
            {
                if (_gpio3DirectionSelectedItem == value)
                {
                    return;
                }

                _gpio3DirectionSelectedItem = value;

                GPIO3StateEnabled = !value.Value.Equals(GPIODirection.Input.ToString());
                NotifyPropertyChanged("GPIO3DirectionSelectedItem");
            }
        }

        /// <summary>
        /// GPIO3 state item.
        /// </summary>
        public ItemCollection GPIO3StateSelectedItem { get; set; }

        /// <summary>
        /// GPIO4 direction item.
        /// </summary>
        public ItemCollection GPIO4DirectionSelectedItem
        {
            get
            {
                return _gpio4DirectionSelectedItem;
            }

            set
            {
                if (_gpio4DirectionSelectedItem == value)
                {
                    return;
                }

                _gpio4DirectionSelectedItem = value;

                GPIO4StateEnabled = !value.Value.Equals(GPIODirection.Input.ToString());
                NotifyPropertyChanged("GPIO4DirectionSelectedItem");
            }
        }

        /// <summary>
        /// GPIO4 state item.
        /// </summary>
        public ItemCollection GPIO4StateSelectedItem { get; set; }

        /// <summary>
        /// GPIO2 direction item index.
        /// </summary>
        public int GPIO2DirectionSelectedIndex { get; set; }

        /// <summary>
        /// GPIO2 state item index.
        /// </summary>
        public int GPIO2StateSelectedIndex { get; set; }

        /// <summary>
        /// GPIO3 direction item index.
        /// </summary>
        public int GPIO3DirectionSelectedIndex { get; set; }

        /// <summary>
        /// GPIO3 state item index.
        /// </summary>
        public int GPIO3StateSelectedIndex { get; set; }

        /// <summary>
        /// GPIO4 direction item index.
        /// </summary>
        public int GPIO4DirectionSelectedIndex { get; set; }

        /// <summary>
        /// GPIO4 state item index.
        /// </summary>
        public int GPIO4StateSelectedIndex { get; set; }

        /// <summary>
        /// GPIO2 state item enabled.
        /// </summary>
        public bool GPIO2StateEnabled
        {
            get
            {
                return _gpio2StateEnabled;
            }

            set
            {
                // This notifies only on a real change, so a direction assignment that keeps the
                // same enablement raises no event for this flag.
                if (_gpio2StateEnabled != value)
                {
                    _gpio2StateEnabled = value;
                    NotifyPropertyChanged("GPIO2StateEnabled");
                }
            }
        }

        /// <summary>
        /// GPIO3 state item enabled.
        /// </summary>
        public bool GPIO3StateEnabled
        {
            get
            {
                return _gpio3StateEnabled;
            }

            set
            {
                if (_gpio3StateEnabled != value)
                {
                    _gpio3StateEnabled = value;
                    NotifyPropertyChanged("GPIO3StateEnabled");
                }
            }
        }

        /// <summary>
        /// GPIO4 state item enabled.
        /// </summary>
        public bool GPIO4StateEnabled
        {
            get
            {
                return _gpio4StateEnabled;
            }

            set
            {
                if (_gpio4StateEnabled != value)
                {
                    _gpio4StateEnabled = value;
                    NotifyPropertyChanged("GPIO4StateEnabled");
                }
            }
        }
    }
}
