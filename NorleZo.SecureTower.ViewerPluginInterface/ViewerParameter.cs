namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Named viewer parameter
    /// </summary>
    public class ViewerParameter
    {
        /// <summary>
        /// Parameter name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Parameter value
        /// </summary>
        public object Value { get; set; }
    }
}
