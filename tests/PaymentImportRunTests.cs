/*
 * Tests the payment import run applet through HostRun: the setup it opens with, the template and
 * folder or file lookups, required-field validation, the summary page after a run, the run lookup
 * grid it feeds, and where the imported file is moved. Import opens the run page, picks a
 * template, fires its rule, sets the file name, runs the import and returns the page that follows.
 * Each test starts from a fresh folder, and most call TwoSetups so that BANKCSV on folder "in" is
 * the default.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Welririx.Billing.Tests
{
   public class PaymentImportRunTests
   {
      private const string m_RUN = "open Welririx.Billing.PaymentImportRunApplet";
      private const string m_LOOKUP = "open Welririx.Billing.PaymentImportLookupRunApplet";

      private static string Import(HostRun p_objHost, string p_sFile, string p_sTemplate = "BANKCSV")
      {
         return p_objHost.Last(m_RUN, "set ddImportFileTemplate " + p_sTemplate, "click ddImportFileTemplate",
            "set ebImportFileName " + p_sFile, "click btnRUN");
      }

      [Fact]
      public void OpensWithTheDefaultSetupOrWarnsWithoutOne()
      {
         using (HostRun host = new HostRun())
         {
            // Before any setup is stored, opening the page is expected to show only a warning box.
            Assert.Contains("message box (WARNING): No payment import setup was found.", host.Run(m_RUN));
            host.TwoSetups();
            string page = host.Run(m_RUN);
            Assert.Contains("ddImportFileTemplate: DropDownBox = BANKCSV [BANKCSV | LOCKBOX]", page);
            // The path keeps the trailing backslash that Dir gives to the stored setup.
            Assert.Contains("ebImpotDirectoryPath: EditBox = " + host.Dir("in") + "\n", page);
         }
      }

      [Fact]
      public void ChoosingATemplateShowsItsImportPath()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            string page = host.Last(m_RUN, "set ddImportFileTemplate LOCKBOX", "click ddImportFileTemplate");
            Assert.Contains("ebImpotDirectoryPath: EditBox = " + host.Dir("box") + "\n", page);
         }
      }

      [Fact]
      public void FolderLookupPutsTheChosenFolderInTheBox()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            // The test expects the second row of the folder list under the test folder to be the
            // "in" folder, and selecting it puts that folder, with a trailing backslash, in the
            // box.
            string page = host.Last(m_RUN, "set ebImpotDirectoryPath " + host.Folder, "click ebImpotDirectoryPath", "select gdEntries 2");
            Assert.Contains("ebImpotDirectoryPath: EditBox = " + Path.Combine(host.Folder, "in") + "\\\n", page);
         }
      }

      [Fact]
      public void FileLookupPutsTheFileNameAndItsFolderInTheBoxes()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            host.Write("in", "march.csv", "A1,1.00,2026-12-01");
            string page = host.Last(m_RUN, "click ebImportFileName", "select gdEntries 1");
            // The file lookup lists the default folder. After a file is picked, the folder is
            // shown without its trailing backslash.
            Assert.Contains("ebImpotDirectoryPath: EditBox = " + host.Dir("in").TrimEnd('\\') + "\n", page);
            Assert.Contains("ebImportFileName: EditBox = march.csv", page);
         }
      }

      [Fact]
      public void RunWithAnEmptyRequiredFieldRunsNothing()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            string page = host.Last(m_RUN, "click btnRUN");
            Assert.Contains("page PaymentImportRunPage.aspx", page);
            Assert.Contains("validation ebImportFileName: A value is required.", page);
            // The lookup shows no master row 1, so no run was stored.
            Assert.DoesNotContain("\n    1 | ", host.Last(m_LOOKUP, "click btnSearch"));
         }
      }

      [Fact]
      public void RunShowsTheNewRunOnTheSummaryPage()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            host.Write("in", "march.csv", "A1,1.00,2026-12-01");
            string summary = Import(host, "march.csv");
            Assert.Contains("page PaymentImportRunSummary.aspx", summary);
            Assert.Contains("lblPaymentImportRunKey: Label = 2\n", summary);
            Assert.Contains("lblRunStatus: Label = Processed\n", summary);
            // The archived name is fourteen digits and an underscore before the original file
            // name.
            Assert.Matches("lblArchivedFileName: Label = [0-9]{14}_march.csv\n", summary);
         }
      }

      [Fact]
      public void AFailedImportShowsItsErrorOnTheSummaryPage()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            string summary = Import(host, "missing.csv");
            Assert.Contains("page PaymentImportRunSummary.aspx", summary);
            // The error message uses the setup folder, which ends with a backslash, joined
            // directly to the file name.
            Assert.Contains("message box (ERROR): Import file " + host.Dir("in") + "missing.csv not found.", summary);
         }
      }

      [Fact]
      public void ImportNewGoesBackToTheDefaultTemplateWithTheRunCleared()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            host.Write("box", "march.txt", "2026-12-01|A1|1.00");
            string page = host.Last(m_RUN, "set ddImportFileTemplate LOCKBOX", "click ddImportFileTemplate",
               "set ebImportFileName march.txt", "click btnRUN", "click ttImportNew");
            Assert.Contains("page PaymentImportRunPage.aspx", page);
            Assert.Contains("ddImportFileTemplate: DropDownBox = BANKCSV [BANKCSV | LOCKBOX]", page);
            Assert.Contains("ebImpotDirectoryPath: EditBox = " + host.Dir("in") + "\n", page);
            // Import New restores the default template and its folder, and it empties the file
            // name that the LOCKBOX run used.
            Assert.Contains("ebImportFileName: EditBox = \n", page);
         }
      }

      [Fact]
      public void GoodRecordsMakeOneBatchAndBadOnesPaymentExceptions()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            host.Write("in", "march.csv", "A100,10.50,2026-12-01", "A200,abc,2026-12-01", "", "A300,5.25,2026-12-02", "A400,4,2026-12-03");
            Assert.Contains("lblRunStatus: Label = Processed\n", Import(host, "march.csv"));
            string runs = host.Last(m_LOOKUP, "click btnSearch");
            Assert.Contains("| Processed | JSMITH |", runs);
            Assert.Contains("1.1 | BANK-2 | BANK | Unposted |  | 3 | 19.75 | Balanced | 1 | Line 2: amount 'abc' is not a number. |", runs);
            // The source file leaves the import folder and is archived under Processed with the
            // timestamped name.
            Assert.False(File.Exists(Path.Combine(host.Folder, "in", "march.csv")));
            Assert.Single(Directory.GetFiles(Path.Combine(host.Folder, "in", "Processed"), "*_march.csv"));
         }
      }

      [Fact]
      public void AFileWithNoGoodRecordIsRejected()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            host.Write("in", "bad.csv", "A100,10.50", ",1.00,2026-12-01", "A300,x,2026-12-01");
            Assert.Contains("lblRunStatus: Label = Rejected\n", Import(host, "bad.csv"));
            string runs = host.Last(m_LOOKUP, "click btnSearch");
            Assert.Contains("| Rejected | JSMITH | ", runs);
            Assert.Contains("| 3 | Line 1: payment date '' is not a date.; Line 2: no account number.; Line 3: amount 'x' is not a number.", runs);
            // A rejected run is expected to show no batch child row.
            Assert.DoesNotContain("1.1 |", runs);
            Assert.Single(Directory.GetFiles(Path.Combine(host.Folder, "in", "Rejected"), "*_bad.csv"));
         }
      }

      [Fact]
      public void RecordsAreReadWithTheLayoutOfTheTemplate()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            // The second line is in the wrong field order for the LOCKBOX layout, so "A2" is read
            // as its date and fails, leaving one good record of 7.00.
            host.Write("box", "march.txt", "2026-12-01|A1|7.00", "A2|2026-12-01|3.00");
            Assert.Contains("lblRunStatus: Label = Processed\n", Import(host, "march.txt", "LOCKBOX"));
            string runs = host.Last(m_LOOKUP, "click btnSearch");
            Assert.Contains("1.1 | LOCKBOX-2 | LOCKBOX | Unposted |  | 1 | 7.00 | Balanced | 1 | Line 2: payment date 'A2' is not a date. |", runs);
            Assert.Single(Directory.GetFiles(Path.Combine(host.Folder, "box", "Processed"), "*_march.txt"));
         }
      }
   } // PaymentImportRunTests
} // namespace Welririx.Billing.Tests
