namespace evroBex.Device.Params
{
    /// <summary>
    /// Shares its name with the evroBex.AntennaState enum, so the enum is written fully qualified.
    /// </summary>
    public class AntennaState
    {

        /// <summary>
        /// Antenna ID.
        /// </summary>
        public byte AntennaId { get; set; }

        /// <summary>
        /// Antenna State.
        /// </summary>
        public evroBex.AntennaState State { get; set; }

        /// <summary>
        /// For RESU-03.
        /// </summary>
        /// <param name="antennaId">1 = Single Port</param>
        public AntennaState(byte antennaId, evroBex.AntennaState state)
        {
            // Per the constructor note, antenna ID 1 denotes the single port on RESU-03.
            AntennaId = antennaId;
            State = state;
        }

        public override string ToString() => string.Format("AntennaState AntennaId: {0}, State: {1}", AntennaId, State);

    }
}
