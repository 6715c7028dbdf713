/*
 * Tests the payment import run lookup by sending text actions through HostRun and matching the
 * page the host prints. ThreeRuns gives each test its own temporary folder with two setups and
 * three imported files, so the lookup has runs 2, 3 and 4 to find. Runs pulls the run keys of the
 * master grid rows out of a printed page, and Search opens the lookup, sets the filters, clicks
 * Search and returns those keys. Every test disposes its HostRun in a using block, which deletes
 * the temporary folder.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.Billing.Tests
{
   public class PaymentImportLookupRunTests
   {
      private const string m_LOOKUP = "open Welririx.Billing.PaymentImportLookupRunApplet";

      /// <summary>
      ///    Run 2: BANKCSV march.csv, Processed with batch BANK-2; run 3: BANKCSV bad.csv, Rejected;
      ///    run 4: LOCKBOX april.txt, Processed with batch LOCKBOX-3.
      /// </summary>
      private static HostRun ThreeRuns(int p_iPageSize = 10)
      {
         HostRun host = new HostRun(p_iPageSize);
         host.TwoSetups();
         host.Write("in", "march.csv", "A1,1.00,2026-12-01", "A2,2.00,2026-12-01", "A3,x,2026-12-01");
         // The only record is bad, so this run is expected to be Rejected and to have no batch
         // row.
         host.Write("in", "bad.csv", "A1,x,2026-12-01");
         // The LOCKBOX layout is date|account|amount, unlike the comma layout of the BANKCSV
         // files.
         host.Write("box", "april.txt", "2026-12-01|A1|5.00");
         foreach (string[] run in new[] { new[] { "BANKCSV", "march.csv" }, new[] { "BANKCSV", "bad.csv" }, new[] { "LOCKBOX", "april.txt" } })
         {
            // Each import is a separate host session. Clicking the template drop-down fires its
            // rule, which the run tests show fills the import folder, before the file name is set
            // and the run starts.
            host.Run("open Welririx.Billing.PaymentImportRunApplet", "set ddImportFileTemplate " + run[0],
               "click ddImportFileTemplate", "set ebImportFileName " + run[1], "click btnRUN");
         }
         return host;
      }

      /// <summary>
      ///    The run keys of the master rows the grid shows.
      /// </summary>
      private static string Runs(string p_sPage)
      {
         // Master rows are printed as four spaces, the row number, " | " and then the run key.
         // Child rows start with six spaces and "1.1", and the header starts with "#", so neither
         // matches. For example, "\n    1 | 2 | march.csv |" yields "2".
         return string.Join(",", Regex.Matches(p_sPage, @"\n    \d+ \| (\d+) \|").Cast<Match>().Select(m => m.Groups[1].Value));
      }

      private static string Search(HostRun p_objHost, params string[] p_sFilters)
      {
         // Last keeps only the output after the final "> " line, so only the page that follows the
         // search click is parsed.
         return Runs(p_objHost.Last(new[] { m_LOOKUP }.Concat(p_sFilters.Select(f => "set " + f)).Concat(new[] { "click btnSearch" }).ToArray()));
      }

      [Fact]
      public void OpensWithItsFiltersAndTheRunGrid()
      {
         using (HostRun host = ThreeRuns())
         {
            string page = host.Run(m_LOOKUP);
            Assert.Contains("ddbPaymentImportTemplate: DropDownBox = All [All | BANKCSV | LOCKBOX]", page);
            Assert.Contains("ddbRunType: DropDownBox = All [All | Scheduled | One-Off]", page);
            Assert.Contains("ddbStatus: DropDownBox = All [All | Processed | Rejected]", page);
            Assert.Contains("# | Run # | File Name | Archived File Name | Process Type | Status |", page);
            Assert.Contains("# | Batch # | Batch Source | Posted Status | Posted Date | Batch Count | Batch Amount |", page);
         }
      }

      [Fact]
      public void SearchShowsEachRunWithItsStatusTypeAndBatches()
      {
         using (HostRun host = ThreeRuns())
         {
            string page = host.Last(m_LOOKUP, "click btnSearch");
            // The archived name is fourteen digits and an underscore before the original name. The
            // 19-character field is the initiated date in the host's "yyyy-MM-dd HH:mm:ss" form.
            Assert.Matches(@"\n    1 \| 2 \| march.csv \| \d{14}_march.csv \| One-Off \| Processed \| JSMITH \| [-0-9: ]{19} \| 1 \| Line 3: amount 'x' is not a number.\n", page);
            // Decimals print with two places, so 1.00 + 2.00 shows as 3.00.
            Assert.Contains("\n      1.1 | BANK-2 | BANK | Unposted |  | 2 | 3.00 | Balanced | 1 | Line 3: amount 'x' is not a number. | 2\n", page);
            // Row 2 is followed directly by row 3, which shows that the rejected run has no child
            // batch row.
            Assert.Matches(@"\n    2 \| 3 \| bad.csv \| .* \| One-Off \| Rejected \|.*\n    3 \| 4 \|", page);
            Assert.Contains("\n      3.1 | LOCKBOX-3 | LOCKBOX | Unposted |  | 1 | 5.00 | Balanced | 0 |  | 4\n", page);
         }
      }

      [Fact]
      public void EachFilterNarrowsTheRuns()
      {
         using (HostRun host = ThreeRuns())
         {
            Assert.Equal("3", Search(host, "ebPaymentImportRun 3"));
            Assert.Equal("4", Search(host, "ebFileName apr"));
            Assert.Equal("2,3", Search(host, "ddbPaymentImportTemplate BANKCSV"));
            // "JS" finds all three runs of JSMITH but "SMITH" finds none, so the test expects the
            // initiated-by filter to match from the start of the ID.
            Assert.Equal("2,3,4", Search(host, "ebInitiatedBy JS"));
            Assert.Equal("", Search(host, "ebInitiatedBy SMITH"));
         }
      }

      [Fact]
      public void InitiatedOnAndToAreAnInclusiveRangeWithOpenEnds()
      {
         using (HostRun host = ThreeRuns())
         {
            // The runs were created moments earlier in ThreeRuns, so today's date falls on their
            // initiated day.
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            Assert.Equal("2,3,4", Search(host, "ebInitiatedOn " + today));
            Assert.Equal("", Search(host, "ebInitiatedOn " + tomorrow));
            Assert.Equal("2,3,4", Search(host, "ebInitiatedTo " + today));
            Assert.Equal("", Search(host, "ebInitiatedTo " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")));
            // Giving the same day as both ends still keeps all runs, so both ends are inclusive at
            // day level.
            Assert.Equal("2,3,4", Search(host, "ebInitiatedOn " + today, "ebInitiatedTo " + today));
         }
      }

      [Fact]
      public void RunTypeAndStatusFilterAndAllDoesNot()
      {
         using (HostRun host = ThreeRuns())
         {
            // The test expects every run started from the run applet to be typed One-Off.
            Assert.Equal("2,3,4", Search(host, "ddbRunType One-Off"));
            Assert.Equal("", Search(host, "ddbRunType Scheduled"));
            Assert.Equal("3", Search(host, "ddbStatus Rejected"));
            Assert.Equal("2,4", Search(host, "ddbStatus Processed"));
            // Picking All on every drop-down applies no filter.
            Assert.Equal("2,3,4", Search(host, "ddbStatus All", "ddbRunType All", "ddbPaymentImportTemplate All"));
         }
      }

      [Fact]
      public void RunKeyLookupFillsTheBox()
      {
         using (HostRun host = ThreeRuns())
         {
            // Clicking the run box opens a key search page already filtered by the box value 3.
            string search = host.Last(m_LOOKUP, "set ebPaymentImportRun 3", "click ebPaymentImportRun");
            Assert.Contains("page PaymentImportRunKeySearch.ascx", search);
            Assert.Equal("3", Runs(search));
            Assert.Equal("2,3,4", Runs(host.Last(m_LOOKUP, "click ebPaymentImportRun", "click sglDirectDebitRun")));
            Assert.Equal("4", Runs(host.Last(m_LOOKUP, "click ebPaymentImportRun", "set ebPaymentImportRunKey 4", "click sglDirectDebitRun")));
            // Selecting the single row of the search page, which is run 4, returns to the lookup
            // with its key in the box.
            string page = host.Last(m_LOOKUP, "click ebPaymentImportRun", "set ebPaymentImportRunKey 4", "click sglDirectDebitRun", "select gdDirectDebitRun 1");
            Assert.Contains("ebPaymentImportRun: EditBox = 4\n", page);
         }
      }

      [Fact]
      public void FileLookupFillsTheFileNameBox()
      {
         using (HostRun host = ThreeRuns())
         {
            string search = host.Last(m_LOOKUP, "set ebFileName bad.csv", "click ebFileName");
            Assert.Contains("page PaymentImportRunFileSearch.ascx", search);
            Assert.Equal("3", Runs(search));
            string page = host.Last(m_LOOKUP, "click ebFileName", "set ebPaymentImportRunFile april.txt", "click sglDirectDebitRun", "select gdDirectDebitRun 1");
            Assert.Contains("ebFileName: EditBox = april.txt\n", page);
         }
      }

      [Fact]
      public void BatchZoomShowsTheBatch()
      {
         using (HostRun host = ThreeRuns())
         {
            // The two numbers pick master row 1 and its first child, so the host fires the zoom
            // rule of the sub-grid column with that batch's value.
            string viewer = host.Last(m_LOOKUP, "click btnSearch", "zoom gdPaymentImportRun 1 1");
            Assert.Contains("page PaymentBatchInfoViewer.aspx (Welririx.Billing.PaymentBatchInfoViewerApplet)", viewer);
            Assert.Contains("lblNumber: Label = BANK-2\n", viewer);
            Assert.Contains("lblBatchCount: Label = 2\n", viewer);
            Assert.Contains("lblBatchAmount: Label = 3.00\n", viewer);
         }
      }

      [Fact]
      public void ClearEmptiesTheFiltersForTheNextSearch()
      {
         using (HostRun host = ThreeRuns())
         {
            string page = host.Last(m_LOOKUP, "set ebFileName bad", "set ebInitiatedTo 2000-01-01", "set ddbStatus Processed", "click btnClear");
            Assert.Contains("ebFileName: EditBox = \n", page);
            Assert.Contains("ebInitiatedTo: EditBox = \n", page);
            Assert.Contains("ddbStatus: DropDownBox = All ", page);
            // Searching after Clear returns all runs, which shows the filters were really emptied
            // and not only shown as empty.
            Assert.Equal("2,3,4", Runs(host.Last(m_LOOKUP, "set ebFileName bad", "set ebInitiatedTo 2000-01-01",
               "set ddbStatus Processed", "click btnClear", "click btnSearch")));
         }
      }

      [Fact]
      public void NextPageShowsTheNextRunsWithTheirBatches()
      {
         // With a page size of 2, the three runs fill two pages.
         using (HostRun host = ThreeRuns(2))
         {
            string page = host.Last(m_LOOKUP, "click btnSearch", "page gdPaymentImportRun 2");
            Assert.Contains("gdPaymentImportRun: Grid page 2 of 2", page);
            // Row numbers restart on each page, so run 4 is row 1 and its batch is 1.1, not 3.1.
            Assert.Equal("4", Runs(page));
            Assert.Contains("| One-Off | Processed |", page);
            Assert.Contains("\n      1.1 | LOCKBOX-3 | LOCKBOX |", page);
         }
      }
   } // PaymentImportLookupRunTests
} // namespace Welririx.Billing.Tests
