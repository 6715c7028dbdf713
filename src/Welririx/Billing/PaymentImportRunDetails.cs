/*
 * Reads the stored details of payment import runs and turns each matching row into a
 * PaymentImportRunDetails with its payment batch loaded. Load selects four common IDs of the
 * PaymentImportRunDetails schema in the Billing product family, filtered by the caller's criteria,
 * then walks every page of the result. For each row it loads the PaymentBatch by key, while the
 * run gets only its key. Results of every step are summed into one Result, and enumeration yields
 * the items of the last Load.
 */
namespace Welririx.Billing
{
   using System.Collections;
   using System.Collections.Generic;
   using System.Data;
   using Welririx.Core;
   using Welririx.Core.Data;
   using Welririx.Core.Data.Paging;
   using Welririx.Security;

   /// <summary>
   ///    A payment batch that a run added, with the run's payment exceptions.
   /// </summary>
   public class PaymentImportRunDetails : IPaymentImportRunDetails
   {
      public PaymentBatch PaymentBatch { get; internal set; }
      public int PaymentExceptionCount { get; internal set; }
      public string ExceptionMessage { get; internal set; }
      public IPaymentImportRun PaymentImportRun { get; internal set; }
   } // PaymentImportRunDetails

   /// <summary>
   ///    The PaymentImportRunDetails rows that match common-ID criteria.
   /// </summary>
   public class PaymentImportRunDetailsCollection : IPaymentImportRunDetailsCollection
   {
      private const string m_sProductFamily = "Billing";
      private readonly User m_objUser;
      /// <summary>
      /// Filled only by Load and emptied at the start of each Load, so the enumerator never mixes
      /// rows from two calls.
      /// </summary>
      private readonly List<PaymentImportRunDetails> m_objDetails = new List<PaymentImportRunDetails>();

      public PaymentImportRunDetailsCollection(User p_objUser)
      {
         m_objUser = p_objUser;
      } // PaymentImportRunDetailsCollection

      /// <summary>
      ///    Loads the details that match the criteria; none is a no-data success.
      /// </summary>
      public Result Load(DBOperativeCollection p_objCriteria)
      {
         Result result = Result.Success;
         DBOperativeCollection selectOp = new DBOperativeCollection();
         // The select list names the run key, batch key, exception count and message; the row loop
         // below reads them by the column names PaymentImportRunKey, BatchKey,
         // PaymentExceptionCount and ExceptionMessage.
         selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRunDetails.PaymentImportRun.PaymentImportRunKey"));
         selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRunDetails.PaymentBatch.BatchKey"));
         selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRunDetails.PaymentExceptionCount"));
         selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRunDetails.ExceptionMessage"));
         CDBSchema schemaObject = null;
         DataSource dataSourceObject = new DataSource();
         DataSetPager pagerObject = null;
         result += new SchemaLoader(m_objUser.GetProvider()).AddToSchemaByCommonID(m_sProductFamily, "PaymentImportRunDetails", ref schemaObject);
         result += dataSourceObject.Init(schemaObject, m_objUser.GetProvider());
         result += dataSourceObject.Select_AsSingleTable(selectOp, p_objCriteria, ref pagerObject);
         // Cleared after the query but before the success check, so a failed Load leaves the
         // collection empty rather than holding the previous rows.
         m_objDetails.Clear();
         if (result.IsSuccess)
         {
            DataTablePager details = pagerObject.Tables[0];
            // Pages run from 1 to PageCount, and each one is selected before its rows are read, so
            // every matching row is added.
            for (int page = 1; page <= details.PageCount; page++)
            {
               details.Page(page);
               foreach (DataRow row in details.DataTable.Rows)
               {
                  PaymentBatch batch = new PaymentBatch(m_objUser) { BatchKey = Converter.CastToInt(row["BatchKey"]) };
                  // A batch key with no PaymentBatch row adds a no-data result, but the detail is
                  // still added with that unloaded batch.
                  result += batch.LoadByKey();
                  // Nothing is loaded for the PaymentImportRun; it carries only its key.
                  m_objDetails.Add(new PaymentImportRunDetails
                  {
                     PaymentBatch = batch,
                     PaymentExceptionCount = Converter.CastToInt(row["PaymentExceptionCount"]),
                     ExceptionMessage = Converter.CastToString(row["ExceptionMessage"]),
                     PaymentImportRun = new PaymentImportRun(m_objUser) { PaymentImportRunKey = Converter.CastToInt(row["PaymentImportRunKey"]) }
                  });
               }
            }
            // Finding no rows is reported as NOTFOUND with NoDataFound severity, added to the
            // result and not returned in its place.
            if (m_objDetails.Count == 0)
            {
               result += new Result(this, PaymentImportConstants.ResultCodes.NOTFOUND, ResultSeverity.NoDataFound, "No payment import run details found.");
            }
         }
         return result;
      } // Load

      public IEnumerator GetEnumerator()
      {
         return m_objDetails.GetEnumerator();
      } // GetEnumerator
   } // PaymentImportRunDetailsCollection
} // namespace Welririx.Billing
