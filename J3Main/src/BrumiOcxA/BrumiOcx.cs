/*
 * Event-handler delegates for a COM control, tagged with TypeIdentifier so they match by GUID and
 * name as embedded interop types; string arguments arrive marshalled as BSTR.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BrumiOcxA
{
    [TypeIdentifier("d8a94b42-2f37-427c-a5be-193429d68357", "BrumiOcxA.__BrumiOcxAA_OnDataArrivalEventHandler")]
    public delegate void __BrumiOcxAA_OnDataArrivalEventHandler([In] short LineIndex, [In][MarshalAs(UnmanagedType.BStr)] string PhoneData);

    [TypeIdentifier("d8a94b42-2f37-427c-a5be-193429d68357", "BrumiOcxA.__BrumiOcxAA_ConnectionOKEventHandler")]
    public delegate void __BrumiOcxAA_ConnectionOKEventHandler([In][MarshalAs(UnmanagedType.BStr)] string cConnectOk);
}
