using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Printing;
using System.Text;
using System.Windows.Forms;

using PrintDialog = System.Windows.Forms.PrintDialog;
using PrintDocument = System.Drawing.Printing.PrintDocument;
using PrintPageEventArgs = System.Drawing.Printing.PrintPageEventArgs;
using PrintPageEventHandler = System.Drawing.Printing.PrintPageEventHandler;

using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Renders one report to in-memory EMF pages and sends them to a printer the user picks. Export
    /// must run before Print, because Print reads the pages that Export collected.
    /// </summary>
    public class SingleReportPrinter
    {
        /// <summary>
        /// Index of the next page to print. Print resets it to 0 before each job, and PrintPage
        /// advances it by one per page.
        /// </summary>
        private int m_currentPageIndex;
        /// <summary>
        /// One stream per rendered page, in page order. It is null until Export runs and is
        /// replaced on every Export.
        /// </summary>
        private IList<Stream> m_streams;

        private IRDLCReportObject mReportObject;

        public SingleReportPrinter(IRDLCReportObject reportObject)
        {
            Debugging.AssertCondition(reportObject != null, "report object does not exist");

            mReportObject = reportObject;
        }

        // Routine to provide to the report renderer, in order to
        // save an image for each page of the report.
        private Stream CreateStream(string name,
          string fileNameExtension, Encoding encoding,
          string mimeType, bool willSeek)
        {
            Stream stream = new MemoryStream();
            // The renderer asks for a new stream for each page, so the list order is the page
            // order.
            m_streams.Add(stream);
            return stream;
        }

        // Handler for PrintPageEvents
        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            // Each call draws exactly one page, taken from the stream at the current index.
            Metafile pageImage = new
               Metafile(m_streams[m_currentPageIndex]);

            // Adjust rectangular area with printer margins.
            System.Drawing.Rectangle adjustedRect = new
                System.Drawing.Rectangle(
                ev.PageBounds.Left - (int)ev.PageSettings.HardMarginX,
                ev.PageBounds.Top - (int)ev.PageSettings.HardMarginY,
                ev.PageBounds.Width,
                ev.PageBounds.Height);

            // Filling with white first gives a blank background under any transparent areas of the
            // metafile.
            ev.Graphics.FillRectangle(Brushes.White, adjustedRect);  // Draw a white background for the report
            ev.Graphics.DrawImage(pageImage, adjustedRect);

            // Prepare for the next page. Make sure we haven't hit the end.
            m_currentPageIndex++;
            // Printing stops once the index reaches the stream count, so a 3-page report raises
            // this event 3 times, for indexes 0, 1 and 2.
            ev.HasMorePages = (m_currentPageIndex < m_streams.Count);
        }

        // Export the given report as an EMF (Enhanced Metafile) file.
        private void Export(Microsoft.Reporting.WinForms.LocalReport report)
        {
            // Hard code the output format
            string deviceInfo =
              @"<DeviceInfo>
                <OutputFormat>EMF</OutputFormat>
                <PageWidth>8.5in</PageWidth>
                <PageHeight>11in</PageHeight>
                <MarginTop>0.25in</MarginTop>
                <MarginLeft>0.25in</MarginLeft>
                <MarginRight>0.25in</MarginRight>
                <MarginBottom>0.25in</MarginBottom>
            </DeviceInfo>";

            // Initialize the streams we will record our report to. Each stream represents
            // one page.
            m_streams = new List<Stream>();

            // This is where the rendering occurs. We tell the report renderer to render to the CreateStream function.
            // Each page fill cause a call to the CreateStream function.
            Microsoft.Reporting.WinForms.Warning[] warnings;
            // CreateStream is called once per page, and the list fills up during this call.
            report.Render("Image", deviceInfo, CreateStream, out warnings);

            // Set each memory stream to position 0 to ensure the image renders properly
            foreach (Stream stream in m_streams)
            {
                // The renderer leaves each stream at its end. The Metafile constructor in
                // PrintPage needs to read from the start.
                stream.Position = 0;
            }
        }

        // Directly print the report.
        private void Print()
        {
            // Print needs at least one page from Export. Inside PrintIt this exception is caught
            // and is never shown.
            if (m_streams == null || m_streams.Count == 0)
            {
                throw new Exception("Error: no stream to print.");
            }

            // Have the user select a printer
            PrintDialog theDialog = new PrintDialog();
            // If the dialog is cancelled, nothing is printed and no error is raised.
            if (theDialog.ShowDialog() == DialogResult.OK)
            {
                PrintDocument printDoc = new PrintDocument();

                // Specifies the set of print settings to use when printing.
                printDoc.PrinterSettings = theDialog.PrinterSettings;

                if (!printDoc.PrinterSettings.IsValid)
                {
                    // This message mentions the default printer, but the settings checked here are
                    // the ones chosen in the dialog.
                    throw new Exception("Error: cannot find the default printer.");
                }
                else
                {
                    // Add an event handler for printing the report.
                    printDoc.PrintPage += new PrintPageEventHandler(PrintPage);

                    // The index is reset so that a repeated print job starts again at page one.
                    m_currentPageIndex = 0;
                    printDoc.Print();
                }
            }
        }

        public void PrintIt()
        {
            // Every exception, including the no-pages and invalid-printer errors, is swallowed
            // here, so a failed print ends with no feedback.
            try
            {
                Microsoft.Reporting.WinForms.ReportViewer viewer = new Microsoft.Reporting.WinForms.ReportViewer();
                List<RDLCUtilities.ReportDataItem> dataItemList = new List<RDLCUtilities.ReportDataItem>()
                {
                    new RDLCUtilities.ReportDataItem(mReportObject.ReportStream, "print", mReportObject.InsertReportData),
                };


                // Loads the report definition and its data into the viewer's LocalReport. Only
                // that LocalReport is used after this, not the viewer control itself.
                RDLCUtilities.SetReportViewer(dataItemList, viewer.LocalReport, 
                                                                        true, true);

                Microsoft.Reporting.WinForms.LocalReport report = viewer.LocalReport;

                // Export the report as an EMF (Enhanced metafile) file, one file per page.
                Export(report);

                // Print the report.
                Print();
            }
            catch
            {
                // if something goes wrong let's not show the user the gory details
            }
        }

    }
}
