// Stand-in for the host's interop (Mindjet.MindManager.Interop): the host is a whole program, so
// this is a plain host with only the members the add-in calls, and what the example and tests
// need to play the host. It draws the map from its central topic alone.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Mindjet.MindManager.Interop
{
    public enum MmDynamicMenu { mmMenuView }

    public enum MmGraphicType { mmPNG }

    public delegate void ClickHandler();

    public delegate void UpdateStateHandler(ref bool pEnabled, ref bool pChecked);

    public class Application
    {
        public Application(string language)
        {
            MindManagerLanguage = language;
        }

        public string MindManagerLanguage { get; }
        public Commands Commands { get; } = new Commands();
        public Document ActiveDocument { get; set; }
    }

    /// <summary>The commands that add-ins added, in their order.</summary>
    public class Commands : List<Command>
    {
        public Command Add(string addIn, string name)
        {
            Command command = new Command();
            Add(command);
            return command;
        }
    }

    public class Command
    {
        public string Caption { get; set; }
        public string ToolTip { get; set; }
        public string ImagePath { get; set; }
        public string LargeImagePath { get; set; }
        /// <summary>The menu the command went to, null until it is set.</summary>
        public MmDynamicMenu? Menu { get; private set; }

        public event ClickHandler Click;
        public event UpdateStateHandler UpdateState;

        public void SetDynamicMenu(MmDynamicMenu menu, bool option)
        {
            Menu = menu;
        }

        /// <summary>Raises Click, as the host does when the user picks the command.</summary>
        public void DoClick()
        {
            Click?.Invoke();
        }

        /// <summary>Raises UpdateState and returns what the handlers set: enabled and checked.</summary>
        public (bool Enabled, bool Checked) GetState()
        {
            bool enabled = false, isChecked = false;
            UpdateState?.Invoke(ref enabled, ref isChecked);
            return (enabled, isChecked);
        }
    }

    public class Document
    {
        public Document()
        {
            GraphicExport = new GraphicExport(this);
        }

        public string FullName { get; set; }
        public Topic CentralTopic { get; } = new Topic();
        public DocumentProperties Properties { get; } = new DocumentProperties();
        public GraphicExport GraphicExport { get; }
    }

    public class Topic
    {
        public string Text { get; set; } = "";
    }

    public class DocumentProperties
    {
        public string CreatedBy { get; set; }
        public string Keywords { get; set; }
        public string Subject { get; set; }
        public string AuthorName { get; set; }
    }

    public class GraphicExport
    {
        private readonly Document document;

        public GraphicExport(Document document)
        {
            this.document = document;
        }

        /// <summary>
        /// Draws the central topic, a line for each of its lines, in a box at zoom/100, shrunk
        /// further where it would pass maxWidth x maxHeight. Only PNG is written.
        /// </summary>
        public void ExportZoomed(string file, MmGraphicType type, int zoom, bool option, int maxWidth, int maxHeight)
        {
            string[] lines = document.CentralTopic.Text.Split('\n');
            const int padding = 10;
            using (Font font = new Font(FontFamily.GenericSansSerif, 12))
            using (Bitmap probe = new Bitmap(1, 1))
            using (Graphics measure = Graphics.FromImage(probe))
            {
                float lineHeight = font.GetHeight(measure), width = 0;
                foreach (string line in lines)
                {
                    width = Math.Max(width, measure.MeasureString(line, font).Width);
                }
                float fullWidth = width + 2 * padding, fullHeight = lines.Length * lineHeight + 2 * padding;
                float scale = Math.Min(zoom / 100f, Math.Min(maxWidth / fullWidth, maxHeight / fullHeight));
                using (Bitmap bitmap = new Bitmap(Math.Max(1, (int)(fullWidth * scale)), Math.Max(1, (int)(fullHeight * scale))))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (FileStream stream = new FileStream(file, FileMode.Create))
                {
                    graphics.Clear(Color.White);
                    graphics.ScaleTransform(scale, scale);
                    graphics.DrawRectangle(Pens.Black, 1, 1, fullWidth - 2, fullHeight - 2);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        graphics.DrawString(lines[i], font, Brushes.Black, padding, padding + i * lineHeight);
                    }
                    bitmap.Save(stream, ImageFormat.Png);
                }
            }
        }
    }
}
