// Stand-in for the host's add-in interface (Extensibility), which no package serves: the five
// calls a host makes on an add-in, and only the modes the example and tests pass.
using System;

namespace Extensibility
{
    public enum ext_ConnectMode { ext_cm_Startup }

    public enum ext_DisconnectMode { ext_dm_HostShutdown }

    public interface IDTExtensibility2
    {
        void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}
