namespace evroBex.Channel
{
    /// <summary>
    /// Sub-code of EventType.OPERATION, raised when a tag operation ends (whatever its result, which
    /// travels as the data); the device takes it as the ActionState, so the reader is idle again.
    /// </summary>
    public static class OperationState
    {
        public const int Failed = (int)ActionState.Stop;
    }
}
