// Stand-in for the maker's applet framework (Welririx.UI.Web, Welririx.Search, the batch task
// interface and the server folder and file pickers): applets, their pages and control values,
// child windows, and the host that runs them for one user.
namespace Welririx.UI.Web
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.Linq;
   using System.Reflection;
   using Welririx.Core;
   using Welririx.Core.BatchProcessing;
   using Welririx.Core.Business;
   using Welririx.Security;
   using Welririx.UI.Web.Controls;
   using Welririx.UI.Web.Events;

   public class ViewContext
   {
      /// <summary>
      ///    One value a control of the page, keyed by its decorated name; a grid's value is its GridState.
      /// </summary>
      public IDictionary ControlValues { get; internal set; } = new OrderedDictionary();

      /// <summary>
      ///    The control whose rule runs.
      /// </summary>
      public string SourceID { get; internal set; }
   } // ViewContext

   public class CmdShowMessageBox
   {
      public enum MessageBoxType { OK, ERROR, WARNING, Warning = WARNING }

      public CmdShowMessageBox(string p_sText, MessageBoxType p_eType)
      {
         Text = p_sText;
         Type = p_eType;
      }

      public string Text { get; private set; }
      public MessageBoxType Type { get; private set; }
   } // CmdShowMessageBox

   public class CmdSetValidationMsg
   {
      public CmdSetValidationMsg(string p_sControlID, string p_sMessage)
      {
         ControlID = p_sControlID;
         Message = p_sMessage;
      }

      public string ControlID { get; private set; }
      public string Message { get; private set; }
   } // CmdSetValidationMsg

   /// <summary>
   ///    An applet with a page. Controls are found by FindControl only while the page is built
   ///    (InitView and InitialLoad); event handlers work through the control values.
   /// </summary>
   public abstract class VisualApplet
   {
      private readonly Dictionary<string, object> m_state = new Dictionary<string, object>();
      internal readonly List<object> Commands = new List<object>();
      internal List<Control> Controls = new List<Control>();
      internal string PendingUrl, Url, Title;
      internal bool Building, Closed;
      internal object[] ReturnValues;
      internal VisualApplet Parent;
      internal EventDelegate CloseDelegate;
      internal string OpenerSourceID;
      internal AppletHost Host;

      public ComponentList CompList { get; } = new ComponentList();
      public User CurrentUser { get; internal set; }
      public ViewContext VContext { get; } = new ViewContext();
      public Page Page { get; internal set; }

      protected internal abstract string PageUrl { get; }

      protected string PagePath
      {
         get { return ServerApplication.ViewsPath; }
      }

      protected internal virtual void CleanUpStateSettings()
      {
      }

      protected internal virtual Result SetDefaultValues()
      {
         return Result.Success;
      }

      protected internal virtual Result InitialLoad()
      {
         return Result.Success;
      }

      public virtual Result InitView()
      {
         return SetViewPage(PageUrl);
      }

      /// <summary>
      ///    The page is built when the current InitView or event handler returns.
      /// </summary>
      protected Result SetViewPage(string p_sUrl)
      {
         PendingUrl = p_sUrl;
         return Result.Success;
      }

      protected Result OpenWindow(string p_sUrl, int p_iWidth, int p_iHeight)
      {
         return SetViewPage(p_sUrl);
      }

      protected Result SetViewTabTitle(string p_sTitle)
      {
         Title = p_sTitle;
         return Result.Success;
      }

      protected object NewComponent(string p_sMoniker, User p_objUser)
      {
         return ServerApplication.NewComponent(p_sMoniker, p_objUser);
      }

      /// <summary>
      ///    Opens the child applet's window; p_objOnClose gets its return values when it closes.
      /// </summary>
      protected Result CallChildApplet(string p_sMoniker, EventDelegate p_objOnClose, params object[] p_objArgs)
      {
         VisualApplet child = NewComponent(p_sMoniker, CurrentUser) as VisualApplet;
         if (child == null)
         {
            return new Result(this, 0, ResultSeverity.Error, "No applet " + p_sMoniker + ".");
         }
         child.Parent = this;
         child.CloseDelegate = p_objOnClose;
         child.OpenerSourceID = VContext.SourceID;
         return Host.Start(child, p_objArgs);
      }

      public Result CloseView(params object[] p_objReturnValues)
      {
         Closed = true;
         ReturnValues = p_objReturnValues;
         return Result.Success;
      }

      protected Control FindControl(string p_sID)
      {
         return Building ? AppletHost.Find(this, p_sID) : null;
      }

      protected string GetDecoratedName(string p_sID)
      {
         return AppletHost.Prefix + p_sID;
      }

      protected object GetControlValContaining(string p_sText)
      {
         string key = AppletHost.FindKey(this, p_sText, true);
         return key == null ? null : VContext.ControlValues[key];
      }

      protected object GetControlValueContaining(string p_sText)
      {
         return GetControlValContaining(p_sText);
      }

      protected Result SetControlValue(string p_sID, object p_objValue)
      {
         return AppletHost.SetValue(this, AppletHost.FindKey(this, p_sID, false), p_objValue);
      }

      protected Result SetControlValueContaining(string p_sText, object p_objValue)
      {
         return AppletHost.SetValue(this, AppletHost.FindKey(this, p_sText, true), p_objValue);
      }

      protected Result SetControlAttribute(string p_sID, string p_sAttribute, object p_objValue)
      {
         Control control = AppletHost.Find(this, p_sID);
         if (control == null)
         {
            return new Result(this, 0, ResultSeverity.Error, "No control " + p_sID + ".");
         }
         PropertyInfo property = control.GetType().GetProperty(p_sAttribute);
         property.SetValue(control, Converter.ConvertTo(p_objValue, property.PropertyType));
         return Result.Success;
      }

      protected Result OpenMessageBox(string p_sText, CmdShowMessageBox.MessageBoxType p_eType, int p_iWidth = 500,
         int p_iHeight = 200, bool p_bModal = true, string p_sTitle = "", string p_sRule = "")
      {
         Commands.Add(new CmdShowMessageBox(p_sText, p_eType));
         return Result.Success;
      }

      protected Result LoadLocalString(ref string p_sString, string p_sID)
      {
         return ServerApplication.Strings.LoadLocalString(ref p_sString, this, p_sID);
      }

      /// <summary>
      ///    Puts a validation message on each empty control that the view marks Required.
      /// </summary>
      protected bool ValidatePageControls()
      {
         bool valid = true;
         foreach (Control control in Controls.Where(c => c.Required))
         {
            if (VContext.ControlValues[GetDecoratedName(control.ID)] == null)
            {
               Commands.Add(new CmdSetValidationMsg(control.ID, "A value is required."));
               valid = false;
            }
         }
         return valid;
      }

      protected void SaveStateValue(string p_sKey, object p_objValue)
      {
         m_state[p_sKey] = p_objValue;
      }

      protected object GetStateValue(string p_sKey)
      {
         object value;
         m_state.TryGetValue(p_sKey, out value);
         return value;
      }

      protected void ClearStateValue(string p_sKey)
      {
         m_state.Remove(p_sKey);
      }

      /// <summary>
      ///    A row picked in a search window: it is returned in the grid's SelectedRows.
      /// </summary>
      protected internal virtual Result SelectRow(GridState p_objGrid, GridState.GridRow p_objRow)
      {
         p_objGrid.SelectedRows.Clear();
         p_objGrid.SelectedRows.Add(p_objRow);
         return CloseView(p_objGrid);
      }
   } // VisualApplet

   public abstract class ChildVisualApplet : VisualApplet
   {
   } // ChildVisualApplet

   public abstract class ContainedVisualApplet : VisualApplet
   {
      public Result InitViewEx(object p_Key, string p_Id)
      {
         return SetViewPage(PageUrl);
      }
   } // ContainedVisualApplet

   /// <summary>
   ///    Runs the applets of one user: their windows, pages, bindings and events.
   /// </summary>
   internal class AppletHost
   {
      internal const string Prefix = "ctl00_";
      internal readonly List<VisualApplet> Windows = new List<VisualApplet>();
      private readonly User m_user = new User();

      internal Result Open(string p_sMoniker, object[] p_objArgs)
      {
         VisualApplet applet = ServerApplication.NewComponent(p_sMoniker, m_user) as VisualApplet;
         return applet == null ? new Result(this, 0, ResultSeverity.Error, "No applet " + p_sMoniker + ".")
            : Start(applet, p_objArgs);
      }

      /// <summary>
      ///    SetDefaultValues, then InitViewEx for a task applet, else the public InitView whose
      ///    parameters fit the arguments; then the page it set is built.
      /// </summary>
      internal Result Start(VisualApplet p_objApplet, object[] p_objArgs)
      {
         p_objApplet.Host = this;
         Result result = p_objApplet.SetDefaultValues();
         ITaskApplet task = p_objApplet as ITaskApplet;
         if (task != null)
         {
            Array.Resize(ref p_objArgs, 3);
            result += task.InitViewEx(p_objArgs[0], Converter.CastToString(p_objArgs[1]), Converter.CastToString(p_objArgs[2]));
         }
         else
         {
            result += Invoke(p_objApplet, "InitView", p_objArgs, true);
         }
         result += AfterCode(p_objApplet);
         if (p_objApplet.Url != null)
         {
            Windows.Add(p_objApplet);
         }
         return result;
      }

      /// <summary>
      ///    Runs code of the applet for an event of the control p_sSourceID: the page's values are
      ///    written to the bound properties first.
      /// </summary>
      internal Result Fire(VisualApplet p_objApplet, string p_sSourceID, Func<Result> p_objCode)
      {
         Post(p_objApplet);
         p_objApplet.VContext.SourceID = p_sSourceID;
         return Catch(p_objCode) + AfterCode(p_objApplet);
      }

      internal Result FireRule(VisualApplet p_objApplet, string p_sRule, string p_sSourceID, params object[] p_objArgs)
      {
         return Fire(p_objApplet, p_sSourceID, () => Invoke(p_objApplet, p_sRule, p_objArgs, false));
      }

      private Result Invoke(VisualApplet p_objApplet, string p_sName, object[] p_objArgs, bool p_bPublic)
      {
         foreach (MethodInfo method in p_objApplet.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public
            | (p_bPublic ? 0 : BindingFlags.NonPublic)).Where(m => m.Name == p_sName && m.GetParameters().Length == p_objArgs.Length))
         {
            object[] args;
            try
            {
               args = method.GetParameters().Select((p, i) => Converter.ConvertTo(p_objArgs[i], p.ParameterType)).ToArray();
            }
            catch (Exception)
            {
               continue;
            }
            return Catch(() => (Result)method.Invoke(p_objApplet, args));
         }
         return new Result(this, 0, ResultSeverity.Error, "No " + p_sName + " for " + p_objArgs.Length + " arguments.");
      }

      internal Result Catch(Func<Result> p_objAction)
      {
         try
         {
            return p_objAction();
         }
         catch (Exception ex)
         {
            while (ex is TargetInvocationException)
            {
               ex = ex.InnerException;
            }
            ResultException resultException = ex as ResultException;
            return resultException != null ? resultException.Result : new Result(this, 0, ResultSeverity.Error, ex.Message);
         }
      }

      /// <summary>
      ///    After code ran: bound properties are read back, and a page it set is built.
      /// </summary>
      private Result AfterCode(VisualApplet p_objApplet)
      {
         ReadBack(p_objApplet);
         return p_objApplet.PendingUrl == null ? Result.Success : Build(p_objApplet);
      }

      private Result Build(VisualApplet p_objApplet)
      {
         ViewFile view = new ViewFile(p_objApplet.PendingUrl);
         p_objApplet.Url = p_objApplet.PendingUrl;
         p_objApplet.PendingUrl = null;
         object codeBehind = Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType(view.Inherits)).First(t => t != null));
         foreach (Control control in view.All)
         {
            FieldInfo field = codeBehind.GetType().GetField(control.ID, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null && field.FieldType.IsInstanceOfType(control))
            {
               field.SetValue(codeBehind, control);
            }
         }
         p_objApplet.Page = codeBehind as Page ?? new Page();
         p_objApplet.Page.Owner = p_objApplet;
         p_objApplet.Controls = view.Controls;
         OrderedDictionary values = new OrderedDictionary();
         foreach (Control control in view.Controls)
         {
            if (control is Grid)
            {
               values[Prefix + control.ID] = new GridState((Grid)control, p_objApplet);
            }
            else if (control is EditBox || control is Label || control is DropDownBox || control is CheckBox)
            {
               values[Prefix + control.ID] = control is CheckBox ? (object)false : control.Text;
            }
         }
         p_objApplet.VContext.ControlValues = values;
         p_objApplet.Building = true;
         Result result = Catch(p_objApplet.InitialLoad);
         p_objApplet.Building = false;
         return result + AfterCode(p_objApplet);
      }

      /// <summary>
      ///    Bound controls show their properties; a drop-down whose value is not among its items
      ///    shows its selected or first item; an empty value is null.
      /// </summary>
      private void ReadBack(VisualApplet p_objApplet)
      {
         foreach (Control control in p_objApplet.Controls)
         {
            string key = Prefix + control.ID;
            if (!p_objApplet.VContext.ControlValues.Contains(key) || control is Grid)
            {
               continue;
            }
            object component = Component(p_objApplet, control);
            if (component != null)
            {
               p_objApplet.VContext.ControlValues[key] = Path(control.Bind).Aggregate(component,
                  (o, p) => o == null ? null : o.GetType().GetProperty(p).GetValue(o));
            }
            DropDownBox dropDown = control as DropDownBox;
            if (dropDown != null)
            {
               string value = Converter.CastToString(p_objApplet.VContext.ControlValues[key]);
               DropDownItem item = dropDown.Items.FirstOrDefault(i => i.Value == value)
                  ?? dropDown.Items.FirstOrDefault(i => i.Text == dropDown.SelectedText) ?? dropDown.Items.FirstOrDefault();
               p_objApplet.VContext.ControlValues[key] = item == null ? null : item.Value;
            }
            if ("".Equals(p_objApplet.VContext.ControlValues[key]))
            {
               p_objApplet.VContext.ControlValues[key] = null;
            }
         }
      }

      /// <summary>
      ///    The page's input values are written to the properties they are bound to.
      /// </summary>
      private void Post(VisualApplet p_objApplet)
      {
         foreach (Control control in p_objApplet.Controls.Where(c => c is EditBox || c is DropDownBox || c is CheckBox))
         {
            SetProperty(p_objApplet, control, p_objApplet.VContext.ControlValues[Prefix + control.ID]);
         }
      }

      private static void SetProperty(VisualApplet p_objApplet, Control p_objControl, object p_objValue)
      {
         object component = Component(p_objApplet, p_objControl);
         if (component != null)
         {
            string[] path = Path(p_objControl.Bind);
            object owner = path.Take(path.Length - 1).Aggregate(component, (o, p) => o.GetType().GetProperty(p).GetValue(o));
            PropertyInfo property = owner.GetType().GetProperty(path.Last());
            if (property.CanWrite)
            {
               property.SetValue(owner, Converter.ConvertTo(p_objValue, property.PropertyType));
            }
         }
      }

      private static object Component(VisualApplet p_objApplet, Control p_objControl)
      {
         return p_objControl.Bind == null || p_objControl is Grid ? null
            : p_objApplet.CompList.GetByID(p_objControl.Bind.Split('.')[0]);
      }

      private static string[] Path(string p_sBind)
      {
         return p_sBind.Split('.').Skip(1).ToArray();
      }

      /// <summary>
      ///    The key of a control's value: by bare or decorated name, or the first key containing the text.
      /// </summary>
      internal static string FindKey(VisualApplet p_objApplet, string p_sText, bool p_bContaining)
      {
         return p_objApplet.VContext.ControlValues.Keys.Cast<string>().FirstOrDefault(k => p_bContaining
            ? k.Contains(p_sText) : k == p_sText || k == Prefix + p_sText);
      }

      internal static Control Find(VisualApplet p_objApplet, string p_sID)
      {
         return p_objApplet.Controls.FirstOrDefault(c => c.ID == p_sID || Prefix + c.ID == p_sID);
      }

      internal static Result SetValue(VisualApplet p_objApplet, string p_sKey, object p_objValue)
      {
         if (p_sKey == null)
         {
            return new Result(p_objApplet, 0, ResultSeverity.Error, "No control value to set.");
         }
         p_objApplet.VContext.ControlValues[p_sKey] = "".Equals(p_objValue) ? null : p_objValue;
         SetProperty(p_objApplet, Find(p_objApplet, p_sKey), p_objValue);
         return Result.Success;
      }

      /// <summary>
      ///    Closed windows leave: the parent's close delegate gets the child's return values, with
      ///    the SourceID of the control that opened the child. Then state settings are released.
      /// </summary>
      internal Result EndAction()
      {
         Result result = Result.Success;
         VisualApplet closed;
         while ((closed = Windows.LastOrDefault(w => w.Closed)) != null)
         {
            Windows.Remove(closed);
            if (closed.Parent != null && closed.CloseDelegate != null)
            {
               result += Fire(closed.Parent, closed.OpenerSourceID, () => closed.CloseDelegate(closed.ReturnValues ?? new object[0]));
            }
         }
         Windows.ForEach(w => w.CleanUpStateSettings());
         return result;
      }
   } // AppletHost
} // namespace Welririx.UI.Web

namespace Welririx.UI.Web.Events
{
   using Welririx.Core;

   public delegate Result EventDelegate(params object[] p_objArgs);
} // namespace Welririx.UI.Web.Events

namespace Welririx.Core.BatchProcessing
{
   /// <summary>
   ///    An applet that the batch task manager opens to configure a task.
   /// </summary>
   public interface ITaskApplet
   {
      string TaskConfig { get; set; }
      string TaskConfigPageName { get; }
      Result InitViewEx(object p_Key, string p_Id, string p_sConfig);
   }
} // namespace Welririx.Core.BatchProcessing

namespace Welririx.Search
{
   using System.Linq;
   using Welririx.Core;
   using Welririx.Core.Data;
   using Welririx.Core.Data.Paging;
   using Welririx.UI.Web;
   using Welririx.UI.Web.Controls;

   /// <summary>
   ///    A search window: its edit boxes are bound to common IDs, its grid's columns show common IDs.
   /// </summary>
   public abstract class SearchApplet : VisualApplet
   {
      private DBOperativeCollection m_objCriteria;

      protected Result InitView(bool p_bShowSearch, bool p_bSearch, string p_sUrl, DBOperativeCollection p_objCriteria = null)
      {
         m_objCriteria = p_objCriteria;
         return SetViewPage(p_sUrl);
      }

      protected internal override Result InitialLoad()
      {
         return m_objCriteria == null ? Result.Success : Search(m_objCriteria);
      }

      public virtual Result PerformSearch()
      {
         return PerformSearch(new DBOperativeCollection(), false);
      }

      /// <summary>
      ///    Searches with the criteria and the values of the search boxes.
      /// </summary>
      protected Result PerformSearch(DBOperativeCollection p_objCriteria, bool p_bAppend)
      {
         foreach (Control box in Controls.OfType<EditBox>().Where(b => b.Bind != null))
         {
            object value = VContext.ControlValues[GetDecoratedName(box.ID)];
            if (value != null)
            {
               p_objCriteria.Add(new IDOperativeByCommonID("", box.Bind, ComparisonOperator.Equal, value));
            }
         }
         return Search(p_objCriteria);
      }

      private Result Search(DBOperativeCollection p_objCriteria)
      {
         Grid grid = Controls.OfType<Grid>().First();
         DBOperativeCollection select = new DBOperativeCollection();
         select.AddRange(grid.Columns.OfType<GridColumn>().Select(c => new IDOperativeByCommonID("", c.Bind)));
         CDBSchema schema = null;
         Result result = new SchemaLoader(CurrentUser.GetProvider()).AddToSchemaByCommonID("", select[0].CommonID, ref schema);
         DataSource source = new DataSource();
         DataSetPager pager = null;
         result += source.Init(schema, CurrentUser.GetProvider());
         result += source.Select_AsSingleTable(select, p_objCriteria, ref pager);
         return result.IsSuccess ? ((GridState)VContext.ControlValues[GetDecoratedName(grid.ID)]).AddData(pager.Tables[0], false, false) : result;
      }
   } // SearchApplet
} // namespace Welririx.Search

namespace Welririx.Core.DataInput
{
   using System;
   using System.Data;
   using System.IO;
   using Welririx.Core.Data.Paging;
   using Welririx.UI.Web;
   using Welririx.UI.Web.Controls;

   /// <summary>
   ///    The server's file picker: lists the folders of a folder and returns the chosen one, or with
   ///    (folder, true, path type) lists its files and returns [file name, folder\file name].
   /// </summary>
   public class DirectoryFileSearchApplet : VisualApplet
   {
      private string m_sFolder;
      private bool m_bFiles;

      protected internal override string PageUrl
      {
         get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Framework", "DirectoryPicker.ascx"); }
      }

      public Result InitView(string p_sFolder)
      {
         m_sFolder = p_sFolder == NullDefault.StringDefault ? Directory.GetCurrentDirectory() : p_sFolder;
         return SetViewPage(PageUrl);
      }

      public Result InitView(string p_sFolder, bool p_bFile, string p_sPathType)
      {
         m_bFiles = p_bFile;
         return InitView(p_sFolder);
      }

      protected internal override Result InitialLoad()
      {
         DataTable entries = new DataTable();
         entries.Columns.Add("Name");
         entries.Columns.Add("Path");
         string[] paths = m_bFiles ? Directory.GetFiles(m_sFolder) : Directory.GetDirectories(m_sFolder);
         Array.Sort(paths);
         foreach (string path in paths)
         {
            entries.Rows.Add(path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1), path);
         }
         return ((GridState)GetControlValContaining("gdEntries")).AddData(new DataTablePager(entries), false, false);
      }

      protected internal override Result SelectRow(GridState p_objGrid, GridState.GridRow p_objRow)
      {
         string name = Converter.CastToString(p_objRow.Field("Name"));
         return m_bFiles ? CloseView(name, m_sFolder.TrimEnd('\\', '/') + "\\" + name) : CloseView(p_objRow.Field("Path"));
      }
   } // DirectoryFileSearchApplet
} // namespace Welririx.Core.DataInput

namespace Welririx.Core.DataOutput
{
   /// <summary>
   ///    The server's folder picker: InitView(folder) lists its folders and returns the chosen one.
   /// </summary>
   public class DirectoryFolderPathSearchApplet : Welririx.Core.DataInput.DirectoryFileSearchApplet
   {
   } // DirectoryFolderPathSearchApplet
} // namespace Welririx.Core.DataOutput
