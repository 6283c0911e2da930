/*
 * Wraps a DataRow and reads or writes its columns by PropertyID.ColumnName, turning DBNull into
 * null on read and null into DBNull on write. Without a row, reads return null, writes are skipped
 * and IsNull reports true.
 */
using System;
using System.Data;

namespace NordaLio.MusicServer.Library.McDatabase
{
	#region class PropertyCollection

	public class PropertyCollection
	{
		#region Members

		protected DataRow _Row;

		#endregion

		#region Constructor

		public PropertyCollection()
		{
			_Row = null;
		}

		public PropertyCollection(DataRow row)
		{
			_Row = row;
		}
		
		#endregion

		#region Protected

		protected object GetProperty(PropertyID propertyID)
		{
			if (_Row != null)
			{
				object val = _Row[propertyID.ColumnName];
				// The column must exist, because a missing name makes the DataRow indexer throw,
				// whereas IsNull returns true for it.
				return (Type.GetTypeCode(val.GetType()).Equals(TypeCode.DBNull)) ? null : val;
			}
			else
			{
				return null;
			}
		}

		protected void SetProperty(PropertyID propertyID, object value)
		{
			// Checked before the row, so a read-only property throws even when no row is held.
			if (propertyID.ReadOnly == true)
			{
				throw new ArgumentException(propertyID.ColumnName + " is readonly.", "propertyID");
			}

			if (_Row != null)
			{
				_Row.BeginEdit();
				
				if (value == null)
				{
					_Row[propertyID.ColumnName] = System.DBNull.Value;
				}
				else
				{
					_Row[propertyID.ColumnName] = value;
				}

				_Row.EndEdit();
			}
		}

		#endregion

		#region Indexer

		public object this[PropertyID propertyID]
		{
			get
			{
				return GetProperty(propertyID);
			}
			set
			{
				SetProperty(propertyID, value);
			}
		}

		public bool IsNull(PropertyID propertyID)
		{
			if (_Row == null)
			{
				return true;
			}
			else
			{
				return (!(_Row.Table.Columns.Contains(propertyID.ColumnName)) || _Row.IsNull(propertyID.ColumnName));
			}
		}

		#endregion

		#region Propeties

		public DataRow Row
		{
			get
			{
				return _Row;
			}
		}

		#endregion
	}

	#endregion
}
