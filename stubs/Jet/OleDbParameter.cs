// Stand-in for the Jet OLE DB provider (System.Data.OleDb's OleDbParameter, OleDbParameterCollection and
// OleDbType): parameters are bound to the '?' marks of the SQL by their position; their names are not used.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Data.OleDb
{
	public enum OleDbType
	{
		Empty = 0,
		SmallInt = 2,
		Integer = 3,
		Single = 4,
		Double = 5,
		Currency = 6,
		Date = 7,
		Boolean = 11,
		Variant = 12,
		Decimal = 14,
		TinyInt = 16,
		UnsignedTinyInt = 17,
		BigInt = 20,
		Guid = 72,
		Binary = 128,
		Char = 129,
		WChar = 130,
		DBDate = 133,
		DBTimeStamp = 135,
		VarChar = 200,
		LongVarChar = 201,
		VarWChar = 202,
		LongVarWChar = 203,
		VarBinary = 204,
		LongVarBinary = 205
	}

	public sealed class OleDbParameter
	{
		private string _name;
		private OleDbType _type = OleDbType.VarWChar;
		private object _value;

		public OleDbParameter()
		{
		}

		public OleDbParameter(string name, object value)
		{
			_name = name;
			_value = value;
		}

		public OleDbParameter(string name, OleDbType dataType)
		{
			_name = name;
			_type = dataType;
		}

		public string ParameterName
		{
			get { return _name; }
			set { _name = value; }
		}

		public OleDbType OleDbType
		{
			get { return _type; }
			set { _type = value; }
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

		public int Count
		{
			get { return _items.Count; }
		}

		public OleDbParameter this[int index]
		{
			get { return _items[index]; }
		}

		public OleDbParameter Add(OleDbParameter value)
		{
			_items.Add(value);
			return value;
		}

		public OleDbParameter Add(string parameterName, OleDbType oleDbType)
		{
			return Add(new OleDbParameter(parameterName, oleDbType));
		}

		public OleDbParameter AddWithValue(string parameterName, object value)
		{
			return Add(new OleDbParameter(parameterName, value));
		}

		public void Clear()
		{
			_items.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}
}
