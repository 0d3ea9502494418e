namespace evroBex.Channel
{
    /// <summary>
    /// Command codes ModuleUHFST25RU3993 raises through IProtocol.TriggerEvent. Device.OnProtocolEvent
    /// routes them as CommandType: inventory and operation states as action states, tags and access
    /// results as UHF sub-events.
    /// </summary>
    public static class EventType
    {
        public const int INVENTORY = (int)CommandType.ActionCmd;
        public const int OPERATION = (int)CommandType.ActionCmd;
        public const int READ_TAG = (int)CommandType.UHF;
        public const int ACCESS_RESULT = (int)CommandType.UHF;
    }
}
