/*
 * Event data for the end of an inventory run: a system error code and an operation error code,
 * plus the antenna ID reported with the operation error.
 */
using System;

namespace evroBex.Params
{
    public class InventoryDoneEventArgs : EventArgs
    {
        public int SystemErrorCode { get; }

        public byte OperationErrorAntennaID { get; }


        public int OperationErrorCode { get; }

        public InventoryDoneEventArgs(int systemErrorCode, byte operationErrorAntennaID, int operationErrorCode)
        {
            SystemErrorCode = systemErrorCode;
            OperationErrorAntennaID = operationErrorAntennaID;
            OperationErrorCode = operationErrorCode;
        }
    }
}
