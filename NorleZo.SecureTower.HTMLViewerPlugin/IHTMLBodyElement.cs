/*
 * Gives managed code a COM interop view of the browser engine's HTML body element, so it can read
 * and set the body's presentation attributes and event handler slots on a native object that has
 * been cast to this interface. Nothing here runs managed code. The runtime resolves a cast by
 * asking the native object for the interface identified by the Guid attribute, then forwards each
 * call. Every property pairs a getter and a setter that carry the same dispatch id, and the
 * marshaling attributes decide how each value crosses the boundary.
 */
namespace NorleZo.SecureTower.HTMLViewerPlugin
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// IHTMLBodyElement.
    /// </summary>
    [ComImport, Guid("3050F1D8-98B5-11CF-BB82-00AA00BDCE0B"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IHTMLBodyElement
    {
        /// <summary>
        /// Because the interface is marked dual and declares no InterfaceType, calls can bind
        /// through the vtable in declaration order. Inserting, removing or reordering any member
        /// shifts every later slot, and calls then land on the wrong native method.
        /// </summary>
        [DispId(-2147413111)]
        string background
        {
            // The getter returns a COM BSTR, which the marshaler turns into a managed string and
            // frees, so the caller never handles the native buffer.
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(-2147413111), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // In marks the value as flowing only into native code: the managed string is converted
            // to a BSTR for the duration of the call.
            [param: In, MarshalAs(UnmanagedType.BStr)]
            [DispId(-2147413111), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The getter and setter repeat the property's dispatch id so that late-bound callers going
        /// through IDispatch reach the same member as vtable callers.
        /// </summary>
        [DispId(-2147413067)]
        string bgProperties
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(-2147413067), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.BStr)]
            [DispId(-2147413067), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The margins travel as VARIANTs, seen here as boxed objects whose runtime type depends on
        /// the VARIANT kind the native side returns. Callers should inspect that type rather than
        /// cast blindly.
        /// </summary>
        [DispId(-2147413072)]
        object leftMargin
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413072), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // On set, the boxed managed value is converted to a VARIANT. A null object becomes an
            // empty VARIANT.
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413072), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(-2147413075)]
        object topMargin
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413075), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413075), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(-2147413074)]
        object rightMargin
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413074), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413074), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(-2147413073)]
        object bottomMargin
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413073), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413073), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// noWrap has no MarshalAs attribute. On a COM interface a bool then marshals by default as
        /// VARIANT_BOOL, not as a four-byte Win32 BOOL.
        /// </summary>
        [DispId(-2147413107)]
        bool noWrap
        {
            [DispId(-2147413107), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [DispId(-2147413107), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// bgColor follows the same VARIANT rules as the margins, so a color may arrive as whatever
        /// VARIANT type the native getter produces.
        /// </summary>
        [DispId(-501)]
        object bgColor
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-501), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-501), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// text is again a VARIANT-backed object rather than a string, unlike background and
        /// scroll, which are declared as BSTR strings.
        /// </summary>
        [DispId(-2147413110)]
        object text
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413110), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147413110), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// link, vLink and aLink must keep this exact declaration order. The vtable slot comes from
        /// a member's position in the interface, not from its dispatch id.
        /// </summary>
        [DispId(0x7da)]
        object link
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(0x7da), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(0x7da), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(0x7dc)]
        object vLink
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(0x7dc), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(0x7dc), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(0x7db)]
        object aLink
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(0x7db), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(0x7db), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The event handler slots hold VARIANTs. Reading one that was never assigned yields null,
        /// because an empty VARIANT marshals to null, and assigning null clears it in the same way.
        /// </summary>
        [DispId(-2147412080)]
        object onload
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147412080), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147412080), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(-2147412079)]
        object onunload
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147412079), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147412079), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// scroll is the only string property after the colors and handlers, and it uses the same
        /// BSTR conversion as background and bgProperties.
        /// </summary>
        [DispId(-2147413033)]
        string scroll
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(-2147413033), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.BStr)]
            [DispId(-2147413033), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(-2147412102)]
        object onselect
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147412102), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147412102), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// onbeforeunload keeps its position after onselect. Moving it would shift the slot of
        /// createTextRange below it.
        /// </summary>
        [DispId(-2147412073)]
        object onbeforeunload
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147412073), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In, MarshalAs(UnmanagedType.Struct)]
            [DispId(-2147412073), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind), MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// createTextRange is a method rather than a property, so its dispatch id and InternalCall
        /// sit on the method itself. The Interface marshaling wraps the returned native pointer in
        /// a runtime callable wrapper typed as IHTMLTxtRange, which therefore also has to be a COM
        /// import for the cast to succeed.
        /// </summary>
        [DispId(0x7dd), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLTxtRange createTextRange();
    }
}
