namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// Where a results page shows the preview of the selected document; the values are the ones
    /// the settings keep.
    /// </summary>
    public enum PreviewPosition
    {
        PreviewNone = 0,
        PreviewRight = 1,
        PreviewBottom = 2
    }
}
