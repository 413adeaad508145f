// Stand-in for the Jet OLE DB provider (System.Data.OleDb's OleDbException): the error raised when the
// database file cannot be opened or a statement fails in SQLite.
using System;
using System.Data.Common;

namespace System.Data.OleDb
{
	public sealed class OleDbException : DbException
	{
		public OleDbException(string message) : base(message)
		{
		}

		public OleDbException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
