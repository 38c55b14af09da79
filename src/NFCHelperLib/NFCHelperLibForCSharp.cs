/*
 * Declares the delegate types for the native helper's COM events: one receives a manufacturer and
 * a URL as BSTR strings, the other an integer start result.
 */
namespace NFCHelperLib
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("e556da8e-a957-41f4-83aa-d327dd97525b", "NFCHelperLib._IURLNotifyEvents_OpenURLEventHandler")]
    public delegate void _IURLNotifyEvents_OpenURLEventHandler([MarshalAs(UnmanagedType.BStr)] string manufacturer, [MarshalAs(UnmanagedType.BStr)] string url);

    [TypeIdentifier("e556da8e-a957-41f4-83aa-d327dd97525b", "NFCHelperLib._IURLNotifyEvents_StartResultEventHandler")]
    public delegate void _IURLNotifyEvents_StartResultEventHandler(int lRes);
}
