/*
 * Mutable holder for singulation settings: the algorithm type, the initial, minimum and maximum Q
 * bytes, and the dual-target switch. The constructor stores each argument unchanged, so any
 * ordering between MinQ, InitQ and MaxQ is not enforced here. ToString prints all five values in
 * one line, with the enum members shown by name.
 */
namespace evroBex.Device.Params
{
    public class Algorithm
    {

        public AlgorithmType AlgorithmSingulation { get; set; }

        /// <summary>
        /// Initial Q.
        /// </summary>
        public byte InitQ { get; set; }

        /// <summary>
        /// Min Q.
        /// </summary>
        public byte MinQ { get; set; }

        /// <summary>
        /// Max Q.
        /// </summary>
        public byte MaxQ { get; set; }

        public AlgorithmDualTarget DualTarget { get; set; }


        public Algorithm(AlgorithmType algorithmType, byte initQ, byte minQ, byte maxQ, AlgorithmDualTarget dualTarget)
        {
            AlgorithmSingulation = algorithmType;
            InitQ = initQ;
            MinQ = minQ;
            MaxQ = maxQ;
            DualTarget = dualTarget;
        }

        public override string ToString() => string.Format("Algorithm Type: {0}, InitQ: {1}, MinQ: {2}, MaxQ: {3}, DualTarget: {4}", AlgorithmSingulation, InitQ, MinQ, MaxQ, DualTarget);

    }
}
