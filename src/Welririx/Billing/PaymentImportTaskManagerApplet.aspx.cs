namespace Welririx.Billing
{
   using System;
   using Welririx.Core;
   using Welririx.Core.BatchProcessing;
   using Welririx.Core.Business;
   using Welririx.UI.Web;
   using Welririx.UI.Web.Controls;
      
   /// <summary>
   ///    Manages the configuration of a payment import task
   /// </summary>
   public class PaymentImportTaskManagerApplet : ContainedVisualApplet, ITaskApplet
   {
      #region Static Variables

      /// <summary>
      ///    asp.net page for this applet
      /// </summary>
      private const string m_PAGE = "PaymentImportTaskManager.ascx";
      #endregion // Static Variables

      #region Code generated inheritance methods

      /// <summary>
      ///    This static String identifies the asp.net page that is associated with
      ///    this applet.  This applet expects a coresponding asp.net page named
      ///    PaymentImportTaskManager.ascx.
      /// </summary>
      protected override string PageUrl
      {
         get
         {
            return PagePath + "/" + m_PAGE;
         }
      } // PageUrl

      /// <summary>
      ///    Task configuration string
      /// </summary>
      public string TaskConfig
      {
         // The task keeps no configuration: the getter always returns NullDefault.StringDefault
         // and assigned values are dropped.
         get
         {
            return NullDefault.StringDefault;
         }
         set
         {
         }
      } //TaskConfig

      /// <summary>
      ///    Name of the general config page for the payment import task
      /// </summary>
      public string TaskConfigPageName
      {
         get
         {
            // The ascx name is returned without PagePath, so the caller gets the bare page name.
            return m_PAGE;
         }
      } //TaskConfigPageName

      /// <summary>
      ///    Releases any state settings going to view state.  The settings will still exist on
      ///    the server for the life of the asp.net page execution.
      /// </summary>
      protected override void CleanUpStateSettings()
      {
         base.CleanUpStateSettings();
      } // CleanUpStateSettings
      #endregion // Code generated inheritance methods

      #region Applet Initialization

      /// <param name="p_Key">
      ///    Param containing a key value that can be used to retrieve a particular record from a database.
      /// </param>
      /// <param name="p_Id">
      /// Param containing an identifying value for the applet.
      /// </param>
      /// <param name="p_sConfig">
      /// Param containing a general string value for passing information to the applet
      /// at applet invocation time.
      /// </param>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non success result has been
      ///    generated due to lack of permissions so that the user is not permitted to actually display
      ///    the applet.
      /// </returns>
      public Result InitViewEx(object p_Key, string p_Id, string p_sConfig)
      {
         Result result = Result.Success;

         // p_sConfig is not passed on; the applet starts from the key and ID only.
         result += base.InitViewEx(p_Key, p_Id);

         return result;
      } // InitViewEx

      /// <returns>
      ///    Special <c>Result</c> that is open during data loading phase.  During this scope, a user interface may be loaded with 
      ///    the component's status, and other initial fields and collections which may be needed during the 
      ///    scope of this applet.  In addition, at this point this applet is ready to recieve events.
      /// </returns>
      protected override Result InitialLoad()
      {
         // base.InitialLoad is not called here, unlike the other applets, so this applet does no
         // base initial loading.
         Result result = Result.Success;
         return result;
      } // InitialLoad

      #endregion // Applet Initialization

      #region Applet constructor

      /// <summary>
      ///    Default constructor.
      /// </summary>
      public PaymentImportTaskManagerApplet()
      {
      } // PaymentImportTaskManagerApplet
      #endregion // Applet constructor
   } // public class PaymentImportTaskManagerApplet
} // namespace Welririx.Billing
