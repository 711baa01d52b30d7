namespace NorleZo.SecureTower.UIComponents.PropertyGrid
{
    /// <summary>
    /// One row of the property grid: a caption and its value.
    /// </summary>
    public class PropertyData
    {
        public PropertyData()
        {
            Caption = string.Empty;
            Value = string.Empty;
        }

        public string Caption { get; set; }

        public virtual string Value { get; set; }
    }
}
