namespace NorleZo.SecureTower.HTMLViewerPlugin
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// IHTMLDocument2, reached through IDispatch: its members are bound by name, so only the ones
    /// used are declared.
    /// </summary>
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        bool execCommand([In, MarshalAs(UnmanagedType.BStr)] string cmdID, [In] bool showUI, [In] object value);
    }

    /// <summary>
    /// IHTMLTxtRange, the text range that IHTMLBodyElement.createTextRange gives.
    /// </summary>
    [ComImport, Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLTxtRange
    {
    }
}
