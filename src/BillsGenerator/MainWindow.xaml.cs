/*
 * Generates bill numbers and payment numbers with mod-11 check digits from the organ, company
 * code, period, year and amount entered in the window. It produces either one pair shown in the
 * boxes, or many pairs written to a text file. The click handler checks the input and copies it
 * into fields. With a count of 1 it computes the pair in place; otherwise BillsGenerator reads the
 * same fields on a worker thread while the click waits for it. A bill number is a random 8-digit
 * series, the 3-digit company code, the organ digit and a check digit. A payment number is amount,
 * year, period and two check digits, the second of which also covers the bill number.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BillsGenerator
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Variables

        /// <summary>
        /// One-character organ code taken from the combo text. It is the 12th digit of the bill
        /// base, and it keeps its previous value when no entry matches.
        /// </summary>
        private string organNumber;
        private string organCode;
        /// <summary>
        /// Created once and shared by the UI thread and the worker. They never use it at the same
        /// time, because the click blocks in Join while the worker runs.
        /// </summary>
        private Random randomNumbers ;
        /// <summary>
        /// Check digits derived from the matching cd fields below: 0 for a remainder of 0 or 1,
        /// otherwise 11 minus the remainder, so always 0 to 9.
        /// </summary>
        private long billNumberCodeDigit;
        private long paymentNumberCodeDigitF;
        private long paymentNumberCodeDigitS;
        /// <summary>
        /// Raw remainders of the weighted sums mod 11, each 0 to 10.
        /// </summary>
        private long cdBillNumber;
        private long cdBillPaymentF;
        private long cdBillPaymentS;
        /// <summary>
        /// Written by both generation paths. After a multi-bill run, this field and PaymentNumber
        /// hold the last pair written to the file.
        /// </summary>
        private string BillNumber;
        /// <summary>
        /// Starts as "2" and is replaced by the amount box text on each click. It leads the payment
        /// number as typed, with no padding or length check.
        /// </summary>
        private string amount;
        private string PaymentNumberF;
        private string PaymentNumber;
        private string doreCode;
        private string yearCode;
        /// <summary>
        /// Loop bound for the worker, and part of the output file name.
        /// </summary>
        private int CountBills;
        /// <summary>
        /// A new worker is created for each multi-bill click.
        /// </summary>
        private Thread ThreadBills;
        #endregion

        #region Main

        public MainWindow()
        {
                InitializeComponent();
                amount = "2";
                randomNumbers = new Random();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Preselects the entry that maps to organ number 1, so a click without choosing an
            // organ still sets organNumber.
            cmbOrgan.Text = "آب";
        }
        #endregion

        #region Events

        private void button_Click(object sender, RoutedEventArgs e)
        {
            #region Validation

            // Not checked here. Every character later goes through Int64.Parse in WeightedSum, so
            // an empty box adds nothing to the sum and a non-digit throws FormatException.
            amount = txtAmount.Text;

            // Empty text, or a number too large for Int32, leaves count at 0. Like a count of 0 it
            // falls to the multi-bill branch, whose > 0 check shows the message.
            int count;
            Int32.TryParse(txtCount.Text, out count);
            // Only a count of exactly 1 computes inline and fills the boxes without writing any
            // file.
            if (count == 1 )
            {

                if (Int64.Parse(txtCount.Text) > 0)
                {
                    // The three codes are checked only by length and in this order, so only the
                    // first failing check's message appears. Their characters are not checked for
                    // digits here.
                    if (txtdoreCode.Text.ToString().Length == 2)
                    {
                        if (txtyearCode.Text.ToString().Length == 1)
                        {
                            if (txtorganCode.Text.ToString().Length == 3)
                            {
                                #region Set Values
                                // Each combo text maps to one digit, and 8 is never assigned. If
                                // nothing matches on the first click, organNumber is still null,
                                // so cBill has only 11 characters and Substring(11, 1) throws.
                                if (cmbOrgan.Text == "آب")
                                {
                                    organNumber = "1";
                                }
                                if (cmbOrgan.Text == "برق")
                                {
                                    organNumber = "2";
                                }
                                if (cmbOrgan.Text == "گاز")
                                {
                                    organNumber = "3";
                                }
                                if (cmbOrgan.Text == "تلفن ثابت")
                                {
                                    organNumber = "4";
                                }
                                if (cmbOrgan.Text == "تلفن همراه")
                                {
                                    organNumber = "5";
                                }
                                if (cmbOrgan.Text == "شهرداری 1")
                                {
                                    organNumber = "6";
                                }
                                if (cmbOrgan.Text == "2 شهرداری")
                                {
                                    organNumber = "7";
                                }
                                if (cmbOrgan.Text == "قبوض خاص")
                                {
                                    organNumber = "9";
                                }
                                if (cmbOrgan.Text == "قبوض خاص کد صفر")
                                {
                                    organNumber = "0";
                                }
                                organCode = txtorganCode.Text;
                                doreCode = txtdoreCode.Text;
                                yearCode = txtyearCode.Text;
                                CountBills = Int32.Parse(txtCount.Text);
                                #endregion

                                #region Bills Generate
                                // Next's upper bound is exclusive, so the series runs from
                                // 10000000 to 99999998 and always has 8 digits. Adding the 3-digit
                                // company code and the organ digit makes cBill 12 digits.
                                int firstSeriesNumbers = randomNumbers.Next(10000000, 99999999);
                                string cBill = firstSeriesNumbers.ToString() + organCode + organNumber;
                                // Weights run 2 to 7 from the rightmost digit and then repeat, the
                                // same as WeightedSum(cBill) for these 12 characters. Example:
                                // 12345678 + 123 + 2 gives 123456781232. The sum is 200, and 200 %
                                // 11 = 2, so the check digit is 11 - 2 = 9 and the bill number is
                                // 1234567812329.
                                cdBillNumber =
                                ((Int64.Parse(cBill.Substring(11, 1)) * 2) +
                                 (Int64.Parse(cBill.Substring(10, 1)) * 3) +
                                 (Int64.Parse(cBill.Substring(9, 1)) * 4) +
                                 (Int64.Parse(cBill.Substring(8, 1)) * 5) +
                                 (Int64.Parse(cBill.Substring(7, 1)) * 6) +
                                 (Int64.Parse(cBill.Substring(6, 1)) * 7) +
                                 (Int64.Parse(cBill.Substring(5, 1)) * 2) +
                                 (Int64.Parse(cBill.Substring(4, 1)) * 3) +
                                 (Int64.Parse(cBill.Substring(3, 1)) * 4) +
                                 (Int64.Parse(cBill.Substring(2, 1)) * 5) +
                                 (Int64.Parse(cBill.Substring(1, 1)) * 6) +
                                 (Int64.Parse(cBill.Substring(0, 1)) * 7)) % 11;

                                // Remainders 0 and 1 both give 0, because 11 - 0 and 11 - 1 would
                                // take two digits. Remainders 2 to 10 give 9 down to 1.
                                if (cdBillNumber == 0 || cdBillNumber == 1)
                                {
                                    billNumberCodeDigit = 0;
                                }
                                else
                                {
                                    billNumberCodeDigit = 11 - cdBillNumber;
                                }

                                // The long is appended as its decimal text, so the bill number is
                                // 13 characters.
                                BillNumber = cBill + billNumberCodeDigit;

                                // Every character is weighted, 2 to 7 from the rightmost digit and
                                // then repeating, whatever the length of the amount. Example:
                                // amount 2, year 3, period 05 gives
                                // "2305"; the sum is 32, 32 % 11 = 10, and the digit is 1.
                                string cPaymentF = amount + yearCode + doreCode;
                                cdBillPaymentF = WeightedSum(cPaymentF) % 11;

                                if (cdBillPaymentF == 0 || cdBillPaymentF == 1)
                                {
                                    paymentNumberCodeDigitF = 0;
                                }
                                else
                                {
                                    paymentNumberCodeDigitF = 11 - cdBillPaymentF;
                                }

                                PaymentNumberF = cPaymentF + paymentNumberCodeDigitF;

                                // The bill number must be finished first, because the second
                                // payment digit covers it as well. With a one-digit amount this is
                                // 13 + 5 = 18 characters. Longer amounts make it longer, and every
                                // character is weighted.
                                string cPaymentS = BillNumber + PaymentNumberF;
                                // Continuing both examples, 1234567812329 + 23051 gives
                                // 123456781232923051. The sum is 307, and 307 % 11 = 10, so the
                                // second digit is 1.
                                cdBillPaymentS = WeightedSum(cPaymentS) % 11;

                                if (cdBillPaymentS == 0 || cdBillPaymentS == 1)
                                {
                                    paymentNumberCodeDigitS = 0;

                                }
                                else
                                {
                                    paymentNumberCodeDigitS = 11 - cdBillPaymentS;
                                }

                                // Equal to PaymentNumberF with the second digit appended, so
                                // 230511 in the example. The bill number affects only that last
                                // digit and is not itself included.
                                PaymentNumber = amount + yearCode + doreCode + paymentNumberCodeDigitF + paymentNumberCodeDigitS;

                                txtBills.Text = BillNumber;
                                txtPayment.Text = PaymentNumber;

                                #endregion
                            }
                            else
                            {
                                MessageBox.Show("لطفآ کد شرکت تابعه را سه رقمی وارد فرمایید", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                        }
                        else
                        {
                            MessageBox.Show("لطفآ کد سال را یک رقمی وارد فرمایید", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }
                    else
                    {
                        MessageBox.Show("لطفآ کد دوره را دو رقمی وارد فرمایید", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show("تعدا قبض می بایست بیشتر از 0 باشد", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }


            }
            else
            {
                #endregion Validation

                #region Multiple Generator

                // Only counts other than 1 reach this branch, so it handles 2 and up. Zero,
                // negatives and unparsable text get the message.
                if (count > 0)
                {
                    if (txtdoreCode.Text.ToString().Length == 2)
                    {
                        if (txtyearCode.Text.ToString().Length == 1)
                        {
                            if (txtorganCode.Text.ToString().Length == 3)
                            {
                                #region Set Values
                                if (cmbOrgan.Text == "آب")
                                {
                                    organNumber = "1";
                                }
                                if (cmbOrgan.Text == "برق")
                                {
                                    organNumber = "2";
                                }
                                if (cmbOrgan.Text == "گاز")
                                {
                                    organNumber = "3";
                                }
                                if (cmbOrgan.Text == "تلفن ثابت")
                                {
                                    organNumber = "4";
                                }
                                if (cmbOrgan.Text == "تلفن همراه")
                                {
                                    organNumber = "5";
                                }
                                if (cmbOrgan.Text == "شهرداری 1")
                                {
                                    organNumber = "6";
                                }
                                if (cmbOrgan.Text == "2 شهرداری")
                                {
                                    organNumber = "7";
                                }
                                if (cmbOrgan.Text == "قبوض خاص")
                                {
                                    organNumber = "9";
                                }
                                if (cmbOrgan.Text == "قبوض خاص کد صفر")
                                {
                                    organNumber = "0";
                                }

                                organCode = txtorganCode.Text;
                                doreCode = txtdoreCode.Text;
                                yearCode = txtyearCode.Text;
                                // Same value as count, because TryParse already succeeded on this
                                // text.
                                CountBills = Int32.Parse(txtCount.Text);

                                #endregion

                                #region Bills Generate

                                // The worker reads the fields set above and overwrites BillNumber,
                                // PaymentNumber and the cd and digit fields. None of them may
                                // change on the UI thread until Join returns.
                                ThreadBills = new Thread(BillsGenerator);
                                ThreadBills.Start();
                                // Waiting for the worker lets the boxes show the last bill written
                                // and the message come after the whole file.
                                ThreadBills.Join();

                                txtBills.Text = BillNumber;
                                txtPayment.Text = PaymentNumber;

                                MessageBox.Show("قبوض تولید شده در فایل ذخیره گردید", "قبض", MessageBoxButton.OK, MessageBoxImage.Information);
                                // Resets the count, so the next click takes the single-bill path
                                // unless the user changes it.
                                txtCount.Text = "1";
                                #endregion
                            }
                            else
                            {
                                MessageBox.Show("لطفآ کد شرکت تابعه را سه رقمی وارد فرمایید", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                        }
                        else
                        {
                            MessageBox.Show("لطفآ کد سال را یک رقمی وارد فرمایید", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }
                    else
                    {
                        MessageBox.Show("لطفآ کد دوره را دو رقمی وارد فرمایید", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show("تعدا قبض می بایست بیشتر از 0 باشد", "خطا", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                #endregion
            }

        }

        /// <summary>
        /// Runs on the worker thread. It writes a header line, then CountBills times builds a bill
        /// and payment pair with the same steps as the single-bill path and appends it as one line.
        /// The file name has no directory, so the file lands in the process's current directory.
        /// </summary>
        private void BillsGenerator()
        {

            #region TextFile Create

            string hms = DateTime.Now.ToString("HHmmss");
            var filename = "Bills_" + CountBills + "_" + hms + ".txt";

            // Opened without append, so it creates the file or truncates an existing one. A second
            // run with the same count in the same second replaces the first file.
            StreamWriter file = new StreamWriter(filename);
            file.WriteLine("Bill Number | Payment Number");
            file.Close();

            #endregion

            // Runs from 1 to CountBills inclusive, so exactly CountBills lines follow the header.
            for (int i = 1; i <= CountBills; i++)
            {

                #region Bills Generate

                // No series is compared with earlier ones, so two lines of one file can share a
                // bill number.
                int firstSeriesNumbers = randomNumbers.Next(10000000, 99999999);
                string cBill = firstSeriesNumbers.ToString() + organCode + organNumber;
                cdBillNumber =
                ((Int64.Parse(cBill.Substring(11, 1)) * 2) +
                 (Int64.Parse(cBill.Substring(10, 1)) * 3) +
                 (Int64.Parse(cBill.Substring(9, 1)) * 4) +
                 (Int64.Parse(cBill.Substring(8, 1)) * 5) +
                 (Int64.Parse(cBill.Substring(7, 1)) * 6) +
                 (Int64.Parse(cBill.Substring(6, 1)) * 7) +
                 (Int64.Parse(cBill.Substring(5, 1)) * 2) +
                 (Int64.Parse(cBill.Substring(4, 1)) * 3) +
                 (Int64.Parse(cBill.Substring(3, 1)) * 4) +
                 (Int64.Parse(cBill.Substring(2, 1)) * 5) +
                 (Int64.Parse(cBill.Substring(1, 1)) * 6) +
                 (Int64.Parse(cBill.Substring(0, 1)) * 7)) % 11;

                if (cdBillNumber == 0 || cdBillNumber == 1)
                {
                    billNumberCodeDigit = 0;
                }
                else
                {
                    billNumberCodeDigit = 11 - cdBillNumber;
                }

                BillNumber = cBill + billNumberCodeDigit;

                // Amount, year and period are the same on every pass, so cPaymentF and its check
                // digit repeat on every line. Only the second digit varies with the bill.
                string cPaymentF = amount + yearCode + doreCode;
                cdBillPaymentF = WeightedSum(cPaymentF) % 11;

                if (cdBillPaymentF == 0 || cdBillPaymentF == 1)
                {
                    paymentNumberCodeDigitF = 0;
                }
                else
                {
                    paymentNumberCodeDigitF = 11 - cdBillPaymentF;
                }

                PaymentNumberF = cPaymentF + paymentNumberCodeDigitF;

                string cPaymentS = BillNumber + PaymentNumberF;
                cdBillPaymentS = WeightedSum(cPaymentS) % 11;

                if (cdBillPaymentS == 0 || cdBillPaymentS == 1)
                {
                    paymentNumberCodeDigitS = 0;

                }
                else
                {
                    paymentNumberCodeDigitS = 11 - cdBillPaymentS;
                }

                PaymentNumber = amount + yearCode + doreCode + paymentNumberCodeDigitF + paymentNumberCodeDigitS;

                #endregion

                #region TextFile

                // Reopened in append mode for each bill and closed at once. Lines already written
                // stay in the file if a later pass throws.
                StreamWriter file2 = new StreamWriter(filename, true);
                file2.WriteLine(BillNumber + " | " + PaymentNumber);
                file2.Close();

                #endregion

            }
        }

        /// <summary>
        /// Sums the digits of the string, weighted 2 to 7 from the rightmost digit and then
        /// repeating; the caller takes the sum mod 11.
        /// </summary>
        private static long WeightedSum(string digits)
        {
            long sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                // i counts from the right end, giving weights 2, 3, 4, 5, 6, 7, then 2 again. Each
                // character goes through Int64.Parse, so a non-digit throws FormatException and an
                // empty string returns 0.
                sum += Int64.Parse(digits.Substring(digits.Length - 1 - i, 1)) * (2 + i % 6);
            }
            return sum;
        }

        /// <summary>
        /// Marks the input handled when the typed text contains any non-digit, which keeps that
        /// text out of the box. Text made only of digits passes through.
        /// </summary>
        private void NumericOnly(object sender, TextCompositionEventArgs e)
        {
            e.Handled = IsTextNumeric(e.Text);
        }

        /// <summary>
        /// Returns true when str holds at least one character outside 0 to 9, and false for
        /// digit-only or empty text. NumericOnly uses a true result to reject input.
        /// </summary>
        private static bool IsTextNumeric(string str)
        {
            Regex Reg = new Regex("[^0-9]");
            return Reg.IsMatch(str);
        }

        /// <summary>
        /// Creates and shows a new non-modal About window on every click.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            About about = new About();
            about.Show();
        }
        #endregion
    }
}
