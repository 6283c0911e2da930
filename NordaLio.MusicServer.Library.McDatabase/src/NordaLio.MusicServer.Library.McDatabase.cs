/*
 * Loads the t_object and t_containment tables into one DataSet through OLE DB and writes their
 * changes back. Each read and write first locks the connection object and then a machine-wide
 * named mutex, which the static constructor creates or opens once through Win32 calls that build
 * an explicit security descriptor. Read fills the DataSet using select texts that
 * UpdateSelectCommand defaults and caches. Update and UpdateObject write pending changes back
 * through command holders built lazily from those texts, and on a concurrency failure they retry
 * only inserted rows. Row-updated handlers copy each new identity value into its inserted row, and
 * filter setters, column queries and SUM helpers reuse the select text to run other queries under
 * the same locking.
 */
namespace NordaLio.MusicServer.Library.McDatabase
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Diagnostics;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Text;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Microsoft.Win32.SafeHandles;

    /// <summary>
    /// Holds the connection, the filled DataSet, the cached select texts and the command holders;
    /// instances share nothing except the static DbAccessMutex.
    /// </summary>
    public class DbReaderWriter
    {
        /// <summary>
        /// Gives the Win32 error code that the failure messages below report.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError=false)]
        protected static extern uint GetLastError();


        /// <summary>
        /// SetLastError=true lets Marshal.GetLastWin32Error tell, right after this call, whether
        /// the name already existed.
        /// </summary>
        [DllImport("kernel32.dll", CharSet=CharSet.Unicode, SetLastError=true)]
        protected static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, [MarshalAs(UnmanagedType.LPWStr)] string lpName);
        [DllImport("kernel32.dll", SetLastError=true)]
        protected static extern IntPtr LocalFree(IntPtr hMem);
        [DllImport("advapi32.dll")]
        protected static extern uint SetEntriesInAcl(uint cCountOfExplicitEntries, IntPtr pListOfExplicitEntries, IntPtr OldAcl, out IntPtr NewAcl);
        [DllImport("advapi32.dll", SetLastError=true)]
        protected static extern bool InitializeSecurityDescriptor(IntPtr pSecurityDescriptor, uint dwRevision);
        [DllImport("advapi32.dll", SetLastError=true)]
        protected static extern bool SetSecurityDescriptorDacl(IntPtr pSecurityDescriptor, bool bDaclPresent, IntPtr pDacl, bool bDaclDefaulted);
        [DllImport("advapi32.dll", SetLastError=true)]
        protected static extern bool AllocateAndInitializeSid(IntPtr pIdentifierAuthority, byte nSubAuthorityCount, uint dwSubAuthority0, uint dwSubAuthority1, uint dwSubAuthority2, uint dwSubAuthority3, uint dwSubAuthority4, uint dwSubAuthority5, uint dwSubAuthority6, uint dwSubAuthority7, out IntPtr pSid);
        [DllImport("advapi32.dll")]
        protected static extern void FreeSid(IntPtr pSid);

        /// <summary>
        /// Builds an ACL with one explicit-access entry whose trustee is a SID made from the
        /// six-byte authority in buffer, puts it in a security descriptor and passes that
        /// descriptor to CreateMutex. The finally block releases the unmanaged buffers, the SID and
        /// the ACL whether or not a step throws; only the returned Mutex keeps a resource, its
        /// native handle. Any failing step throws ApplicationException with its error code.
        /// </summary>
        protected static Mutex CreateMutexForEveryone(bool initiallyOwned, string name, out bool createdNew)
        {
            IntPtr mutexHandle;
            IntPtr acl;
            IntPtr authority;
            IntPtr explicitAccess;
            IntPtr securityDescriptor;
            IntPtr securityAttributes;
            // Starts at zero so the finally block can tell whether a SID was allocated and must be
            // freed.
            IntPtr sid = IntPtr.Zero;
            byte[] buffer = new byte[] { 0, 0, 0, 0, 0, 1 };
            mutexHandle = IntPtr.Zero;
            acl = IntPtr.Zero;
            // The byte sizes and the field offsets written below follow the process pointer size,
            // so the buffer sizes and the WriteIntPtr offsets change together.
            bool is64 = IntPtr.Size == 8;
            // Plain heap blocks that the native calls read; none of them is needed once
            // CreateMutex has returned.
            authority = Marshal.AllocHGlobal(6);
            explicitAccess = Marshal.AllocHGlobal(is64 ? 0x30 : 0x20);
            securityDescriptor = Marshal.AllocHGlobal(is64 ? 40 : 20);
            securityAttributes = Marshal.AllocHGlobal(is64 ? 24 : 12);
            Mutex mutex = null;
            try
            {
                Marshal.Copy(buffer, 0, authority, 6);
                // The count is 1, so only the first sub-authority value, 0, is used and the
                // remaining arguments are ignored.
                if (!AllocateAndInitializeSid(authority, 1, 0, 0, 0, 0, 0, 0, 0, 0, out sid))
                {
                    // Reset so the finally block does not hand an undefined pointer to FreeSid.
                    sid = IntPtr.Zero;
                    throw new ApplicationException("AllocateAndInitializeSid failed.(" + GetLastError() + ")");
                }
                // These fields fill one explicit-access entry, and the SID written last
                // is the trustee. The entry must be complete before SetEntriesInAcl reads it.
                Marshal.WriteInt32(explicitAccess, 0, 0x1f0001);
                Marshal.WriteInt32(explicitAccess, 4, 2);
                Marshal.WriteInt32(explicitAccess, 8, 0);
                Marshal.WriteIntPtr(explicitAccess, is64 ? 0x10 : 12, IntPtr.Zero);
                Marshal.WriteInt32(explicitAccess, is64 ? 0x18 : 0x10, 0);
                Marshal.WriteInt32(explicitAccess, is64 ? 0x1c : 20, 0);
                Marshal.WriteInt32(explicitAccess, is64 ? 0x20 : 0x18, 5);
                Marshal.WriteIntPtr(explicitAccess, is64 ? 0x28 : 0x1c, sid);
                // SetEntriesInAcl returns its error code directly instead of setting the last
                // error, so result itself is reported. With IntPtr.Zero as the old ACL, the new
                // ACL holds only this one entry, and it is allocated by the call and later
                // released with LocalFree.
                uint result = SetEntriesInAcl(1, explicitAccess, IntPtr.Zero, out acl);
                if (result != 0)
                {
                    // Cleared so the finally block skips LocalFree after a failed call.
                    acl = IntPtr.Zero;
                    throw new ApplicationException("SetEntriesInAcl failed.(" + result + ")");
                }
                if (!InitializeSecurityDescriptor(securityDescriptor, 1))
                {
                    throw new ApplicationException("InitializeSecurityDescriptor failed.(" + GetLastError() + ")");
                }
                // The descriptor points at acl rather than copying it, so acl must stay allocated
                // until CreateMutex has run; the finally block frees it only afterwards.
                if (!SetSecurityDescriptorDacl(securityDescriptor, true, acl, false))
                {
                    throw new ApplicationException("SetSecurityDescriptorDacl failed.(" + GetLastError() + ")");
                }
                // The first field is the structure length, 12 or 24. The last field, 0, means the handle
                // is not inheritable. The descriptor pointer must stay valid until CreateMutex
                // returns, and it does, because it is freed only in the finally block.
                Marshal.WriteInt32(securityAttributes, 0, is64 ? 24 : 12);
                Marshal.WriteIntPtr(securityAttributes, is64 ? 8 : 4, securityDescriptor);
                Marshal.WriteInt32(securityAttributes, is64 ? 16 : 8, 0);
                // If a mutex with this name already exists, the call opens that mutex instead of
                // failing.
                mutexHandle = CreateMutex(securityAttributes, initiallyOwned, name);
                if (mutexHandle == IntPtr.Zero)
                {
                    throw new ApplicationException("CreateMutex failed.(" + GetLastError() + ")");
                }
                // Read immediately after CreateMutex, before another call can overwrite the last
                // error; 0xb7 reports the mutex as already existing, and any other value counts as
                // newly created.
                if (Marshal.GetLastWin32Error() == 0xb7)
                {
                    createdNew = false;
                }
                else
                {
                    createdNew = true;
                }
                // The parameterless Mutex serves only as a wrapper whose handle is replaced by the
                // native one; ownsHandle true makes the SafeWaitHandle close that handle when the
                // Mutex is disposed or finalized.
                mutex = new Mutex();
                mutex.SafeWaitHandle = new SafeWaitHandle(mutexHandle, true);
            }
            finally
            {
                // Runs after success and after any throw above; the kernel object keeps its own
                // copy of the security settings, so freeing these blocks does not affect the
                // mutex.
                Marshal.FreeHGlobal(securityAttributes);
                Marshal.FreeHGlobal(securityDescriptor);
                if (acl != IntPtr.Zero)
                {
                    LocalFree(acl);
                }
                Marshal.FreeHGlobal(explicitAccess);
                if (sid != IntPtr.Zero)
                {
                    FreeSid(sid);
                }
                Marshal.FreeHGlobal(authority);
            }
            return mutex;
        }

        /// <summary>
        /// Used both as the DataSet table name and as the SQL table name in the generated select
        /// texts.
        /// </summary>
        public const string TableNameObject = "t_object";

        public const string TableNameContainment = "t_containment";

        /// <summary>
        /// The Global\ prefix puts the mutex in the global kernel namespace, so processes in
        /// different sessions share one mutex.
        /// </summary>
        public const string DatabaseAccessMutexName = @"Global\McrewServerDatabaseAccessMutex";

        /// <summary>
        /// Also serves as the lock object that serializes threads sharing this connection before
        /// the mutex is taken.
        /// </summary>
        protected OleDbConnection _Connection;
        /// <summary>
        /// Built lazily by Update or UpdateObject from the current select text, and set back to
        /// null whenever that text or the connection changes.
        /// </summary>
        protected OleDbCommandsHolder _CmdHolderObject;
        protected OleDbCommandsHolder _CmdHolderContainment;

        /// <summary>
        /// Null until Read runs; TableObject and TableContainment call Read on first access.
        /// </summary>
        protected DataSet _DataSet;
        /// <summary>
        /// Set once by the static constructor and shared by every instance and by the static
        /// ExecuteSelectCommand.
        /// </summary>
        public static Mutex DbAccessMutex;

        /// <summary>
        /// An abandoned mutex is still acquired by the waiting thread.
        /// </summary>
        private static bool AcquireDbMutex()
        {
            try
            {
                // WaitOne has no timeout, so the caller blocks here until another thread or
                // process releases the mutex.
                return DbAccessMutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
                // The exception still gives ownership to this thread, so returning true lets the
                // caller continue and release the mutex in its finally block.
                return true;
            }
        }

        /// <summary>
        /// Runs once before the type is first used; if mutex creation throws, later uses of the
        /// type fail with TypeInitializationException.
        /// </summary>
        static DbReaderWriter()
        {
            bool createdNew;
            // Not initially owned, so no thread holds the mutex until AcquireDbMutex is called.
            DbAccessMutex = CreateMutexForEveryone(false, DatabaseAccessMutexName, out createdNew);
            if (createdNew)
            {
                Trace.WriteLine("Create database mutex.");
            }
            else
            {
                Trace.WriteLine("Open database mutex.");
            }
        }

        /// <summary>
        /// Empty means not yet chosen; UpdateSelectCommand replaces an empty text with the default
        /// on first use.
        /// </summary>
        protected string _SelectCommandTextObject = "";
        protected string _SelectCommandTextContainment = "";

        public DbReaderWriter()
        {
        }

        /// <summary>
        /// Only stores the connection; nothing is read until Read, Refresh or a table property
        /// runs.
        /// </summary>
        public DbReaderWriter(OleDbConnection connection)
        {
            this._Connection = connection;
        }

        /// <summary>
        /// A null or blank argument keeps the cached text, and a blank cached text falls back to
        /// all columns of the table with no join, filter or sort, for example "SELECT t_object.*
        /// FROM t_object". A text that differs from the cached one clears that table's command
        /// holder, so the next Update rebuilds its commands from the new text.
        /// </summary>
        protected void UpdateSelectCommand(string selectObject, string selectContainment)
        {
            if (selectObject == null || selectObject.Trim().Length <= 0)
            {
                selectObject = _SelectCommandTextObject;
                if (selectObject == null || selectObject.Trim().Length <= 0)
                {
                    selectObject = CreateSelectCommandText(TableNameObject, TableNameContainment, "", "");
                }
            }
            if (selectContainment == null || selectContainment.Length <= 0)
            {
                selectContainment = _SelectCommandTextContainment;
                if (selectContainment == null || selectContainment.Trim().Length <= 0)
                {
                    selectContainment = CreateSelectCommandText(TableNameContainment, TableNameObject, "", "");
                }
            }
            // Compared by string value, so an equal text keeps the existing holder and its
            // commands.
            if (selectObject != _SelectCommandTextObject)
            {
                _CmdHolderObject = null;
                _SelectCommandTextObject = selectObject;
            }
            if (selectContainment != _SelectCommandTextContainment)
            {
                _CmdHolderContainment = null;
                _SelectCommandTextContainment = selectContainment;
            }
        }

        /// <summary>
        /// Replaces _DataSet with a new one, which drops any unsaved changes. Both tables are
        /// filled under a single mutex hold, so no other mutex user can write between the two
        /// fills.
        /// </summary>
        protected void Read()
        {
            OleDbDataAdapter adapterObject;
            OleDbDataAdapter adapterContainment;

            if (_Connection == null)
            {
                throw (new InvalidOperationException("Database connection is not set."));
            }

            // Empty arguments keep the cached texts and only fill in defaults where none is set.
            UpdateSelectCommand("", "");

            _DataSet = new DataSet();

            // The lock serializes threads and the named mutex serializes processes; every method
            // here takes them in this same order.
            lock (_Connection)
            {
                if (AcquireDbMutex())
                {
                    try
                    {
                        // t_object
                        adapterObject = new OleDbDataAdapter(_SelectCommandTextObject, _Connection);
                        adapterObject.Fill(_DataSet, TableNameObject);

                        // t_containment
                        adapterContainment = new OleDbDataAdapter(_SelectCommandTextContainment, _Connection);
                        adapterContainment.Fill(_DataSet, TableNameContainment);
                    }
                    finally
                    {
                        // Released on the thread that acquired it, as a Mutex requires, and also
                        // when Fill throws.
                        DbAccessMutex.ReleaseMutex();
                    }
                }
                else
                {
                    throw new InvalidOperationException("Database mutex cannot lock.");
                }
            }
        }

        /// <summary>
        /// A full reload, so unsaved changes in the current DataSet are discarded.
        /// </summary>
        public void Refresh()
        {
            Read();
        }

        /// <summary>
        /// Writes pending changes of _DataSet, which must have been filled by Read, to t_object
        /// first and then to t_containment under one mutex hold. If the t_object step throws
        /// anything other than the handled concurrency case, t_containment is not written.
        /// </summary>
        public void Update()
        {
            if (_Connection == null)
            {
                throw (new InvalidOperationException("Database connection is not set."));
            }

            // These texts are set by Read, by the select properties or by the filter setters;
            // Update does not apply defaults itself.
            if (_SelectCommandTextObject == null || _SelectCommandTextObject.Trim().Length <= 0
                || _SelectCommandTextContainment == null || _SelectCommandTextContainment.Trim().Length <= 0)
            {
                throw (new InvalidOperationException("Select command is not set."));
            }

            OleDbDataAdapter adapterObject;
            DataSet dataSetObject;

            OleDbDataAdapter adapterContainment;
            DataSet dataSetContainment;

            lock (_Connection)
            {
                if (AcquireDbMutex())
                {
                    try
                    {
                        // Each holder is built on first use from the cached select text and reused
                        // until UpdateSelectCommand or the Connection setter clears it.
                        if (_CmdHolderObject == null)
                        {
                            _CmdHolderObject = new OleDbCommandsHolder(_SelectCommandTextObject, _Connection);
                        }
                        if (_CmdHolderContainment == null)
                        {
                            _CmdHolderContainment = new OleDbCommandsHolder(_SelectCommandTextContainment, _Connection);
                        }

                        // t_object
                        adapterObject = new OleDbDataAdapter();
                        // The adapter gets its commands from the holder, and OnRowUpdatedObject
                        // copies each new identity into the inserted row as the adapter writes it.
                        try
                        {
                            _CmdHolderObject.SetAdapterCommands(adapterObject);
                            adapterObject.RowUpdated += new OleDbRowUpdatedEventHandler(OnRowUpdatedObject);
                            adapterObject.Update(_DataSet, TableNameObject);
                        }
                        catch (DBConcurrencyException)
                        {
                            // テーブルオブジェクト側で 主キー重複ならロード後に変更して行う
                            dataSetObject = _DataSet.GetChanges(DataRowState.Added);
                            // GetChanges(Added) returns null when nothing was added. The retry
                            // runs only if t_object has no modified or deleted rows, so it handles
                            // inserts alone; otherwise the exception is rethrown unchanged.
                            if (dataSetObject == null || _DataSet.Tables[TableNameObject].GetChanges(DataRowState.Modified | DataRowState.Deleted) != null)
                            {
                                throw;
                            }
                            // The retry uses a new adapter wired like the first and writes the
                            // copy made by GetChanges instead of _DataSet.
                            adapterObject = new OleDbDataAdapter();
                            _CmdHolderObject.SetAdapterCommands(adapterObject);
                            adapterObject.RowUpdated += new OleDbRowUpdatedEventHandler(OnRowUpdatedObject);
                            adapterObject.Update(dataSetObject, TableNameObject);
                            // Rejecting changes removes the added rows from the in-memory table,
                            // so the rows just inserted show up again only after the next Read or
                            // Refresh.
                            _DataSet.Tables[TableNameObject].RejectChanges();
                        }

                        // t_containment
                        adapterContainment = new OleDbDataAdapter();
                        // Same steps as for t_object, with OnRowUpdatedContainment setting the
                        // containment ID of each inserted row.
                        try
                        {
                            _CmdHolderContainment.SetAdapterCommands(adapterContainment);
                            adapterContainment.RowUpdated += new OleDbRowUpdatedEventHandler(OnRowUpdatedContainment);
                            adapterContainment.Update(_DataSet, TableNameContainment);
                        }
                        catch (DBConcurrencyException)
                        {
                            // テーブルコンテインメント側で 主キー重複ならロード後に変更して行う
                            dataSetContainment = _DataSet.GetChanges(DataRowState.Added);
                            // Same insert-only rule as for t_object, checked against the
                            // t_containment table.
                            if (dataSetContainment == null || _DataSet.Tables[TableNameContainment].GetChanges(DataRowState.Modified | DataRowState.Deleted) != null)
                            {
                                throw;
                            }
                            adapterContainment = new OleDbDataAdapter();
                            _CmdHolderContainment.SetAdapterCommands(adapterContainment);
                            adapterContainment.RowUpdated += new OleDbRowUpdatedEventHandler(OnRowUpdatedContainment);
                            adapterContainment.Update(dataSetContainment, TableNameContainment);
                            _DataSet.Tables[TableNameContainment].RejectChanges();
                        }
                    }
                    finally
                    {
                        DbAccessMutex.ReleaseMutex();
                    }
                }
                else
                {
                    throw new InvalidOperationException("Database mutex cannot lock.");
                }
            }
        }

        /// <summary>
        /// Update Data in t_objectTable only.
        /// </summary>
        public void UpdateObject()
        {
            // Runs the t_object half of Update only; changes to t_containment stay pending in
            // _DataSet.
            if (_Connection == null)
            {
                throw (new InvalidOperationException("Database connection is not set."));
            }

            // Only the object select text is required, because the containment holder is never
            // used here.
            if (_SelectCommandTextObject == null || _SelectCommandTextObject.Trim().Length <= 0)
            {
                throw (new InvalidOperationException("Select command is not set."));
            }

            OleDbDataAdapter adapterObject;
            DataSet dataSetObject;

            lock (_Connection)
            {
                if (AcquireDbMutex())
                {
                    try
                    {
                        if (_CmdHolderObject == null)
                        {
                            _CmdHolderObject = new OleDbCommandsHolder(_SelectCommandTextObject, _Connection);
                        }

                        // t_object
                        adapterObject = new OleDbDataAdapter();
                        try
                        {
                            _CmdHolderObject.SetAdapterCommands(adapterObject);
                            adapterObject.RowUpdated += new OleDbRowUpdatedEventHandler(OnRowUpdatedObject);
                            adapterObject.Update(_DataSet, TableNameObject);
                        }
                        catch (DBConcurrencyException)
                        {
                            // テーブル側で 主キー重複ならロード後に変更して行う
                            dataSetObject = _DataSet.GetChanges(DataRowState.Added);
                            // Same insert-only retry as in Update.
                            if (dataSetObject == null || _DataSet.Tables[TableNameObject].GetChanges(DataRowState.Modified | DataRowState.Deleted) != null)
                            {
                                throw;
                            }
                            adapterObject = new OleDbDataAdapter();
                            _CmdHolderObject.SetAdapterCommands(adapterObject);
                            adapterObject.RowUpdated += new OleDbRowUpdatedEventHandler(OnRowUpdatedObject);
                            adapterObject.Update(dataSetObject, TableNameObject);
                            _DataSet.Tables[TableNameObject].RejectChanges();
                        }
                    }
                    finally
                    {
                        DbAccessMutex.ReleaseMutex();
                    }
                }
                else
                {
                    throw new InvalidOperationException("Database mutex cannot lock.");
                }
            }
        }

        protected void OnRowUpdatedObject(object sender, OleDbRowUpdatedEventArgs args)
        {
            OleDbConnection con;

            if (args.StatementType == StatementType.Insert)
            {
                con = args.Command.Connection;

                OleDbCommand cmd;
                int newID;
                lock (con)
                {
                    cmd = new OleDbCommand("SELECT @@IDENTITY", con);
                    newID = (int)cmd.ExecuteScalar();
                    args.Row[PropertyID.ObjectID.ColumnName] = newID;
                }
            }
        }

        /// <summary>
        /// Same as OnRowUpdatedObject, but writes the identity into the column named by
        /// PropertyID.ContainmentID.
        /// </summary>
        protected void OnRowUpdatedContainment(object sender, OleDbRowUpdatedEventArgs args)
        {
            OleDbConnection con;

            if (args.StatementType == StatementType.Insert)
            {
                con = args.Command.Connection;

                OleDbCommand cmd;
                int newID;
                lock (con)
                {
                    cmd = new OleDbCommand("SELECT @@IDENTITY", con);
                    newID = (int)cmd.ExecuteScalar();
                    args.Row[PropertyID.ContainmentID.ColumnName] = newID;
                }
            }
        }

        /// <summary>
        /// Selects every column of basicTable; for example ("t_object", "t_containment", "", "")
        /// gives "SELECT t_object.* FROM t_object".
        /// </summary>
        protected string CreateSelectCommandText(string basicTable, string additionalTable, string where, string order)
        {
            return CreateSelectCommandText(basicTable + ".*", basicTable, additionalTable, where, order);
        }

        /// <summary>
        /// The join with additionalTable is added only when its name occurs as a substring of where
        /// or order. For example, basicTable "t_object", additionalTable "t_containment" and where
        /// "t_containment.ParentID = 3" give "SELECT t_object.* FROM t_object INNER JOIN
        /// t_containment ON ... WHERE t_containment.ParentID = 3", with the ON condition taken from
        /// Filter.GetChildIDContainmentFilter. A null where or order throws NullReferenceException,
        /// so callers pass empty strings for none.
        /// </summary>
        protected string CreateSelectCommandText(string selectColumn, string basicTable, string additionalTable, string where, string order)
        {
            StringBuilder command = new StringBuilder();

            bool useAdditionalTable = false;
            if (where.Length > 0
                && where.IndexOf(additionalTable) >= 0)
            {
                useAdditionalTable = true;
            }
            if (order.Length > 0
                && order.IndexOf(additionalTable) >= 0)
            {
                useAdditionalTable = true;
            }

            command.Append("SELECT " + selectColumn + " FROM " + basicTable);
            if (useAdditionalTable)
            {
                command.Append(" INNER JOIN " + additionalTable + " ON " + Filter.GetChildIDContainmentFilter());
            }
            if (where.Length > 0)
            {
                command.Append(" WHERE " + where);
            }
            if (order.Length > 0)
            {
                command.Append(" ORDER BY " + order);
            }

            return command.ToString();
        }

        /// <summary>
        /// 指定の列を取得する
        /// selectColumnは SELECT の後ろの文字列
        /// 例:"SUM(t_object.FileSize)"
        /// </summary>
        public void GetSelectColumn(DataTable dataTable, string selectColumn)
        {
            if (_Connection == null)
            {
                throw (new InvalidOperationException("Database connection is not set."));
            }

            // Makes sure a select text exists, so the FROM clause below carries the current join
            // and filter.
            UpdateSelectCommand("", "");

            // FROM 以下
            string after = "";
            // Keeps the text from the first "FROM" up to "ORDER", so the new query uses the same
            // join and WHERE but no sort. For example, "SELECT t_object.* FROM t_object WHERE x=1
            // ORDER BY y" with column "SUM(t_object.FileSize)" becomes "SELECT
            // SUM(t_object.FileSize) FROM t_object WHERE x=1 ". With no FROM found, after stays
            // empty and only the column expression is selected.
            int beginFrom = _SelectCommandTextObject.IndexOf("FROM");
            if (beginFrom >= 0)
            {
                int beginOrder = _SelectCommandTextObject.IndexOf("ORDER");
                if (beginOrder >= 0)
                {
                    after = _SelectCommandTextObject.Substring(beginFrom, beginOrder - beginFrom);
                }
                else
                {
                    after = _SelectCommandTextObject.Substring(beginFrom);
                }
            }

            string SelectCommand = "SELECT " + selectColumn + (" " + after);
            // Rows are added to the caller's DataTable under the same lock and mutex that Read
            // uses.
            ExecuteSelectCommand(SelectCommand, _Connection, dataTable);
        }


        /// <summary>
        /// Static, so it needs no instance, but it still takes the shared mutex.
        /// </summary>
        public static void ExecuteSelectCommand(string selectCommandText, OleDbConnection selectConnection, DataTable dataTable)
        {
            OleDbDataAdapter adapterObject = new OleDbDataAdapter(selectCommandText, selectConnection);
            ExecuteSelectCommand(adapterObject, dataTable);
        }

        /// <summary>
        /// Locks the adapter's own connection object, which matches the instance lock when the same
        /// connection is used, and fills the caller's table within one mutex hold.
        /// </summary>
        public static void ExecuteSelectCommand(OleDbDataAdapter selectAdapter, DataTable dataTable)
        {
            lock (selectAdapter.SelectCommand.Connection)
            {
                if (AcquireDbMutex())
                {
                    try
                    {
                        selectAdapter.Fill(dataTable);
                    }
                    finally
                    {
                        DbAccessMutex.ReleaseMutex();
                    }
                }
                else
                {
                    throw new InvalidOperationException("Database mutex cannot lock.");
                }
            }
        }

        /// <summary>
        /// オブジェクトテーブルの指定列の累計値を返します
        /// 指定列はInt32としてマーシャルされます
        /// 
        /// 主にオブジェクト数、フォルダ数をカウントを取るのが目的です。
        /// AddBatchFilter()、AddNotDeletedFilter()を呼ぶと
        /// 該当するオブジェクト、コンテインメントがのみカウントしますので、
        /// 特定のコンテナ以下の累計値が取れます。
        /// </summary>
        public int GetSumOfIntColumn(string columnName)
        {
            // Reads the first cell of the one-row SUM result and narrows it to int. The provider
            // may return the sum as double, Int64 or Int32, and each type has its own branch; any
            // other type, including DBNull when no row matches, gives 0. A double is truncated
            // toward zero.
            DataTable dataTable = new DataTable();
            string column = "SUM(t_object." + columnName + ")";
            GetSelectColumn(dataTable, column);
            if (dataTable.Columns.Count >= 0 && dataTable.Rows.Count >= 0)
            {
                object data = dataTable.Rows[0][0];
                if (data.GetType() == typeof(double))
                {
                    return (int)(double)data;
                }
                else if (data.GetType() == typeof(System.Int64))
                {
                    return (int)(System.Int64)data;
                }
                else if (data.GetType() == typeof(Int32))
                {
                    return Convert.ToInt32((Int32)data);
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// オブジェクトテーブルの指定列の累計値を返します
        /// 指定列はLongとしてマーシャルされます
        /// 
        /// 主にファイルサイズをカウントを取るのが目的です。
        /// AddBatchFilter()、AddNotDeletedFilter()を呼ぶと
        /// 該当するオブジェクト、コンテインメントがのみカウントしますので、
        /// 特定のコンテナ以下の累計値が取れます。
        /// </summary>
        public Int64 GetSumOfLongColumn(string columnName)
        {
            // Same steps as GetSumOfIntColumn, but the result is widened to Int64, so a file-size
            // total beyond the Int32 range survives when the provider returns Int64 or double.
            DataTable dataTable = new DataTable();
            string column = "SUM(t_object." + columnName + ")";
            GetSelectColumn(dataTable, column);
            if (dataTable.Columns.Count >= 0 && dataTable.Rows.Count >= 0)
            {
                object data = dataTable.Rows[0][0];
                if (data.GetType() == typeof(double))
                {
                    return (System.Int64)(double)data;
                }
                else if (data.GetType() == typeof(System.Int64))
                {
                    return Convert.ToInt64((System.Int64)data);
                }
                else if (data.GetType() == typeof(Int32))
                {
                    return Convert.ToInt64((Int32)data);
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Setting a connection drops the DataSet and both command holders, which belong to the old
        /// connection, but keeps the select texts; the next table access reads again.
        /// </summary>
        public OleDbConnection Connection
        {
            get
            {
                return _Connection;
            }
            set
            {
                _Connection = value;
                _DataSet = null;
                _CmdHolderObject = null;
                _CmdHolderContainment = null;
            }
        }

        /// <summary>
        /// Reads lazily on first access and then returns the same table until Refresh runs or the
        /// connection changes.
        /// </summary>
        public DataTable TableObject
        {
            get
            {
                if (_DataSet == null)
                {
                    Read();
                }
                return _DataSet.Tables[TableNameObject];
            }
        }

        /// <summary>
        /// Shares one DataSet with TableObject, so reading through either property fills both
        /// tables.
        /// </summary>
        public DataTable TableContainment
        {
            get
            {
                if (_DataSet == null)
                {
                    Read();
                }
                return _DataSet.Tables[TableNameContainment];
            }
        }

        /// <summary>
        /// The getter applies defaults first, so it never returns an empty text. The setter keeps
        /// the containment text, clears the object holder only if the text changes, and does not
        /// reload; the new text takes effect at the next Read or Refresh.
        /// </summary>
        public string SelectCommandTextObject
        {
            get
            {
                UpdateSelectCommand("", "");
                return _SelectCommandTextObject;
            }
            set
            {
                UpdateSelectCommand(value, "");
            }
        }

        /// <summary>
        /// Works like SelectCommandTextObject, for the containment text.
        /// </summary>
        public string SelectCommandTextContainment
        {
            get
            {
                UpdateSelectCommand("", "");
                return _SelectCommandTextContainment;
            }
            set
            {
                UpdateSelectCommand("", value);
            }
        }

        /// <summary>
        /// filter becomes the WHERE clause and sort the ORDER BY clause, and a join to
        /// t_containment is added when either one mentions that table; the loaded rows change only
        /// at the next Read or Refresh.
        /// </summary>
        public void SetObjectFilterAndSort(string filter, string sort)
        {
            this.SelectCommandTextObject = CreateSelectCommandText(TableNameObject, TableNameContainment, filter, sort);
        }

        /// <summary>
        /// Same as SetObjectFilterAndSort for t_containment, joining t_object when filter or sort
        /// mentions it.
        /// </summary>
        public void SetContainmentFilterAndSort(string filter, string sort)
        {
            this.SelectCommandTextContainment = CreateSelectCommandText(TableNameContainment, TableNameObject, filter, sort);
        }
    }
}
