// Stand-in for the RM300P module's vendor library (rfid_cs) and the module behind it:
// the parameter blocks its commands take.

using System;
using evroBex;

namespace rfid_cs
{
    /// <summary>
    /// Plain value structs that carry the arguments of the simulated module's setting and tag
    /// commands; SimulatedModule's Read and Inventory take a wordLength of 0 as the rest of the
    /// bank from startAddress, and rfid_FixedFreq clones the frequency array both when it is
    /// constructed and when Parms is read, so a caller's array is not shared with the module.
    /// </summary>
    public static class NativeStructs
    {
        public struct UserInventoryParms
        {
            public uint accessPassword;
            public BankType memoryBank;
            public UInt16 startAddress;
            public byte wordLength;
        }

        public struct ReadParms
        {
            public uint accessPassword;
            public BankType memoryBank;
            public UInt16 startAddress;
            public byte wordLength;
        }

        public struct WriteParms
        {
            public uint accessPassword;
            public BankType memoryBank;
            public UInt16 startAddress;
            public byte wordLength;
        }

        public struct KillParms
        {
            public uint killPassword;
        }

        public struct LockParms
        {
            public uint accessPassword;
            public LockStateIncPerma killPasswordAction;
            public LockStateIncPerma accessPasswordAction;
            public LockStateIncPerma epcMemoryAction;
            public LockStateIncPerma tidMemoryAction;
            public LockStateIncPerma userMemoryAction;
        }

        /// <summary>
        /// startAddress and bitLength count bits of the bank; the mask data is passed beside it.
        /// </summary>
        public struct SelectParms
        {
            public TagSelectMode mode;
            public Mask6cTarget target;
            public Mask6cAction action;
            public TagSelectTruncate truncate;
            public BankType memoryBank;
            public UInt16 startAddress;
            public byte bitLength;
        }

        public struct QueryGroupParms
        {
            public QueryGroupSelected selected;
            public Session session;
            public Target target;
        }

        public struct AlgorithmParms
        {
            public AlgorithmType algorithm;
            public byte initQ;
            public byte minQ;
            public byte maxQ;
            public AlgorithmDualTarget dualTarget;
        }

        public struct AntennaStateParms
        {
            public byte antennaId;
            public evroBex.AntennaState state;
        }

        public struct AntennaSettingParms
        {
            public byte antennaId;
            public UInt16 dwellTime;
            public UInt16 powerLevel;
        }

        public struct FixedFreqParms
        {
            public byte number;
            public uint[] frequency;
        }

        public struct CWParms
        {
            public byte antennaId;
            public UInt16 powerLevel;
            public uint frequency;
        }

        public struct TxRandDataParms
        {
            public CWParms cw;
            public uint duration;
        }
    }
}
