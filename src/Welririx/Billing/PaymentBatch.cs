namespace Welririx.Billing
{
   using System;
   using System.Collections.Generic;
   using System.Data;
   using System.Linq;
   using Welririx.Core;
   using Welririx.Security;

   /// <summary>
   ///    Post status of a payment batch.
   /// </summary>
   public enum PaymentBatchPostStatus
   {
      Unposted = 1,
      Posted = 2
   } // PaymentBatchPostStatus

   /// <summary>
   ///    Where a payment batch comes from: the batch source code of the import template.
   /// </summary>
   public class PaymentBatchSource
   {
      public string Code { get; set; }
   } // PaymentBatchSource

   /// <summary>
   ///    One payment of a batch.
   /// </summary>
   public class Payment
   {
      public string AccountNumber { get; set; }
      public decimal Amount { get; set; }
      public DateTime PaymentDate { get; set; }
   } // Payment

   /// <summary>
   ///    A batch of payments, stored in the PaymentBatch and Payment tables.
   /// </summary>
   public class PaymentBatch
   {
      private readonly User m_objUser;

      public PaymentBatch(User p_objUser)
      {
         m_objUser = p_objUser;
         Source = new PaymentBatchSource { Code = NullDefault.StringDefault };
         Payments = new List<Payment>();
         PostedDateTime = NullDefault.DateTimeDefault;
      } // PaymentBatch

      public int BatchKey { get; set; }
      public string Number { get; private set; }
      public PaymentBatchSource Source { get; private set; }
      public PaymentBatchPostStatus PostStatus { get; private set; }
      public DateTime PostedDateTime { get; private set; }
      public int BatchCount { get; private set; }
      public decimal BatchAmount { get; private set; }
      public string BatchStatus { get; private set; }
      public List<Payment> Payments { get; private set; }

      /// <summary>
      ///    Stores a new unposted batch of the Payments, numbered by its source and key.
      /// </summary>
      public Result CreatePaymentBatch()
      {
         PostStatus = PaymentBatchPostStatus.Unposted;
         BatchCount = Payments.Count;
         BatchAmount = Payments.Sum(p => p.Amount);
         BatchStatus = "Balanced";
         BatchKey = Converter.CastToInt(m_objUser.GetProvider().Query("INSERT INTO PaymentBatch (SourceCode, PostStatus, "
            + "BatchCount, BatchAmount, BatchStatus) VALUES (@p0, @p1, @p2, @p3, @p4); SELECT last_insert_rowid()",
            Source.Code, (int)PostStatus, BatchCount, BatchAmount, BatchStatus).Rows[0][0]);
         Number = Source.Code + "-" + BatchKey;
         m_objUser.GetProvider().Query("UPDATE PaymentBatch SET Number = @p0 WHERE BatchKey = @p1", Number, BatchKey);
         foreach (Payment payment in Payments)
         {
            m_objUser.GetProvider().Query("INSERT INTO Payment (BatchKey, AccountNumber, Amount, PaymentDate) VALUES (@p0, @p1, @p2, @p3)",
               BatchKey, payment.AccountNumber, payment.Amount, payment.PaymentDate);
         }
         return Result.Success;
      } // CreatePaymentBatch

      /// <summary>
      ///    Loads the batch of BatchKey; a missing one is a no-data success.
      /// </summary>
      public Result LoadByKey()
      {
         DataTable batches = m_objUser.GetProvider().Query("SELECT * FROM PaymentBatch WHERE BatchKey = @p0", BatchKey);
         if (batches.Rows.Count == 0)
         {
            return new Result(this, PaymentImportConstants.ResultCodes.NOTFOUND, ResultSeverity.NoDataFound,
               "No payment batch " + BatchKey + ".");
         }
         DataRow batch = batches.Rows[0];
         Number = Converter.CastToString(batch["Number"]);
         Source.Code = Converter.CastToString(batch["SourceCode"]);
         PostStatus = (PaymentBatchPostStatus)Converter.CastToInt(batch["PostStatus"]);
         PostedDateTime = batch["PostedDateTime"] is DateTime ? (DateTime)batch["PostedDateTime"] : NullDefault.DateTimeDefault;
         BatchCount = Converter.CastToInt(batch["BatchCount"]);
         BatchAmount = Convert.ToDecimal(batch["BatchAmount"]);
         BatchStatus = Converter.CastToString(batch["BatchStatus"]);
         return Result.Success;
      } // LoadByKey
   } // PaymentBatch
} // namespace Welririx.Billing
