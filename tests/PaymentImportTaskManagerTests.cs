/*
 * Opens the task manager applet with arguments and checks that it renders its own page with an
 * empty task config, a blank group area and a message label, and no failure text.
 */
using Xunit;

namespace Welririx.Billing.Tests
{
   public class PaymentImportTaskManagerTests
   {
      [Fact]
      public void TaskPageShowsTheBlankAreaAndNoConfig()
      {
         using (HostRun host = new HostRun())
         {
            // The trailing some-config argument does not show up as the task config, which stays
            // empty.
            string page = host.Run("open Welririx.Billing.PaymentImportTaskManagerApplet 5 PAYIMPORT some-config");
            Assert.Contains("page PaymentImportTaskManager.ascx (Welririx.Billing.PaymentImportTaskManagerApplet)", page);
            Assert.Contains("task config \"\", config page PaymentImportTaskManager.ascx", page);
            Assert.Contains("gaBlank: GroupArea", page);
            Assert.Contains("lblMessage: Label = ", page);
            Assert.DoesNotContain("failed", page);
         }
      }
   } // PaymentImportTaskManagerTests
} // namespace Welririx.Billing.Tests
