/*
 * Declares two empty classes deriving from the Visual Basic ApplicationBase and Computer types,
 * which back the My namespace's application and device objects. Both are hidden from editor
 * browsing, and warning 1591 about missing XML documentation is switched off around them and
 * restored at the end.
 */
#pragma warning disable 1591

namespace velralio.Export2PDF.My
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    internal class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.ApplicationBase
    {
        public MyApplication()
        {
        }
    }
}

namespace velralio.Export2PDF.My
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal class MyComputer : global::Microsoft.VisualBasic.Devices.Computer
    {
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerHiddenAttribute()]
        public MyComputer()
            : base()
        {
        }
    }
}
#pragma warning restore 1591
