// Stand-in for Microsoft.Isam.Esent.Interop (Windows' ESE database engine, not available here).
// The "database" is a SQLite file read through Debian's Mono.Data.Sqlite: its tables and columns are
// the store's. Only the calls the program makes exist, and only for reading.
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;

namespace Microsoft.Isam.Esent.Interop
{
    public struct JET_INSTANCE { internal int Value; }
    public struct JET_SESID { internal int Value; }
    public struct JET_DBID { internal int Value; }
    public struct JET_TABLEID { internal int Value; }
    public struct JET_COLUMNID { internal int Value; }

    public enum JET_CP { None = 0, Unicode = 1200 }
    public enum JET_coltyp { Long = 4, IEEEDouble = 7, DateTime = 8, LongBinary = 11, LongText = 12 }
    public enum OpenTableGrbit { ReadOnly = 4 }
    public enum OpenDatabaseGrbit { ReadOnly = 1 }
    public enum AttachDatabaseGrbit { ReadOnly = 1 }
    public enum SetTableSequentialGrbit { None = 0 }
    public enum ResetTableSequentialGrbit { None = 0 }

    public class EsentErrorException : Exception
    {
        public EsentErrorException(string message) : base(message) { }
    }

    public class ColumnInfo
    {
        public string Name { get; internal set; }
        public JET_COLUMNID Columnid { get; internal set; }
        public JET_coltyp Coltyp { get; internal set; }
        public JET_CP Cp { get; internal set; }
    }

    /// <summary>An open table: its rows are read once, the cursor walks them.</summary>
    public class Table : IDisposable
    {
        private readonly JET_TABLEID id;

        /// <summary>
        /// The session and grbit are ignored here, and the rows are copied once at open. ESENT
        /// opens the table in the given session with the given options.
        /// </summary>
        public Table(JET_SESID sesid, JET_DBID dbid, string name, OpenTableGrbit grbit)
        {
            id = Api.OpenTable(dbid, name);
        }

        public static implicit operator JET_TABLEID(Table table)
        {
            return table.id;
        }

        public void Dispose()
        {
            Api.Cursors.Remove(id.Value);
        }
    }

    public static class Api
    {
        internal sealed class Cursor
        {
            public List<string> Columns = new List<string>();
            public List<object[]> Rows = new List<object[]>();
            public int Position = -1;
        }

        private static readonly Dictionary<int, SqliteConnection> Databases = new Dictionary<int, SqliteConnection>();
        internal static readonly Dictionary<int, Cursor> Cursors = new Dictionary<int, Cursor>();
        private static int nextHandle = 1;

        public static void JetCreateInstance(out JET_INSTANCE instance, string name)
        {
            instance = new JET_INSTANCE { Value = nextHandle++ };
        }

        /// <summary>
        /// This does nothing here. In ESENT, JetInit starts the instance, and a session can be
        /// begun only after that.
        /// </summary>
        public static void JetInit(ref JET_INSTANCE instance)
        {
        }

        public static void JetBeginSession(JET_INSTANCE instance, out JET_SESID sesid, string username, string password)
        {
            sesid = new JET_SESID { Value = nextHandle++ };
        }

        /// <summary>Attaching checks that the file is a database the stand-in can read.</summary>
        public static void JetAttachDatabase(JET_SESID sesid, string database, AttachDatabaseGrbit grbit)
        {
            JET_DBID dbid;
            JetOpenDatabase(sesid, database, null, out dbid, OpenDatabaseGrbit.ReadOnly);
            JetCloseDatabase(sesid, dbid, 0);
        }

        public static void JetOpenDatabase(JET_SESID sesid, string database, string connect, out JET_DBID dbid, OpenDatabaseGrbit grbit)
        {
            if (!System.IO.File.Exists(database))
            {
                throw new EsentErrorException("File not found: " + database);
            }
            var connection = new SqliteConnection("Data Source=" + database + ";Read Only=True");
            try
            {
                connection.Open();
                using (var command = new SqliteCommand("SELECT count(*) FROM sqlite_master", connection))
                {
                    command.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                connection.Dispose();
                throw new EsentErrorException("Not a database: " + ex.Message);
            }
            dbid = new JET_DBID { Value = nextHandle++ };
            Databases[dbid.Value] = connection;
        }

        public static void JetCloseDatabase(JET_SESID sesid, JET_DBID dbid, int grbit)
        {
            SqliteConnection connection;
            if (Databases.TryGetValue(dbid.Value, out connection))
            {
                connection.Dispose();
                Databases.Remove(dbid.Value);
            }
        }

        private static SqliteConnection Connection(JET_DBID dbid)
        {
            SqliteConnection connection;
            if (!Databases.TryGetValue(dbid.Value, out connection))
            {
                throw new EsentErrorException("Invalid database id");
            }
            return connection;
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public static IEnumerable<string> GetTableNames(JET_SESID sesid, JET_DBID dbid)
        {
            var names = new List<string>();
            using (var command = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY rowid", Connection(dbid)))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    names.Add(reader.GetString(0));
                }
            }
            return names;
        }

        public static IEnumerable<ColumnInfo> GetTableColumns(JET_SESID sesid, JET_DBID dbid, string tablename)
        {
            var columns = new List<ColumnInfo>();
            using (var command = new SqliteCommand("PRAGMA table_info(" + Quote(tablename) + ")", Connection(dbid)))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string type = reader.GetString(2).ToUpperInvariant();
                    // A column id here is the column's position in table_info order. Value uses it
                    // to index the rows that OpenTable reads with SELECT *. ESENT's column ids are
                    // engine handles, not positions.
                    var column = new ColumnInfo { Name = reader.GetString(1), Columnid = new JET_COLUMNID { Value = columns.Count } };
                    column.Coltyp = type.Contains("INT") ? JET_coltyp.Long : type.Contains("REAL") ? JET_coltyp.IEEEDouble : type.Contains("DATE") ? JET_coltyp.DateTime : type.Contains("TEXT") ? JET_coltyp.LongText : JET_coltyp.LongBinary;
                    column.Cp = column.Coltyp == JET_coltyp.LongText ? JET_CP.Unicode : JET_CP.None;
                    columns.Add(column);
                }
            }
            if (columns.Count == 0)
            {
                throw new EsentErrorException("Object not found: " + tablename);
            }
            return columns;
        }

        internal static JET_TABLEID OpenTable(JET_DBID dbid, string name)
        {
            var cursor = new Cursor();
            using (var command = new SqliteCommand("SELECT * FROM " + Quote(name) + " ORDER BY rowid", Connection(dbid)))
            using (var reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    cursor.Columns.Add(reader.GetName(i));
                }
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    cursor.Rows.Add(row);
                }
            }
            var id = new JET_TABLEID { Value = nextHandle++ };
            Cursors[id.Value] = cursor;
            return id;
        }

        public static void JetSetTableSequential(JET_SESID sesid, JET_TABLEID tableid, SetTableSequentialGrbit grbit)
        {
        }

        public static void JetResetTableSequential(JET_SESID sesid, JET_TABLEID tableid, ResetTableSequentialGrbit grbit)
        {
        }

        public static void MoveBeforeFirst(JET_SESID sesid, JET_TABLEID tableid)
        {
            Cursors[tableid.Value].Position = -1;
        }

        public static bool TryMoveNext(JET_SESID sesid, JET_TABLEID tableid)
        {
            var cursor = Cursors[tableid.Value];
            if (cursor.Position + 1 >= cursor.Rows.Count)
            {
                return false;
            }
            cursor.Position++;
            return true;
        }

        /// <summary>The value of a column in the current row, or null for a SQL NULL.</summary>
        private static object Value(JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            var cursor = Cursors[tableid.Value];
            if (cursor.Position < 0 || cursor.Position >= cursor.Rows.Count)
            {
                throw new EsentErrorException("No current record");
            }
            object value = cursor.Rows[cursor.Position][columnid.Value];
            return value is DBNull ? null : value;
        }

        public static byte[] RetrieveColumn(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            object value = Value(tableid, columnid);
            if (value == null || value is byte[])
            {
                return (byte[])value;
            }
            return Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string RetrieveColumnAsString(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid, Encoding encoding)
        {
            object value = Value(tableid, columnid);
            if (value is byte[])
            {
                return encoding.GetString((byte[])value);
            }
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static T? As<T>(JET_TABLEID tableid, JET_COLUMNID columnid, Func<object, T> convert) where T : struct
        {
            object value = Value(tableid, columnid);
            return value == null ? (T?)null : convert(value);
        }

        public static bool? RetrieveColumnAsBoolean(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, Convert.ToBoolean); }
        public static byte? RetrieveColumnAsByte(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, Convert.ToByte); }
        public static short? RetrieveColumnAsInt16(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, Convert.ToInt16); }
        public static ushort? RetrieveColumnAsUInt16(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, Convert.ToUInt16); }
        public static int? RetrieveColumnAsInt32(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, Convert.ToInt32); }
        public static uint? RetrieveColumnAsUInt32(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, Convert.ToUInt32); }
        public static long? RetrieveColumnAsInt64(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, Convert.ToInt64); }
        public static float? RetrieveColumnAsFloat(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, Convert.ToSingle); }
        public static double? RetrieveColumnAsDouble(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, Convert.ToDouble); }
        /// <summary>
        /// This stub parses the stored value, such as SQLite date text, with Convert.ToDateTime.
        /// ESENT keeps a DateTime column as an OLE Automation double.
        /// </summary>
        public static DateTime? RetrieveColumnAsDateTime(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, v => Convert.ToDateTime(v, System.Globalization.CultureInfo.InvariantCulture)); }
        public static Guid? RetrieveColumnAsGuid(JET_SESID s, JET_TABLEID t, JET_COLUMNID c) { return As(t, c, v => v is byte[] ? new Guid((byte[])v) : new Guid(v.ToString())); }
    }
}
