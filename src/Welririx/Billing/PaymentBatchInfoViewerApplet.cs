namespace Welririx.Billing
{
   using Welririx.Core;
   using Welririx.UI.Web;

   /// <summary>
   ///    Child applet that shows one payment batch. This applet expects a coresponding asp.net
   ///    page named PaymentBatchInfoViewer.aspx.
   /// </summary>
   public class PaymentBatchInfoViewerApplet : ChildVisualApplet
   {
      #region Static Variables

      /// <summary>
      ///    Used to retrieve the <c>PaymentBatch</c> component from the component list.
      /// </summary>
      private const string m_PAYMENTBATCH = "PaymentBatch";

      /// <summary>
      ///    asp.net page for this applet
      /// </summary>
      private const string m_PAGE = "PaymentBatchInfoViewer.aspx";

      #endregion // Static Variables

      protected override string PageUrl
      {
         get
         {
            return PagePath + "/" + m_PAGE;
         }
      } // PageUrl

      /// <summary>
      ///    Opens the window with the batch of the given key.
      /// </summary>
      /// <param name="p_iBatchKey">Key of the payment batch to show.</param>
      /// <param name="p_bReadOnly">The batch is only shown.</param>
      /// <returns>A succeeded or failed result.</returns>
      public Result InitView(int p_iBatchKey, bool p_bReadOnly)
      {
         Result result = Result.Success;
         PaymentBatch batch = new PaymentBatch(CurrentUser) { BatchKey = p_iBatchKey };
         result += batch.LoadByKey();
         CompList.Add(batch, m_PAYMENTBATCH);
         result += OpenWindow(PageUrl, 600, 300);
         return result;
      } // InitView
   } // PaymentBatchInfoViewerApplet
} // namespace Welririx.Billing
