/*
 * A PropertyData subclass with no members of its own; the property grid tests for this type to
 * draw the value as a hyperlink.
 */
namespace NorleZo.SecureTower.UIComponents.PropertyGrid
{
    public class UrlPropertyData : PropertyData
    {
        public UrlPropertyData() : base() { }
    }
}
