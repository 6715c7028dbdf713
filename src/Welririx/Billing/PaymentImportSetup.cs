namespace Welririx.Billing
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Data;
   using Welririx.Core;
   using Welririx.Security;

   /// <summary>
   ///    A payment import setup, stored in the PaymentImportSetup table. Only one setup is the
   ///    default: saving a setup as default takes the flag from the others.
   /// </summary>
   public class PaymentImportSetup : IPaymentImportSetup
   {
      private readonly User m_objUser;

      public PaymentImportSetup(User p_objUser)
      {
         m_objUser = p_objUser;
         TemplateID = NullDefault.StringDefault;
         ImportPath = NullDefault.StringDefault;
      } // PaymentImportSetup

      public int PaymentImportSetupKey { get; set; }
      public string TemplateID { get; set; }
      public string ImportPath { get; set; }
      public bool IsDefault { get; set; }

      /// <summary>
      ///    Loads the setup of PaymentImportSetupKey; a missing one is a no-data success.
      /// </summary>
      public Result LoadByKey()
      {
         DataTable setups = m_objUser.GetProvider().Query(
            "SELECT * FROM PaymentImportSetup WHERE PaymentImportSetupKey = @p0", PaymentImportSetupKey);
         if (setups.Rows.Count == 0)
         {
            return new Result(this, PaymentImportConstants.ResultCodes.NOTFOUND, ResultSeverity.NoDataFound,
               "No payment import setup " + PaymentImportSetupKey + ".");
         }
         Fill(setups.Rows[0]);
         return Result.Success;
      } // LoadByKey

      public Result CreatePaymentImportSetup()
      {
         TakeDefault();
         PaymentImportSetupKey = Converter.CastToInt(m_objUser.GetProvider().Query(
            "INSERT INTO PaymentImportSetup (TemplateID, ImportPath, IsDefault) VALUES (@p0, @p1, @p2); SELECT last_insert_rowid()",
            TemplateID, ImportPath, IsDefault).Rows[0][0]);
         return Result.Success;
      } // CreatePaymentImportSetup

      public Result UpdatePaymentImportSetup()
      {
         TakeDefault();
         m_objUser.GetProvider().Query(
            "UPDATE PaymentImportSetup SET TemplateID = @p0, ImportPath = @p1, IsDefault = @p2 WHERE PaymentImportSetupKey = @p3",
            TemplateID, ImportPath, IsDefault, PaymentImportSetupKey);
         return Result.Success;
      } // UpdatePaymentImportSetup

      public Result Delete()
      {
         m_objUser.GetProvider().Query("DELETE FROM PaymentImportSetup WHERE PaymentImportSetupKey = @p0", PaymentImportSetupKey);
         return Result.Success;
      } // Delete

      internal void Fill(DataRow p_drSetup)
      {
         PaymentImportSetupKey = Converter.CastToInt(p_drSetup["PaymentImportSetupKey"]);
         TemplateID = Converter.CastToString(p_drSetup["TemplateID"]);
         ImportPath = Converter.CastToString(p_drSetup["ImportPath"]);
         IsDefault = Convert.ToBoolean(p_drSetup["IsDefault"]);
      } // Fill

      /// <summary>
      ///    A setup saved as default takes the flag from the others.
      /// </summary>
      private void TakeDefault()
      {
         if (IsDefault)
         {
            m_objUser.GetProvider().Query("UPDATE PaymentImportSetup SET IsDefault = 0");
         }
      } // TakeDefault
   } // PaymentImportSetup

   /// <summary>
   ///    All stored payment import setups, in key order.
   /// </summary>
   public class PaymentImportSetupCollection : IPaymentImportSetupCollection
   {
      private readonly User m_objUser;
      private readonly List<PaymentImportSetup> m_objSetups = new List<PaymentImportSetup>();

      public PaymentImportSetupCollection(User p_objUser)
      {
         m_objUser = p_objUser;
      } // PaymentImportSetupCollection

      public int Count
      {
         get { return m_objSetups.Count; }
      } // Count

      /// <summary>
      ///    Reads all setups; none is a no-data success.
      /// </summary>
      public Result Load()
      {
         m_objSetups.Clear();
         foreach (DataRow row in m_objUser.GetProvider().Query("SELECT * FROM PaymentImportSetup ORDER BY PaymentImportSetupKey").Rows)
         {
            PaymentImportSetup setup = new PaymentImportSetup(m_objUser);
            setup.Fill(row);
            m_objSetups.Add(setup);
         }
         return Count > 0 ? Result.Success : new Result(this, PaymentImportConstants.ResultCodes.NOTFOUND,
            ResultSeverity.NoDataFound, "No payment import setup found.");
      } // Load

      public IEnumerator GetEnumerator()
      {
         return m_objSetups.GetEnumerator();
      } // GetEnumerator
   } // PaymentImportSetupCollection
} // namespace Welririx.Billing
