namespace Welririx.Billing
{
   using System;
   using Welririx.Core;
   using Welririx.Core.Business;
   using Welririx.Core.Data;
   using Welririx.Search;
   using Welririx.UI.Web.Controls;

   /// <summary>
   ///    Provides lookup of, and allows specified field(s) to be returned from, a payment imort run associated with the search criteria.
   /// </summary>
   public class PaymentImportRunKeySearchApplet : SearchApplet
   {
      #region Static Variables

      /// <summary>
      ///    asp.net search page
      /// </summary>
      private const string m_PAYMENTIMPORTRUNKEYSEARCHPage = "PaymentImportRunKeySearch.ascx";

      /// <summary>
      ///    Product family name
      /// </summary>
      private const string m_PRODUCTFAMILY = "Billing";

      #endregion // Static Variables

      #region Code generated inheritance methods

      /// <summary>
      ///    This static String identifies the asp.net search page that is associated with
      ///    this applet. 
      /// </summary>
      protected override string PageUrl
      {
         get
         {
            return PagePath + "/" + m_PAYMENTIMPORTRUNKEYSEARCHPage;
         }
      } // PageUrl

      /// <summary>
      ///    Releases any state settings going to view state.  The settings will still exist on
      ///    the server for the life of the asp.net page execution.
      /// </summary>
      protected override void CleanUpStateSettings()
      {
         base.CleanUpStateSettings();
      } // CleanUpStateSettings
      #endregion // Code generated inheritance methods

      #region Applet Intialization

      /// <summary>
      ///    Initializes the search view, filtered by the given run key when one is supplied.
      /// </summary>
      /// <param name="p_iPaymentImportRunKey">The payment import run key to search for.</param>
      /// <returns>
      ///    A succeeded or failed result.
      /// </returns>
      public Result InitView(int p_iPaymentImportRunKey)
      {
         Result result = Result.Success;

         // Only a key above NullDefault.IntDefault adds the equality filter; any other key opens
         // the search without a filter.
         if (p_iPaymentImportRunKey > NullDefault.IntDefault)
         {
            DBOperativeCollection searchKey = new DBOperativeCollection();

            searchKey.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, 
                                                    "PaymentImportRun.PaymentImportRunKey", 
                                                    ComparisonOperator.EQ, 
                                                    p_iPaymentImportRunKey));

            result += base.InitView(true, true, PageUrl, searchKey);
         }
         else
         {
            result += base.InitView(true, true, PageUrl);
         }
        
         return result;
      } // InitView

      /// <returns>
      ///    Special <c>Result</c> that is open during data loading phase.  During this scope, a user interface may be loaded with 
      ///    the component's status, and other initial fields and collections which may be needed during the 
      ///    scope of this applet.  In addition, at this point this applet is ready to recieve events.
      /// </returns>
      protected override Result InitialLoad()
      {
         Result result = Result.Success;
         result += base.InitialLoad();
         return result;
      } // InitialLoad

      #endregion // Applet Intialization

      #region Applet command event handlers

      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because the user canceled the
      ///    search operation.
      /// </returns>
      public override Result PerformSearch()
      {
         Result result = Result.Success;

         DBOperativeCollection searchKey = new DBOperativeCollection();

         // A user search is always limited to keys greater than 1, matching the rule in the update
         // handler that ignores keys 0 and 1.
         searchKey.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY,
                                                 "PaymentImportRun.PaymentImportRunKey",
                                                 ComparisonOperator.GT,
                                                 1));

         result += base.PerformSearch(searchKey, false);

         return result;
      } // PerformSearch
      #endregion // Applet command event handlers
   } // public class PaymentImportRunKeySearchApplet
} // namespace Welririx.Billing
