namespace evroBex.Channel
{
    /// <summary>
    /// Sub-codes of EventType.INVENTORY; the device takes them as the ActionState of the reader.
    /// </summary>
    public static class InventoryState
    {
        public const int Start = (int)ActionState.Inventory6c;
        public const int End = (int)ActionState.Stop;
    }
}
