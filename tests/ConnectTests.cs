using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Extensibility;
using Mindjet.MindManager.Interop;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using velralio.Export2PDF;
using Xunit;

// Drives the add-in as the host does: OnConnection on a stand-in Application, then the command
// clicked; the add-in's message box is answered No from a WinForms Timer.
public class ConnectTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty folder under a
    /// new Guid name.
    /// </summary>
    private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    /// <summary>
    /// No map file is written; FullName only names a path, so a test can point it into a folder
    /// that does not exist.
    /// </summary>
    private static Command ConnectTo(string mapFolder, string centralTopic)
    {
        Mindjet.MindManager.Interop.Application application = new Mindjet.MindManager.Interop.Application("en-US");
        application.ActiveDocument = new Document { FullName = Path.Combine(mapFolder, "Plan.mmap") };
        application.ActiveDocument.CentralTopic.Text = centralTopic;
        DocumentProperties properties = application.ActiveDocument.Properties;
        properties.AuthorName = "Ann Author";
        properties.CreatedBy = "Carl Creator";
        properties.Subject = "Planning";
        properties.Keywords = "plan; pdf";
        Array custom = new object[0];
        new Connect().OnConnection(application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
        // Single throws unless OnConnection added exactly one command.
        return application.Commands.Single();
    }

    // Clicks the command, answers each message box No and returns the last one's message.
    private static string ClickAnsweringNo(Command command)
    {
        string message = null;
        // A WinForms Timer ticks through the message loop, which the modal message box keeps
        // running while DoClick blocks, so the tick can reach the open box.
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray())
            {
                // This relies on each open form's type having a private instance field named
                // msgbox_text that holds its text.
                message = (string)form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                // Setting DialogResult closes a modal form, which lets DoClick return.
                form.DialogResult = DialogResult.No;
            }
        };
        timer.Start();
        command.DoClick();
        timer.Stop();
        return message;
    }

    [Fact]
    public void ConnectAddsAnEnabledUncheckedExportCommandToTheViewMenu()
    {
        Command command = ConnectTo(folder, "Plan");

        Assert.Equal(MmDynamicMenu.mmMenuView, command.Menu);
        Assert.Equal("Export to PDF", command.Caption);
        Assert.Equal("Export the map as a one-page PDF beside it", command.ToolTip);
        Assert.True(File.Exists(command.ImagePath) && File.Exists(command.LargeImagePath));
        Assert.EndsWith("pdf_32.png", command.LargeImagePath);
        // GetState starts both flags false, so true here means the handler set Enabled.
        Assert.Equal((true, false), command.GetState());
    }

    [Fact]
    public void ExportWritesAPdfBesideTheMapWithItsPropertiesOnALandscapePage()
    {
        string message = ClickAnsweringNo(ConnectTo(folder, "A wide central topic of the plan"));

        string pdf = Path.Combine(folder, "Plan.pdf");
        Assert.Equal("The PDF was saved as " + folder + "\\Plan.pdf. Do you want to open it?", message);
        PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
        Assert.Equal("A wide central topic of the plan", document.Info.Title);
        Assert.Equal("Ann Author", document.Info.Author);
        Assert.Equal("Carl Creator", document.Info.Creator);
        Assert.Equal("Planning", document.Info.Subject);
        Assert.Equal("plan; pdf", document.Info.Keywords);
        Assert.Equal(1, document.PageCount);
        // One long line of text makes the drawn map wider than it is tall.
        Assert.True(document.Pages[0].Width.Point > document.Pages[0].Height.Point);
    }

    [Fact]
    public void ASecondExportOfTheSameMapGetsAUniqueName()
    {
        Command command = ConnectTo(folder, "Plan");
        ClickAnsweringNo(command);
        // The first click writes Plan.pdf; the second finds it taken, and as in GetUniqueName with
        // n = 1 the expected name becomes "Plan (1).pdf".
        ClickAnsweringNo(command);

        Assert.True(File.Exists(Path.Combine(folder, "Plan (1).pdf")));
    }

    [Fact]
    public void ATallMapGetsAPortraitPage()
    {
        // Thirty lines of "step" stack to about thirty line heights, far more than the width of
        // the word.
        ClickAnsweringNo(ConnectTo(folder, string.Join("\n", Enumerable.Repeat("step", 30))));

        PdfPage page = PdfReader.Open(Path.Combine(folder, "Plan.pdf"), PdfDocumentOpenMode.Import).Pages[0];

        Assert.True(page.Height.Point > page.Width.Point);
    }

    [Fact]
    public void AFailedSaveWritesNoPdfAndShowsTheError()
    {
        // The folder is never created, so saving into it fails.
        string missing = Path.Combine(folder, "missing");

        string message = ClickAnsweringNo(ConnectTo(missing, "Plan"));

        Assert.False(Directory.Exists(missing));
        Assert.Contains(Path.Combine(missing, "Plan.pdf"), message);
    }
}
