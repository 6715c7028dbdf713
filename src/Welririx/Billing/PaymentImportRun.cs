/*
 * Imports a delimited payment file: ProcessPaymentImport finds the import template and the setup
 * whose template ID matches TemplateID, turns each non-blank line into a payment of one
 * PaymentBatch or into an exception text, then stores the batch, a PaymentImportRun row and a
 * details row that links them, and finally moves the file into a Processed or Rejected folder
 * under the setup's import path. Clear resets every run field and is called by the constructor, so
 * one instance can be reused for another import. TemplateID and FileName must be set before
 * ProcessPaymentImport is called.
 */
namespace Welririx.Billing
{
   using System;
   using System.Collections.Generic;
   using System.Data;
   using System.Globalization;
   using System.IO;
   using System.Linq;
   using Welririx.Core;
   using Welririx.Core.Business;
   using Welririx.Security;

   /// <summary>
   ///    A run of a payment import: it imports one payment file with the layout of an import
   ///    template, stores its good records as one payment batch, and archives the file.
   /// </summary>
   public class PaymentImportRun : IPaymentImportRun
   {
      #region Static Variables

      /// <summary>
      ///    The import templates file, shipped with the views.
      /// </summary>
      private const string m_TEMPLATESFILE = "PaymentImportTemplates.xml";

      #endregion // Static Variables

      /// <summary>
      /// Supplies the data provider for every query and is passed on to the batch and setup
      /// collection.
      /// </summary>
      private readonly User m_objUser;

      public PaymentImportRun(User p_objUser)
      {
         m_objUser = p_objUser;
         Clear();
      } // PaymentImportRun

      #region Properties

      public int PaymentImportRunKey { get; internal set; }
      public string TemplateID { get; set; }
      public string FileName { get; set; }
      public string ArchivedFileName { get; private set; }
      public PaymentImportStatus Status { get; private set; }
      public Employee InitiatedBy { get; private set; }
      public DateTime InitiatedDateTime { get; private set; }
      public int ScheduleKey { get; private set; }
      public int BatchExceptionCount { get; private set; }
      public string ExceptionMessage { get; private set; }

      #endregion // Properties

      /// <summary>
      ///    Empties the run, so that the next import starts anew.
      /// </summary>
      public Result Clear()
      {
         PaymentImportRunKey = NullDefault.IntDefault;
         TemplateID = FileName = ArchivedFileName = ExceptionMessage = NullDefault.StringDefault;
         Status = default(PaymentImportStatus);
         InitiatedBy = new Employee { EmployeeID = NullDefault.StringDefault };
         InitiatedDateTime = NullDefault.DateTimeDefault;
         ScheduleKey = BatchExceptionCount = NullDefault.IntDefault;
         return Result.Success;
      } // Clear

      /// <summary>
      ///    Reads the import templates file into a table with one row a template ("id" column).
      /// </summary>
      public Result LoadPaymentImportTemplateList(ref DataTable p_dtbPaymentImportTemplateList)
      {
         // The templates file is looked up under the views path rather than the import folder.
         string file = Path.Combine(ServerApplication.ViewsPath, m_TEMPLATESFILE);
         if (!File.Exists(file))
         {
            return new Result(this, PaymentImportConstants.ResultCodes.NOTFOUND, ResultSeverity.Error,
               "Import templates file " + file + " not found.");
         }
         DataSet templates = new DataSet();
         templates.ReadXml(file);
         // Only the first table of the XML is used, so each template element becomes one row.
         p_dtbPaymentImportTemplateList = templates.Tables[0];
         return Result.Success;
      } // LoadPaymentImportTemplateList

      /// <summary>
      ///    Imports FileName from the folder with the template of TemplateID. Each good record is a
      ///    payment of one new batch, each bad one a payment exception; the run is Processed when a
      ///    payment was added, else Rejected, and the file moves to the setup's folder of that name.
      /// </summary>
      public Result ProcessPaymentImport(string p_sImportFilesPath)
      {
         Result result = Result.Success;
         DataTable templates = null;
         result += LoadPaymentImportTemplateList(ref templates);
         if (result.HasFailed)
         {
            return result;
         }
         // Both the template row and the setup are matched through Matches, so case and
         // surrounding spaces in the IDs don't matter.
         DataRow template = templates.Rows.Cast<DataRow>().FirstOrDefault(r => Matches(r["id"]));
         PaymentImportSetupCollection setups = new PaymentImportSetupCollection(m_objUser);
         setups.Load();
         PaymentImportSetup setup = setups.Cast<PaymentImportSetup>().FirstOrDefault(s => Matches(s.TemplateID));
         // The file path is built before the template and setup checks, but the file is only
         // opened after both have passed.
         string file = p_sImportFilesPath.TrimEnd('\\', '/') + "\\" + FileName;
         if (template == null || setup == null)
         {
            return new Result(this, PaymentImportConstants.ResultCodes.NOTFOUND, ResultSeverity.Error,
               "No import template and setup " + TemplateID + ".");
         }
         if (!File.Exists(file))
         {
            return new Result(this, PaymentImportConstants.ResultCodes.NOTFOUND, ResultSeverity.Error,
               "Import file " + file + " not found.");
         }

         PaymentBatch batch = new PaymentBatch(m_objUser);
         batch.Source.Code = Converter.CastToString(template["BatchSourceCode"]);
         List<string> exceptions = new List<string>();
         string[] lines = File.ReadAllLines(file);
         for (int i = 0; i < lines.Length; i++)
         {
            if (lines[i].Trim().Length > 0)
            {
               string exception = ReadPayment(template, lines[i], batch);
               if (exception != null)
               {
                  exceptions.Add("Line " + (i + 1) + ": " + exception);
               }
            }
         }

         InitiatedDateTime = DateTime.Now;
         ScheduleKey = 1;
         // A run with at least one good payment is Processed even if other lines failed; only a
         // file with no good payment is Rejected.
         Status = batch.Payments.Count > 0 ? PaymentImportStatus.Processed : PaymentImportStatus.Rejected;
         BatchExceptionCount = exceptions.Count;
         ExceptionMessage = string.Join("; ", exceptions);
         // The 14-digit timestamp prefix keeps archived copies of files with the same name apart,
         // so payments.csv becomes "<yyyyMMddHHmmss>_payments.csv".
         ArchivedFileName = InitiatedDateTime.ToString("yyyyMMddHHmmss") + "_" + FileName;
         if (batch.Payments.Count > 0)
         {
            result += batch.CreatePaymentBatch();
         }
         // The run row is written after the batch so that the details row can pair the new run key
         // with the batch key.
         PaymentImportRunKey = Converter.CastToInt(m_objUser.GetProvider().Query(
            "INSERT INTO PaymentImportRun (TemplateID, FileName, ArchivedFileName, ScheduleKey, Status, EmployeeID, "
            + "InitiatedDateTime, BatchExceptionCount, ExceptionMessage) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8); "
            + "SELECT last_insert_rowid()", TemplateID, FileName, ArchivedFileName, ScheduleKey, (int)Status,
            InitiatedBy.EmployeeID, InitiatedDateTime, BatchExceptionCount, ExceptionMessage).Rows[0][0]);
         if (batch.Payments.Count > 0)
         {
            m_objUser.GetProvider().Query("INSERT INTO PaymentImportRunDetails (PaymentImportRunKey, BatchKey, "
               + "PaymentExceptionCount, ExceptionMessage) VALUES (@p0, @p1, @p2, @p3)",
               PaymentImportRunKey, batch.BatchKey, BatchExceptionCount, ExceptionMessage);
         }

         // The folder name is the status enum's name, so the file lands in either a Processed or a
         // Rejected subfolder of the setup's import path.
         string archive = setup.ImportPath.TrimEnd('\\', '/') + "\\" + Status + "\\";
         result += ServerApplication.EnsurePathExists(archive);
         if (result.IsSuccess)
         {
            // The move only happens when the accumulated result is a success, so a folder that
            // can't be ensured leaves the file in the import folder.
            File.Move(file, archive + ArchivedFileName);
         }
         return result;
      } // ProcessPaymentImport

      private bool Matches(object p_objTemplateID)
      {
         // Both sides are trimmed and compared ordinally without case, so " abc " matches "ABC".
         return Converter.CastToString(p_objTemplateID).Trim().Equals(TemplateID.Trim(), StringComparison.OrdinalIgnoreCase);
      } // Matches

      /// <summary>
      ///    Adds the record's payment to the batch; returns why the record is bad, or null.
      /// </summary>
      private static string ReadPayment(DataRow p_drTemplate, string p_sRecord, PaymentBatch p_objBatch)
      {
         // Only the first character of the template's Delimiter value is used to split the record.
         string[] fields = p_sRecord.Split(Converter.CastToString(p_drTemplate["Delimiter"])[0]);
         Func<string, string> field = column =>
         {
            // Template column numbers are 1-based; with AmountColumn 2 and the record
            // "A100,25.00,x", index 1 yields "25.00". A column past the last field yields null.
            int index = Converter.CastToInt(p_drTemplate[column]) - 1;
            return index < fields.Length ? fields[index].Trim() : null;
         };
         string account = field("AccountNumberColumn");
         decimal amount;
         DateTime paymentDate;
         // The checks run in the order account, amount, date, and only the first failing reason is
         // returned, so the payment is added only when all three pass.
         if (string.IsNullOrEmpty(account))
         {
            return "no account number.";
         }
         // Parsing uses the invariant culture with NumberStyles.Number, so "1,234.50" reads as
         // 1234.50. A missing field is null, fails the parse and shows as '' in the message.
         if (!decimal.TryParse(field("AmountColumn"), NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
         {
            return "amount '" + field("AmountColumn") + "' is not a number.";
         }
         if (!DateTime.TryParse(field("PaymentDateColumn"), CultureInfo.InvariantCulture, DateTimeStyles.None, out paymentDate))
         {
            return "payment date '" + field("PaymentDateColumn") + "' is not a date.";
         }
         p_objBatch.Payments.Add(new Payment { AccountNumber = account, Amount = amount, PaymentDate = paymentDate });
         return null;
      } // ReadPayment
   } // PaymentImportRun
} // namespace Welririx.Billing
