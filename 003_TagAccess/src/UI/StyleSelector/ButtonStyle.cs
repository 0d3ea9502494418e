/*
 * Two int-backed enums: General/Focus for operation buttons, StartScan/StopScan for scan buttons.
 */
namespace TagAccess.UI.StyleSelector
{
    public enum OperationsButtonStyle : int
    {
        General,
        Focus,
    }

    public enum ScannedDataButtonStyle : int
    {
        StartScan,
        StopScan
    }
}
