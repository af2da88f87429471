/*
 * Hooks a PDF export command into MindManager as a COM add-in and turns the active map into a
 * one-page PDF. The host calls OnConnection first, which stores the application in the shared
 * modUtility.mmApp, sets the UI culture and registers the command. The mmExport property wires
 * that command's Click and UpdateState events to handlers here. A click shows a wait cursor and
 * runs ExportToPDF, which renders the map to a temporary PNG, scales and centres it on a PDF page
 * with a border, saves it under a name derived from the map's path and offers to open it.
 * OnDisconnection releases the command and clears the shared references.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.VisualBasic;
using Mindjet.MindManager.Interop;
using velralio.Export2PDF.My;
using velralio.Export2PDF.My.Resources;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace velralio.Export2PDF
{
    [Guid("A4D74F2D-6B69-48C6-9E2D-5D0C7F21B3A2"), ProgId("velralio.Export2PDF.1")]
    public class Connect : IDTExtensibility2
    {

        /// <summary>
        /// Kept from OnConnection and cleared in OnDisconnection; nothing else here reads it.
        /// </summary>
        private object addInInstance;
        private Command _mmExport;

        public Connect() : base()
        {
        }

        /// <summary>
        /// Swapping the command through this setter moves the event subscriptions with it. The old
        /// command is unhooked first, so it stops calling these handlers and a reassigned command
        /// is never subscribed twice.
        /// </summary>
        private Command mmExport
        {
            get
            {
                return _mmExport;
            }
            set
            {
                if (_mmExport != null)
                {
                    _mmExport.Click -= mmExport_Click;
                    _mmExport.UpdateState -= mmExport_UpdateState;
                }
                _mmExport = value;
                if (_mmExport != null)
                {
                    _mmExport.Click += mmExport_Click;
                    _mmExport.UpdateState += mmExport_UpdateState;
                }
            }
        }

        public void OnBeginShutdown(ref Array custom)
        {
            modUtility.csTrace("OnBeginShutdown");
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
            modUtility.csTrace("OnStartupComplete");
        }

        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            modUtility.csTrace(string.Format("OnDisconnection - RemoveMove = {0}", RemoveMode.ToString()));

            modUtility.csTrace("Release objects");
            if (mmExport != null)
            {
                // Drops the runtime wrapper's reference to the host's COM command object so
                // MindManager can free it.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(mmExport);
            }
            modUtility.mmApp = null;
            addInInstance = null;

            modUtility.csTrace("Garbage Collection");
            // A second collection can reclaim objects whose finalizers ran during the first pass.
            GC.Collect();
            GC.Collect();

            modUtility.csTrace("Disconnected");
        }

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            // Every other method reaches the host through this shared field, so nothing can export
            // before OnConnection has run.
            modUtility.mmApp = (Application)application;
            addInInstance = addInInst;
            modUtility.csTrace(string.Format("OnConnection - Connectmode = {0}", connectMode.ToString()));

            // Set UI Culture
            string language = modUtility.mmApp.MindManagerLanguage;
            // Later culture-sensitive lookups on this thread then follow MindManager's language
            // rather than the system's.
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(language);

            try
            {
                // If any step here throws, the rest of the command setup is skipped silently and
                // the add-in still reports itself connected.
                mmExport = modUtility.mmApp.Commands.Add("velralio.Export2PDF", "ID_Export");
                mmExport.Caption = Export2PDF_Addin.ExportCaption;
                mmExport.ToolTip = Export2PDF_Addin.ExportTooltip;
                mmExport.ImagePath = modUtility.GetImagePath("pdf_16.png");
                mmExport.LargeImagePath = modUtility.GetImagePath("pdf_32.png");
                mmExport.SetDynamicMenu(MmDynamicMenu.mmMenuView, false);

            }
            catch (Exception)
            {
            }

            modUtility.csTrace("Connected");
        }

        private void mmExport_Click()
        {
            // Show hourglass cursor
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Lets the wait cursor paint before the export blocks the UI thread.
            System.Windows.Forms.Application.DoEvents();

            ExportToPDF();
        }

        private void mmExport_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            // The command is always enabled and never shown as checked.
            pEnabled = true;
            pChecked = false;
        }

        public void ExportToPDF()
        {
            // The same temp path is used for every export.
            string cPng = Path.GetTempPath() + "\\MindjetMap.png";

            // Export PNG
            modUtility.mmApp.ActiveDocument.GraphicExport.ExportZoomed(cPng, MmGraphicType.mmPNG, 100, true, 3500, 3500);

            // create new PDF
            PdfDocument document = new PdfDocument();
            document.Info.Title = modUtility.mmApp.ActiveDocument.CentralTopic.Text;
            document.Info.Creator = modUtility.mmApp.ActiveDocument.Properties.CreatedBy;
            document.Info.Keywords = modUtility.mmApp.ActiveDocument.Properties.Keywords;
            document.Info.Subject = modUtility.mmApp.ActiveDocument.Properties.Subject;
            document.Info.Author = modUtility.mmApp.ActiveDocument.Properties.AuthorName;
            // The candidate path is the map's own folder and base name with a .pdf extension;
            // modUtility.GetUniqueName decides the final name.
            string cFileName = modUtility.GetUniqueName(Path.GetDirectoryName(modUtility.mmApp.ActiveDocument.FullName) + "\\"
                + Path.GetFileNameWithoutExtension(modUtility.mmApp.ActiveDocument.FullName) + ".pdf");
            PdfPage page = document.AddPage();
            XGraphics xgraphics = XGraphics.FromPdfPage(page);
            XPen oPen = new XPen(XColor.FromArgb(0, 0, 0), 0.5);
            XImage image = XImage.FromFile(cPng);

            // Wider-than-tall images get a landscape page, and this is set before page.Width and
            // page.Height are read for the layout below.
            if (image.PixelWidth > image.PixelHeight)
            {
                page.Orientation = PdfSharp.PageOrientation.Landscape;
            }
           
            // Values are in points: the image area is inset 20 on each side, and the border line
            // sits at 10, between the page edge and the image.
            int nPaddingX = 20;
            int nPaddingY = nPaddingX;
            int nBorderAll = 10;
            // Pixels become points as pixels × 72 / dpi, so 3000 px at 96 dpi gives 2250 pt.
            int nWidthOriginal = (int)Math.Round(image.PixelWidth * 72 / image.HorizontalResolution);
            int nHeightOriginal = (int)Math.Round(image.PixelHeight * 72 / image.HorizontalResolution);
            int nWidthPdf = (int)Math.Round(page.Width) - 2 * nPaddingX;
            int nHeightPdf = (int)Math.Round(page.Height) - 2 * nPaddingY;

            // settings
            bool bBorderShow = true;
            bool bBorderRound = true;

            // calculate zoom factor
            double nZoomFactor;
            // Width is tested first, so only one side sets the factor; the fit-to-height step
            // below covers a height that is still too large.
            if (nWidthOriginal > nWidthPdf)
            {
                nZoomFactor = (double)nWidthPdf / nWidthOriginal;
            }
            else if (nHeightOriginal > nHeightPdf)
            {
                nZoomFactor = (double) nHeightPdf / nHeightOriginal;
            }
            else
            {
                // Images that already fit are kept at their natural size and never enlarged.
                nZoomFactor = 1;
            }

            // calculate zoomed dimensions
            int nWidthZoomed = (int)Math.Round(nWidthOriginal * nZoomFactor);
            int nHeightZoomed = (int)Math.Round(nHeightOriginal * nZoomFactor);

            // fit to page height
            if (nHeightZoomed > nHeightPdf)
            {
                // Example with an 800 × 550 area: a 1000 × 1200 image gets factor 0.8, giving 800
                // × 960. The height is still too large, so the width becomes 800 × 550 / 960 ≈ 458
                // and the height 550. The draw below then centres it at x = 20 + (800 − 458) / 2 =
                // 191.
                nWidthZoomed = (int)Math.Round(nWidthZoomed * ((double)nHeightPdf / nHeightZoomed));
                nHeightZoomed = nHeightPdf;
            }

            // DRAW
            // --------------------------
            xgraphics.DrawImage(image, nPaddingX + (nWidthPdf - nWidthZoomed) / 2d, nPaddingY + (nHeightPdf - nHeightZoomed) / 2d, nWidthZoomed, nHeightZoomed);

            if (bBorderShow)
            {
                // Both flags are fixed to true above, so the rounded branch is the one taken, with
                // corner radii equal to the 10-point inset.
                if (!bBorderRound)
                {
                    // squared border
                    xgraphics.DrawRectangle(
                        oPen,
                        nBorderAll, nBorderAll,
                        (int)Math.Round(page.Width) - 2 * nBorderAll, (int)Math.Round(page.Height) - 2 * nBorderAll
                    );
                }
                else
                {
                    // rounded border
                    xgraphics.DrawRoundedRectangle(
                        oPen,
                        nBorderAll, nBorderAll,
                        (int) Math.Round(page.Width) - 2 * nBorderAll, (int) Math.Round(page.Height) - 2 * nBorderAll,
                        nBorderAll, nBorderAll
                    );
                }
            }

            // Content streams are written compressed.
            document.Options.CompressContentStreams = true;
            document.Options.NoCompression = false;
            try
            {
                document.Save(cFileName);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // The PDF is opened in its associated program only when the dialog returns Yes.
                if (Interaction.MsgBox(
                    string.Format(Export2PDF_Addin.MsgShowPDF, cFileName),
                    MsgBoxStyle.OkCancel | MsgBoxStyle.AbortRetryIgnore | MsgBoxStyle.Question
                ) == MsgBoxResult.Yes)
                {
                    System.Diagnostics.Process.Start(cFileName);
                }
            }
            catch (Exception ex)
            {
                // Only failures from saving, the dialog or the launch land here; errors earlier in
                // the method, such as in the PNG export or image load, propagate to the caller.
                Interaction.MsgBox(ex.Message, MsgBoxStyle.Critical);
            }
            finally
            {
                // Disposing the image releases the temp PNG. The cursor is reset here as well, so
                // it returns to normal on the failure path too.
                image.Dispose();
                document = null;
                xgraphics = null;
                oPen = null;
                image = null;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
    }
}
