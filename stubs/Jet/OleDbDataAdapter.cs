// Stand-in for the Jet OLE DB provider (System.Data.OleDb's OleDbDataAdapter): Fill runs its SELECT on the
// SQLite database and copies the rows into a DataTable (in a DataSet, the table "Table").
using System;
using System.Data;

namespace System.Data.OleDb
{
	public sealed class OleDbDataAdapter
	{
		private OleDbCommand _selectCommand;

		public OleDbDataAdapter(OleDbCommand selectCommand)
		{
			_selectCommand = selectCommand;
		}

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			_selectCommand = new OleDbCommand(selectCommandText, selectConnection);
		}

		public int Fill(DataSet dataSet)
		{
			DataTable table = dataSet.Tables.Contains("Table") ? dataSet.Tables["Table"] : dataSet.Tables.Add("Table");
			return Fill(table);
		}

		public int Fill(DataTable dataTable)
		{
			OleDbDataReader reader = _selectCommand.ExecuteReader();
			for (int i = 0; i < reader.FieldCount; i++)
			{
				if (!dataTable.Columns.Contains(reader.GetName(i)))
					dataTable.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
			}
			int count = 0;
			while (reader.Read())
			{
				DataRow row = dataTable.NewRow();
				for (int i = 0; i < reader.FieldCount; i++)
					row[reader.GetName(i)] = reader[i];
				dataTable.Rows.Add(row);
				count++;
			}
			reader.Close();
			return count;
		}
	}
}
