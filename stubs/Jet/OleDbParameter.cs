// Stand-in for the Jet OLE DB provider (System.Data.OleDb's OleDbParameter, OleDbParameterCollection and
// OleDbType): parameters are bound to the '?' marks of the SQL by their position; their names and types are not used.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Data.OleDb
{
	public enum OleDbType
	{
		VarChar
	}

	public sealed class OleDbParameter
	{
		private object _value;

		internal OleDbParameter(object value)
		{
			_value = value;
		}

		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>The value as SQLite stores it: null as NULL, enums as their number, a Guid as text.</summary>
		internal object SqliteValue
		{
			get
			{
				if (_value == null) return DBNull.Value;
				if (_value is Enum) return Convert.ToInt64(_value);
				if (_value is Guid) return _value.ToString();
				return _value;
			}
		}
	}

	public sealed class OleDbParameterCollection : IEnumerable
	{
		private List<OleDbParameter> _items = new List<OleDbParameter>();

		public OleDbParameter Add(string parameterName, OleDbType oleDbType)
		{
			return AddWithValue(parameterName, null);
		}

		public OleDbParameter AddWithValue(string parameterName, object value)
		{
			OleDbParameter parameter = new OleDbParameter(value);
			_items.Add(parameter);
			return parameter;
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}
}
