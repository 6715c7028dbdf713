namespace Welririx.Billing
{
   using System.Collections;
   using System.Data;
   using Welririx.Core;
   using Welririx.Core.Business;
   using Welririx.Core.Data;

   /// <summary>
   ///    A setup ties an import template to the folder its payment files arrive in.
   /// </summary>
   public interface IPaymentImportSetup
   {
      int PaymentImportSetupKey { get; set; }
      string TemplateID { get; }
      string ImportPath { get; set; }
      bool IsDefault { get; set; }
      Result LoadByKey();
      Result CreatePaymentImportSetup();
      Result UpdatePaymentImportSetup();
      Result Delete();
   } // IPaymentImportSetup

   /// <summary>
   ///    All stored setups, as <c>IPaymentImportSetup</c> items.
   /// </summary>
   public interface IPaymentImportSetupCollection : IEnumerable
   {
      int Count { get; }
      Result Load();
   } // IPaymentImportSetupCollection

   /// <summary>
   ///    One run of a payment import.
   /// </summary>
   public interface IPaymentImportRun
   {
      int PaymentImportRunKey { get; }
      string TemplateID { get; }
      Employee InitiatedBy { get; }
      Result LoadPaymentImportTemplateList(ref DataTable p_dtbPaymentImportTemplateList);
      Result ProcessPaymentImport(string p_sImportFilesPath);
      Result Clear();
   } // IPaymentImportRun

   /// <summary>
   ///    A payment batch that a run added, with the run's payment exceptions.
   /// </summary>
   public interface IPaymentImportRunDetails
   {
      PaymentBatch PaymentBatch { get; }
      int PaymentExceptionCount { get; }
      string ExceptionMessage { get; }
      IPaymentImportRun PaymentImportRun { get; }
   } // IPaymentImportRunDetails

   /// <summary>
   ///    Run details, as <c>IPaymentImportRunDetails</c> items.
   /// </summary>
   public interface IPaymentImportRunDetailsCollection : IEnumerable
   {
      Result Load(DBOperativeCollection p_objCriteria);
   } // IPaymentImportRunDetailsCollection

   /// <summary>
   ///    Status of a run; 0 is no status.
   /// </summary>
   public enum PaymentImportStatus
   {
      Processed = 1,
      Rejected = 2
   } // PaymentImportStatus

   public static class PaymentImportConstants
   {
      public static class ResultCodes
      {
         /// <summary>
         ///    A file or record was not found.
         /// </summary>
         public const long NOTFOUND = 47000;
      } // ResultCodes
   } // PaymentImportConstants
} // namespace Welririx.Billing
