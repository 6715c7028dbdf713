/*
 * Drives the payment import setup screens by sending text commands to a HostRun and checking the
 * page text it returns. Each test owns its HostRun in a using block, so stored setups and folders
 * do not carry over between tests. Rows come either from TwoSetups or from the command lists built
 * by AddSetup. Grid rows are matched as pipe-separated text whose last column follows the
 * chkDefault checkbox.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Welririx.Billing.Tests
{
   public class PaymentImportSetupTests
   {
      /// <summary>
      /// Every scenario starts from this lookup applet, which is the way into the create, edit and
      /// delete paths.
      /// </summary>
      private const string m_LOOKUP = "open Welririx.Billing.PaymentImportLookupSetupApplet";

      [Fact]
      public void LookupListsTheStoredSetups()
      {
         using (HostRun host = new HostRun())
         {
            // TwoSetups leaves a BANKCSV row marked default and a LOCKBOX row not marked default,
            // as the asserts below show.
            host.TwoSetups();
            string page = host.Run(m_LOOKUP);
            Assert.Contains("(Welririx.Billing.PaymentImportLookupSetupApplet) \"Payment Import Setup\"", page);
            Assert.Contains("1 | 2 | BANKCSV | " + host.Dir("in") + " | True", page);
            Assert.Contains("2 | 3 | LOCKBOX | " + host.Dir("box") + " | False", page);
         }
      }

      [Fact]
      public void AddOpensTheCreatePageAndTheGridIsReadAgainOnClose()
      {
         using (HostRun host = new HostRun())
         {
            string create = host.Last(m_LOOKUP, "click Button1");
            Assert.Contains("page PaymentImportCreateSetup.aspx", create);
            Assert.Contains("ddbTemplateID: DropDownBox = BANKCSV [BANKCSV | LOCKBOX]", create);
            // The add commands must end back on the lookup page with the new BANKCSV row, which
            // proves the grid is read again when the create page closes.
            string lookup = host.Last(new[] { m_LOOKUP }.Concat(HostRun.AddSetup(host.Dir("in"))).ToArray());
            Assert.Contains("page PaymentImportLookupSetup.aspx", lookup);
            Assert.Contains("1 | 2 | BANKCSV | " + host.Dir("in") + " | True", lookup);
         }
      }

      [Fact]
      public void EditShowsTheStoredSetupWithItsTemplateLocked()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            // Zooming row 2 opens the edit page, where the dropdown holds only the stored template
            // and is disabled.
            string edit = host.Last(m_LOOKUP, "zoom gdLookupPaymentImportSetup 2");
            Assert.Contains("ddbTemplateID: DropDownBox = LOCKBOX [LOCKBOX] (disabled)", edit);
            Assert.Contains("ebImportPath: EditBox = " + host.Dir("box"), edit);
            Assert.Contains("chkDefault: CheckBox = False\n", edit);
            // Changing only the path and saving keeps the row's template and default flag.
            string lookup = host.Last(m_LOOKUP, "zoom gdLookupPaymentImportSetup 2", "set ebImportPath " + host.Dir("moved"), "click btnSave");
            Assert.Contains("2 | 3 | LOCKBOX | " + host.Dir("moved") + " | False", lookup);
         }
      }

      [Fact]
      public void DeleteRemovesASetupButKeepsTheDefault()
      {
         using (HostRun host = new HostRun())
         {
            host.TwoSetups();
            // Row 1 is the default, so deleting it is refused with an error and row 2 stays
            // listed.
            string refused = host.Last(m_LOOKUP, "delete gdLookupPaymentImportSetup 1");
            Assert.Contains("message box (ERROR): The default payment import setup cannot be deleted.", refused);
            Assert.Contains("2 | 3 | LOCKBOX", refused);
            string deleted = host.Last(m_LOOKUP, "delete gdLookupPaymentImportSetup 2");
            Assert.Contains("1 | 2 | BANKCSV", deleted);
            Assert.DoesNotContain("LOCKBOX", deleted);
         }
      }

      [Fact]
      public void CreatePageTellsWhenTheTemplatesFileIsMissing()
      {
         // Without the templates file the create page still opens but shows an OK message.
         using (HostRun host = new HostRun(p_bTemplates: false))
         {
            string create = host.Last(m_LOOKUP, "click Button1");
            Assert.Contains("page PaymentImportCreateSetup.aspx", create);
            Assert.Contains("message box (OK): The payment import templates file was not found.", create);
         }
      }

      [Fact]
      public void CreatePageLeavesOutTemplatesInUseAndForcesOnlyTheFirstDefault()
      {
         using (HostRun host = new HostRun())
         {
            // With BANKCSV already in use, only LOCKBOX is offered, and the default box starts
            // unchecked because a default already exists.
            string second = host.Last(new[] { m_LOOKUP }.Concat(HostRun.AddSetup(host.Dir("in"))).Concat(new[] { "click Button1" }).ToArray());
            Assert.Contains("ddbTemplateID: DropDownBox = LOCKBOX [LOCKBOX]\n", second);
            Assert.Contains("chkDefault: CheckBox = False\n", second);
            string first = host.Last(m_LOOKUP, "zoom gdLookupPaymentImportSetup 1");
            Assert.Contains("chkDefault: CheckBox = True (disabled)", first);
         }
      }

      [Fact]
      public void SavingASetupAsDefaultTakesTheFlagFromTheOthers()
      {
         using (HostRun host = new HostRun())
         {
            // The second AddSetup passes true, so LOCKBOX becomes default and BANKCSV drops to
            // False.
            string lookup = host.Last(new[] { m_LOOKUP }.Concat(HostRun.AddSetup(host.Dir("in")))
               .Concat(HostRun.AddSetup(host.Dir("box"), true)).ToArray());
            Assert.Contains("1 | 2 | BANKCSV | " + host.Dir("in") + " | False", lookup);
            Assert.Contains("2 | 3 | LOCKBOX | " + host.Dir("box") + " | True", lookup);
         }
      }

      [Fact]
      public void FolderLookupSetsThePathAndShowsTheArchiveFolders()
      {
         using (HostRun host = new HostRun())
         {
            // Dir runs before the picker opens, so that picking row 1 of gdEntries yields the in
            // folder.
            host.Dir("in");
            string picker = host.Last(m_LOOKUP, "click Button1", "set ebImportPath " + host.Folder, "click ebImportPath");
            Assert.Contains("page DirectoryPicker.ascx", picker);
            string create = host.Last(m_LOOKUP, "click Button1", "set ebImportPath " + host.Folder, "click ebImportPath", "select gdEntries 1");
            // The picked folder comes back with a trailing backslash, and the page names its
            // Processed and Rejected folders.
            Assert.Contains("ebImportPath: EditBox = " + Path.Combine(host.Folder, "in") + "\\\n", create);
            Assert.Contains("<b>" + Path.Combine(host.Folder, "in") + "\\Processed</b>", create);
            Assert.Contains("<b>" + Path.Combine(host.Folder, "in") + "\\Rejected</b>", create);
         }
      }

      [Fact]
      public void SaveMakesTheArchiveFoldersAndRefusesAPathInUse()
      {
         using (HostRun host = new HostRun())
         {
            // Mixed separators and a trailing backslash still resolve to the new folder under
            // Folder, as the directory checks show.
            string path = host.Folder + "/new\\";
            Assert.Contains("page PaymentImportLookupSetup.aspx", host.Last(new[] { m_LOOKUP }.Concat(HostRun.AddSetup(path)).ToArray()));
            Assert.True(Directory.Exists(Path.Combine(host.Folder, "new", "Processed")));
            Assert.True(Directory.Exists(Path.Combine(host.Folder, "new", "Rejected")));
            // A second save of the same path stays on the create page with a validation message
            // and adds no row.
            string refused = host.Last(new[] { m_LOOKUP }.Concat(HostRun.AddSetup(path)).ToArray());
            Assert.Contains("page PaymentImportCreateSetup.aspx", refused);
            Assert.Contains("validation ebImportPath: Another payment import setup already uses this import path.", refused);
            Assert.DoesNotContain("2 | 3 |", host.Run(m_LOOKUP));
         }
      }
   } // PaymentImportSetupTests
} // namespace Welririx.Billing.Tests
