/*
 * A list-row wrapper of type Item that adds a text brush, a delete icon path and a settable delete
 * command to BaseProperty. Both constructors pass PropertyType.Item, and one also forwards a
 * BaseSetting.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using TagAccess.Models.Config;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// FreqProperty
    /// </summary>
    public class FreqProperty : BaseProperty
    {
        /// <summary>
        /// Item Color
        /// </summary>
        public SolidColorBrush TextColor
        {
            get
            {
                // Both branches give black (0, 0, 0), so the brush is the same whether IsEnabled
                // is true or false. A new brush is made on each read.
                return new SolidColorBrush(IsEnabled ? Color.FromRgb(0, 0, 0) : Color.FromRgb(0, 0, 0));
            }
        }

        /// <summary>
        /// 刪除按鈕圖片路徑
        /// </summary>
        public string DeleteImage { get; } = new Uri("pack://application:,,,/Resources/Icon/Delete.svg").ToString();

        /// <summary>
        /// Delete Command.
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// FreqProperty
        /// </summary>
        public FreqProperty() : base(PropertyType.Item)
        {
        }

        /// <summary>
        /// FreqProperty
        /// </summary>
        /// <param name="baseSetting">BaseSetting</param>
        public FreqProperty(BaseSetting baseSetting) : base(baseSetting, PropertyType.Item)
        {
        }
    }
}
