/*
 * Pair of ushort transmit on and off times, each 0–65535, stored unchanged and printed by
 * ToString.
 */
namespace evroBex.Device.Params
{
    public class TxOnOffTime
    {
        public ushort OnTime { get; set; }

        public ushort OffTime { get; set; }

        public TxOnOffTime(ushort onTime, ushort offTime)
        {
            OnTime = onTime;
            OffTime = offTime;
        }

        public override string ToString() => string.Format("TxOnOffTime OnTime: {0}, OffTime: {1}", OnTime, OffTime);
    }
}
