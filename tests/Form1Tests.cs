/*
 * xUnit tests that drive Form1 through its static members, without showing the window. They load
 * workbooks from the data folder and place them in Form1's static import fields with their ready
 * flags. They then call run, which writes the SQLite file datatransformer2.db, and query that
 * file. Because the tests share Form1's static state and that one file, tests that change settings
 * copy them first and restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using ExcelDataReader;
using Xunit;

namespace excelDataTransformer2.Tests
{
	public class Form1Tests
	{
		// Reads a workbook in tests/data as the import handlers do.
		static DataSet readWorkbook(string name)
		{
			// The relative path resolves against the current directory, so the data folder must
			// sit beside the test output.
			using (var stream = File.Open(Path.Combine("data", name), FileMode.Open, FileAccess.Read))
			using (var reader = ExcelReaderFactory.CreateReader(stream))
			{
				return reader.AsDataSet();
			}
		}

		// Imports both workbooks, builds the tables through run and opens its database.
		static SQLiteConnection runTables(bool withLookupWorkbook)
		{
			Form1.theWholeExcelHAData = readWorkbook("praktijk.xlsx");
			Form1.theWholeExcelHADataReady = true;
			Form1.theWholeExcelPC300Data = readWorkbook("hulptabel.xlsx");
			// One lookup workbook fills both lookup data sets.
			Form1.theWholeExcelPCBuurtData = Form1.theWholeExcelPC300Data;
			// When this is false, run builds its built-in lookup tables, as
			// runWithoutLookupWorkbookBuildsBuiltInTables checks.
			Form1.theWholeExcelPC300DataReady = withLookupWorkbook;
			Form1.getTestExcelBool = true;
			// run is called like an event handler, with a null sender and null arguments.
			Form1.run(null, null);
			// Opens the same file that run wrote; the caller disposes the connection.
			return Form1.createConnection("Data Source=datatransformer2.db;Version=3;");
		}

		/// <summary>
		/// Joins each row's values with '|' so that a row compares as one string; for example, the
		/// values Centrum, PC300-A and 2 become "Centrum|PC300-A|2".
		/// </summary>
		static List<string> query(SQLiteConnection connection, string sql)
		{
			var rows = new List<string>();
			SQLiteCommand command = connection.CreateCommand();
			command.CommandText = sql;
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					var cells = new object[reader.FieldCount];
					reader.GetValues(cells);
					rows.Add(string.Join("|", cells));
				}
			}
			return rows;
		}

		[Fact]
		public void startDeletesOldDatabase()
		{
			// An empty file takes the place of an earlier database, which constructing the form
			// must delete.
			File.WriteAllText("datatransformer2.db", "");
			var form = new Form1();
			Assert.Equal("DataTransformer2", form.Text);
			Assert.False(File.Exists("datatransformer2.db"));
		}

		[Fact]
		public void changeUISwitchesLayoutAndBack()
		{
			var form = new Form1();
			// moveUI switches between two layouts, so a second call restores the first positions.
			form.moveUI(null, null);
			Assert.Equal(new Point(200, 50), Form1.importBT.Location);
			Assert.Equal(new Point(300, 50), Form1.HADataGridView.Location);
			form.moveUI(null, null);
			Assert.Equal(new Point(100, 50), Form1.importBT.Location);
			Assert.Equal(new Point(10250, 50), Form1.HADataGridView.Location);
		}

		[Fact]
		public void clearDataDeletesDatabase()
		{
			File.WriteAllText("datatransformer2.db", "");
			Assert.True(Form1.clearDB());
			Assert.False(File.Exists("datatransformer2.db"));
			// With no file left to delete, clearDB returns false.
			Assert.False(Form1.clearDB());
		}

		[Fact]
		public void runWithLookupWorkbookAndBuiltInScriptLeavesCounts()
		{
			using (var connection = runTables(true))
			{
				Form1.runDefaultSQLCode(connection);
				Form1.dropTables(connection);
				// The workbook's header row is read as data, so it is counted as the group
				// "buurt|pc300|1".
				Assert.Equal(new List<string> { "Centrum|PC300-A|2", "Noord|PC300-B|1", "buurt|pc300|1" },
					query(connection, "SELECT buurt, pc300, aantal FROM result ORDER BY buurt"));
				// After dropTables, the result table is the only table left.
				Assert.Equal(new List<string> { "result" }, query(connection, "SELECT name FROM sqlite_master"));
			}
		}

		[Fact]
		public void runWithoutLookupWorkbookBuildsBuiltInTables()
		{
			using (var connection = runTables(false))
			{
				Assert.Equal(new List<string> { "PC300CodeValue|0|PC300" }, query(connection, "SELECT * FROM PC300Data"));
				Assert.Equal(new List<string> { "0|0|buurt" }, query(connection, "SELECT * FROM PCBuurtData"));
			}
		}

		[Fact]
		public void runWithImportedScriptSetsColumnsAndDropList()
		{
			// Copies of the defaults, put back in finally so that later tests see them unchanged.
			var columns = new List<int>(Form1.neededColumsHAData);
			var dropList = new List<string>(Form1.privacyTableNames);
			Form1.importedSQLCommandLines = new List<string>
			{
				"changeVar:neededColumsHAData:2:0,1",
				"TABLENAMES:DROP:2:HuisArtsData,PCBuurtData",
				"CREATE TABLE namen AS SELECT HuisArtsData._1 AS naam, PC300Data._2 AS pc300 FROM HuisArtsData JOIN PC300Data ON PC300Data._0 = HuisArtsData._0;"
			};
			Form1.sqlCodeReady = true;
			try
			{
				using (var connection = runTables(true))
				{
					// The changeVar line takes effect during run, so HuisArtsData keeps only
					// columns 0 and 1.
					Assert.Equal(new List<string> { "_0", "_1" }, query(connection, "SELECT name FROM pragma_table_info('HuisArtsData')"));
					Form1.runImportedSQLCode(connection);
					Form1.dropTables(connection);
					// The imported drop list replaces the default one, so PC300Data survives.
					Assert.Equal(new List<string> { "PC300Data", "namen" }, query(connection, "SELECT name FROM sqlite_master ORDER BY name"));
					// A quote in a value is stored as '+'.
					Assert.Equal(new List<string> { "Jan|PC300-A", "Klaas|PC300-B", "Piet O+Brien|PC300-A", "kolom1|pc300" },
						query(connection, "SELECT naam, pc300 FROM namen ORDER BY naam"));
				}
			}
			finally
			{
				Form1.neededColumsHAData = columns;
				Form1.privacyTableNames = dropList;
				Form1.importedSQLCommandLines.Clear();
				Form1.sqlCodeReady = false;
			}
		}

		// Counts the rows that createPC300DataBase inserts from a sheet of the given length.
		static int insertedRows(int rowCount)
		{
			// Three untyped columns; the first holds the row index.
			var sheet = new DataTable();
			for (int column = 0; column < 3; column++)
			{
				sheet.Columns.Add();
			}
			for (int row = 0; row < rowCount; row++)
			{
				sheet.Rows.Add(row, "code", "pc300");
			}
			Form1.theWholeExcelPC300Data = new DataSet();
			Form1.theWholeExcelPC300Data.Tables.Add(sheet);
			// An in-memory database leaves the shared file untouched.
			using (var connection = Form1.createConnection("Data Source=:memory:"))
			{
				Form1.createPC300DataBase(connection);
				return int.Parse(query(connection, "SELECT COUNT(*) FROM PC300Data")[0]);
			}
		}

		[Fact]
		public void insertBatchesEndWithoutCommaAtBatchEndAndLastRow()
		{
			Assert.Equal(2, insertedRows(2));
			// Each count must come back unchanged, so no row is lost at the end of a batch or at
			// the end of the sheet.
			Assert.Equal(450, insertedRows(450));
		}

		[Fact]
		public void debugSQLCodeFlagWritesCreateTableToConsole()
		{
			// Console.Out is captured here and restored in finally.
			var console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				using (var connection = Form1.createConnection("Data Source=:memory:"))
				{
					Form1.importedSQLCommandLines = new List<string> { "changeVar:debugSQLCode:true" };
					// runChangeVariables reads importedSQLCommandLines and sets debugSQLCode from
					// the matching line.
					Form1.runChangeVariables();
					Form1.createTable(connection, new List<int> { 0, 1 }, new List<int>(), "aan");
					// With the flag on, createTable prints its statement, giving each listed
					// column the type STRING.
					Assert.Contains("CREATE TABLE aan(_0 STRING ,_1 STRING );", output.ToString());

					Form1.importedSQLCommandLines = new List<string> { "changeVar:debugSQLCode:false" };
					Form1.runChangeVariables();
					Form1.createTable(connection, new List<int> { 0 }, new List<int>(), "uit");
					Assert.DoesNotContain("uit", output.ToString());
				}
			}
			finally
			{
				Console.SetOut(console);
				// The flag is reset directly, so that a failed assertion cannot leave printing on
				// for other tests.
				Form1.debugSQLCode = false;
				Form1.importedSQLCommandLines.Clear();
			}
		}
	}
}
