namespace evroBex
{
    public enum EventNotifyID : byte
    {
        /// <summary>
        /// UM300P Series.
        /// <para>[In]</para>
        /// <para>Send Event = Notification + 1 Byte(EventNotifySetting)</para>
        /// <para>[Out]</para>
        /// <para>On/Off Event = Notification + 1 Byte(EventNotifyID) + 1 Byte(EventNotifySetting)</para>
        /// </summary>
        AntennaBeginEnd = 0xE0,

        /// <summary>
        /// EU ONLY.
        /// <para>[In]</para>
        /// <para>Send Event = Notification + 1 Byte(EventNotifySetting)</para>
        /// <para>[Out]</para>
        /// <para>On/Off Event = Notification + 1 Byte(EventNotifyID) + 1 Byte(EventNotifySetting)</para>
        /// <para>[EventNotifySetting]</para>
        /// <para>0 : Occupied, 1: Free</para>
        /// </summary>
        LbtStatus = 0xE1
    }
}
