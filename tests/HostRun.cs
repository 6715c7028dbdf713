using System;
using System.IO;
using System.Linq;
using Xunit;

// The host's settings are the application server's, shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Billing.Tests
{
   /// <summary>
   ///    Runs the host on actions, with its own database and import folder.
   /// </summary>
   public sealed class HostRun : IDisposable
   {
      private readonly string m_sSettings;

      public HostRun(int p_iPageSize = 10, bool p_bTemplates = true)
      {
         Folder = Path.Combine(Path.GetTempPath(), "billing-" + Guid.NewGuid().ToString("N"));
         string views = Path.Combine(Folder, "views");
         Directory.CreateDirectory(views);
         foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Billing")))
         {
            if (p_bTemplates || !file.EndsWith("Templates.xml"))
            {
               File.Copy(file, Path.Combine(views, Path.GetFileName(file)));
            }
         }
         m_sSettings = Path.Combine(Folder, "host.settings");
         File.WriteAllText(m_sSettings, "database=billing.db\nviews=views\nemployee=JSMITH\npagesize=" + p_iPageSize + "\n");
      }

      public string Folder { get; private set; }

      /// <summary>
      ///    Runs the actions and returns all that the host printed.
      /// </summary>
      public string Run(params string[] p_sActions)
      {
         StringWriter output = new StringWriter();
         Host.Program.Run(new StringReader(string.Join("\n", p_sActions)), output, m_sSettings);
         return output.ToString();
      }

      /// <summary>
      ///    What the host printed after the last action.
      /// </summary>
      public string Last(params string[] p_sActions)
      {
         string output = Run(p_sActions);
         return output.Substring(output.LastIndexOf("\n> ", StringComparison.Ordinal) + 1);
      }

      /// <summary>
      ///    A folder under the test's folder, made if missing; its path ends with "\".
      /// </summary>
      public string Dir(string p_sName)
      {
         Directory.CreateDirectory(Path.Combine(Folder, p_sName));
         return Path.Combine(Folder, p_sName) + "\\";
      }

      public void Write(string p_sFolder, string p_sFile, params string[] p_sLines)
      {
         File.WriteAllLines(Path.Combine(Dir(p_sFolder), p_sFile), p_sLines);
      }

      public static string[] AddSetup(string p_sPath, bool p_bDefault = false)
      {
         return new[] { "click Button1", "set ebImportPath " + p_sPath }
            .Concat(p_bDefault ? new[] { "set chkDefault true" } : new string[0]).Concat(new[] { "click btnSave" }).ToArray();
      }

      /// <summary>
      ///    Stores a BANKCSV setup on folder "in" (the default) and a LOCKBOX one on folder "box".
      /// </summary>
      public void TwoSetups()
      {
         Run(new[] { "open Welririx.Billing.PaymentImportLookupSetupApplet" }.Concat(AddSetup(Dir("in")))
            .Concat(AddSetup(Dir("box"))).ToArray());
      }

      public void Dispose()
      {
         Directory.Delete(Folder, true);
      }
   } // HostRun
} // namespace Welririx.Billing.Tests
