namespace evroBex
{
    public enum ActionState
    {
        /// <summary>
        /// DEVICE_STATE_UNKNOWN
        /// </summary>
        Stop = 0x00,
        Idle = Stop,
        /// <summary>
        /// DEVICE_STATE_ISO_INVENTORY
        /// </summary>
        Inventory6c = 0x03,
        /// <summary>
        /// DEVICE_STATE_ISO_READ
        /// </summary>
        ReadMemory6c = 0x05,
        /// <summary>
        /// DEVICE_STATE_ISO_WRITE
        /// </summary>
        WriteMemory6c = 0x07,
        /// <summary>
        /// DEVICE_STATE_ISO_LOCK
        /// </summary>
        Lock = 0x09,
        /// <summary>
        /// DEVICE_STATE_ISO_PERMALOCK
        /// </summary>
        PermaLock = 0x0A,
        /// <summary>
        /// DEVICE_STATE_ISO_KILL
        /// </summary>
        Kill = 0x0B,
        /// <summary>
        /// DEVICE_STATE_ISO_BLOCKERASE
        /// </summary>
        BlockErase = 0x0C,
        /// <summary>
        /// DEVICE_STATE_ISO_BLOCKWRITE
        /// </summary>
        BlockWrite = 0x0D,
        Session_Start = 0x0E,
        Session_Cancel = 0x0F,
        /// <summary>
        /// DEVICE_STATE_BARCODE_READING
        /// </summary>
        Decoding = 0x10001,
        /// <summary>
        /// DEVICE_STATE_SWEEP_FREQ
        /// </summary>
        DefaultParameter = 0x20004,
        /// <summary>
        /// <para>[In &amp; Out]</para>
        /// <para>Start(CMD = TagOpCode | ActionState)</para>
        /// <para>Parm(1 Byte) : Select Antenna Parm = ( Antenna ID ) fff.</para>
        /// <para>When UHF, ReadMode | ActionState will be retured by "ActionStateChangedEvent" that ReadMode is MultiRead(0x01).</para>
        /// <para>Tag timeout for antenna will only be worked when ReadMode is MultiRead(0x01), unit : ms.</para>
        /// <para>Stop(CMD = ActionState + 0x01)</para>
        /// <para>NON Parm.</para>
        /// </summary>
        InventoryAndDecode = 0x30001,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        BufferRead = ReadMemory6c,
        BufferWrite = WriteMemory6c,
        KillDevice = Kill
    }
}
