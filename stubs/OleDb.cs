// Stand-in for the Microsoft Jet OLE DB provider (System.Data.OleDb), which runs on Windows only.
// "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=NAME.mdb" opens NAME.mdb in the working folder as an
// SQLite file through Microsoft.Data.Sqlite; only the members that the project calls are here.
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb {
   public class OleDbConnection {
      internal SqliteConnection conn;

      public OleDbConnection(string connstr) {
         string dbname = Regex.Match(connstr, "Data Source=([^;]*)").Groups[1].Value;
         conn = new SqliteConnection("Data Source=" + Path.GetFullPath(dbname) + ";Mode=ReadWrite;Pooling=False");
      }

      public void Open() {
         conn.Open();
      }

      public void Close() {
         conn.Close();
      }
   }

   public class OleDbCommand {
      private SqliteCommand cmd;

      public OleDbCommand(string sql, OleDbConnection Conn) {
         cmd = Conn.conn.CreateCommand();
         //Jet takes table names that begin with a digit (5과_3): SQLite wants them in double quotes
         cmd.CommandText = Regex.Replace(sql, @"'[^']*'|(?<![\p{L}\p{N}_])\d+[\p{L}_][\p{L}\p{N}_]*", m => m.Value[0] == '\'' ? m.Value : "\"" + m.Value + "\"");
      }

      public OleDbDataReader ExecuteReader() {
         return new OleDbDataReader(cmd.ExecuteReader());
      }

      public int ExecuteNonQuery() {
         return cmd.ExecuteNonQuery();
      }

      public object ExecuteScalar() {
         return cmd.ExecuteScalar();
      }
   }

   public class OleDbDataReader {
      private SqliteDataReader dr;

      internal OleDbDataReader(SqliteDataReader dr) {
         this.dr = dr;
      }

      public bool Read() {
         return dr.Read();
      }

      public object this[int i] {
         get { return dr[i]; }
      }

      public bool HasRows {
         get { return dr.HasRows; }
      }

      public string GetString(int i) {
         return dr.GetString(i);
      }

      public void Close() {
         dr.Close();
      }
   }
}
