// Stand-in for the maker's web controls (Welririx.UI.Web.Controls): the controls that the views
// declare, the grid's state, and the page that a view file builds.
namespace Welririx.UI.Web.Controls
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Data;
   using System.IO;
   using System.Linq;
   using System.Text.RegularExpressions;
   using Welririx.Core;
   using Welririx.Core.Data.Paging;

   /// <summary>
   ///    What every control of a view may say: its ID, text, the property it is bound to
   ///    ("COMPLISTID.Property"), the rule a click, change or lookup calls, and Required.
   /// </summary>
   public class Control
   {
      public string ID { get; set; }
      public string Text { get; set; }
      public string Bind { get; set; }
      public string Rule { get; set; }
      public bool Required { get; set; }
      public bool Enabled { get; set; } = true;
   } // Control

   public class EditBox : Control
   {
      public enum TextFormats { NoFormat, Integer, Currency }
   }

   public class Label : Control { }
   public class Button : Control { }
   public class CheckBox : Control { }
   public class TextTemplate : Control { }
   public class GroupArea : Control { }
   public class NavigationBar : Control { }
   public class SearchGridLayout : Control { }

   public class DropDownItem : Control
   {
      public DropDownItem()
      {
      }

      public DropDownItem(string p_sText, string p_sValue, string p_sImage)
      {
         Text = p_sText;
         Value = p_sValue;
      }

      public string Value { get; set; }
   } // DropDownItem

   public class DropDownBox : Control
   {
      public List<DropDownItem> Items { get; } = new List<DropDownItem>();
      public string SelectedText { get; set; }
   } // DropDownBox

   public enum DataType { String, Number, Currency }
   public enum GridColumnSortMethod { None }

   public class GridColumnBase : Control
   {
      public GridColumnSortMethod SortMethod { get; set; }
   }

   public class GridColumn : GridColumnBase
   {
      public GridColumn()
      {
      }

      public GridColumn(string p_sID, string p_sText, string p_sBind)
      {
         ID = p_sID;
         Text = p_sText;
         Bind = p_sBind;
      }

      public string ToolTip { get; set; }
      public bool HideAlways { get; set; }
      public DataType DataType { get; set; }
      public EditBox.TextFormats Format { get; set; }
      public bool UseHTMLEditor { get; set; }
      public string ZoomRule { get; set; }
      public string ZoomColumn { get; set; }
      public System.Web.UI.WebControls.Unit Width { get; set; }
   } // GridColumn

   /// <summary>
   ///    Child columns of a grid: SubDataSource rows show under the master row with the same
   ///    PrimaryColumn value.
   /// </summary>
   public class GridSubColumnBind : GridColumnBase
   {
      public List<GridColumn> Columns { get; } = new List<GridColumn>();
      public string PrimaryColumn { get; set; }
   } // GridSubColumnBind

   /// <summary>
   ///    A grid: its Rule is called when a row is deleted; Bind names a CompList collection.
   /// </summary>
   public class Grid : Control
   {
      public List<GridColumnBase> Columns { get; } = new List<GridColumnBase>();
   } // Grid

   /// <summary>
   ///    A grid's value: the rows it shows from a pager or a CompList collection.
   /// </summary>
   public class GridState
   {
      private readonly VisualApplet m_applet;

      internal GridState(Grid p_objGrid, VisualApplet p_objApplet)
      {
         Grid = p_objGrid;
         m_applet = p_objApplet;
         Rows = new List<GridRow>();
      }

      public class Cell
      {
         public object Value { get; internal set; }
      }

      public class GridRow
      {
         internal GridRow(object p_objSource, IEnumerable<GridColumn> p_objColumns)
         {
            Source = p_objSource;
            Cells = p_objColumns.ToDictionary(c => c.Bind, c => new Cell { Value = Field(c.Bind) },
               StringComparer.OrdinalIgnoreCase);
            Children = new List<GridRow>();
         }

         public Dictionary<string, Cell> Cells { get; private set; }
         internal List<GridRow> Children { get; private set; }
         internal object Source { get; private set; }

         /// <summary>
         ///    The row's value of a field (the last segment of a bind), as the row holds it.
         /// </summary>
         internal object Field(string p_sBind)
         {
            string name = p_sBind.Substring(p_sBind.LastIndexOf('.') + 1);
            DataRow row = Source as DataRow;
            if (row != null)
            {
               return row.Table.Columns.Contains(name) && !(row[name] is DBNull) ? row[name] : null;
            }
            return Source.GetType().GetProperty(name).GetValue(Source);
         }
      } // GridRow

      internal Grid Grid { get; private set; }
      public DataTablePager Pager { get; private set; }
      public DataTable SubDataSource { get; set; }
      public List<GridRow> Rows { get; private set; }
      public List<GridRow> SelectedRows { get; } = new List<GridRow>();
      public List<object> DeletedKeys { get; } = new List<object>();

      public Result AddData(DataTablePager p_objPager, bool p_bAppend, bool p_bSort)
      {
         Pager = p_objPager;
         Refresh(true);
         return Result.Success;
      }

      /// <summary>
      ///    Reads the rows again from the pager, or from the CompList collection the grid is bound to.
      /// </summary>
      public void Refresh(bool p_bReload)
      {
         IEnumerable source = Pager != null ? Pager.DataTable.Rows
            : Grid.Bind != null ? m_applet.CompList.GetByID(Grid.Bind) as IEnumerable : null;
         GridSubColumnBind sub = Grid.Columns.OfType<GridSubColumnBind>().FirstOrDefault();
         Rows = new List<GridRow>();
         foreach (object item in source ?? new object[0])
         {
            GridRow row = new GridRow(item, Grid.Columns.OfType<GridColumn>());
            if (sub != null && SubDataSource != null)
            {
               string key = Converter.CastToString(row.Field(sub.PrimaryColumn));
               row.Children.AddRange(SubDataSource.Rows.Cast<DataRow>()
                  .Where(r => Converter.CastToString(r[sub.PrimaryColumn]) == key)
                  .Select(r => new GridRow(r, sub.Columns)));
            }
            Rows.Add(row);
         }
      }

      internal void ShowPage(int p_iPage)
      {
         Pager.Page(p_iPage);
         Refresh(true);
      }
   } // GridState

   /// <summary>
   ///    A page of the application (System.Web.UI.Page in the framework); its commands go to the
   ///    applet that shows it.
   /// </summary>
   public class Page : System.Web.UI.Page
   {
      internal VisualApplet Owner { get; set; }

      public Result AddCommand(object p_objCommand)
      {
         Owner.Commands.Add(p_objCommand);
         return Result.Success;
      }
   } // Page

   /// <summary>
   ///    A view file: a directive naming the code-behind class (Inherits), then one tag a control.
   ///    Grid columns belong to the grid above them, drop-down items to the drop-down above them.
   /// </summary>
   internal class ViewFile
   {
      internal ViewFile(string p_sPath)
      {
         string text = File.ReadAllText(p_sPath);
         Inherits = Regex.Match(text, "Inherits=\"([^\"]+)\"").Groups[1].Value;
         All = new List<Control>();
         Controls = new List<Control>();
         foreach (Match tag in Regex.Matches(text, @"<\w+:(\w+)([^>]*)>"))
         {
            Control control = (Control)Activator.CreateInstance(typeof(Control).Assembly
               .GetType(typeof(Control).Namespace + "." + tag.Groups[1].Value, true));
            foreach (Match attribute in Regex.Matches(tag.Groups[2].Value, "(\\w+)=\"([^\"]*)\""))
            {
               if (attribute.Groups[1].Value != "runat")
               {
                  var property = control.GetType().GetProperty(attribute.Groups[1].Value);
                  property.SetValue(control, Converter.ConvertTo(attribute.Groups[2].Value, property.PropertyType));
               }
            }
            if (control is GridColumnBase)
            {
               Controls.OfType<Grid>().Last().Columns.Add((GridColumnBase)control);
            }
            else if (control is DropDownItem)
            {
               Controls.OfType<DropDownBox>().Last().Items.Add((DropDownItem)control);
            }
            else
            {
               Controls.Add(control);
            }
            All.Add(control);
         }
      }

      internal string Inherits { get; private set; }
      internal List<Control> All { get; private set; }
      internal List<Control> Controls { get; private set; }
   } // ViewFile
} // namespace Welririx.UI.Web.Controls
