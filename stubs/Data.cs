// Stand-in for the maker's data layer (Welririx.Core.Data, .Paging, .DataStorage): common-ID
// criteria turned into SQL with parameters on the SQLite database, and paged result tables.
// A common ID "Root.Relation...Column" reads the column named by its last segment from the table
// named by its first.
namespace Welririx.Core.DataStorage
{
   using System;
   using System.Collections.Generic;
   using System.Data;
   using System.IO;
   using Mono.Data.Sqlite;

   /// <summary>
   ///    The database, one open connection a file; a new file is made from the *.sql scripts of the
   ///    views folder.
   /// </summary>
   public class DBProvider
   {
      private static readonly Dictionary<string, DBProvider> s_providers = new Dictionary<string, DBProvider>();
      private readonly SqliteConnection m_connection;

      private DBProvider(string p_sFile)
      {
         bool isNew = !File.Exists(p_sFile);
         m_connection = new SqliteConnection("Data Source=" + p_sFile);
         m_connection.Open();
         if (isNew)
         {
            foreach (string script in Directory.GetFiles(ServerApplication.ViewsPath, "*.sql"))
            {
               Query(File.ReadAllText(script));
            }
         }
      }

      internal static DBProvider Open(string p_sFile)
      {
         lock (s_providers)
         {
            DBProvider provider;
            if (!s_providers.TryGetValue(p_sFile, out provider))
            {
               provider = s_providers[p_sFile] = new DBProvider(p_sFile);
            }
            return provider;
         }
      }

      /// <summary>
      ///    Runs the SQL with the values as parameters @p0, @p1...; returns the rows it selects.
      /// </summary>
      public DataTable Query(string p_sSql, params object[] p_objValues)
      {
         using (SqliteCommand command = m_connection.CreateCommand())
         {
            command.CommandText = p_sSql;
            for (int i = 0; i < p_objValues.Length; i++)
            {
               command.Parameters.AddWithValue("@p" + i, p_objValues[i] ?? DBNull.Value);
            }
            DataTable table = new DataTable();
            using (SqliteDataReader reader = command.ExecuteReader())
            {
               for (int i = 0; i < reader.FieldCount; i++)
               {
                  table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
               }
               while (reader.Read())
               {
                  object[] row = new object[reader.FieldCount];
                  reader.GetValues(row);
                  table.Rows.Add(row);
               }
            }
            return table;
         }
      }
   } // DBProvider
} // namespace Welririx.Core.DataStorage

namespace Welririx.Core.Data
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Welririx.Core.Data.Paging;
   using Welririx.Core.DataStorage;

   public enum ComparisonOperator
   {
      Equal, EQ = Equal, GreaterThan, GT = GreaterThan, GreaterThanEqual, LessThanEqual, StartsWith
   }

   public class IDOperativeByCommonID
   {
      public IDOperativeByCommonID(string p_sFamily, string p_sCommonID)
         : this(p_sFamily, p_sCommonID, ComparisonOperator.Equal, null)
      {
      }

      public IDOperativeByCommonID(string p_sFamily, string p_sCommonID, ComparisonOperator p_eOperator, object p_objValue)
      {
         CommonID = p_sCommonID;
         Operator = p_eOperator;
         Value = p_objValue;
      }

      public string CommonID { get; private set; }
      public ComparisonOperator Operator { get; private set; }
      public object Value { get; private set; }

      internal string Column
      {
         get { return CommonID.Substring(CommonID.LastIndexOf('.') + 1); }
      }
   } // IDOperativeByCommonID

   public class DBOperativeCollection : List<IDOperativeByCommonID>
   {
   } // DBOperativeCollection

   public class CDBSchema
   {
      internal string Table;
   } // CDBSchema

   public class SchemaLoader
   {
      public SchemaLoader(DBProvider p_objProvider)
      {
      }

      /// <summary>
      ///    The first common ID names the table; relations are read from its columns.
      /// </summary>
      public Result AddToSchemaByCommonID(string p_sFamily, string p_sCommonID, ref CDBSchema p_objSchema)
      {
         if (p_objSchema == null)
         {
            p_objSchema = new CDBSchema { Table = p_sCommonID.Split('.')[0] };
         }
         return Result.Success;
      }
   } // SchemaLoader

   public class DataSource
   {
      private static readonly string[] s_operators = { "=", ">", ">=", "<=", "LIKE" };
      private CDBSchema m_schema;
      private DBProvider m_provider;

      public Result Init(CDBSchema p_objSchema, DBProvider p_objProvider)
      {
         m_schema = p_objSchema;
         m_provider = p_objProvider;
         return Result.Success;
      }

      public Result Select_AsSingleTable(DBOperativeCollection p_objSelect, DBOperativeCollection p_objCriteria, ref DataSetPager p_objPager)
      {
         List<object> values = new List<object>();
         string sql = "SELECT " + string.Join(", ", p_objSelect.Select(o => o.Column)) + " FROM " + m_schema.Table;
         foreach (IDOperativeByCommonID criterion in p_objCriteria)
         {
            sql += (values.Count == 0 ? " WHERE " : " AND ") + criterion.Column + " " + s_operators[(int)criterion.Operator]
               + " @p" + values.Count + (criterion.Operator == ComparisonOperator.StartsWith ? " || '%'" : "");
            values.Add(criterion.Value);
         }
         try
         {
            p_objPager = new DataSetPager(new DataTablePager(m_provider.Query(sql + " ORDER BY 1", values.ToArray())));
            return Result.Success;
         }
         catch (Exception ex)
         {
            return new Result(this, 0, ResultSeverity.Error, ex.Message);
         }
      }
   } // DataSource
} // namespace Welririx.Core.Data

namespace Welririx.Core.Data.Paging
{
   using System;
   using System.Collections.Generic;
   using System.Data;

   public class PagerEventArgs : EventArgs
   {
      public PagerEventArgs(DataTablePager p_objPager)
      {
         Pager = p_objPager;
      }

      public DataTablePager Pager { get; private set; }
   } // PagerEventArgs

   public class DataSetPager
   {
      public DataSetPager(DataTablePager p_objTable)
      {
         Tables = new List<DataTablePager> { p_objTable };
      }

      public List<DataTablePager> Tables { get; private set; }
   } // DataSetPager

   /// <summary>
   ///    Holds one page of the rows in DataTable, ServerApplication.PageSize rows a page.
   /// </summary>
   public class DataTablePager
   {
      private readonly DataTable m_all;
      private bool m_bAutoPage = true;

      public DataTablePager(DataTable p_dtbRows)
      {
         m_all = p_dtbRows;
         DataTable = p_dtbRows.Clone();
         Fill(1);
      }

      public event EventHandler<PagerEventArgs> AfterPage;

      public DataTable DataTable { get; private set; }
      public int CurrentPage { get; private set; }

      public int PageCount
      {
         get { return Math.Max(1, (m_all.Rows.Count + PageSize - 1) / PageSize); }
      }

      private int PageSize
      {
         get { return ServerApplication.PageSize; }
      }

      public void DisableAutoPage()
      {
         m_bAutoPage = false;
      }

      public void EnableAutoPage()
      {
         m_bAutoPage = true;
      }

      public void SetClean()
      {
         DataTable.AcceptChanges();
      }

      /// <summary>
      ///    Refills DataTable with page p_iPage (from 1) and raises AfterPage unless auto paging is off.
      /// </summary>
      public void Page(int p_iPage)
      {
         Fill(p_iPage);
         if (m_bAutoPage && AfterPage != null)
         {
            AfterPage(this, new PagerEventArgs(this));
         }
      }

      private void Fill(int p_iPage)
      {
         CurrentPage = Math.Min(Math.Max(p_iPage, 1), PageCount);
         DataTable.Rows.Clear();
         for (int i = (CurrentPage - 1) * PageSize; i < m_all.Rows.Count && i < CurrentPage * PageSize; i++)
         {
            DataRow row = DataTable.NewRow();
            row.ItemArray = m_all.Rows[i].ItemArray;
            DataTable.Rows.Add(row);
         }
         DataTable.AcceptChanges();
      }
   } // DataTablePager
} // namespace Welririx.Core.Data.Paging
