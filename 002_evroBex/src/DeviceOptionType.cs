/*
 * Byte codes 0x00–0x11 naming optional device hardware and interfaces, from barcode engines and
 * RFID to Bluetooth, USB, GPS and display.
 */
namespace evroBex
{
    public enum DeviceOptionType : byte
    {
        Unknown = 0x00,
        Barcode1D = 0x01,
        Barcode2D = 0x02,
        RFID_HF = 0x03,
        RFID_UHF = 0x04,
        BT_HID = 0x05,
        BT_SPP = 0x06,
        BT_BLE = 0x07,
        BT_IAP = 0x08,
        USB_HID = 0x09,
        USB_VCP = 0x0A,
        GPS = 0x0B,
        RTC = 0x0C,
        Memory = 0x0D,
        LCD = 0x0E,
        WLAN = 0x0F,
        Customer = 0x10,
        HW_Revision = 0x11
    }
}
