/*
 * Holds one row of the inventory table as plain settable properties on top of BaseProperty,
 * created with PropertyType.InventoryTable. Besides the overall count, RSSI and PC, it repeats a
 * count plus last-seen and first-seen times for each of A1 to A4.
 */
using TagAccess.Models.Config;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// InventoryTableProperty
    /// </summary>
    public class InventoryTableProperty : BaseProperty
    {
        #region body

        /// <summary>
        /// Nothing here validates or derives any of these values; each one is set directly by the
        /// code that fills the row.
        /// </summary>
        public string InventoryTableEPC { get; set; }

        /// <summary>
        /// 標籤Tid
        /// </summary>
        public string InventoryTableTID { get; set; }

        public int InventoryTableCount { get; set; }

        public float InventoryTableRSSI { get; set; }

        public string InventoryTablePC { get; set; }

        /// <summary>
        /// Each seen time comes as a Raw string and a plain string. The class keeps them apart and
        /// never computes one from the other, so they stay in step only if both are set.
        /// </summary>
        public string RawInventoryTableLastSeen { get; set; }

        public string InventoryTableLastSeen { get; set; }

        public string RawInventoryTableFirstSeen { get; set; }

        public string InventoryTableFirstSeen { get; set; }

        /// <summary>
        /// A1 to A4 repeat the same shape as the overall fields above: a count, a Raw and plain
        /// last-seen time, and a Raw and plain first-seen time.
        /// </summary>
        public int InventoryTableA1Count { get; set; }

        public string RawInventoryTableA1LastSeen { get; set; }

        public string InventoryTableA1LastSeen { get; set; }

        public string RawInventoryTableA1FirstSeen { get; set; }

        public string InventoryTableA1FirstSeen { get; set; }

        public int InventoryTableA2Count { get; set; }

        public string RawInventoryTableA2LastSeen { get; set; }

        public string InventoryTableA2LastSeen { get; set; }

        public string RawInventoryTableA2FirstSeen { get; set; }

        public string InventoryTableA2FirstSeen { get; set; }

        public int InventoryTableA3Count { get; set; }

        public string RawInventoryTableA3LastSeen { get; set; }

        public string InventoryTableA3LastSeen { get; set; }

        public string RawInventoryTableA3FirstSeen { get; set; }

        public string InventoryTableA3FirstSeen { get; set; }

        public int InventoryTableA4Count { get; set; }

        public string RawInventoryTableA4LastSeen { get; set; }

        public string InventoryTableA4LastSeen { get; set; }

        public string RawInventoryTableA4FirstSeen { get; set; }

        public string InventoryTableA4FirstSeen { get; set; }

        #endregion body

        /// <summary>
        /// InventoryTableProperty
        /// </summary>
        public InventoryTableProperty() : base(PropertyType.InventoryTable)
        {
        }
    }
}
