/*
 * Exposes My.Settings as a static property that returns the shared MySettings.Default instance, so
 * callers reach settings through this module rather than through the class itself.
 */
using Microsoft.VisualBasic;

namespace velralio.Export2PDF.My
{
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    internal sealed class MySettingsProperty
    {
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
        internal static MySettings Settings
        {
            get
            {
                return global::velralio.Export2PDF.My.MySettings.Default;
            }
        }
    }
}
