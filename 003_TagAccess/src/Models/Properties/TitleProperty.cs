using System.Windows.Media;
using TagAccess.Models.Config;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// This class is for title, which is special with other setting.
    /// </summary>
    public class TitleProperty : BaseProperty
    {
        /// <summary>
        /// Gets the text color of this property.
        /// </summary>
        public SolidColorBrush TextColor => new SolidColorBrush(IsEnabled ? Color.FromRgb(0x00, 0x00, 0x00) : Color.FromRgb(0x88, 0x88, 0x88));

        /// <summary>
        /// Gets the error text color of property.
        /// </summary>
        public SolidColorBrush ErrorTextColor => new SolidColorBrush(ResultCode == "[NoError]" ? Color.FromRgb(0x88, 0x88, 0x88) : Color.FromRgb(0xFF, 0, 0));

        /// <summary>
        /// Titles use the Common property type, not a separate type of their own.
        /// </summary>
        public TitleProperty()
                : base(PropertyType.Common)
        {
        }

        public TitleProperty(BaseSetting baseSetting)
                : base(baseSetting, PropertyType.Common)
        {
        }
        /// <summary>
        /// This does nothing on purpose, so clicking a title row never opens an editor.
        /// </summary>
        public override void OnClick()
        {
        }
    }
}
