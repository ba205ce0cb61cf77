// Stand-in for the package ExcelDataReader.DataSet, which the registry doesn't serve: the one
// extension method that Form1 calls, written from its callers.
using System;
using System.Data;

namespace ExcelDataReader
{
	public static class ExcelDataReaderExtensions
	{
		// One DataTable per sheet, named after the sheet. Every row is data, the first one too;
		// the columns reach the widest row, and an empty cell is DBNull.
		public static DataSet AsDataSet(this IExcelDataReader reader)
		{
			DataSet dataSet = new DataSet();
			do
			{
				DataTable table = new DataTable(reader.Name);
				while (reader.Read())
				{
					while (table.Columns.Count < reader.FieldCount)
					{
						table.Columns.Add("", typeof(object));
					}
					DataRow row = table.NewRow();
					for (int i = 0; i < reader.FieldCount; i++)
					{
						row[i] = reader.GetValue(i) ?? DBNull.Value;
					}
					table.Rows.Add(row);
				}
				dataSet.Tables.Add(table);
			} while (reader.NextResult());
			return dataSet;
		}
	}
}
