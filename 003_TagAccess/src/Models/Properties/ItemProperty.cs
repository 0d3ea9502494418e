/*
 * A list-row wrapper of type Item built on BaseProperty. It adds text and error-message brushes
 * and a delete icon path, and both constructors pass PropertyType.Item.
 */
using System;
using System.Windows.Media;
using TagAccess.Models.Config;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// ItemProperty
    /// </summary>
    public class ItemProperty : BaseProperty
    {
        /// <summary>
        /// Item Color
        /// </summary>
        public SolidColorBrush TextColor
        {
            get
            {
                // Black in both branches, so IsEnabled does not change the color; a new brush is
                // made on each read.
                return new SolidColorBrush(IsEnabled ? Color.FromRgb(0, 0, 0) : Color.FromRgb(0, 0, 0));
            }
        }

        /// <summary>
        /// 錯誤訊息color
        /// </summary>
        public SolidColorBrush ErrorTextColor
        {
            get
            {
                // Gray (136, 136, 136) only when ResultCode is exactly "[NoError]" by ordinal
                // comparison. Any other code, including null, gives red.
                return new SolidColorBrush(ResultCode == "[NoError]" ? Color.FromRgb(136, 136, 136) : Color.FromRgb(255, 0, 0));
            }
        }

        /// <summary>
        /// 刪除按鈕圖片路徑
        /// </summary>
        public string DeleteImage { get; } = new Uri("pack://application:,,,/Resources/Icon/Delete.svg").ToString();

        /// <summary>
        /// ItemProperty
        /// </summary>
        public ItemProperty() : base(PropertyType.Item)
        {
        }

        /// <summary>
        /// ItemProperty
        /// </summary>
        /// <param name="baseSetting">BaseSetting</param>
        public ItemProperty(BaseSetting baseSetting) : base(baseSetting, PropertyType.Item)
        {
        }
    }
}
