// Stand-in for the maker's application framework (Welririx.Core and the namespaces beside it):
// results, defaults, conversion, the application server, the signed-in user and the component
// list, with only the members that the Billing module calls.
namespace Welririx.Core
{
   using System;
   using System.Globalization;
   using System.IO;
   using System.Linq;
   using Welririx.Resources;
   using Welririx.Security;
   using Welririx.UI.Web;

   public enum ResultSeverity { NoDataFound, Error, ERROR = Error, Terminal }

   /// <summary>
   ///    Outcome of an operation. Success is shared, so + always returns a new Result.
   /// </summary>
   public class Result
   {
      public static readonly Result Success = new Result();

      private Result()
      {
         Description = NullDefault.StringDefault;
      }

      public Result(object p_objSource, long p_lCode, ResultSeverity p_eSeverity, string p_sDescription)
      {
         Code = p_lCode;
         HasFailed = p_eSeverity != ResultSeverity.NoDataFound;
         IsNoDataFound = !HasFailed;
         Description = p_sDescription ?? NullDefault.StringDefault;
      }

      public long Code { get; private set; }
      public string Description { get; private set; }
      public bool HasFailed { get; private set; }
      public bool IsNoDataFound { get; private set; }
      public bool IsSuccess { get { return !HasFailed; } }

      public static Result operator +(Result p_objLeft, Result p_objRight)
      {
         return new Result
         {
            // The code is that of the first failure.
            Code = p_objLeft.HasFailed || !p_objRight.HasFailed ? p_objLeft.Code : p_objRight.Code,
            HasFailed = p_objLeft.HasFailed || p_objRight.HasFailed,
            IsNoDataFound = p_objLeft.IsNoDataFound || p_objRight.IsNoDataFound,
            Description = (p_objLeft.Description + " " + p_objRight.Description).Trim()
         };
      }
   } // Result

   public class ResultException : Exception
   {
      public ResultException(Result p_objResult) : base(p_objResult.Description)
      {
         Result = p_objResult;
      }

      public Result Result { get; private set; }
   } // ResultException

   public static class NullDefault
   {
      public const string StringDefault = "";
      public const int IntDefault = 0;
      public const bool BoolDefault = false;
      public static readonly DateTime DateTimeDefault = DateTime.MinValue;
   } // NullDefault

   public static class Converter
   {
      public static string CastToString(object p_objValue)
      {
         return p_objValue == null || p_objValue is DBNull ? NullDefault.StringDefault
            : Convert.ToString(p_objValue, CultureInfo.InvariantCulture);
      }

      public static int CastToInt(object p_objValue)
      {
         try
         {
            return p_objValue == null || p_objValue is DBNull ? NullDefault.IntDefault
               : Convert.ToInt32(p_objValue, CultureInfo.InvariantCulture);
         }
         catch (Exception)
         {
            return NullDefault.IntDefault;
         }
      }

      /// <summary>
      ///    Converts a control value or an argument to the type of a property or parameter.
      /// </summary>
      internal static object ConvertTo(object p_objValue, Type p_type)
      {
         if (p_objValue == null || p_objValue is DBNull || "".Equals(p_objValue))
         {
            return p_type == typeof(string) ? NullDefault.StringDefault
               : p_type.IsValueType ? Activator.CreateInstance(p_type) : null;
         }
         if (p_type.IsInstanceOfType(p_objValue))
         {
            return p_objValue;
         }
         return p_type.IsEnum ? Enum.Parse(p_type, CastToString(p_objValue), true)
            : Convert.ChangeType(p_objValue, p_type, CultureInfo.InvariantCulture);
      }
   } // Converter

   /// <summary>
   ///    The application server: its settings, components by moniker, strings and folders.
   /// </summary>
   public static class ServerApplication
   {
      public static string ViewsPath = NullDefault.StringDefault;
      public static string DatabaseFile = NullDefault.StringDefault;
      public static string EmployeeID = NullDefault.StringDefault;
      public static int PageSize = 10;
      private static bool s_bModulesLoaded;

      public static StringTable Strings
      {
         get { return new StringTable(ViewsPath); }
      }

      /// <summary>
      ///    Creates the component or applet whose type has the moniker as full name; null if none.
      /// </summary>
      public static object NewComponent(string p_sMoniker, User p_objUser)
      {
         Type type = FindType(p_sMoniker);
         if (type == null)
         {
            return null;
         }
         object component = type.GetConstructor(new[] { typeof(User) }) != null
            ? Activator.CreateInstance(type, p_objUser) : Activator.CreateInstance(type);
         VisualApplet applet = component as VisualApplet;
         if (applet != null)
         {
            applet.CurrentUser = p_objUser;
         }
         return component;
      }

      public static Result EnsurePathExists(string p_sPath)
      {
         try
         {
            Directory.CreateDirectory(p_sPath);
            return Result.Success;
         }
         catch (Exception ex)
         {
            return new Result(typeof(ServerApplication), 0, ResultSeverity.Error, ex.Message);
         }
      }

      /// <summary>
      ///    Looks in the loaded assemblies, once the Welririx.* modules beside the program are loaded.
      /// </summary>
      internal static Type FindType(string p_sName)
      {
         if (!s_bModulesLoaded)
         {
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Welririx.*.dll"))
            {
               System.Reflection.Assembly.LoadFrom(file);
            }
            s_bModulesLoaded = true;
         }
         return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(p_sName))
            .FirstOrDefault(t => t != null);
      }
   } // ServerApplication
} // namespace Welririx.Core

namespace Welririx.Core.Business
{
   using System.Collections.Generic;

   public class Employee
   {
      public string EmployeeID { get; set; }
   } // Employee

   public class ComponentList
   {
      private readonly Dictionary<string, object> m_components = new Dictionary<string, object>();

      public void Add(object p_objComponent, string p_sID)
      {
         m_components[p_sID] = p_objComponent;
      }

      public object GetByID(string p_sID)
      {
         object component;
         m_components.TryGetValue(p_sID, out component);
         return component;
      }
   } // ComponentList
} // namespace Welririx.Core.Business

namespace Welririx.Security
{
   using Welririx.Core;
   using Welririx.Core.Business;
   using Welririx.Core.DataStorage;

   /// <summary>
   ///    The signed-in user: the employee named in the host's settings and the database.
   /// </summary>
   public class User
   {
      public User()
      {
         Employee = new Employee { EmployeeID = ServerApplication.EmployeeID };
      }

      public Employee Employee { get; private set; }

      public DBProvider GetProvider()
      {
         return DBProvider.Open(ServerApplication.DatabaseFile);
      }
   } // User
} // namespace Welririx.Security

namespace Welririx.Resources
{
   using System;
   using System.IO;
   using System.Linq;
   using Welririx.Core;

   /// <summary>
   ///    Local strings, read from the ID=Text lines of the *.strings files in the views folder.
   /// </summary>
   public class StringTable
   {
      private readonly string m_sFolder;

      internal StringTable(string p_sFolder)
      {
         m_sFolder = p_sFolder;
      }

      public Result LoadLocalString(ref string p_sString, object p_objApplet, string p_sID)
      {
         string line = Directory.GetFiles(m_sFolder, "*.strings").SelectMany(File.ReadAllLines)
            .FirstOrDefault(l => l.StartsWith(p_sID + "=", StringComparison.Ordinal));
         if (line == null)
         {
            return new Result(this, 0, ResultSeverity.Error, "No local string " + p_sID + ".");
         }
         p_sString = line.Substring(p_sID.Length + 1);
         return Result.Success;
      }
   } // StringTable
} // namespace Welririx.Resources

// Namespaces that the Billing files import without using a type of them.
namespace Welririx.Core.AccessControl { internal class Placeholder { } }
namespace Welririx.Core.GlobalConstants { internal class Placeholder { } }
namespace Welririx.Core.LogControl { internal class Placeholder { } }
namespace Welririx.Core.Services { internal class Placeholder { } }
namespace Welririx.Core.SqlServices.o3TierSvcApplication { internal class Placeholder { } }
namespace Welririx.UI.Web.SessionState { internal class Placeholder { } }
namespace Welririx.UI.Web.Constants { internal class Placeholder { } }
