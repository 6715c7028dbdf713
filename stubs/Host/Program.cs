// Stand-in for the application host that runs the Billing applets for one signed-in user: it
// reads user actions, one a line, and prints the page on top after each.
//    open MONIKER [ARG...]   set CONTROL TEXT   click CONTROL   zoom GRID ROW [SUBROW]
//    delete GRID ROW         select GRID ROW    page GRID N     close
namespace Welririx.Host
{
   using System;
   using System.Globalization;
   using System.IO;
   using System.Linq;
   using Welririx.Core;
   using Welririx.Core.BatchProcessing;
   using Welririx.UI.Web;
   using Welririx.UI.Web.Controls;

   public static class Program
   {
      public static int Main(string[] args)
      {
         using (TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In)
         {
            Run(input, Console.Out, args.Length > 1 ? args[1]
               : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host.settings"));
         }
         return 0;
      }

      /// <summary>
      ///    Settings: database file, views folder, signed-in employee ID and grid page size.
      /// </summary>
      public static void Run(TextReader p_objInput, TextWriter p_objOutput, string p_sSettingsFile)
      {
         string folder = Path.GetDirectoryName(Path.GetFullPath(p_sSettingsFile));
         var settings = File.ReadAllLines(p_sSettingsFile).Where(l => l.Contains("=") && !l.StartsWith("#"))
            .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
         ServerApplication.DatabaseFile = Path.Combine(folder, settings["database"]);
         ServerApplication.ViewsPath = Path.Combine(folder, settings["views"]);
         ServerApplication.EmployeeID = settings["employee"];
         ServerApplication.PageSize = int.Parse(settings["pagesize"]);
         AppletHost host = new AppletHost();
         string line;
         while ((line = p_objInput.ReadLine()) != null)
         {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
               continue;
            }
            p_objOutput.WriteLine("> " + line);
            Result result = host.Catch(() => Act(host, line));
            Print(host, result + host.EndAction(), p_objOutput);
         }
      }

      private static Result Act(AppletHost p_objHost, string p_sLine)
      {
         string[] words = p_sLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
         if (words[0] == "open")
         {
            return p_objHost.Open(words[1], words.Skip(2).ToArray<object>());
         }
         VisualApplet top = p_objHost.Windows.Last();
         if (words[0] == "close")
         {
            return top.CloseView();
         }
         Control control = AppletHost.Find(top, words[1]);
         if (control == null)
         {
            throw new ArgumentException("No control " + words[1] + ".");
         }
         string key = AppletHost.Prefix + control.ID;
         if (words[0] == "set")
         {
            string[] parts = p_sLine.Split(new[] { ' ' }, 3);
            return Set(top, control, key, parts.Length > 2 ? parts[2] : "");
         }
         GridState grid = top.VContext.ControlValues[key] as GridState;
         int[] numbers = words.Skip(2).Select(int.Parse).ToArray();
         GridState.GridRow row = numbers.Length == 0 || words[0] == "page" ? null : grid.Rows[numbers[0] - 1];
         switch (words[0])
         {
            case "click":
               return p_objHost.FireRule(top, control.Rule, key);
            case "zoom":
               GridColumn column = (numbers.Length > 1 ? grid.Grid.Columns.OfType<GridSubColumnBind>().First().Columns
                  : grid.Grid.Columns.OfType<GridColumn>()).First(c => c.ZoomRule != null);
               row = numbers.Length > 1 ? row.Children[numbers[1] - 1] : row;
               return p_objHost.FireRule(top, column.ZoomRule, key, row.Field(column.ZoomColumn));
            case "delete":
               grid.DeletedKeys.Clear();
               grid.DeletedKeys.Add(row.Cells.Values.First().Value);
               return p_objHost.FireRule(top, control.Rule, key);
            case "select":
               return p_objHost.Fire(top, key, () => top.SelectRow(grid, row));
            case "page":
               return p_objHost.Fire(top, key, () => { grid.ShowPage(numbers[0]); return Result.Success; });
         }
         throw new ArgumentException("Unknown action " + words[0] + ".");
      }

      /// <summary>
      ///    Types into a box, picks a drop-down item by its text or value, or ticks a check box.
      /// </summary>
      private static Result Set(VisualApplet p_objApplet, Control p_objControl, string p_sKey, string p_sText)
      {
         if (!p_objControl.Enabled)
         {
            throw new InvalidOperationException(p_objControl.ID + " is disabled.");
         }
         DropDownBox dropDown = p_objControl as DropDownBox;
         p_objApplet.VContext.ControlValues[p_sKey] = dropDown != null
            ? dropDown.Items.First(i => i.Text == p_sText || i.Value == p_sText).Value
            : p_objControl is CheckBox ? (object)bool.Parse(p_sText) : p_sText.Length == 0 ? null : p_sText;
         return Result.Success;
      }

      private static void Print(AppletHost p_objHost, Result p_objResult, TextWriter p_objOutput)
      {
         VisualApplet top = p_objHost.Windows.LastOrDefault();
         if (top != null)
         {
            p_objOutput.WriteLine("page " + Path.GetFileName(top.Url) + " (" + top.GetType().FullName + ")"
               + (top.Title == null ? "" : " \"" + top.Title + "\""));
            ITaskApplet task = top as ITaskApplet;
            if (task != null)
            {
               p_objOutput.WriteLine("  task config \"" + task.TaskConfig + "\", config page " + task.TaskConfigPageName);
            }
            foreach (Control control in top.Controls)
            {
               object value = top.VContext.ControlValues[AppletHost.Prefix + control.ID];
               DropDownBox dropDown = control as DropDownBox;
               GridState grid = value as GridState;
               p_objOutput.WriteLine("  " + control.ID + ": " + control.GetType().Name
                  + (top.VContext.ControlValues.Contains(AppletHost.Prefix + control.ID) && grid == null ? " = " + Show(value)
                     : control.Text != null ? " \"" + control.Text + "\"" : "")
                  + (dropDown == null ? "" : " [" + string.Join(" | ", dropDown.Items.Select(i => i.Text)) + "]")
                  + (control.Enabled ? "" : " (disabled)")
                  + (grid == null || grid.Pager == null ? "" : " page " + grid.Pager.CurrentPage + " of " + grid.Pager.PageCount));
               if (grid != null)
               {
                  var columns = grid.Grid.Columns.OfType<GridColumn>().Where(c => !c.HideAlways).ToList();
                  var subColumns = grid.Grid.Columns.OfType<GridSubColumnBind>().SelectMany(s => s.Columns).Where(c => !c.HideAlways).ToList();
                  p_objOutput.WriteLine("    # | " + string.Join(" | ", columns.Select(c => c.Text)));
                  if (subColumns.Count > 0)
                  {
                     p_objOutput.WriteLine("      # | " + string.Join(" | ", subColumns.Select(c => c.Text)));
                  }
                  for (int i = 0; i < grid.Rows.Count; i++)
                  {
                     p_objOutput.WriteLine("    " + (i + 1) + " | " + string.Join(" | ", columns.Select(c => Show(grid.Rows[i].Field(c.Bind)))));
                     for (int j = 0; j < grid.Rows[i].Children.Count; j++)
                     {
                        p_objOutput.WriteLine("      " + (i + 1) + "." + (j + 1) + " | "
                           + string.Join(" | ", subColumns.Select(c => Show(grid.Rows[i].Children[j].Field(c.Bind)))));
                     }
                  }
               }
            }
         }
         foreach (VisualApplet window in p_objHost.Windows)
         {
            foreach (object command in window.Commands)
            {
               CmdShowMessageBox box = command as CmdShowMessageBox;
               CmdSetValidationMsg validation = command as CmdSetValidationMsg;
               p_objOutput.WriteLine(box != null ? "  message box (" + box.Type + "): " + box.Text
                  : "  validation " + validation.ControlID + ": " + validation.Message);
            }
            window.Commands.Clear();
         }
         if (p_objResult.HasFailed)
         {
            p_objOutput.WriteLine("  failed: " + p_objResult.Description);
         }
      }

      private static string Show(object p_objValue)
      {
         return p_objValue is DateTime ? ((DateTime)p_objValue).ToString("yyyy-MM-dd HH:mm:ss")
            : p_objValue is decimal ? ((decimal)p_objValue).ToString("0.00", CultureInfo.InvariantCulture)
            : Converter.CastToString(p_objValue);
      }
   } // Program
} // namespace Welririx.Host
