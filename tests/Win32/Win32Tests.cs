/*
 * Checks the mutex handling of the database helpers. Win32Tests inherits DbReaderWriter, so
 * DbAccessMutex and CreateMutexForEveryone are used unqualified. Each test asks another thread
 * whether a mutex can be taken.
 */
extern alias McData;
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using DbReaderWriter = McData::NordaLio.MusicServer.Library.McDatabase.DbReaderWriter;
using OleDbCommand = McData::System.Data.OleDb.OleDbCommand;
using OleDbConnection = McData::System.Data.OleDb.OleDbConnection;

namespace Tests.Win32
{
	public class Win32Tests : DbReaderWriter
	{
		/// <summary>
		/// The owning thread can enter a mutex again, so the check runs in Task.Run. WaitOne(0)
		/// does not wait, and a mutex that is taken is released at once.
		/// </summary>
		static bool FreeElsewhere(Mutex m)
		{
			return Task.Run(() => { bool got = m.WaitOne(0); if (got) m.ReleaseMutex(); return got; }).Result;
		}

		static OleDbConnection Db(string sql)
		{
			string path = Path.GetTempFileName();
			OleDbConnection c = new OleDbConnection("Provider=Microsoft.JET.OLEDB.4.0;data source=" + path);
			c.Open();
			new OleDbCommand(sql, c).ExecuteNonQuery();
			return c;
		}

		[Fact]
		public void ReadTakesAndReleasesTheDatabaseMutex()
		{
			OleDbConnection c = Db("CREATE TABLE t_object (id INTEGER)");
			new OleDbCommand("INSERT INTO t_object VALUES (7)", c).ExecuteNonQuery();
			DataTable table = new DataTable();
			DbReaderWriter.ExecuteSelectCommand("SELECT id FROM t_object", c, table);
			Assert.Equal(7, Convert.ToInt32(table.Rows[0][0]));
			Assert.True(FreeElsewhere(DbAccessMutex));
			c.Close();
		}

		[Fact]
		public void FailedReadStillReleasesTheMutex()
		{
			OleDbConnection c = Db("CREATE TABLE t (id INTEGER)");
			// The query fails on a missing table, yet the mutex must be free afterwards.
			Assert.ThrowsAny<Exception>(() => DbReaderWriter.ExecuteSelectCommand("SELECT id FROM missing", c, new DataTable()));
			Assert.True(FreeElsewhere(DbAccessMutex));
			c.Close();
		}

		[Fact]
		public void SecondCreateOfANameOpensTheSameMutex()
		{
			bool first, second;
			// Both calls use the same Global\ name: the first creates the mutex (first is true)
			// and the second opens it (second is false).
			Mutex a = CreateMutexForEveryone(false, @"Global\Win32TestsMutex", out first);
			Mutex b = CreateMutexForEveryone(false, @"Global\Win32TestsMutex", out second);
			Assert.True(first);
			Assert.False(second);
			a.WaitOne();
			// While a is held here, b cannot be taken from another thread, so a and b are the same
			// mutex.
			Assert.False(FreeElsewhere(b));
			a.ReleaseMutex();
			Assert.True(FreeElsewhere(b));
		}
	}
}
