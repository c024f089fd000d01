/*
 * Builds one RDLC report definition out of a list of report pieces, loads it into a LocalReport
 * and fills in each piece's data. SetReportViewer first calls RDLC_CreateMergedReport. That method
 * copies a base template and then, for each item, loads the item's own definition: either the
 * stream the caller supplied or an embedded text, table or image template. It prefixes every name
 * in that definition, wraps the item's body items in a rectangle stacked below the previous one,
 * and merges its parameters, data sources and data sets into the shared sections. It then adds the
 * page header, page footer and parameter layout and saves the result to a temporary .rdlc file.
 * SetReportViewer loads that file and sets each item's parameters and data sources, through the
 * item's callback or through RDLC_InsertData, matching names by the same prefix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Licensing;
using IXRARIX.UI.Reporting;

namespace IXRARIX.VAConnect
{
    using IXRARIX.Core.Utility;
    using Microsoft.Reporting.WinForms;
    
    /// <summary>
    /// All members are static, and the only state shared between calls is headerText. Everything
    /// else lives in locals of one merge or fill.
    /// </summary>
    public static class RDLCUtilities
    {
        /// <summary>
        /// Chooses which definition the merge loads for an item and which path fills its data.
        /// RDLC_Stream items use their own definition and callback; the other kinds use embedded
        /// templates and RDLC_InsertData.
        /// </summary>
        public enum ReportItemType
        {
            RDLC_Stream,
            Text,
            TableData,
            Image
        }

        /// <summary>
        /// Read-only description of one piece of a report. Each constructor sets Type and the
        /// fields that kind uses, and sets the fields of other kinds to empty values.
        /// </summary>
        public class ReportDataItem
        {
            /// <summary>
            /// Appended to every prefix a constructor receives. A prefix "Intro" becomes "Intro_",
            /// so merged names read like "Intro_Text" and "Intro_TemplateDataSet".
            /// </summary>
            public const char PrefixEndingChar = '_';

            /// <summary>
            /// Called by SetReportViewer only for RDLC_Stream items, with the report, the prefix
            /// that already ends in '_', the character '_' and false. It must fill the parameters
            /// and data sources whose names the merge prefixed.
            /// </summary>
            private readonly Action<LocalReport, string, char, bool> insertDataFunction;

            private readonly ReportItemType itemType;

            /// <summary>
            /// Read by XDocument.Load during the merge. A null stream makes the merge skip this
            /// item entirely.
            /// </summary>
            private readonly Stream rdlcStream;
            private readonly string prefix;
            private readonly string text;
            private readonly byte[] image;
            /// <summary>
            /// One entry per table column, in inches. Entries that are zero or negative, and
            /// entries beyond the template's column count, leave the template width in place.
            /// </summary>
            private readonly double[] columnWidthsInInches;
            private readonly double fontSize;
            private readonly bool useBold;
            private readonly TableData tableData;

            public Action<LocalReport, string, char, bool> InsertReportData { get => insertDataFunction; }
            public ReportItemType Type { get => itemType; }
            public Stream RDLCStream { get => rdlcStream; }
            public string Prefix { get => prefix; }
            public string Text { get => text; }
            public byte[] Image { get => image; }
            public double[] ColumnWidths { get => columnWidthsInInches; }
            public double FontSize { get => fontSize; }
            public bool UseBold { get => useBold; }

            public TableData TableData { get => tableData; }

            /// <summary>
            /// For a caller-supplied RDLC definition whose data is filled by the callback after the
            /// merged definition is loaded.
            /// </summary>
            public ReportDataItem(Stream stream, string prefix, Action<LocalReport, string, char, bool> insertDataFunction)
            {
                this.itemType = ReportItemType.RDLC_Stream;
                this.rdlcStream = stream;
                // Example: prefix "Chart" is stored as "Chart_"; the merge and the callback both
                // use this stored form.
                this.prefix = prefix + PrefixEndingChar;
                this.insertDataFunction = insertDataFunction;

                // Unused
                this.text = "";
                this.image = null;
                this.columnWidthsInInches = null;
                this.fontSize = 0;
                this.useBold = false;
                this.tableData = null;
            }
            /// <summary>
            /// For a text block. fontSize is in points and is later sent to the report as, for
            /// example, "9pt"; useBold is sent as "True" or "False".
            /// </summary>
            public ReportDataItem(string text, string prefix, double fontSize = 9, bool useBold = false)
            {
                this.itemType = ReportItemType.Text;
                this.text = text;
                this.prefix = prefix + PrefixEndingChar;
                this.fontSize = fontSize;
                this.useBold = useBold;

                // Unused
                this.rdlcStream = null;
                this.image = null;
                this.columnWidthsInInches = null;
                this.insertDataFunction = null;
                this.tableData = null;
            }
            /// <summary>
            /// For a table built from the embedded table template. The data fills the data set
            /// "&lt;prefix&gt;TemplateDataSet" in RDLC_InsertData.
            /// </summary>
            public ReportDataItem(TableData data, string prefix, double[] columnWidthsInInches)
            {
                this.itemType = ReportItemType.TableData;
                this.tableData = data;
                this.columnWidthsInInches = columnWidthsInInches;

                // The width count is compared with the column count only when both a table and
                // widths are given.
                if (this.TableData != null
                    && this.ColumnWidths != null)
                {
                    Debugging.CheckCondition(this.TableData.ColumnCount == this.ColumnWidths.Length);
                }

                this.prefix = prefix + PrefixEndingChar;

                // Unused
                rdlcStream = null;
                text = "";
                image = null;
                insertDataFunction = null;
                fontSize = 0;
                useBold = false;
            }
        }

        /// <summary>
        /// Read by RDLC_CreateMergedReport when includeHeader is true, so it must be set before
        /// SetReportViewer is called. A null or empty value yields a header holding a single space.
        /// Being static, it is shared by every report built in the process.
        /// </summary>
        public static string headerText;

        /// <summary>
        /// This calls the appropriate RDLC report
        /// </summary>
        public static void SetReportViewer(List<ReportDataItem> items, LocalReport report, bool includeHeader = true, bool includeFooter = true)
        {
            // Both arguments are asserted. An empty item list then leaves the report untouched,
            // since the merge runs only for a positive count.
            Debugging.AssertObject(items, "items sent to SetReportViewer");
            Debugging.AssertObject(report, "report viewer sent to SetReportViewer");

            if (items.Count > 0)
            {

                // Returns the path of the temporary merged definition, or null or "" when nothing
                // could be built. In those cases no definition is loaded and no data is set.
                string mergedFilename = RDLC_CreateMergedReport(items, includeHeader, includeFooter);
                    if (string.IsNullOrEmpty(mergedFilename) == false) //AVC-1195 null reference exception thrown
                    {
                        // The definition must be loaded before any item is filled, because
                        // RDLC_InsertData and the callbacks look parameters up by name on the
                        // loaded definition.
                        FileStream mergedFile = new FileStream(mergedFilename, FileMode.Open, FileAccess.Read);
                        StreamReader sr = new StreamReader(mergedFile);
                        report.LoadReportDefinition(sr);
                        sr.Close();

                        mergedFile.Close();


                    // 12/15/21:  To enable images in RDLC files
                    report.EnableExternalImages = true;

                    // Items are filled in list order. The names they set match because each item's
                    // Prefix is the same one the merge put into the definition.
                    foreach (ReportDataItem item in items)
                        {
                            switch (item.Type)
                            {
                                case ReportItemType.RDLC_Stream:
                                    // The stored prefix already ends in '_', so the callback
                                    // receives names like "Chart_", together with '_' as the
                                    // separator.
                                    item.InsertReportData(report, item.Prefix, '_', false);
                                    break;
                                case ReportItemType.Text:
                                case ReportItemType.TableData:
                                case ReportItemType.Image:
                                    RDLC_InsertData(item, report);                                                            
                                    break;
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Builds the merged definition in a temporary file and returns its path. The empty base is
        /// stacked with each item's body in order: an item at top T with height H moves the next
        /// top to T+H. Every name is prefixed with the item's prefix to avoid clashes between
        /// items. Each item's parameters, data sources and data sets are appended to the shared
        /// sections, after which empty sections are removed and margins, header, footer and
        /// parameter layout are set.
        /// </summary>
        private static string RDLC_CreateMergedReport(List<ReportDataItem> _reportItems, bool includeHeader, bool includeFooter)
        {
            Debugging.AssertCondition(_reportItems != null && _reportItems.Count > 0, "report items must exist and count must be positive");
            // A null or empty list returns null, which SetReportViewer treats as "nothing to
            // load".
            if (_reportItems == null || _reportItems.Count <= 0)
                return null;

            // Path that receives the saved merged definition; this string is also the return
            // value.
            string tempFileName = DataFolders.GetTempFile(".rdlc");
            int newItemIndex = 0;
            // Running top, in inches, of the next rectangle. Example: items with heights 2.0 and
            // 1.5 get tops 0 and 2.0, and the body height becomes 3.5.
            double newItemTop = 0.0;
            XNamespace ns = null;
            XDocument doc = null;
            XElement newReport = null;

            // Sections that are emptied in the base and then refilled from every item's
            // definition.
            string[] topLevelNames = { "Body", "ReportParameters", "EmbeddedImages", "DataSources", "DataSets" };
            // Report item kinds copied out of an item's body. Only direct children of the body's
            // ReportItems are renamed and copied; nested items travel with their parent.
            string[] itemTypes = { "Textbox", "Tablix", "Image", "Line" };

            Assembly _thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // The base is the embedded text template. Its sections are cleared below, so only root
            // and page settings survive from it.
            doc = XDocument.Load(_thisExe.GetManifestResourceStream("IXRARIX.VAConnect.Base.Printing_and_Reports.TextTemplate.rdlc"));

            XDocument workDoc = new XDocument(doc);
            newReport = workDoc.Root;
            Debugging.AssertObject(newReport, "Bad Report");
            if (newReport == null)
                return "";
            // This namespace is also used to search every item's document, so item definitions
            // need the same default namespace as the base for their elements to be found.
            ns = workDoc.Root.GetDefaultNamespace();
            // The "rd" namespace holds the designer DefaultName elements that are renamed along
            // with the Name attribute.
            XNamespace rdNsp = workDoc.Root.GetNamespaceOfPrefix("rd");

            foreach (string name in topLevelNames)
            {
                XElement newNode = newReport.Descendants(ns + name).FirstOrDefault();
                if (newNode != null)
                    newNode.RemoveAll();
                else
                    newReport.Add(new XElement(ns + name));

                // Body gets fresh ReportItems and Style containers, which the rectangle step and
                // the trial background step look up later.
                if (name == "Body")
                {
                    newNode.Add(new XElement(ns + "ReportItems"));
                    newNode.Add(new XElement(ns + "Style"));
                }
            }
            XElement page;
            foreach (ReportDataItem _item in _reportItems)
            {
                string prefix = _item.Prefix;
                // Counts every item, including skipped ones, so the ZIndex values given to
                // rectangles can have gaps.
                newItemIndex++;

                switch (_item.Type)
                {
                    case ReportItemType.RDLC_Stream:
                        // A stream item with no stream is skipped and adds no rectangle.
                        if (_item.RDLCStream == null)
                            continue;

                        doc = XDocument.Load(_item.RDLCStream);
                        if (doc == null)
                            continue;
                        break;
                    case ReportItemType.Text:
                        // A template is loaded fresh for each item because its elements are
                        // renamed in place, and each item needs its own prefix.
                        Stream templateStream = _thisExe.GetManifestResourceStream("IXRARIX.VAConnect.Base.Printing_and_Reports.TextTemplate.rdlc");
                        Debugging.AssertObject(templateStream, "Bad textbox template");
                        doc = XDocument.Load(templateStream);
                        Debugging.AssertObject(doc, "Bad textbox template document");
                        break;
                    case ReportItemType.TableData:
                        templateStream = _thisExe.GetManifestResourceStream("IXRARIX.VAConnect.Base.Printing_and_Reports.TableTemplate.rdlc");
                        Debugging.AssertObject(templateStream, "Bad table template");
                        doc = XDocument.Load(templateStream);
                        Debugging.AssertObject(doc, "Bad table template document");

                        // Column widths are overridden in the freshly loaded table template before
                        // its size is read and its items are copied.
                        XElement columns = doc.Descendants(ns + "TablixColumns").FirstOrDefault();
                        if (_item.ColumnWidths != null
                            && columns != null)
                        {
                            IEnumerable<XElement> xElements = columns.Descendants(ns + "TablixColumn");
                            if (xElements != null)
                            {
                                // Example: widths {1.5, 0, 2} on a three-column template set
                                // column 1 to "1.5in", keep column 2's template width and set
                                // column 3 to "2in".
                                for (int i = 0; i < _item.ColumnWidths.Length; i++)
                                {
                                    double _thisWidthInInches = _item.ColumnWidths[i];
                                    if (_thisWidthInInches > 0
                                        && i < xElements.Count())
                                    {
                                        // Get the Tablix element
                                        XElement _thisTablix = xElements.ToArray()[i];
                                        // Get the width
                                        XElement widthNode = _thisTablix?.Descendants(ns + "Width").FirstOrDefault();
                                        if (widthNode != null)
                                            widthNode.Value = Inches(_thisWidthInInches);
                                    }
                                }
                            }
                        }

                        break;
                    case ReportItemType.Image:
                        templateStream = _thisExe.GetManifestResourceStream("IXRARIX.VAConnect.Base.Printing_and_Reports.ImageTemplate.rdlc");
                        Debugging.AssertObject(templateStream, "Bad image template");
                        doc = XDocument.Load(templateStream);
                        Debugging.AssertObject(doc, "Bad image image document");
                        break;
                }

                // Get height and width
                double width;
                double height;
                // RDLC_GetReportSize fails only for a null document or namespace; on failure the
                // item adds nothing and the running top does not move.
                if (RDLC_GetReportSize(doc, ns, out width, out height) == true)
                {

                    XElement rptBody = newReport.Descendants(ns + "Body").FirstOrDefault();
                    Debugging.AssertObject(rptBody, "Failed master report");

                    // Add image if the latest release is a trial release
                    if (LicenseeInformation.IsFreeTrial)
                    {
                        // Create the style
                        XElement style = rptBody.Elements(ns + "Style").SingleOrDefault();
                        // When the licence is a free trial, the merged body gets a repeating PNG
                        // background. This block runs once per placed item, rewriting the same
                        // BackgroundImage each time.
                        if (style == null)
                        {
                            style = new XElement(ns + "Style");
                            rptBody.Add(style); 
                        }
                        // Create the background image
                        XElement bkgdImage = style.Elements(ns + "BackgroundImage").SingleOrDefault();
                        if (bkgdImage == null)
                        {
                            bkgdImage = new XElement(ns + "BackgroundImage");
                            style.Add(bkgdImage);
                        }
                        else
                        {
                            // An existing BackgroundImage is emptied first, so later items do not
                            // add duplicate Source or Value children.
                            bkgdImage.RemoveAll();
                        }
                        bkgdImage.Add(new XElement(ns + "Source", "External"));
                        bkgdImage.Add(new XElement(ns + "BackgroundRepeat", "RepeatY"));
                        bkgdImage.Add(new XElement(ns + "MIMEType", "image/png"));
                        // Create the value / path so it can be placed
                        XElement value = new XElement(ns + "Value");
                        // Write the resource to the temporary location
                        Stream resourceStream = _thisExe.GetManifestResourceStream("IXRARIX.UI.Reporting.FreeTrialImage.png");
                        string tempPath = DataFolders.GetTempFile(".png");
                        FileStream f = new FileStream(tempPath, FileMode.OpenOrCreate, FileAccess.Write);
                        resourceStream.CopyTo(f);
                        f.Close();
                        value.Value = "file:///" + tempPath;
                        // Place the path in the value
                        bkgdImage.Add(value);
                    }

                    XElement rptItems = rptBody.Descendants(ns + "ReportItems").FirstOrDefault();
                    Debugging.AssertObject(rptItems, "Failed master report items");

                    // Each item's body items go into their own rectangle, named with the prefix
                    // and kept together on a page. The width of 7.5in matches the 0.5in margins
                    // set near the end.
                    XElement rect = new XElement(ns + "Rectangle");
                    rect.SetAttributeValue("Name", prefix + "Rectangle");
                    rect.Add(new XElement(ns + "KeepTogether", true));
                    rect.Add(new XElement(ns + "Style", new XElement(ns + "Border", new XElement(ns + "Style", "None"))));
                    rect.Add(new XElement(ns + "Height", Inches(height)));
                    rect.Add(new XElement(ns + "Width", Inches(7.5))); // 8.5 -1.0 : Width = page size (US letter) - horz margins
                    rect.Add(new XElement(ns + "Top", Inches(newItemTop)));
                    // Item 1 gets ZIndex 0, item 2 gets ZIndex 1, and so on in list order.
                    rect.Add(new XElement(ns + "ZIndex", (newItemIndex - 1).ToString()));
                    XElement reportItems = new XElement(ns + "ReportItems");
                    rect.Add(reportItems);

                    rptItems.Add(rect);

                    // Loop through the child sections
                    foreach (string topLevelName in topLevelNames)
                    {
                        // A section missing from the item's definition is skipped.
                        XElement thisNode = doc.Descendants(ns + topLevelName).FirstOrDefault();
                        if (thisNode == null)
                            continue;

                        // All sections are still present in the merged report at this point; empty
                        // ones are removed only after every item is merged.
                        XElement newNode = newReport.Descendants(ns + topLevelName).FirstOrDefault();
                        if (newNode == null)
                            continue;

                        if (topLevelName == "Body") // aka reportItems
                        {
                            XElement newRptItems = thisNode.Descendants(ns + "ReportItems").FirstOrDefault();
                            if (newRptItems != null)
                            {
                                foreach (string itemType in itemTypes)
                                {
                                    // All elements of this kind anywhere in the item's body are
                                    // listed, but the parent check below limits work to direct
                                    // children of the body's ReportItems.
                                    IEnumerable<XElement> reportElements = newRptItems.Descendants(ns + itemType);

                                    // 4/1/21 VA-46:  Parameters! is used to connect strings together in textboxes.  That means it is not a new parameter passed in,
                                    // so it does not get the prefix

                    string[] excludeText = new string[] { "Parameters!" };
                                    foreach (XElement reportElement in reportElements)
                                    {
                                        if (reportElement.Parent == newRptItems)
                                        {
                                            // Fix the names so they don't conflict
                                            string newName = prefix + reportElement.FirstAttribute.Value;
                                            // The old name is taken from the element's first
                                            // attribute. Example: Textbox1 with prefix "Intro_"
                                            // becomes "Intro_Textbox1", and the rd DefaultName is
                                            // set to match.
                                            reportElement.SetAttributeValue("Name", newName);
                                            XElement defaultName = reportElement.Descendants(rdNsp + "DefaultName").FirstOrDefault();
                                            if (defaultName != null)
                                                defaultName.Value = newName;

                                            // DataSetName references get the same prefix as the
                                            // data sets copied from the DataSets section, so they
                                            // still match after the merge.
                                            XElement dataSetName = reportElement.Descendants(ns + "DataSetName").FirstOrDefault();
                                            if (dataSetName != null)
                                                dataSetName.Value = prefix + dataSetName.Value;

                                            if (itemType == "Image")
                                            {
                                                // Update the path in the image
                                                XElement imagePath = reportElement.Descendants(ns + "Value").FirstOrDefault();
                                                // A Value holding a Parameters! expression is left
                                                // alone here, because the expression pass below
                                                // prefixes the parameter name instead.
                                                if (imagePath != null
                                                    && imagePath.Value.Contains("Parameters!") == false) // If the image path is a parameter, that will be handled by the parameters. If not, we need to include the prefix
                                                {
                                                    imagePath.Value = prefix + imagePath.Value; 
                                                }
                                            }
                                            else if (itemType == "Tablix")
                                            {
                                                // Every Textbox and Group inside the Tablix elements
                                                // of this item is renamed, so cell and group names
                                                // stay unique across items.
                                                IEnumerable<XElement> itemsWithNames = reportElements.Descendants(ns + "Textbox")
                                                                                                    .Concat(reportElements.Descendants(ns + "Group"));
                                                foreach (XElement itemsWithName in itemsWithNames)
                                                {
                                                    string newRptTableName = prefix + itemsWithName.FirstAttribute.Value;
                                                    itemsWithName.SetAttributeValue("Name", newRptTableName);
                                                }
                                            }
                                            // use Parameters! to "find" parameters in the header
                                            IEnumerable<XNode> doubleQuotedParameters = reportElement.DescendantNodes();
                                            // Walks every node under the element. Count and
                                            // ElementAt are re-evaluated on each pass over the
                                            // current tree, so replacing a text node does not lose
                                            // the position.
                                            for (int i = 0; i < doubleQuotedParameters.Count(); i++)
                                            {
                                                XNode par = doubleQuotedParameters.ElementAt(i);

                                                // Only text nodes can hold expressions; element and
                                                // other nodes are passed over.
                                                if (par is XText)
                                                    {
                                                string val = par.ToString();

                                                foreach (string str in excludeText)
                                                {
                                                    // Only expressions starting with '=' that mention
                                                    // Parameters! and do not yet contain the prefix are
                                                    // changed. Example: "=Parameters!Text.Value" with
                                                    // prefix "Intro_" becomes
                                                    // "=Parameters!Intro_Text.Value", and a second pass
                                                    // leaves it unchanged.
                                                    if (val.Length > str.Length && val[0] == '=' && val.Contains(str) && val.Contains(prefix) == false) // must be a formula with the double quote parameter
                                                    {
                                                        string newTextBoxText = val.Replace(str, str + prefix); // a.k.a. "Parameters!" followed by the prefix

                                                        // XText.ToString returns the text XML-escaped.
                                                        // Putting that string back as new text would escape
                                                        // it again, so entities such as "&amp;" are first
                                                        // turned back into "&".
                                                        newTextBoxText = XmlUnescape(newTextBoxText);

                                                        // The text node is swapped for a new one holding the
                                                        // prefixed, unescaped expression.
                                                        par.ReplaceWith(newTextBoxText);
                                                    }
                                                }
                                            }
                                            }
                                        } // End of item is direct descendants of ReportItems
                                        else
                                            continue;
                                    }
                                    // Adding an element that already has a parent adds a copy. The
                                    // rectangle therefore receives copies that carry the renamed
                                    // names, while the item document keeps its own elements.
                                    foreach (XElement reportElement in reportElements)
                                    {
                                        if (reportElement.Parent == newRptItems)
                                        {
                                            // Add the element(s) to the new report
                                            reportItems.Add(reportElement);
                                        }
                                        else
                                            continue;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For ReportParameters, DataSources, DataSets and EmbeddedImages, each
                            // child is renamed by its first attribute and appended to the merged
                            // section. Example: DataSource "TemplateDataSource" becomes
                            // "Intro_TemplateDataSource".
                            foreach (XElement child in thisNode.Elements())
                            {
                                if (child is null)
                                    continue;
                                if (child.HasAttributes && child.FirstAttribute != null)
                                {
                                    string newName = prefix + child.FirstAttribute.Value;
                                    child.SetAttributeValue("Name", newName);
                                }

                                // A data set's DataSourceName gets the same prefix as the renamed
                                // data sources, so it still points at its own item's source.
                                if (topLevelName == "DataSets")
                                {
                                    // Fix the associated data source
                                    XElement dsName = child.Descendants(ns + "DataSourceName").FirstOrDefault();
                                    if (dsName != null)
                                        dsName.Value = prefix + dsName.Value;
                                }

                                newNode.Add(child);
                            }
                        }
                    }

                    // The next item starts directly below this one.
                    newItemTop += height;
                }
            }

            XElement body = newReport.Descendants(ns + "Body").FirstOrDefault();
            Debugging.AssertObject(body, "No body in report");

            // The body height is the sum of all placed item heights.
            body.Add(new XElement(ns + "Height", Inches(newItemTop)));

            // Remove any empty nodes (e.g., if there no data sets in the first report item)
            foreach (string topLevelName in topLevelNames)
            {
                // Sections no item filled are removed from the merged report.
                XElement thisNode = newReport.Descendants(ns + topLevelName).FirstOrDefault();
                if (thisNode != null
                    && thisNode.Elements().Any() == false)
                    thisNode.Remove();
            }

            // Adjust the page margins
            page = newReport.Descendants(ns + "Page").FirstOrDefault();
            // Left and right margins become 0.5in, which with the 7.5in widths used for
            // rectangles, header and footer fills an 8.5in page.
            if (page != null)
            {
                XElement horMarginNode = page.Descendants(ns + "LeftMargin").FirstOrDefault();
                if (horMarginNode != null)
                    horMarginNode.Value = Inches(0.5);
                horMarginNode = page.Descendants(ns + "RightMargin").FirstOrDefault();
                if (horMarginNode != null)
                    horMarginNode.Value = Inches(0.5);
            }

            // The header shrinks the top margin, and the footer shrinks the bottom margin, by
            // their 0.5in height.
            if (includeHeader == true)
                RDLC_InsertHeader(headerText, 0.5, newReport.Document);
            if (includeFooter == true)
                RDLC_InsertFooter(Product.Information.Name + " " + Product.Information.BuildNumber, 0.5, newReport.Document);

            // Runs last so the layout covers every parameter merged from all items.
            AdjustReportParameters();

            newReport.Save(tempFileName);

            return tempFileName;

            // Lay out the report parameters in a grid of two columns
            void AdjustReportParameters()
            {
                // Places parameters in a two-column grid, filled row by row. Example: 5 parameters
                // give 3 rows, and the fifth (index 4) goes to row 2, column 0. With no parameters
                // nothing is added.
                IEnumerable<XElement> reportParameters = newReport.Descendants(ns + "ReportParameter");
                int numRows = (int)Math.Ceiling(reportParameters.Count() / 2d);
                if (numRows > 0)
                {
                    XElement grid = new XElement(ns + "GridLayoutDefinition");
                    grid.Add(new XElement(ns + "NumberOfColumns", 2));
                    grid.Add(new XElement(ns + "NumberOfRows", numRows));
                    XElement cellDefinitions = new XElement(ns + "CellDefinitions");
                    foreach ((XAttribute Name, int Index) parameter in reportParameters.Select((x, i) => (x.FirstAttribute, i)))
                    {
                        double rowIndex = Math.Floor(parameter.Index / 2d);
                        int columnIndex = parameter.Index % 2;
                        XElement cd = new XElement(ns + "CellDefinition");
                        cd.Add(new XElement(ns + "ColumnIndex", columnIndex));
                        cd.Add(new XElement(ns + "RowIndex", rowIndex));
                        cd.Add(new XElement(ns + "ParameterName", parameter.Name.Value));
                        cellDefinitions.Add(new XElement(cd));
                    }

                    grid.Add(cellDefinitions);

                    XElement layout = new XElement(ns + "ReportParametersLayout");
                    layout.Add(grid);

                    // Any existing layout directly under the root is replaced.
                    newReport.Element(ns + "ReportParametersLayout")?.Remove();
                    newReport.Add(layout);
                }
            }
        }
        /// <summary>
        /// Fills one Text, TableData or Image item on a report whose merged definition is already
        /// loaded, using names built from the item's prefix. It returns false only when there is no
        /// report, or when the report has no parameters and the item is not a table.
        /// </summary>
        private static bool RDLC_InsertData(ReportDataItem _item, LocalReport _report)
        {
            Debugging.AssertObject(_report, "Bad local report");
            if (_report == null)
                return false;
            
            // Parameters of the loaded merged definition; their names carry the prefixes added by
            // the merge.
            ReportParameterInfoCollection parms = _report.GetParameters();

            // Tables may continue without parameters because their rows go through a data source;
            // their footnote lookup tolerates null.
            if (parms == null && _item.Type != ReportItemType.TableData)
                return false;

            switch (_item.Type)
            {
                case ReportItemType.Text:
                    // Only "<prefix>Text" is checked for existence. When it is found,
                    // "<prefix>UseBold" and "<prefix>FontSize" are set as well, for example
                    // "False" and "9pt".
                    ReportParameterInfo txt = parms?.FirstOrDefault(p => p.Name == _item.Prefix + "Text");
                    if (txt != null)
                    {
                        _report.SetParameters(new ReportParameter[]
                        {
                            new ReportParameter(txt.Name, _item.Text)
                        });

                        _report.SetParameters(new ReportParameter[]
                        {
                            new ReportParameter(_item.Prefix + "UseBold", _item.UseBold.ToString())
                        });

                        _report.SetParameters(new ReportParameter[]
                        {
                            new ReportParameter(_item.Prefix + "FontSize", _item.FontSize.ToString() + "pt")
                        });
                    }
                    break;
                case ReportItemType.TableData:
                    // Data source names come from the loaded definition, that is, the prefixed
                    // DataSets names.
                    IList<string> dataSets = _report.GetDataSourceNames();
                    if (dataSets != null
                        && _item.TableData != null)
                    {
                        foreach (string ds in dataSets)
                        {
                            // Only the data set from this item's table template, for example
                            // "Intro_TemplateDataSet", receives the data.
                            if (ds == _item.Prefix + "TemplateDataSet")
                            {
                                DataTable dt = new DataTable(); // This is the table with the data
                                dt.TableName = _item.Prefix + "TemplateTable";

                                int colCount = 0;
                                // At most 13 columns are filled; the 14th column stops the loop.
                                const int maxColumns = 13;
                                for (int i = 0; i < _item.TableData.ColumnCount; i++)
                                {
                                    // Heading row 0 is the first heading line and row 1 the
                                    // second.
                                    string heading1 = _item.TableData.GetHeadingObjects()[0, i];
                                    string heading2 = _item.TableData.GetHeadingObjects()[1, i];
                                    colCount++;
                                    if (colCount > maxColumns)
                                        break;
                                    DataColumn column = new DataColumn(heading1, typeof(string));
                                    // Columns are named TemplateCol1, TemplateCol2 and so on, in
                                    // table order.
                                    column.ColumnName = "TemplateCol" + colCount.ToString();
                                    dt.Columns.Add(column);

                                    // Example: "Dose" and "mg" give "Dose" and "mg" on two lines;
                                    // an empty second line gives just "Dose".
                                    string heading = heading1 + Environment.NewLine + heading2;
                                    if (string.IsNullOrEmpty(heading2))
                                        heading = heading1;

                                    // Sets "<prefix>Col<n>Name", for example "Intro_Col1Name", to
                                    // the heading of column n.
                                    _report.SetParameters(new ReportParameter[]
                                    {
                                            new ReportParameter(_item.Prefix + "Col" + colCount.ToString() + "Name", heading)
                                    });
                                }

                                // Each data row is cut to the number of columns created, so extra
                                // values are dropped.
                                for (int j = 0; j < _item.TableData.DataRowCount; j++)
                                {
                                    string[] row = _item.TableData.GetDataRow(j);
                                    // Each row is added as an array of strings. Values past the
                                    // columns created above are dropped.
                                    dt.Rows.Add(row.Take(dt.Columns.Count).ToArray<object>());
                                }

                                // The footnote is set only when the definition declares
                                // "<prefix>Footnote".
                                ReportParameterInfo footnote = parms?.FirstOrDefault(p => p.Name == _item.Prefix + "Footnote");
                                if (footnote != null)
                                {
                                    _report.SetParameters(new ReportParameter[]
                                    {
                                        new ReportParameter(footnote.Name, _item.TableData.Footnote)
                                    });
                                }

                                // The data source name must equal the data set name for the report
                                // to bind it.
                                _report.DataSources.Add(new ReportDataSource(ds, dt));
                            }
                        }
                    }
                    break;
                case ReportItemType.Image:
                    ReportParameterInfo img = parms?.FirstOrDefault(p => p.Name == _item.Prefix + "ImageToAdd");
                    if (img != null && _item.Image != null)
                    {
                        ReportParameter parm = new ReportParameter();
                        parm.Name = img.Name;

                        string path = DataFolders.GetTempFile(".png");
                        FileStream split = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
                        split.Write(_item.Image, 0, _item.Image.Count());
                        split.Close();
                        parm.Values.Add("file:///" + path);

                        _report.SetParameters(parm); 
                    }
                    break;
                case ReportItemType.RDLC_Stream:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Turns XML-escaped text back into plain text by parsing it as element content. Example:
        /// "a &amp;amp; b" becomes "a &amp; b". The input must be well-formed XML content.
        /// </summary>
        private static string XmlUnescape(string escaped)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("root");
            root.InnerXml = escaped;
            return root.InnerText;
        }

        /// <summary>
        /// Returns the child nodes, usually text, of every element with this name anywhere in the
        /// document.
        /// </summary>
        private static IEnumerable<XNode> RDLC_FindElements(string text, XDocument doc, XNamespace nameSpace)
        {
            return doc.Descendants(nameSpace + text).Nodes();
        }
        /// <summary>
        /// Reads an item definition's size in inches. The width is the largest Width value anywhere
        /// in the document; for example, 2in and 6.5in give 6.5. The height is the single Body's
        /// Height. The method returns false only for a null document or namespace.
        /// </summary>
        private static bool RDLC_GetReportSize(XDocument doc, XNamespace nameSpace, out double width, out double height)
        {
            width = 0.0;
            height = 0.0;


            if (doc != null
                && nameSpace != null)

            {
                foreach (XNode _value in RDLC_FindElements("Width", doc, nameSpace))
                {
                    if (_value != null)
                    {
                        // "in" is stripped before parsing. A value in another unit fails TryParse
                        // and counts as 0.
                        string widthStr = _value.ToString().Replace("in", "");
                        double widthTemp = 0.0;
                        double.TryParse(widthStr, NumberStyles.Any, CultureInfo.InvariantCulture, out widthTemp);
                        width = Math.Max(width, widthTemp);
                    }
                }

                // Get the height
                string heightStr = (((doc.Descendants(nameSpace + "Body").Single()).Element(nameSpace + "Height")).Value).Replace("in", "");
                // Body must appear exactly once and its Height must parse as a number, or Single
                // and Parse throw.
                height = double.Parse(heightStr, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture);

                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns every element with this name anywhere in the document.
        /// </summary>
        private static IEnumerable<XElement> RDLC_Items(string text, XDocument doc, XNamespace nameSpace)
        {
            Debugging.AssertObject(doc, "doc does not exist in RDLC_Items");
            return doc.Descendants(nameSpace + text);
        }
        /// <summary>
        /// Appends Paragraph/TextRuns/TextRun/Value holding the line to the given element. When
        /// needParagraphs is true it first wraps this in a new Paragraphs element. A null or empty
        /// line adds nothing.
        /// </summary>
        private static void RDLC_InsertLine(string line, XElement paragraph, XNamespace nsp, bool needParagraphs)
        {
            if (paragraph == null)
                return;

            if (line != null
                && line.Any())
            {
                XElement lin = new XElement(nsp + "Paragraph");
                XElement tRuns = new XElement(nsp + "TextRuns");
                XElement tRun = new XElement(nsp + "TextRun");
                XElement val = new XElement(nsp + "Value"); val.Value = line;
                tRun.Add(val);
                tRuns.Add(tRun);
                lin.Add(tRuns);

                if (needParagraphs)
                {
                    XElement para = new XElement(nsp + "Paragraphs");
                    para.Add(lin);
                    paragraph.Add(para); 
                }
                else
                    paragraph.Add(lin);
            }
        }
        /// <summary>
        /// Adds a page header with one full-width textbox in 8pt. It then lowers the existing
        /// TopMargin by the header height, never below zero.
        /// </summary>
        private static void RDLC_InsertHeader(string line, double heightInches, XDocument doc)
        {
            if (line == null || line.Any() == false)
                line = " ";

            XNamespace ns = doc.Root.GetDefaultNamespace();

            XElement page = doc.Root.Descendants(ns + "Page").FirstOrDefault();
            XElement pageHeader = new XElement(ns + "PageHeader");
            XElement height = new XElement(ns + "Height", Inches(heightInches));
            pageHeader.Add(height);

            pageHeader.Add(new XElement(ns + "PrintOnFirstPage", true));
            pageHeader.Add(new XElement(ns + "PrintOnLastPage", true));

            XElement reportItems = new XElement(ns + "ReportItems");
            XElement textBox = new XElement(ns + "Textbox");
            textBox.SetAttributeValue("Name", "HeaderTextBox");
            textBox.Add(new XElement(ns + "CanGrow", true));
            textBox.Add(new XElement(ns + "KeepTogether", true));

            RDLC_InsertLine(line, textBox, ns, true);

            // Only the text runs just created exist in this textbox, so only they get the 8pt
            // style.
            foreach (XElement _textRuns in textBox.Descendants(ns + "TextRun"))
            {
                XElement fontStyle = new XElement(ns + "Style");
                XElement fontSize = new XElement(ns + "FontSize") { Value = "8pt" };
                fontStyle.Add(fontSize);
                _textRuns.Add(fontStyle);
            }

            textBox.Add(new XElement(ns + "Top", "0in"));
            textBox.Add(new XElement(ns + "Left", "0in"));
            textBox.Add(new XElement(ns + "Height", Inches(heightInches)));
            textBox.Add(new XElement(ns + "Width", Inches(7.5))); // 8.5 -1.0 : Width = page size (US letter) - horz margins

            XElement border = new XElement(ns + "Style");
            XElement borderStyle = new XElement(ns + "Border");
            borderStyle.Add(new XElement(ns + "Style", "None"));
            border.Add(borderStyle);
            textBox.Add(border);

            // move images and headers down below the header
            XElement oldHeader = RDLC_Items("TopMargin", doc, ns).FirstOrDefault();
            // Example: a top margin of 0.5in and a header height of 0.5 give 0in; a 0.3in margin
            // would also give 0in rather than a negative value.
            if (oldHeader != null)
            {
                // target InnerXml = <TopMargin>0.5in</TopMargin>
                XElement newHeader = new XElement(oldHeader);
                double iHeader = 0.0;
                // note that the previous inches is hard coded
                double.TryParse(oldHeader.Value.Replace("in", ""), NumberStyles.Any, CultureInfo.InvariantCulture, out iHeader);
                iHeader -= heightInches;
                if (iHeader < 0.0)
                    iHeader = 0.0;
                newHeader.Value = Inches(iHeader);
                oldHeader.ReplaceWith(newHeader);
            }

            reportItems.Add(textBox);
            pageHeader.Add(reportItems);

            page.Add(pageHeader);
        }
        /// <summary>
        /// Adds a page footer with three centred, dim-gray 8pt lines: a blank line, "Page n of m",
        /// and the given text followed by a second line. It then lowers BottomMargin by the footer
        /// height, never below zero.
        /// </summary>
        private static void RDLC_InsertFooter(string line, double heightInches, XDocument doc)
        {
            if (line == null || line.Any() == false)
                line = " ";

            XNamespace ns = doc.Root.GetDefaultNamespace();

            XElement page = doc.Root.Descendants(ns + "Page").FirstOrDefault();

            XElement pageFooter = new XElement(ns + "PageFooter");
            XElement height = new XElement(ns + "Height", Inches(heightInches));
            pageFooter.Add(height);

            pageFooter.Add(new XElement(ns + "PrintOnFirstPage", true));
            pageFooter.Add(new XElement(ns + "PrintOnLastPage", true));

            XElement reportItems = new XElement(ns + "ReportItems");
            XElement textBox = new XElement(ns + "Textbox");
            textBox.SetAttributeValue("Name", "FooterTextBox");
            textBox.Add(new XElement(ns + "CanGrow", true));
            textBox.Add(new XElement(ns + "KeepTogether", true));

            // insert an empty line to separate from the content of the report
            RDLC_InsertLine(Environment.NewLine, textBox, ns, true);

            // insert the page number on the next line
            XElement pars = textBox.Element(ns + "Paragraphs");
            // pars is the Paragraphs element made by the first call, and the following lines are
            // appended to it as further Paragraph elements.
            RDLC_InsertLine("Page ", pars, ns, false);
            // The last TextRuns belongs to the "Page " paragraph, so the page number runs follow
            // it and render as, for example, "Page 3 of 10".
            XElement _textRuns = textBox.Descendants(ns + "TextRuns").LastOrDefault();
            if (_textRuns != null)
            {
                XElement tRun = new XElement(ns + "TextRun");
                XElement val = new XElement(ns + "Value"); val.Value = "=Globals!PageNumber";
                tRun.Add(val);
                _textRuns.Add(tRun);

                tRun = new XElement(ns + "TextRun");
                val = new XElement(ns + "Value"); val.Value = " of ";
                tRun.Add(val);
                _textRuns.Add(tRun);

                tRun = new XElement(ns + "TextRun");
                val = new XElement(ns + "Value"); val.Value = "=Globals!TotalPages";
                tRun.Add(val);
                _textRuns.Add(tRun);
            }

            // insert the contact information on the next line
            RDLC_InsertLine(line + Environment.NewLine + "www.reportvendor.example", pars, ns, false);

            // Center the text
            foreach (XElement _style in textBox.Descendants(ns + "Paragraph"))
            {
                // Every paragraph in the footer, including the blank one, is centred.
                XElement align = new XElement(ns + "Style");
                XElement text = new XElement(ns + "TextAlign") { Value = "Center" };
                align.Add(text);
                _style.Add(align);
            }

            // Every text run in the footer, including the page number runs, gets 8pt DimGray.
            foreach (XElement _textRun in textBox.Descendants(ns + "TextRun"))
            {
                XElement fontStyle = new XElement(ns + "Style");
                XElement fontSize = new XElement(ns + "FontSize");
                XElement fontColor = new XElement(ns + "Color");
                fontSize.Value = "8pt";
                fontColor.Value = "DimGray";
                fontStyle.Add(fontSize);
                fontStyle.Add(fontColor);
                _textRun.Add(fontStyle);
            }

            textBox.Add(new XElement(ns + "Top", "0in"));
            textBox.Add(new XElement(ns + "Left", "0in"));
            textBox.Add(new XElement(ns + "Height", Inches(heightInches)));
            textBox.Add(new XElement(ns + "Width", Inches(7.5))); // 8.5 -1.0 : Width = page size (US letter) - horz margins

            XElement border = new XElement(ns + "Style");
            XElement borderStyle = new XElement(ns + "Border");
            borderStyle.Add(new XElement(ns + "Style", "None"));
            border.Add(borderStyle);
            textBox.Add(border);

            reportItems.Add(textBox);
            pageFooter.Add(reportItems);

            page.Add(pageFooter);

            // move images and footers up above the footer
            XElement oldFooter = RDLC_Items("BottomMargin", doc, ns).FirstOrDefault();
            // Example: a bottom margin of 0.5in and a footer height of 0.5 give 0in; a negative
            // result is clamped to 0.
            if (oldFooter != null)
            {
                // target InnerXml = <BottomMargin>0.5in</BottomMargin>
                XElement newFooter = new XElement(oldFooter);
                double iFooter = 0.0;
                // note that the previous inches is hard coded
                double.TryParse(oldFooter.Value.Replace("in", ""), NumberStyles.Any, CultureInfo.InvariantCulture, out iFooter);
                iFooter -= heightInches;
                if (iFooter < 0.0)
                    iFooter = 0.0;
                newFooter.Value = Inches(iFooter);
                oldFooter.ReplaceWith(newFooter);
            }
        }
        /// <summary>
        /// Uses the invariant culture, so 1.5 becomes "1.5in" on every locale, which the invariant
        /// parsing elsewhere reads back.
        /// </summary>
        private static string Inches(double d)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}in", d);
        }
    }
}
