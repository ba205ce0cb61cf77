/*
 * A Windows Forms tool that loads a practice Excel workbook, an optional two-sheet helper workbook
 * and an optional text file of SQL lines, and writes selected columns into a new SQLite file,
 * datatransformer2.db. All state sits in static fields: the import handlers fill DataSets, labels
 * and ready flags, and run later reads them. run deletes the old file, applies the settings lines
 * from the SQL file, creates and fills one table per loaded sheet, runs the SQL lines, drops the
 * listed tables and lets the user copy the file to a folder. Rows become quoted value tuples that
 * are sent in batches of maxNumberOfSqlCommands, one INSERT statement per batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using ExcelDataReader;

namespace excelDataTransformer2
{
	public partial class Form1 : Form
	{
		//main buttons
		public static Button UIBT = new Button();
		public static Button importBT = new Button();
		public static Button importCodeBT = new Button();
		public static Button runBT = new Button();
		public static Button importPC300BT = new Button();
		public static Button clearDBBT = new Button();

		//labels
		public static Label importLB = new Label();
		public static Label importCodeLB = new Label();
		public static Label importPC300LB = new Label();

		/// <summary>
		/// Filled by importSQL, one entry per text line; runChangeVariables reads the settings
		/// lines from it and runImportedSQLCode runs the rest.
		/// </summary>
		public static List<string> importedSQLCommandLines = new List<string>();

		public static DataGridView HADataGridView = new DataGridView();
		public static string TNameHAData = "HuisArtsData";
		/// <summary>
		/// Zero-based column indexes copied from the practice sheet; each index n becomes a table
		/// column named _n. A changeVar line can replace this list before tables are built.
		/// </summary>
		public static List<int> neededColumsHAData = new List<int> { 0, 1, 2, 4, 6, 8, 9, 10, 12, 13, 14, 22, 23, 24, 32, 34, 36, 37, 38, 39, 42, 43, 44, 46, 48, 49, 50, 51, 52} ;
		/// <summary>
		/// Empty, so createTable marks no column as PRIMARY KEY; the same holds for the other two
		/// key lists.
		/// </summary>
		public static List<int> neededColumsKeyHAData = new List<int> {  };
		public static DataSet theWholeExcelHAData;
		/// <summary>
		/// Set by importHADataExcel and read by run to decide whether the practice table is built.
		/// </summary>
		public static bool theWholeExcelHADataReady = false;

		public static DataGridView PC300DataGridView = new DataGridView();
		public static string TNamePC300Data = "PC300Data";
		public static List<int> neededColumsPC300Data = new List<int> { 0, 1, 2};
		public static List<int> neededColumsKeyPC300Data = new List<int> { };
		/// <summary>
		/// importPC300Excel assigns this DataSet to theWholeExcelPCBuurtData as well; the PC300
		/// table reads its sheet 0 and the PCBuurt table reads its sheet 1.
		/// </summary>
		public static DataSet theWholeExcelPC300Data;
		public static bool theWholeExcelPC300DataReady = false;

		public static DataGridView PCBuurtDataGridView = new DataGridView();
		public static string TNamePCBuurtData = "PCBuurtData";
		public static List<int> neededColumsPCBuurtData = new List<int> { 0, 1, 2 };
		public static List<int> neededColumsKeyPCBuurtData = new List<int> { };
		public static DataSet theWholeExcelPCBuurtData;
		public static bool theWholeExcelPCBuurtDataReady = false;

		public static DataSet theEntireSendFile;

		/// <summary>
		/// Tables that dropTables removes before the file is copied; a TABLENAMES:DROP line
		/// replaces the list. Each name must exist as a table by then, because the DROP statement
		/// has no IF EXISTS.
		/// </summary>
		public static List<string> privacyTableNames = new List<string> { "HuisArtsData", "PC300Data", "PCBuurtData", "vals" };

		public static bool sqlCodeReady = false;
		/// <summary>
		/// Rows per INSERT statement. transformData and insertData both use it, so the rows left
		/// without a trailing comma fall exactly on each batch's last row.
		/// </summary>
		private static int maxNumberOfSqlCommands = 200;

		//for debugging purposes:
		public static bool debugExcel = false, debugConnection = false, debugSQLCode = false;
		public static double factor = 1; //for changing screen scaling
		/// <summary>
		/// Set by importHADataExcel; copyDatabase builds the saved file's name from it.
		/// </summary>
		public static string excelFileName = "";

		/// <summary>
		/// When true, run builds and fills the tables but skips the SQL lines, the table drops and
		/// the copy.
		/// </summary>
		public static bool getTestExcelBool = false;

		/// <summary>
		/// drawSimpleUI sets up the static controls before they are added. clearDB removes a
		/// database file left from an earlier session.
		/// </summary>
		public Form1()
		{
			Size = new Size(300, 600);
			Text = "DataTransformer2";
			BackColor = Color.FromArgb(143, 161, 173);
			drawSimpleUI();
			clearDB();

			//add buttons to start interface
			Controls.Add(UIBT);
			Controls.Add(importBT);
			Controls.Add(importCodeBT);
			Controls.Add(runBT);
			Controls.Add(importPC300BT);
			Controls.Add(clearDBBT);

			//add datagridview
			Controls.Add(HADataGridView);
			Controls.Add(PC300DataGridView);
			Controls.Add(PCBuurtDataGridView);

			//add labels
			Controls.Add(importLB);
			Controls.Add(importCodeLB);
			Controls.Add(importPC300LB);
		}

		/// <summary>
		/// Toggles between the compact and the wide layout, using importBT's X position of 100 as
		/// the test for "compact now". These positions bypass factor, so they stay unscaled.
		/// </summary>
		public void moveUI(object o, EventArgs e)
		{
			if (importBT.Location.X == 100)
			{
				Size = new Size(1800, 1080);

				importBT.Location = new Point(200, 50);
				importPC300BT.Location = new Point(200, 300);
				importCodeBT.Location = new Point(200, 550);
				runBT.Location = new Point(200, 800);
				clearDBBT.Location = new Point(1700, 900);

				HADataGridView.Location = new Point(300, 50);
				PC300DataGridView.Location = new Point(300, 300);
				PCBuurtDataGridView.Location = new Point(1050, 300);

				importLB.Location = new Point(100, 150);
				importPC300LB.Location = new Point(100, 400);
				importCodeLB.Location = new Point(100, 650);

				importLB.Size = new Size(100, 100);
				importPC300LB.Size = new Size(100, 100);
				importCodeLB.Size = new Size(100, 100);
			}
			else
			{
			Size = new Size(300, 600);

				importBT.Location = new Point(100, 50);
				importPC300BT.Location = new Point(47, 225);
				importCodeBT.Location = new Point(163, 225);
				runBT.Location = new Point(100, 400);
				clearDBBT.Location = new Point(235, 512);

				// In the compact 300-pixel-wide window, the grids are parked at X positions above
				// 10000, which keeps them out of view.
				HADataGridView.Location = new Point(10250, 50);
				PC300DataGridView.Location = new Point(10250, 300);
				PCBuurtDataGridView.Location = new Point(11000, 300);

				importLB.Location = new Point(10, 150);
				importPC300LB.Location = new Point(10, 300);
				importCodeLB.Location = new Point(160, 300);

				importLB.Size = new Size(290, 100);
				importPC300LB.Size = new Size(140, 100);
				importCodeLB.Size = new Size(290, 100);
			}
		}

		//draws base UI
		public void drawSimpleUI()
		{
			// Each call attaches the click handlers again, so a second call would make every click
			// run its handler twice; the constructor calls it once.
			createButtons(UIBT, "ChangeUI", new Point(0, 0), new Size(100, 50), Color.AliceBlue);
			createButtons(importBT, "Praktijk excel document", new Point(100, 50), new Size(100, 100), Color.Green);
			createButtons(importPC300BT, "voer hulptabel in", new Point(47, 225), new Size(100, 100), Color.FromArgb(150, 150, 150));
			createButtons(importCodeBT, "SQLCODE.txt", new Point(163, 225), new Size(100, 100), Color.FromArgb(150, 150, 150));
			createButtons(runBT, "Uitvoeren en Opslaan", new Point(100, 400), new Size(100, 100), Color.Red);
			createButtons(clearDBBT, "Clear Data", new Point(235, 512), new Size(50, 50), Color.Red);
			
			createGridView(HADataGridView, new Point(10250, 50), new Size(1400, 200));
			createGridView(PC300DataGridView, new Point(10250, 300), new Size(650, 200));
			createGridView(PCBuurtDataGridView, new Point(10000, 300), new Size(650, 200));

			createLabel(importLB, "", new Point(10, 150), new Size(290, 100));
			createLabel(importPC300LB, "", new Point(10, 300), new Size(140, 100));
			createLabel(importCodeLB, "", new Point(160, 300), new Size(290, 100));


			importPC300BT.Click += new EventHandler(importPC300Excel);
			importBT.Click += new EventHandler(importHADataExcel);
			importCodeBT.Click += new EventHandler(importSQL);
			runBT.Click += new EventHandler(run);
			clearDBBT.Click += new EventHandler(runClearDB);

			UIBT.Click += new EventHandler(moveUI);
		}
		/// <summary>
		/// Click handler wrapper; it discards clearDB's result.
		/// </summary>
		public static void runClearDB(object o, EventArgs e) //to run if button is clicked
		{
			clearDB();
		}

		/// <summary>
		/// Returns true if datatransformer2.db existed in the current directory and was deleted,
		/// and false if there was no file.
		/// </summary>
		public static bool clearDB()
		{
			string fileLocation = Directory.GetCurrentDirectory();
			if (File.Exists(Path.Combine(fileLocation, "datatransformer2.db")))
			{
				// Runs pending finalizers first, so that SQLite objects no longer referenced can
				// release the file before the delete.
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();

				File.Delete(Path.Combine(fileLocation, "datatransformer2.db"));
				return true;
			}
			else
			{
				return false;
			}
		}

		//to create a DataGridView object with a desired location and size and also scale it along the whole UI
		public void createGridView(DataGridView gridView, Point location, Size size)
		{
			
			// Scales and truncates each value, e.g. with factor 1.25 a height of 50 becomes 62.5,
			// which is cast to 62. At factor 1 everything is unchanged.
			size.Height = (int)(size.Height * factor);
			size.Width = (int)(size.Width * factor);

			location.X = (int)(location.X * factor);
			location.Y = (int)(location.Y * factor);

			gridView.Location = location;
			gridView.Size = size;
		}

		//same as createGridview for buttons
		public void createButtons(Button button, string text, Point location, Size size, Color color)
		{
			// Same scaling as createGridView; the color is used only for the flat border, which is
			// 3 pixels wide.
			size.Height = (int)(size.Height * factor);
			size.Width = (int)(size.Width * factor);

			location.X = (int)(location.X * factor);
			location.Y = (int)(location.Y * factor);

			button.Text = text;
			button.Location = location;
			button.Size = size;

			button.FlatStyle = FlatStyle.Flat;
			button.FlatAppearance.BorderColor = color;
			button.FlatAppearance.BorderSize = 3;
		}

		//same as createGridview for labels
		public void createLabel(Label label, string text, Point location, Size size)
		{
			// Same scaling; AutoSize is turned off so the fixed size holds and the text is
			// centered in it.
			size.Height = (int)(size.Height * factor);
			size.Width = (int)(size.Width * factor);

			location.X = (int)(location.X * factor);
			location.Y = (int)(location.Y * factor);

			label.Text = text;
			label.Location = location;
			label.AutoSize = false;

			label.TextAlign = ContentAlignment.MiddleCenter;

			label.Size = size;
		}

		/// <summary>
		/// The ready flag is cleared first, so a cancelled or failed import leaves run using the
		/// built-in helper tables. The flag is set again only after all sheets are read.
		/// </summary>
		public static void importPC300Excel(object o, EventArgs e)    
		{
			theWholeExcelPC300DataReady = false;
			string filepath = "";
			using (OpenFileDialog fd = new OpenFileDialog())
			{
				// The dialog starts at the root of the drive that holds the current directory.
				fd.InitialDirectory = Directory.GetDirectoryRoot(Directory.GetCurrentDirectory());
				fd.Filter = "excel files (*.xlsx)|*.xlsx|all (*,*)|*,*";
				if (fd.ShowDialog() == DialogResult.OK)
				{
					filepath = fd.FileName;
					try
					{
						using (var stream = File.Open(filepath, FileMode.Open, FileAccess.Read))
						{
							// Makes code-page encodings available to ExcelDataReader for workbook
							// text.
							Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
							using (var reader = ExcelReaderFactory.CreateReader(stream))
							{
								theWholeExcelPC300Data = reader.AsDataSet();
								theWholeExcelPCBuurtData = theWholeExcelPC300Data;
								var tables = theWholeExcelPC300Data.Tables.Cast<DataTable>();
								byte tableCountRecord = 0;
								bool firstAppearing = false;
								foreach (DataTable table in tables)
								{
									switch (tableCountRecord)
									{
										case 0:
											{
												PC300DataGridView.DataSource = table;
												debugger(table.TableName, debugExcel);
												break;
											}
										case 1:
											{
												PCBuurtDataGridView.DataSource = table;
												debugger(table.TableName, debugExcel);
												break;
											}

										default:
											// Ensures that a workbook with several extra sheets
											// produces one message box, while every extra sheet is
											// still logged.
											if (firstAppearing == false)
											{
												messageBoxWrongInput("wrong table inserted, this table had more than 2 sheets", "Wrong input", MessageBoxButtons.OK, MessageBoxIcon.Error);
												firstAppearing = true;
											}
											debugger("wrong table inserted, this table had more than 2 sheets", debugExcel);
											break;
									}
									tableCountRecord++;
								}
								firstAppearing = false;
								stream.Close();
								theWholeExcelPC300DataReady = true;
							}
						}
					}
					catch
					{
						messageBoxWrongInput("sluit het bestand dat u wilt openen eerst af", "close otherFile", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				importPC300LB.Text = Path.GetFileName(filepath);
			}
		}

		/// <summary>
		/// Runs when no helper workbook was imported. Each newline-separated line of the embedded
		/// resource is executed as its own complete statement.
		/// </summary>
		public static void defaultPC300Excel(SQLiteConnection connection)
		{
			string[] comandLines = Properties.Resources.PC300BuurtCreationFIle.Split('\n');


			foreach (string line in comandLines)
			{
				SQLiteCommand command = connection.CreateCommand();
				command.CommandText = line;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Shared wrapper used for both the error boxes and the "saved" notice.
		/// </summary>
		public static void messageBoxWrongInput(String msg, String caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
		{
			MessageBox.Show(msg, caption, messageBoxButtons, messageBoxIcon);
		}

		/// <summary>
		/// Every sheet is bound to the grid in turn, so the grid ends up showing the last sheet.
		/// The table build, however, always reads sheet index 1.
		/// </summary>
		public static void importHADataExcel(object o, EventArgs e)
		{
			theWholeExcelHADataReady = false;
			string filepath = "";
			using (OpenFileDialog fd = new OpenFileDialog())
			{
				fd.InitialDirectory = Directory.GetDirectoryRoot(Directory.GetCurrentDirectory());
				fd.Filter = "excel files (*.xlsx)|*.xlsx|all (*,*)|*,*";

				if (fd.ShowDialog() == DialogResult.OK)
				{
					try
					{
						filepath = fd.FileName;

						using (var stream = File.Open(filepath, FileMode.Open, FileAccess.Read))
						{
							Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
							using (var reader = ExcelReaderFactory.CreateReader(stream))
							{
								theWholeExcelHAData = reader.AsDataSet();

								// The result of each spreadsheet is in theWholeExcelHAData.Tables
								var tables = theWholeExcelHAData.Tables.Cast<DataTable>();

								foreach (DataTable table in tables)
								{
									HADataGridView.DataSource = table;
									debugger(table.TableName, debugExcel);
								}
								stream.Close();
								// The run button turns to a green border on grey to show that
								// practice data is loaded; on failure it is turned red.
								runBT.FlatAppearance.BorderColor = Color.Green;
								runBT.BackColor = Color.FromArgb(128,128,128);
							}
						}
					}
					catch
					{
						messageBoxWrongInput("sluit het bestand dat u wilt openen eerst af", "close otherFile", MessageBoxButtons.OK, MessageBoxIcon.Error);
						runBT.BackColor = Color.Red;
					}
				}
			}
			// This keeps the file name of the path: "C:\data\praktijk.xlsx" gives
			// "praktijk.xlsx". The saved file is then "ReturnDataBase praktijk.xlsx.db". On cancel
			// the name is empty.
			excelFileName = Path.GetFileName(filepath);
			importLB.Text = excelFileName;
			// The flag follows whether any DataSet is held, not whether this import succeeded.
			// After a failed or cancelled second import, the earlier DataSet stays and the flag
			// stays true.
			theWholeExcelHADataReady = theWholeExcelHAData != null;
		}

		/// <summary>
		/// Loads the text file line by line into importedSQLCommandLines and sets sqlCodeReady. The
		/// old lines are cleared only after a file is chosen, so a cancel keeps them.
		/// </summary>
		public static void importSQL(object o, EventArgs e)
			{
				string filepath = "";
			using (OpenFileDialog fd = new OpenFileDialog())
				{
					fd.InitialDirectory = Directory.GetDirectoryRoot(Directory.GetCurrentDirectory());
					fd.Filter = "excel files (*.txt)|*.txt|all (*,*)|*,*";

				try
				{
					if (fd.ShowDialog() == DialogResult.OK)
					{
						importedSQLCommandLines.Clear();
						filepath = fd.FileName;

						string line;
						using (FileStream fileStream = File.Open(filepath, FileMode.Open, FileAccess.Read))
						{
							StreamReader datastream = new StreamReader(fileStream);
							while ((line = datastream.ReadLine()) != null)
							{
								importedSQLCommandLines.Add(line);
							}
							datastream.Close();
							fileStream.Close();
							sqlCodeReady = true;
						}
					}
				}
				catch
				{
					messageBoxWrongInput("sluit het bestand dat u wilt openen eerst af", "close otherFile", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				}
				importCodeLB.Text = Path.GetFileName(filepath);
			}

		/// <summary>
		/// The order matters: the file is deleted first so CREATE TABLE starts on an empty
		/// database. Settings lines are applied before any table is built so their column lists and
		/// names take effect. When no helper workbook is loaded, the embedded statements supply
		/// those tables instead.
		/// </summary>
		public static void run(object o, EventArgs e)
		{
			clearDB();
			bool copyableDatabase = false;
			//connection for internal database
			SQLiteConnection connection = createConnection("Data Source=datatransformer2.db;Version=3;New=True;");

			SQLiteConnection resultConnection = createConnection("Data Source=resultDataTransformer.db;Version=3;New=True;");

			if (sqlCodeReady)
			{
				// Changes made here stay in the static fields for later runs.
				runChangeVariables();
			}
			
			if (theWholeExcelHADataReady)
			{
				createPatientDataBase(connection);
			}
		
			if (theWholeExcelPC300DataReady)
			{
				createPC300DataBase(connection);
				createPCBuurtDataBase(connection);
			}
			else
			{
				defaultPC300Excel(connection);
			}
			if (!getTestExcelBool)
			{
				if (sqlCodeReady)
				{
					runImportedSQLCode(connection);
					// Reset, so the next run falls back to the embedded SQL unless the file is
					// imported again. The column lists changed by changeVar lines keep their new
					// values.
					sqlCodeReady = false;
					copyableDatabase = true;
				}
				else
				{
					runDefaultSQLCode(connection);
					copyableDatabase = true;
				}

				if (copyableDatabase)
				{
					// Drops the listed tables before the copy, so the saved file does not contain
					// them.
					dropTables(connection);
				}
				if (copyableDatabase)
				{
					copyDatabase(connection);
				}
			}
			
			connection.Close();
			resultConnection.Close();
		}

		public static void dropTables(SQLiteConnection connection)
		{
			foreach (string tableName in privacyTableNames)
			{
				SQLiteCommand command = connection.CreateCommand();
				command.CommandText = "DROP TABLE " + tableName + ";";
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Lists use "changeVar:name:count:a,b,..." and flags or table names use
		/// "changeVar:name:value". For example, "changeVar:neededColumsPC300Data:2:0,3" gives {0,
		/// 3}; only the first count items are read, and a count above the number of items throws.
		/// </summary>
		public static void runChangeVariables()
		{
			foreach (string line in importedSQLCommandLines)
			{
				if (line.StartsWith("changeVar"))
				{
					// A changeVar line with no second colon-separated part throws here, because
					// index 1 does not exist.
					if (line.Split(':')[1] == "neededColumsHAData")
					{
						neededColumsHAData.Clear();
						int sizeList = int.Parse(line.Split(':')[2]);
						string arrayStrings = line.Split(':')[3];

						for (int i = 0; i < sizeList; i++)
						{
							neededColumsHAData.Add(int.Parse(arrayStrings.Split(',')[i]));
						}
					}
					if (line.Split(':')[1] == "neededColumsPC300Data")
					{
						neededColumsPC300Data.Clear();
						int sizeList = int.Parse(line.Split(':')[2]);
						string arrayStrings = line.Split(':')[3];

						for (int i = 0; i < sizeList; i++)
						{
							neededColumsPC300Data.Add(int.Parse(arrayStrings.Split(',')[i]));
						}
					}
					if (line.Split(':')[1] == "neededColumsPCBuurtData")
					{
						neededColumsPCBuurtData.Clear();
						int sizeList = int.Parse(line.Split(':')[2]);
						string arrayStrings = line.Split(':')[3];

						for (int i = 0; i < sizeList; i++)
						{
							neededColumsPCBuurtData.Add(int.Parse(arrayStrings.Split(',')[i]));
						}
					}
					if (line.Split(':')[1] == "debugExcel")
					{
						// bool.Parse accepts true or false in any letter case; any other text
						// throws.
						debugExcel = bool.Parse(line.Split(':')[2]);
					}

					if (line.Split(':')[1] == "debugConnection")
					{
						debugConnection = bool.Parse(line.Split(':')[2]);
					}

					if (line.Split(':')[1] == "debugSQLCode")
					{
						debugSQLCode = bool.Parse(line.Split(':')[2]);
					}

					if (line.Split(':')[1] == "TNameHAData")
					{
						TNameHAData = line.Split(':')[2];
					}

					if (line.Split(':')[1] == "TNamePC300Data")
					{
						TNamePC300Data = line.Split(':')[2];
					}

					if (line.Split(':')[1] == "TNamePCBuurtData")
					{
						TNamePCBuurtData = line.Split(':')[2];
					}
				}


				// For example, "TABLENAMES:DROP:2:vals,PC300Data" makes those two the only tables
				// dropped.
				if (line.StartsWith("TABLENAMES:DROP"))
				{
					privacyTableNames.Clear();
					int sizeList = int.Parse(line.Split(':')[2]);
					string arrayStrings = line.Split(':')[3];

					for (int i = 0; i < sizeList; i++)
					{
						privacyTableNames.Add(arrayStrings.Split(',')[i]);
					}
				}
			}
		}

		/// <summary>
		/// Copies the file while run still holds the connection open. Cancelling the folder dialog
		/// saves nothing, and an existing file of the same name is overwritten.
		/// </summary>
		public static void copyDatabase(SQLiteConnection connection)
		{
			string sourcePath = Path.Combine(Directory.GetCurrentDirectory(), "datatransformer2.db");
			string fileName = "ReturnDataBase " + excelFileName + ".db";

			var dialogBox = new FolderBrowserDialog();

			if (dialogBox.ShowDialog() == DialogResult.OK)
			{
				string targetPath = dialogBox.SelectedPath;
				if (Directory.Exists(targetPath))
				{
					File.Copy(sourcePath, targetPath + '/' + fileName, overwrite:true);
					messageBoxWrongInput("database opgeslagen", "saved", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		/// <summary>
		/// Each line is one statement, so a statement spread over several lines would be sent in
		/// pieces. Settings lines, and lines starting with DEBUG, are skipped.
		/// </summary>
		public static void runImportedSQLCode(SQLiteConnection connection)
		{
			foreach (string line in importedSQLCommandLines)
			{
				if (!line.StartsWith("changeVar") && !line.StartsWith("DEBUG") && !line.StartsWith("TABLENAMES"))
				{
					SQLiteCommand command = connection.CreateCommand();
					command.CommandText = line;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Same skipping rules as runImportedSQLCode, applied to the embedded SQLBaseRun resource
		/// split on newlines.
		/// </summary>
		public static void runDefaultSQLCode(SQLiteConnection connection)
		{
			//import every line
			foreach (string line in Properties.Resources.SQLBaseRun.Split('\n'))
			{
				if (!line.StartsWith("changeVar") && !line.StartsWith("DEBUG") && !line.StartsWith("TABLENAMES"))
				{
					SQLiteCommand command = connection.CreateCommand();
					command.CommandText = line;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Builds a prefix such as "INSERT INTO HuisArtsData (_0,_1,_2,...,_52)VALUES". Rows are
		/// then sent in batches: with 450 rows, insertData runs at 0, 200 and 400, sending 200, 200
		/// and 50 tuples. An empty column list throws at index -1.
		/// </summary>
		public static void createPatientDataBase(SQLiteConnection connection)
		{
			createTable(connection, neededColumsHAData, neededColumsKeyHAData, TNameHAData);
			string insertPrefix = TNameHAData + " (";

			for (int i = 0; i < neededColumsHAData.Count - 1; i++)
			{
				insertPrefix += "_" + neededColumsHAData[i].ToString() + ",";
			}
			insertPrefix += "_" + neededColumsHAData[neededColumsHAData.Count - 1].ToString();

			insertPrefix = "INSERT INTO " + insertPrefix + ")VALUES";

			//make a List out of all the formatted sql texts
			var dataText = transformData(theWholeExcelHAData, neededColumsHAData, 1);

			for (int startLocation = 0; startLocation < dataText.Count; startLocation += maxNumberOfSqlCommands)
			{
				insertData(connection, dataText, insertPrefix, startLocation);
			}
		}

		public static void createPC300DataBase(SQLiteConnection connection)
		{
			createTable(connection, neededColumsPC300Data, neededColumsKeyPC300Data, TNamePC300Data);
			string insertPrefix = TNamePC300Data + " (";

			for (int i = 0; i < neededColumsPC300Data.Count - 1; i++)
			{
				insertPrefix += "_" + neededColumsPC300Data[i].ToString() + ",";
			}
			insertPrefix += "_" + neededColumsPC300Data[neededColumsPC300Data.Count - 1].ToString();

			insertPrefix = "INSERT INTO " + insertPrefix + ")VALUES";

			//make a List out of all the formatted sql texts
			var dataText = transformData(theWholeExcelPC300Data, neededColumsPC300Data,0);

			for (int startLocation = 0; startLocation < dataText.Count; startLocation += maxNumberOfSqlCommands)
			{
				insertData(connection, dataText, insertPrefix, startLocation);
			}
		}

		public static void createPCBuurtDataBase(SQLiteConnection connection)
		{
			createTable(connection, neededColumsPCBuurtData, neededColumsKeyPCBuurtData, TNamePCBuurtData);
			string insertPrefix = TNamePCBuurtData + " (";

			for (int i = 0; i < neededColumsPCBuurtData.Count - 1; i++)
			{
				insertPrefix += "_" + neededColumsPCBuurtData[i].ToString() + ",";
			}
			insertPrefix += "_" + neededColumsPCBuurtData[neededColumsPCBuurtData.Count - 1].ToString();

			insertPrefix = "INSERT INTO " + insertPrefix + ")VALUES";

			//make a List out of all the formatted sql texts
			var dataText = transformData(theWholeExcelPCBuurtData, neededColumsPCBuurtData, 1);

			for (int startLocation = 0; startLocation < dataText.Count; startLocation += maxNumberOfSqlCommands)
			{
				insertData(connection, dataText, insertPrefix, startLocation);
			}
		}

		/// <summary>
		/// destinationtable receives the INSERT prefix built by the caller. Tuples from
		/// startLocation up to maxNumberOfSqlCommands further, or to the list's end, are joined
		/// into one statement.
		/// </summary>
		public static void insertData(SQLiteConnection connection, List<string> SQLCommandText, string destinationtable, int startLocation)
		{
			string textFormulation = "";

			//put all in one sql command
			for (int j = startLocation; j < Math.Min(startLocation + maxNumberOfSqlCommands,SQLCommandText.Count());j++)
			{
				textFormulation = textFormulation + SQLCommandText[j];
			}

			//insert data
			SQLiteCommand command = connection.CreateCommand();
			debugger(destinationtable + textFormulation + ";", debugSQLCode);
			command.CommandText = destinationtable + textFormulation + ";";
			command.ExecuteNonQuery();
		}

		//get every desired value as formatted sql text
		public static List<string> transformData(DataSet theWholeExcel, List<int> neededColums, byte sheetIndex) 
		{
			// Each row becomes one tuple. A tuple gets a trailing comma unless it closes a batch,
			// so each joined batch forms a valid VALUES list.
			List<string> formattedText = new List<string>();

			//loop trough all rows than call on createText to kreate a InsertSqlText
			for (int i = 0; i < theWholeExcel.Tables[sheetIndex].Rows.Count; i++)
			{
				// The comma is left off when (i+1) is a multiple of 200 or the row is the last
				// one. With 450 rows, rows 199, 399 and 449 have no comma, matching insertData's
				// batch ends.
				if ((i + 1) % maxNumberOfSqlCommands != 0 & i < theWholeExcel.Tables[sheetIndex].Rows.Count - 1)
				{
					formattedText.Add(createText(theWholeExcel, i, true, neededColums,sheetIndex));
				}
				else
				{
					formattedText.Add(createText(theWholeExcel, i,false, neededColums, sheetIndex));
				}
			}
			return formattedText;
		}

		//create part of insert Sqlcommand in the shape if : Values(value1, value2, ... ,value9),
		public static string createText(DataSet theWholeExcel, int i, bool endComma, List<int> neededValues, byte sheetIndex)
		{
			//put prefix
			string text = "(";
			// Produces "('v1','v2',...)" with every value as text. An apostrophe becomes '+', so
			// "O'Brien" is stored as "O+Brien". An empty cell gives ''.
			string TextStore = "";

			for (int j = 0; j < neededValues.Count - 1; j++)
			{
				TextStore = theWholeExcel.Tables[sheetIndex].Rows[i][neededValues[j]].ToString();
				TextStore = TextStore.Replace('\'','+');
				text += "'" + TextStore + "'";
				text += ",";
			}

			//put the last value in with out a comma
			TextStore = theWholeExcel.Tables[sheetIndex].Rows[i][neededValues[neededValues.Count - 1]].ToString();
			TextStore = TextStore.Replace('\'', '+');
			text += "'" + TextStore + "'";

			//remove ; in the entire string
			text = text.Replace(';', '-');

			//finalise
			if (endComma)
			{
				text += "),";
			}
			else
			{
				text += ")";
			}

			return text;
		}

		//create the main table
		public static void createTable(SQLiteConnection connection, List<int> rowNamesInt, List<int> primairyKeyNamesInt, string tableName)
		{
			//produce list<string>
			List<string> rowNamesString = new List<string>();
			// Converts the indexes to strings and hands off to the string overload, which adds the
			// underscore prefix.
			foreach (var row in rowNamesInt) rowNamesString.Add(row.ToString());

			List<string> primairyKeyNamesString = new List<string>();
			foreach (var key in primairyKeyNamesInt) primairyKeyNamesString.Add(key.ToString());

			createTable(connection, rowNamesString, primairyKeyNamesString, tableName);
		}

		//create the main table
		public static void createTable(SQLiteConnection connection, List<string> rowNamesString, List<string> primairyKeyNamesString, string tableName)
		{
			// For columns {0,1,2} and no keys, this builds "CREATE TABLE PC300Data(_0 STRING ,_1
			// STRING ,_2 STRING );". A column whose name appears in the key list gets "PRIMARY
			// KEY" after its type.
			string sqlcommandPrefix = "CREATE TABLE " + tableName + "(";

			for (int i = 0; i < rowNamesString.Count; i++)
			{
				string keyAdd = "";
				foreach (string key in primairyKeyNamesString)
				{
					if (rowNamesString[i] == key)
					{
						keyAdd = "PRIMARY KEY ";
					}
				}
				if (i < rowNamesString.Count - 1)
				{
					sqlcommandPrefix += "_" + rowNamesString[i] + " STRING " + keyAdd + ",";
				}
				else
				{
					sqlcommandPrefix += "_" + rowNamesString[i] + " STRING " + keyAdd;
				}
			}
			sqlcommandPrefix += ");";

			//make the table
			debugger(sqlcommandPrefix, debugSQLCode);
			SQLiteCommand command = connection.CreateCommand();
			command.CommandText = sqlcommandPrefix;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Looks the name up in sqlite_master through a bound parameter. It returns true only when
		/// a table row with exactly that name comes back.
		/// </summary>
		public static bool checkIfTableExists(SQLiteConnection connection, string tableName)
		{
			//check if table exists
			SQLiteCommand tableExistsCommand = connection.CreateCommand();
			tableExistsCommand.CommandText = "SELECT name FROM sqlite_master WHERE type='table' AND name = @tableName;";
			tableExistsCommand.Parameters.AddWithValue("@tableName", tableName);
			Object o = tableExistsCommand.ExecuteScalar();
			if(o != null)
			{
				if (o.ToString() == tableName)
				{
					return true;
				}
			}
			return false;
		}

		//create and open a connection for internal database
		public static SQLiteConnection createConnection(string location)
		{
			//connect
			SQLiteConnection connection = new SQLiteConnection(location);

			//open connection
			try
			{
				// On failure, the details are logged only when debugConnection is on, and the
				// exception is rethrown, so run stops before any table work.
				connection.Open();
			}
			catch (Exception ex)
			{
				debugger("could not astablish a connection to datatransformer.db, Trown exeption: " + ex, debugConnection);
				debugger("check if there is a filepath", debugConnection);
				throw;
			}
			return connection;
		}

		//used for variabele testing
		public static void debugger(string debugmessage, bool on)
		{
			// Writes to the console only when the given flag is true.
			if (on)
			{
				Console.WriteLine(debugmessage);
			}
		}
	}
}
