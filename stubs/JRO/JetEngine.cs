// Stands in for the JRO (Jet and Replication Objects) COM type library and its JetEngine coclass,
// whose interop the suite lacks: compacts a database file of the Jet stand-in (SQLite) into a new file.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace JRO
{
	public interface JetEngine
	{
		void CompactDatabase(string SourceConnection, string Destconnection);
	}

	public class JetEngineClass : JetEngine
	{
		// The file named by a connection string's Data Source, as a path of this system.
		static string FileOf(string connection)
		{
			DbConnectionStringBuilder b = new DbConnectionStringBuilder();
			b.ConnectionString = connection;
			return ((string)b["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
		}

		// Like Jet, fails when the source cannot be opened as a database or the destination exists.
		public void CompactDatabase(string SourceConnection, string Destconnection)
		{
			using (SqliteConnection c = new SqliteConnection("Data Source=" + FileOf(SourceConnection) + ";FailIfMissing=True"))
			{
				c.Open();
				SqliteCommand cmd = c.CreateCommand();
				cmd.CommandText = "VACUUM INTO @d";
				cmd.Parameters.AddWithValue("@d", FileOf(Destconnection));
				cmd.ExecuteNonQuery();
			}
		}
	}
}
