/*
 * Moves a Firebird database to a newer server version by backup and restore, and builds connection
 * strings for a given version. Each supported version number maps to a client library under the
 * application folder and to a version-specific database file name. GetConnectionString rewrites a
 * base connection string with both values, and CheckDatabase opens the result to confirm the
 * server version. Update backs up the source into a file and then restores that file through the
 * target connection.
 */
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace TalsaNix
{
  public class C_Firebird_Update
  {
    /// <summary>
    /// Keys are Major + Minor / 10, as computed in GetConnectionString. Library paths are relative
    /// to the application startup folder, and database names carry no file extension.
    /// </summary>
    private static SortedDictionary<float, TDatabaseInfo> _clientLibrary =
      new SortedDictionary<float, TDatabaseInfo>()
      {      
        {2.5f, new TDatabaseInfo(@"fb2.5\fbembed.dll", "EvraLiaSenderMaticDB")},
        {3f, new TDatabaseInfo(@"fb3.0\fbclient.dll", "EvraLiaSenderMaticDB_FB30")},
        {4f, new TDatabaseInfo(@"fb4.0\fbclient.dll", "EvraLiaSenderMaticDB_FB40")},
      };
    
    public static string GetConnectionString(string connectionStringBase, Version databaseVersion)
    {
      string result = null;
      try
      {
        FbConnectionStringBuilder conn_string = new FirebirdSql.Data.FirebirdClient.FbConnectionStringBuilder(connectionStringBase);

        // Version 3.0 gives 3 + 0 * 0.1 = 3, which selects the fb3.0 entry. A version without an
        // entry makes the indexer throw, and the empty catch turns that into a null result.
        float cs_version = databaseVersion.Major + databaseVersion.Minor * 0.1f;

        TDatabaseInfo di = _clientLibrary[cs_version];
        // Keeps the folder of the base database and swaps only the file name, for example
        // "...\EvraLiaSenderMaticDB_FB30.FDB".
        conn_string.Database = Path.GetDirectoryName(conn_string.Database) + "\\" + di.DatabaseName + ".FDB";
        conn_string.ClientLibrary = string.Format(@"{0}\{1}", System.Windows.Forms.Application.StartupPath, di.ClientLibrary);
        result = conn_string.ConnectionString;
      }
      catch
      {
      }
      return result;
    }

    public static bool CheckDatabase(string connectionString, Version databaseVersion)
    {
      bool result = false;

      FbConnection database_con = null;
      try
      {
        database_con = new FbConnection(GetConnectionString(connectionString, databaseVersion));
        database_con.Open();
        string serverVersion = database_con.ServerVersion;

        database_con.Close();
        // A successful Open is not enough: the reported server version must also contain text such
        // as "Firebird 3.0" (from new Version(3, 0)). Any failure along the way leaves the result
        // false.
        if (serverVersion.IndexOf(string.Format("Firebird {0}", databaseVersion), StringComparison.CurrentCultureIgnoreCase) >= 0)
        {
          result = true;
        }
      }
      catch (Exception)
      {
      }
      finally
      {
        try
        {
          if (database_con != null)
          {      
            database_con.Dispose();
          }
        }
        catch
        {
        }
      }
      return result;
    }

    public static bool Update(string connectionStringFrom, DbConnection dbConnectionTo, Version versionFrom, string pathBackUp)
    {
      bool result = false;

      DbConnection db_connection_1 = null;

      try
      {
        db_connection_1 = new FbConnection(connectionStringFrom);
        db_connection_1.Open();
        try
        {
          // The backup folder is created first. If that fails, the problem surfaces when the
          // backup runs and is shown by the outer catch.
          System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(pathBackUp));
        }
        catch
        {
        }

        C_DataModul.BackupDatabase(db_connection_1, pathBackUp);
        try
        {
          // The source connection is closed before the restore starts, so only the target
          // connection is in use while restoring.
          db_connection_1.Close();      
        }
        catch
        {
        }

        C_DataModul.RestoreDatabase(dbConnectionTo, pathBackUp, null, null);
        result = true;
      }
      catch (Exception x)
      {
        C_Exception.ShowException(x, true);
      }
      finally
      {
        try
        {
          if (db_connection_1 != null)
          {
            db_connection_1.Dispose();
          }
        }
        catch
        {
        }
      }
      return result;
    }

    public class TDatabaseInfo
    {
      private string _clientLibrary;
      private string _databaseName;

      public TDatabaseInfo(string clientLibrary, string databaseName)
      {
        _clientLibrary = clientLibrary;
        _databaseName = databaseName;
      }

      public string ClientLibrary
      {
        get
        {
          return _clientLibrary;
        }

        set
        {
          _clientLibrary = value;
        }
      }

      public string DatabaseName
      {
        get
        {
          return _databaseName;
        }

        set
        {
          _databaseName = value;
        }
      }
    }

  }
}
