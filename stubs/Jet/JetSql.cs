// Stand-in for the Jet SQL dialect and result types (part of the Jet OLE DB stand-in, see OleDb.cs):
// rewrites the Jet SQL the code sends for SQLite and hands back Jet's types (Int32 for LONG, COUNT and
// @@IDENTITY; SUM as Double through TOTAL).
using System.Collections;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        static bool _registered;
        internal static void Register()
        {
            if (_registered) return;
            _registered = true;
            SqliteFunction.RegisterFunction(typeof(StrComp));
            SqliteFunction.RegisterFunction(typeof(InStr));
            SqliteFunction.RegisterFunction(typeof(JetIsNull));
        }

        static readonly Regex Token = new Regex(
            @"LIKE\s*'((?:[^']|'')*)'|'(?:[^']|'')*'|\[[^\]]*\]|#([^#']+)#|@@IDENTITY|@(\w+)|\b(IsNull|SUM)\s*\(",
            RegexOptions.IgnoreCase);

        internal static string Translate(string sql)
        {
            return sql == null ? null : Token.Replace(sql, m =>
            {
                string s = m.Value;
                if (m.Groups[1].Success) // Jet escapes wildcards as [%] [_] [[] []]
                    return "LIKE '" + Regex.Replace(m.Groups[1].Value.Replace(@"\", @"\\"), @"\[(.)\]", @"\$1") + @"' ESCAPE '\'";
                if (m.Groups[2].Success) // #date# in the current culture, stored as Mono.Data.Sqlite writes DateTime
                    return "'" + DateTime.Parse(m.Groups[2].Value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "'";
                if (s.StartsWith("@@")) return "last_insert_rowid()";
                if (m.Groups[3].Success) return "[" + s + "]"; // Jet column names such as @id
                // SQLite's TOTAL gives 0.0 over no rows or only nulls, whereas Jet's SUM gives
                // Null.
                if (m.Groups[4].Success) return m.Groups[4].Value.ToUpperInvariant() == "SUM" ? "TOTAL(" : "JetIsNull(";
                return s;
            });
        }
    }

    [SqliteFunction(Name = "StrComp", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal sealed class StrComp : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            if (!(a[0] is string) || !(a[1] is string)) return DBNull.Value;
            // Any nonzero compare argument means ordinal ignore-case here, whereas Jet's text
            // comparison follows the locale.
            return (long)Math.Sign(string.Compare((string)a[0], (string)a[1],
                Convert.ToInt32(a[2]) == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
        }
    }

    [SqliteFunction(Name = "InStr", Arguments = 4, FuncType = FunctionType.Scalar)]
    internal sealed class InStr : SqliteFunction
    {
        public override object Invoke(object[] a)
        {
            if (!(a[1] is string) || !(a[2] is string)) return DBNull.Value;
            // A start more than one past the end of the string makes IndexOf throw here, whereas
            // Jet's InStr returns 0.
            return (long)((string)a[1]).IndexOf((string)a[2], Convert.ToInt32(a[0]) - 1,
                Convert.ToInt32(a[3]) == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) + 1;
        }
    }

    [SqliteFunction(Name = "JetIsNull", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal sealed class JetIsNull : SqliteFunction
    {
        /// <summary>
        /// Gives 1 for null, whereas Jet's IsNull gives True, which Jet represents as -1.
        /// </summary>
        public override object Invoke(object[] a) { return a[0] == null || a[0] is DBNull ? 1L : 0L; }
    }

    // Hands out Jet's types: SQLite integers (Int64) as Int32.
    internal sealed class JetReader : DbDataReader
    {
        readonly DbDataReader r;
        internal JetReader(DbDataReader reader) { r = reader; }
        internal static object Jet(object v) { return v is long ? (int)(long)v : v; }
        static Type Jet(Type t) { return t == typeof(long) ? typeof(int) : t; }
        public override DataTable GetSchemaTable()
        {
            DataTable t = r.GetSchemaTable();
            if (t == null) return null;
            foreach (DataRow row in t.Select("IsHidden = true")) t.Rows.Remove(row);
            foreach (DataRow row in t.Rows) row["DataType"] = Jet((Type)row["DataType"]);
            return t;
        }
        public override Type GetFieldType(int i) { return Jet(r.GetFieldType(i)); }
        public override object GetValue(int i) { return Jet(r.GetValue(i)); }
        public override int GetValues(object[] values)
        {
            int n = r.GetValues(values);
            for (int i = 0; i < n; i++) values[i] = Jet(values[i]);
            return n;
        }
        public override object this[int i] { get { return GetValue(i); } }
        public override object this[string name] { get { return GetValue(r.GetOrdinal(name)); } }
        public override int GetInt32(int i) { return Convert.ToInt32(r.GetValue(i)); }
        public override int Depth { get { return r.Depth; } }
        public override int FieldCount { get { return r.FieldCount; } }
        public override bool HasRows { get { return r.HasRows; } }
        public override bool IsClosed { get { return r.IsClosed; } }
        public override int RecordsAffected { get { return r.RecordsAffected; } }
        public override void Close() { r.Close(); }
        public override bool NextResult() { return r.NextResult(); }
        public override bool Read() { return r.Read(); }
        public override bool GetBoolean(int i) { return r.GetBoolean(i); }
        public override byte GetByte(int i) { return r.GetByte(i); }
        public override long GetBytes(int i, long o, byte[] b, int bo, int n) { return r.GetBytes(i, o, b, bo, n); }
        public override char GetChar(int i) { return r.GetChar(i); }
        public override long GetChars(int i, long o, char[] b, int bo, int n) { return r.GetChars(i, o, b, bo, n); }
        public override string GetDataTypeName(int i) { return r.GetDataTypeName(i); }
        public override DateTime GetDateTime(int i) { return r.GetDateTime(i); }
        public override decimal GetDecimal(int i) { return r.GetDecimal(i); }
        public override double GetDouble(int i) { return r.GetDouble(i); }
        public override float GetFloat(int i) { return r.GetFloat(i); }
        public override Guid GetGuid(int i) { return r.GetGuid(i); }
        public override short GetInt16(int i) { return r.GetInt16(i); }
        public override long GetInt64(int i) { return r.GetInt64(i); }
        public override string GetName(int i) { return r.GetName(i); }
        public override int GetOrdinal(string name) { return r.GetOrdinal(name); }
        public override string GetString(int i) { return r.GetString(i); }
        public override bool IsDBNull(int i) { return r.IsDBNull(i); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
    }
}
