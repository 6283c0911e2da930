/*
 * Derives update, insert and delete commands from one select command with OleDbCommandBuilder and
 * installs all four on a data adapter. The derived commands are built once, in the constructor, so
 * later edits to the select text do not reach them.
 */
using System;
using System.Data.OleDb;

namespace NordaLio.MusicServer.Library.McDatabase
{
	#region class OleDbCommandsHolder

	public class OleDbCommandsHolder
	{
		#region Members

		protected OleDbCommand _SelectCommand;
		
		protected OleDbCommand _UpdateCommand;
		
		protected OleDbCommand _InsertCommand;
		
		protected OleDbCommand _DeleteCommand;

		#endregion

		#region Constructor

		public OleDbCommandsHolder(OleDbCommand selectCommand)
		{
			_SelectCommand = selectCommand;

			BuildDbCommands();
		}

		public OleDbCommandsHolder(string selectCommandText, OleDbConnection connection)
		{
			_SelectCommand = new OleDbCommand(selectCommandText, connection);

			BuildDbCommands();
		}
		
		#endregion

		#region Public

		public void SetAdapterCommands(OleDbDataAdapter dataAdapter)
		{
			// Refuses a holder with no select command; this is also the only case in which the
			// other three commands stay null.
			if (_SelectCommand == null)
			{
				throw new InvalidOperationException("SelectCommand is not set.");
			}

			dataAdapter.SelectCommand = _SelectCommand;
			dataAdapter.UpdateCommand = _UpdateCommand;
			dataAdapter.InsertCommand = _InsertCommand;
			dataAdapter.DeleteCommand = _DeleteCommand;
		}

		#endregion

		#region Protected

		protected void BuildDbCommands()
		{
			_UpdateCommand = null;
			_InsertCommand = null;
			_DeleteCommand = null;

			if (_SelectCommand != null)
			{
				OleDbCommandBuilder dataBuilder;
				// Locks on the connection object so builders sharing it do not overlap. The select
				// command must have a connection, since lock on null throws.
				lock(_SelectCommand.Connection)
				{
					dataBuilder = new OleDbCommandBuilder();
					dataBuilder.DataAdapter = new OleDbDataAdapter(_SelectCommand);
					
					// The builder reads the select's schema to generate these commands; it throws
					// if that result has no key column.
					_UpdateCommand = dataBuilder.GetUpdateCommand();
					_InsertCommand = dataBuilder.GetInsertCommand();
					_DeleteCommand = dataBuilder.GetDeleteCommand();
				}
			}
		}

		#endregion

		#region Propeties

		public OleDbCommand SelectCommand
		{
			get
			{
				return _SelectCommand;
			}
		}

		public OleDbCommand UpdateCommand
		{
			get
			{
				return _UpdateCommand;
			}
		}

		public OleDbCommand InsertCommand
		{
			get
			{
				return _InsertCommand;
			}
		}

		public OleDbCommand DeleteCommand
		{
			get
			{
				return _DeleteCommand;
			}
		}
		#endregion
	}

	#endregion
}
