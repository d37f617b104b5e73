/*
 * Builds a printable inventory sheet for a list of products and sends it to a printer the user
 * chooses. The constructor drives the whole process. CreateFlowDocumentReceipt joins a XAML
 * header, a product table and a closing tag into one string, writes it to a text file in the
 * working directory, and parses it back with XamlReader into a FlowDocument. While building the
 * table, GetProductList writes one barcode PNG per product under a barcodes folder, and each row
 * points at its file by absolute path, so the images exist on disk before the document is parsed.
 */
using NetBarcode;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using System.Windows.Markup;

namespace TelteNo.Reporting
{
    /// <summary>
    /// Has no fields, and all the work happens during construction, so creating an instance is what
    /// builds and prints the report.
    /// </summary>
    public class InventoryReport
    {
        

        public InventoryReport(List<TelteNo.Models.Product> cart)
        {
            FlowDocument doc = CreateFlowDocumentReceipt(cart);
            PrintDialog pd = new PrintDialog();
            doc.Name = "FlowDoc";
            IDocumentPaginatorSource idpSource = doc;
            // ShowDialog returns a nullable bool, and only an explicit true prints. Cancelling or
            // closing the dialog builds the document without printing it.
            if (pd.ShowDialog() == true)
            {
                pd.PrintDocument(idpSource.DocumentPaginator, "Inventory Report");
            }
        }

        private void BtnTestPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        public FlowDocument CreateFlowDocumentReceipt(List<TelteNo.Models.Product> P)
        {
            // The path is relative to the working directory. The file is overwritten on every call
            // and left on disk after loading.
            string flowDocFile = @".\MyFlowdocument_InventoryList.txt";

            // Get Header
            string s = GetHeader();
            // End flowdocument
            string e = GetEnd();
            // Get Product List
            string pro = GetProductList(P);

            // Build flow document
            string strFlowDoc = s + pro + e;
            System.IO.File.WriteAllText(flowDocFile, strFlowDoc);
            FlowDocument doc;
            // The string is written out and reopened read-only rather than parsed directly. The
            // using block closes the stream once XamlReader has built the document, so the file is
            // not held open while printing.
            using (FileStream fs = new FileStream(flowDocFile, FileMode.Open, FileAccess.Read))
            {
                doc = (FlowDocument)XamlReader.Load(fs);
            }
            return doc;
        }

        // Returns Header
        private string GetHeader()
        {
            // The {0} slot gets the current local time as month/day/year on a 12-hour clock with
            // AM or PM. The trailing table holds a single row with a black background and a 0.01
            // font size, which draws a thin dark bar under the heading.
            return string.Format(@"<FlowDocument FontFamily=""Segoe UI"" FontSize=""12"" ColumnWidth=""500"" ColumnGap=""30"" Name=""FlowDoc"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""><Paragraph TextAlignment=""Center"" FontSize=""15""><Bold><Underline FontSize=""12"">Corner Grocery Store</Underline></Bold></Paragraph><Paragraph TextAlignment=""Left"">Address: 1-2-3 Example Street, Sample City 100-0000</Paragraph><Paragraph TextAlignment=""Left"">Phone: (012)-345-6789</Paragraph><Paragraph TextAlignment=""Left"">Date: {0}</Paragraph><Paragraph TextAlignment=""Left"">Document Name: Inventory Sheet</Paragraph><Table><TableRowGroup Name=""TblItem1s""><TableRow FontSize=""0.01"" Background=""#FF000000""><TableCell /></TableRow></TableRowGroup></Table>", DateTime.Now.ToString("MM/dd/yyyy hh:mm tt"));
        }

        // Returns end of flow document
        private string GetEnd()
        {
            // Closes the FlowDocument element opened in GetHeader, so it must come last in the
            // concatenation or the markup will not parse.
            return "</FlowDocument>";
        }

        private string GetBarcode(string path)
        {
            return string.Format("<Paragraph><Image Source=\"{0}\" Width=\"150\" Height=\"70\" /></Paragraph>", path);
        }

        private string GetProductList(List<TelteNo.Models.Product> p)
        {
            string startOfTbl = "<Table><TableRowGroup Name=\"TblItems\">";
            string endOfTbl = "</TableRowGroup></Table>";
            string emptyRow = "<Paragraph />";
            string productList = "";

            // Numbers both the visible row label and the barcode file name. It only advances after
            // a row has been appended, so row labels stay consecutive even when a product fails.
            int i = 1;
            
            // Iterate throug list and get all products
            foreach (TelteNo.Models.Product product in p)
            {
                // Barcode Path
                string barcodePathLocation = System.IO.Path.GetFullPath(".\\barcodes\\barcode_inventory_" + i + ".png");

                // Declared before the try so that any exception from building or saving the
                // barcode lands in the catch below.
                Barcode bcode = null;
                try
                {
                    // If barcode has value 0, generate a barcode with the Product Id
                    if (string.Equals(product.ProductBarcode, "0000000000000") == true)
                    {
                        // Thirteen zeros marks a product without a real barcode, so the product
                        // code is encoded instead, padded to nine digits; code 42 becomes
                        // 000000042.
                        bcode = new Barcode(product.ProductCode.ToString("000000000"), 1800, 600);
                    }
                    else
                    {
                        // Generate a barcode with Barcode string
                        bcode = new Barcode(product.ProductBarcode, 1800, 600);
                    }

                    //  Check if an image exists for this barcode, if not create one
                    if (!File.Exists(barcodePathLocation))
                        File.Create(barcodePathLocation).Close();

                    // File.Create(...).Close() above only leaves an empty file, which
                    // SaveImageFile then fills with the PNG. If the barcodes folder is missing,
                    // File.Create throws and the catch handles the product.
                    bcode.SaveImageFile(barcodePathLocation, NetBarcode.ImageFormat.Png);
                    NumberFormatInfo nfi = new NumberFormatInfo();
                    // A fresh NumberFormatInfo uses culture-independent separators, so with one
                    // decimal digit a price of 1234.5 prints as 1,234.5 on any machine.
                    nfi.NumberDecimalDigits = 1;

                    // Each product yields four rows: a bold numbered name spanning five cells;
                    // code, barcode text or N/A, price, quantity and expiry date; the barcode
                    // image; and an empty spacer. & becomes 'and' before SecurityElement.Escape so
                    // the markup stays well-formed. Quantities above 1 read PCS, so 3 gives '3
                    // PCS' while 1 or 0 give 'PC'.
                    productList += string.Format("<TableRow><TableCell ColumnSpan=\"5\" BorderThickness=\"0.5,0.5,0.5,0.5\" BorderBrush=\"#FF808080\"><Paragraph Padding=\"5,5,5,5\" TextAlignment=\"Left\" FontWeight=\"SemiBold\">{0}. {1}</Paragraph></TableCell></TableRow><TableRow><TableCell><Paragraph BorderThickness=\"0.5,0.5,0.5,0.5\" BorderBrush=\"#FF808080\" TextAlignment=\"Center\">{2}</Paragraph></TableCell><TableCell><Paragraph BorderThickness=\"0.5,0.5,0.5,0.5\" BorderBrush=\"#FF808080\" TextAlignment=\"Center\">{3}</Paragraph></TableCell><TableCell><Paragraph BorderThickness=\"0.5,0.5,0.5,0.5\" BorderBrush=\"#FF808080\" TextAlignment=\"Center\">¥ {4}</Paragraph></TableCell><TableCell><Paragraph BorderThickness=\"0.5,0.5,0.5,0.5\" BorderBrush=\"#FF808080\" TextAlignment=\"Center\">{5}</Paragraph></TableCell><TableCell><Paragraph BorderThickness=\"0.5,0.5,0.5,0.5\" BorderBrush=\"#FF808080\" TextAlignment=\"Center\">{6}</Paragraph></TableCell></TableRow><TableRow><TableCell ColumnSpan=\"5\" BorderThickness=\"0.5,0.5,0.5,0.5\" BorderBrush=\"#FF808080\"><Paragraph TextAlignment=\"Center\"><Image Source=\"{7}\" Width=\"110\" Height=\"40\" /></Paragraph></TableCell></TableRow><TableRow><TableCell /></TableRow>",
                        i, System.Security.SecurityElement.Escape(product.ProductName.Replace("&", "and")),
                        // Display "Product Code" if there's no "Barcode"
                        product.ProductCode.ToString("000000000"), string.IsNullOrEmpty(product.ProductBarcode) ? "N/A" : product.ProductBarcode,
                        product.ProductSellingPrice.ToString("N", nfi), product.ProductQuantity > 1 ? product.ProductQuantity.ToString() + " PCS" : product.ProductQuantity.ToString() + " PC",
                        product.ProductExpiryDate.ToString("dd/MM/yyyy"), barcodePathLocation);

                    i++;
                }
                catch (Exception e)
                {
                    // A failure only shows its message and the loop continues. The product gets no
                    // row, and the next product reuses its number and image path.
                    MessageBox.Show(e.Message);
                }
            }
            // The empty Paragraph adds a blank line after the table. With an empty list the table
            // is emitted with no rows.
            return startOfTbl + productList + endOfTbl + emptyRow;
        }
      
        private string GetDate()
        {
            return string.Format("<Paragraph TextAlignment=\"Left\" FontWeight=\"SemiBold\">Date: {0}</Paragraph>", DateTime.Now.ToString("MM/dd/yyyy hh:mm tt"));
        }
        
        // Returns start of flow document
        private string GetStart()
        {
            return "<FlowDocument FontFamily=\"Segoe UI\" FontSize=\"12\" MaxPageWidth=\"196.53543307086613\" Name=\"FL\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
        }

        

        

    }
}
