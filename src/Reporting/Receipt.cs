/*
 * Builds a narrow till receipt for a sale, refund or reprint as a FlowDocument and prints it. The
 * constructor stores the cash, change and refund figures, then writes a barcode image of the
 * formatted sale ID to a new file whose base path is read from BarcodePath.txt. It then calls
 * CreateFlowDocumentReceipt, which concatenates XAML fragments from the private Get helpers,
 * round-trips them through a text file and parses the result. The parsed document is kept in
 * idpSource so that a later call to Print can send it to the printer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using TelteNo.Models;
using NetBarcode;
using System.Windows.Markup;
using System.Globalization;

namespace TelteNo.Reporting
{
    public class Receipt
    {
        /// <summary>
        /// Cash, Change and RefundAmount are read by GetSummary while the constructor builds the
        /// document, so changing them afterwards does not alter a receipt already built.
        /// </summary>
        public decimal Cash { get; set; }
        public decimal Change { get; set; }
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// Set only by the constructor, and this is the document Print pages through.
        /// </summary>
        private IDocumentPaginatorSource idpSource;

        /// <summary>
        /// Selects the heading in GetReceiptName and the summary layout in GetSummary. SALE and
        /// DUPLICATE share the cash-and-change summary, while REFUND shows the refund amount
        /// instead.
        /// </summary>
        public enum RECEIPT_TYPE
        { SALE_RECEIPT, REFUND_RECEIPT, DUPLICATE_RECEIPT}

        public Receipt(int saleID, List<TelteNo.Models.Product> cart, RECEIPT_TYPE type, decimal change, decimal cash, decimal refundamount)
        {
            // The same formatted text is both printed as the receipt number and encoded in the
            // barcode.
            string receiptNumber = saleID.ToString(AppConstants.NumericFormat);
            Change = change;
            Cash = cash;
            RefundAmount = refundamount;
            // Generate Primary Barcode with saleID
            string barcodePath = System.IO.File.ReadAllText(@".\BarcodePath.txt");

            Barcode bcode = new Barcode(receiptNumber, 1800, 600);
            // Everything from the first '.png' onward is dropped and the current tick count is
            // appended, so .\bc\receipt.png becomes .\bc\receipt followed by the ticks and .png,
            // giving each receipt its own image file. If the text holds no '.png', the whole text
            // becomes the base.
            string barcodePathLocation = barcodePath.Split(".png", 2)[0];
            barcodePathLocation = String.Concat(barcodePathLocation, DateTime.Now.Ticks);
            barcodePathLocation += ".png";
            //  Check if an image exists for this barcode, if not create one
            if (File.Exists(barcodePathLocation))
                bcode.SaveImageFile(barcodePathLocation, NetBarcode.ImageFormat.Png);
            else
            {
                // The file is created empty and closed first, and the image is then written into
                // it. This branch calls SaveImageFile without an explicit format.
                File.Create(barcodePathLocation).Close();
                bcode.SaveImageFile(barcodePathLocation);
            }

            // Must run after the three amounts are assigned above, because the summary reads them.
            FlowDocument doc = CreateFlowDocumentReceipt(cart, receiptNumber, barcodePathLocation, type);
            // Replaces the Name="FL" that GetStart puts in the markup.
            doc.Name = "FlowDoc";
            idpSource = doc;
        }

        public int Print()
        {
            PrintDialog pd = new PrintDialog();
            // The dialog is never shown, so the user is not asked to choose a printer before the
            // document is sent.
            pd.PrintDocument(idpSource.DocumentPaginator, "Receipt");
            // Returns 1 on every path that reaches this line.
            return 1;
        }

        private void BtnTestPrint_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The two separators in a row put a double rule between the item list and the summary.
        /// Every fragment has to be well-formed XAML, because the joined text is parsed as a whole
        /// and one broken piece makes the load fail.
        /// </summary>
        public FlowDocument CreateFlowDocumentReceipt(List<TelteNo.Models.Product> P, string rn, string path, RECEIPT_TYPE type)
        {
            // Start flow document
            string s = GetStart();
            // Store shop name and info in the header
            string h = GetTitle();   // Text details only. Like shop address
            // store address
            string a = GetAddress();
            // store phone number
            string ph = GetPhoneNumber();
            // Separator
            string sep = GetSeparator();
            // Get Receipt name
            string rec_name = GetReceiptName(type);
            // Get Date
            string d = GetDate();
            // Get Receipt Number
            string recNumber = GetReceiptNumber(rn);
            // Get Itemised list
            string pro = GetProductList(P);
            // Get Summary
            string  sum = GetSummary(P, type);
            // Get Barcode for Recepit
            string receiptBarcode = GetBarcode(path);
            // End flowdocument
            string e = GetEnd();

            // Build flow document
            string strFlowDoc = s + h + a + ph + sep + rec_name + d + recNumber + sep + pro + sep + sep + sum + receiptBarcode + e;
            // Overwritten for every receipt. The using block closes the stream before the document
            // is returned.
            System.IO.File.WriteAllText(@".\MyFlowdocument_Receipt.txt", strFlowDoc);
            FlowDocument doc;
            using (FileStream fs = new FileStream(@".\MyFlowdocument_Receipt.txt", FileMode.Open, FileAccess.Read))
            {
                doc = (FlowDocument)XamlReader.Load(fs);
            }
            return doc;
        }
        private string GetEnd()
        {
            return "</FlowDocument>";
        }

        private string GetBarcode(string path)
        {
            // The path is the tick-stamped PNG written in the constructor.
            return String.Format("<Paragraph><Image Source=\"{0}\" Name=\"ImgBarcode\" Width=\"150\" Height=\"70\" /></Paragraph>", path);
        }

        // Get receipt summary
        private string GetSummary(List<TelteNo.Models.Product> p, RECEIPT_TYPE type)
        {
            decimal subTotal = 0.0m;
            decimal discount = 0.0m;
            decimal total = 0.0m;
            // For a line priced 200 with a discounted price of 150 and quantity 2, subtotal gains
            // 400 and discount gains 100. Total instead adds ProductTotal as stored on the
            // product, without recomputing it.
            foreach (Product product in p)
            {
                subTotal += product.ProductSellingPrice * product.ProductQuantity;
                discount += (product.ProductSellingPrice - product.ProductDiscountedPrice) * product.ProductQuantity;
                total += product.ProductTotal;
            }
            // Summary
            string tbl = "";
            string summaryReceipt = "";
            // Sale and duplicate receipts show Cash and Change rows under the total.
            if (type == RECEIPT_TYPE.SALE_RECEIPT || type == RECEIPT_TYPE.DUPLICATE_RECEIPT)
            {
                tbl = "<Table><TableRowGroup><TableRow><TableCell><Paragraph>Sub Total</Paragraph></TableCell><TableCell><Paragraph>¥ {0}</Paragraph></TableCell></TableRow><TableRow><TableCell><Paragraph>Discount</Paragraph></TableCell><TableCell><Paragraph>¥ {1}</Paragraph></TableCell></TableRow><TableRow FontSize=\"15\"><TableCell><Paragraph><Bold>Total</Bold></Paragraph> </TableCell> <TableCell> <Paragraph><Bold>¥ {2}</Bold></Paragraph> </TableCell> </TableRow> <TableRow> <TableCell> <Paragraph>Cash</Paragraph> </TableCell> <TableCell> <Paragraph>¥ {3}</Paragraph> </TableCell> </TableRow> <TableRow FontSize=\"15\"> <TableCell> <Paragraph><Bold>Change</Bold></Paragraph> </TableCell> <TableCell> <Paragraph><Bold>¥ {4}</Bold></Paragraph> </TableCell> </TableRow> </TableRowGroup> </Table>";
                NumberFormatInfo nfi = new NumberFormatInfo();
                // Zero decimal digits with culture-independent separators, so 1500 prints as
                // 1,500.
                nfi.NumberDecimalDigits = 0;
                summaryReceipt = string.Format(tbl, 
                    subTotal.ToString("N", nfi), discount.ToString("N", nfi), total.ToString("N", nfi), Cash.ToString("N", nfi), Change.ToString("N", nfi));
            }
            else if (type == RECEIPT_TYPE.REFUND_RECEIPT)
            {
                // Refund receipts replace the cash and change rows with a single Refund Amount
                // row.
                tbl = "<Table><TableRowGroup><TableRow><TableCell><Paragraph>Sub Total</Paragraph></TableCell><TableCell><Paragraph>¥ {0}</Paragraph></TableCell></TableRow><TableRow><TableCell><Paragraph>Discount</Paragraph></TableCell><TableCell><Paragraph>¥ {1}</Paragraph></TableCell></TableRow><TableRow FontSize=\"15\"><TableCell><Paragraph><Bold>Total</Bold></Paragraph> </TableCell> <TableCell> <Paragraph><Bold>¥ {2}</Bold></Paragraph> </TableCell> </TableRow> <TableRow> <TableCell> <Paragraph>Refund Amount</Paragraph> </TableCell> <TableCell> <Paragraph>¥ {3}</Paragraph> </TableCell> </TableRow> </TableRowGroup> </Table>";
                NumberFormatInfo nfi = new NumberFormatInfo();
                nfi.NumberDecimalDigits = 0;
                summaryReceipt = string.Format(tbl, 
                    subTotal.ToString("N", nfi), discount.ToString("N", nfi), total.ToString("N", nfi), RefundAmount.ToString("N", nfi));
            }
            // Stays empty when the type matches neither branch.
            return summaryReceipt;
        }

        private string GetProductList(List<TelteNo.Models.Product> p)
        {
            string startOfTbl = "<Table><TableRowGroup Name=\"TblItems\">";
            string endOfTbl = "</TableRowGroup></Table>";
            string emptyRow = "<Paragraph />";
            string productList = "";

            // Iterate throug list and get all products
            foreach (TelteNo.Models.Product product in p)
            {
                NumberFormatInfo nfi = new NumberFormatInfo();
                // Item lines show one decimal, so 1234.5 prints as 1,234.5, while GetSummary shows
                // whole units.
                nfi.NumberDecimalDigits = 1;
                // SecurityElement.Escape turns characters such as & or < into entities so the
                // parse succeeds. Each item gets a starred name row, a row with price, quantity
                // and line total, and a blank spacer row.
                productList += string.Format("<TableRow><TableCell ColumnSpan=\"3\"><Paragraph>*{0}</Paragraph></TableCell></TableRow><TableRow><TableCell><Paragraph>¥ {1}</Paragraph></TableCell><TableCell><Paragraph>{2}</Paragraph></TableCell><TableCell><Paragraph>¥ {3}</Paragraph></TableCell></TableRow><TableRow><TableCell> </TableCell></TableRow>",
                    System.Security.SecurityElement.Escape(product.ProductName), product.ProductSellingPrice.ToString("N", nfi), product.ProductQuantity > 1 ? product.ProductQuantity.ToString() + " PCS" : product.ProductQuantity.ToString() + " PC", product.ProductTotal.ToString("N", nfi));
            }
            return startOfTbl + productList + endOfTbl + emptyRow;
        }

        // Returns the receipt name
        private string GetReceiptName(RECEIPT_TYPE type)
        {
            string rec_name = "";
            if (type == RECEIPT_TYPE.SALE_RECEIPT)
                rec_name = String.Format("<Paragraph TextAlignment=\"Center\" FontWeight=\"Bold\"><Underline>{0}</Underline></Paragraph>", "Sale Receipt");
            else if (type == RECEIPT_TYPE.DUPLICATE_RECEIPT)
                rec_name = String.Format("<Paragraph TextAlignment=\"Center\" FontWeight=\"Bold\"><Underline>{0}</Underline></Paragraph>", "Duplicate Receipt");
            else if (type == RECEIPT_TYPE.REFUND_RECEIPT)
                rec_name = String.Format("<Paragraph TextAlignment=\"Center\" FontWeight=\"Bold\"><Underline>{0}</Underline></Paragraph>", "Refund Receipt");

            return rec_name;
        }
        // Returns the receipt number
        private string GetReceiptNumber(string receiptNumber)
        {
            return String.Format("<Paragraph TextAlignment=\"Left\" FontWeight=\"SemiBold\">Receipt # {0}</Paragraph>", receiptNumber);
        }
        // Returnss the date and time
        private string GetDate()
        {
            // Uses a 12-hour clock with AM or PM, and the time is taken when the document is
            // built.
            return String.Format("<Paragraph TextAlignment=\"Left\" FontWeight=\"SemiBold\">Date: {0}</Paragraph>", DateTime.Now.ToString("MM/dd/yyyy hh:mm tt"));
        }
        // Returns separator
        private string GetSeparator()
        {
            return "<Paragraph>====================</Paragraph>";
        }
        // Return store phone number
        private string GetPhoneNumber()
        {
            return "<Paragraph TextAlignment=\"Center\">Phone: (012)-345-6789</Paragraph>";
        }
        // Return store address
        private string GetAddress()
        {
            return "<Paragraph TextAlignment=\"Center\">1-2-3 Example Street, Sample City 100-0000</Paragraph>";
        }
        // Return Title of Shop
        private string GetTitle()
        {
            return "<Paragraph TextAlignment=\"Center\"><Bold><Underline FontWeight=\"ExtraBlack\" FontSize=\"19\">Corner Grocery Store</Underline></Bold></Paragraph>";
        }
        // Returns start of flow document
        private string GetStart()
        {
            return "<FlowDocument FontFamily=\"Segoe UI\" FontSize=\"12\" MaxPageWidth=\"196.53543307086613\" Name=\"FL\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
        }
    }
}
