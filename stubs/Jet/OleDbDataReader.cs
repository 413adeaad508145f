// Stand-in for the Jet OLE DB provider (System.Data.OleDb's OleDbDataReader): the rows of one SELECT on the
// SQLite database, read forward. Column names are matched ignoring case, as Jet does.
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbDataReader
	{
		private string[] _names;
		private Type[] _types;
		private List<object[]> _rows = new List<object[]>();
		private int _position = -1;
		private bool _closed = false;

		internal OleDbDataReader(SqliteDataReader reader)
		{
			_names = new string[reader.FieldCount];
			_types = new Type[reader.FieldCount];
			for (int i = 0; i < reader.FieldCount; i++)
			{
				_names[i] = reader.GetName(i);
				_types[i] = reader.GetFieldType(i);
			}
			// All rows are copied into memory here, unlike System.Data.OleDb, whose reader fetches
			// each row from the provider as Read is called.
			while (reader.Read())
			{
				object[] values = new object[reader.FieldCount];
				reader.GetValues(values);
				_rows.Add(values);
			}
		}

		public bool HasRows
		{
			get { return _rows.Count > 0; }
		}

		internal int FieldCount
		{
			get { return _names.Length; }
		}

		public object this[int ordinal]
		{
			get { return GetValue(ordinal); }
		}

		public object this[string name]
		{
			get { return GetValue(GetOrdinal(name)); }
		}

		public bool Read()
		{
			if (_closed) throw new InvalidOperationException("Read: the reader is closed.");
			if (_position < _rows.Count) _position++;
			return _position < _rows.Count;
		}

		internal string GetName(int ordinal)
		{
			return _names[ordinal];
		}

		internal Type GetFieldType(int ordinal)
		{
			return _types[ordinal];
		}

		private int GetOrdinal(string name)
		{
			for (int i = 0; i < _names.Length; i++)
			{
				if (string.Equals(_names[i], name, StringComparison.OrdinalIgnoreCase)) return i;
			}
			throw new IndexOutOfRangeException(name);
		}

		private object GetValue(int ordinal)
		{
			if (_closed || _position < 0 || _position >= _rows.Count)
				throw new InvalidOperationException("The reader is not on a row.");
			return _rows[_position][ordinal];
		}

		public void Close()
		{
			_closed = true;
		}
	}
}
