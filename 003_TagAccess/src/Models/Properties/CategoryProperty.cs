
/*
 * Defines a property subtype whose only behavior is passing the CategoryProperty type to its base.
 */
namespace TagAccess.Models.Properties
{
    /// <summary>
    /// 一级属性
    /// </summary>
    public class CategoryProperty: BaseProperty
    {
        public CategoryProperty() : base(PropertyType.CategoryProperty) { }
        /// <summary>
        /// Forwards the supplied setting to the base, alongside the same fixed type.
        /// </summary>
        public CategoryProperty(BaseSetting baseSetting): base(baseSetting, PropertyType.CategoryProperty) { }
    }
}
