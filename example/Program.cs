using System;
using System.Globalization;
using Extensibility;
using Mindjet.MindManager.Interop;

// Plays the host's part on the stand-in host in stubs/: loads the add-in, shows its command on
// the View menu, clicks it and shuts down.
// Usage: Example.exe <map file> <central topic> [Name=value ...], Name one of AuthorName,
// CreatedBy, Subject, Keywords.
internal static class Program
{
    private static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("Usage: Example.exe <map file> <central topic> [Name=value ...]");
            return;
        }
        Application application = new Application(CultureInfo.CurrentUICulture.Name);
        application.ActiveDocument = new Document { FullName = args[0] };
        application.ActiveDocument.CentralTopic.Text = args[1];
        for (int i = 2; i < args.Length; i++)
        {
            string[] pair = args[i].Split(new[] { '=' }, 2);
            typeof(DocumentProperties).GetProperty(pair[0]).SetValue(application.ActiveDocument.Properties, pair[1]);
        }

        IDTExtensibility2 addIn = new velralio.Export2PDF.Connect();
        Array custom = new object[0];
        Call("OnConnection", () => addIn.OnConnection(application, ext_ConnectMode.ext_cm_Startup, null, ref custom));
        Call("OnStartupComplete", () => addIn.OnStartupComplete(ref custom));
        foreach (Command command in application.Commands)
        {
            if (command.Menu == MmDynamicMenu.mmMenuView)
            {
                var state = command.GetState();
                Console.WriteLine("View menu: {0} ({1}); icons {2}, {3}; enabled {4}, checked {5}",
                    command.Caption, command.ToolTip, command.ImagePath, command.LargeImagePath, state.Enabled, state.Checked);
                Call("Click", command.DoClick);
            }
        }
        Call("OnBeginShutdown", () => addIn.OnBeginShutdown(ref custom));
        Call("OnDisconnection", () => addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom));
    }

    // Reports an exception out of an add-in call in one line, as a host does.
    private static void Call(string name, Action call)
    {
        try
        {
            call();
        }
        catch (Exception ex)
        {
            Console.WriteLine("Add-in failed in {0}: {1}: {2}", name, ex.GetType().Name, ex.Message);
        }
    }
}
