/*
 * Singleton that runs an in-memory SQLite database and moves table data between it and files under
 * FileDataPath. Start closes any old connection, opens a fresh :memory: one and runs the scripts
 * in Resources/Database/TableCreates, so the tables start empty and must be refilled, for example
 * by FileLoadAllToDB. Each table file is CSV text: the first line lists the columns and every
 * later line is one row. Names and contents go through DRUtility.Data cipher and encrypt helpers
 * when saved and through the matching reverse helpers when loaded. Statement errors are logged and
 * come back as 0 or null instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;


public class DRDatabaseManager
{
	/// <summary>
	/// The single connection that every statement uses; it is null before Start and after Stop.
	/// Because the database is :memory:, its contents last only as long as this connection.
	/// </summary>
	private SqliteConnection _dbConnectionMemory;

	/// <summary>
	/// Pairs a line index in the wave_enemies CSV text with the file ID of that line, so entries
	/// can be sorted by file ID and the line still fetched from the original array.
	/// </summary>
	private struct IndexID
	{
		public IndexID(long index, long id)
		{
			Index = index;
			ID = id;
		}

		public long Index;
		public long ID;
	}

	/// <summary>
	/// Private, so _instance is the only object and callers reach it through Instance.
	/// </summary>
	private DRDatabaseManager()
	{
	}


	static private DRDatabaseManager _instance = new DRDatabaseManager();
	static public DRDatabaseManager Instance
	{
		get { return _instance; }
	}


	public string FileDataPath
	{
		get;
		private set;
	}


	// Progress (0~1)
	public delegate void ProgressCallback(float progress);


	~DRDatabaseManager()
	{
		Stop();
	}


	public void Start()
	{
		// Plain concatenation with no separator added, so FileContentPath must already end in one
		// for data to be a subfolder; the file methods need Start to have set this.
		FileDataPath = SysGame.File.FileContentPath + "data";
		string filepathMemory = "URI=file::memory:";


		// Closes any earlier connection first, and its in-memory tables are discarded with it.
		Stop();


		// SQLite database stuff.
		_dbConnectionMemory = new SqliteConnection(filepathMemory);
		ConnectionOpen(_dbConnectionMemory);
		// With checkDefinitions false, every script runs as it is; a fresh :memory: database has
		// no old tables to compare or drop.
		CreateDatabaseTables(_dbConnectionMemory, false);
	}


	/// <summary>
	/// Safe to repeat: it does nothing once the connection is null, which is why both Start and the
	/// finalizer can call it.
	/// </summary>
	public void Stop()
	{
		if (_dbConnectionMemory != null)
		{
			_dbConnectionMemory.Close();
			_dbConnectionMemory.Dispose();
			_dbConnectionMemory = null;
		}
	}


	/// <summary>
	/// Each non-empty ';'-separated piece runs as its own statement, so scripts must not contain
	/// ';' inside a literal. A failed piece is logged and the rest still run.
	/// </summary>
	public void ExecuteScript(string text)
	{
		List<string> statementList = TextToStatementList(text);


		foreach (string statement in statementList)
		{
			ExecuteNonQuery(statement);
		}
	}


	/// <summary>
	/// Returns the affected row count, or 0 when the statement fails, since the private overload
	/// logs the error and returns 0.
	/// </summary>
	public int ExecuteNonQuery(string commandStatement)
	{
		int result = 0;


		using (SqliteCommand command = new SqliteCommand(commandStatement, _dbConnectionMemory))
		{
			result = ExecuteNonQuery(command);
		}


		return result;
	}


	/// <summary>
	/// Returns the open reader, or null when the query fails; the caller must dispose it.
	/// </summary>
	public SqliteDataReader ExecuteQuery(string commandStatement)
	{
		SqliteDataReader reader = null;

		using (SqliteCommand command = new SqliteCommand(commandStatement, _dbConnectionMemory))
		{
			reader = ExecuteQuery(command);
		}


		return reader;
	}


	public object ExecuteScalar(string commandStatement)
	{
		object result = null;


		using (SqliteCommand command = new SqliteCommand(commandStatement, _dbConnectionMemory))
		{
			result = ExecuteScalar(command);
		}


		return result;
	}


	/// <summary>
	/// BEGIN and COMMIT are plain statements on the shared connection, so calls must pair up and
	/// not nest; SQLite rejects a BEGIN while a transaction is open.
	/// </summary>
	public void TransactionBegin()
	{
		ExecuteNonQuery("BEGIN");
	}


	public void TransactionCommit()
	{
		ExecuteNonQuery("COMMIT");
	}


	/// <summary>
	/// Removes the rows but keeps the table and its schema.
	/// </summary>
	public void ClearTable(string tableName)
	{
		ExecuteNonQuery("DELETE FROM " + tableName);
	}


	/// <summary>
	/// Reads the first row with a matching ID and turns its values into one CSV string through
	/// DRUtility. It returns string.Empty when no row matches or when anything throws, including
	/// the case where a failed query leaves the reader null.
	/// </summary>
	public string SelectRecord(string tableName, long id)
	{
		string ret = string.Empty;

		try
		{
			SqliteDataReader reader = ExecuteQuery("SELECT * FROM " + tableName + " WHERE ID = " + id.ToString());
			if (reader.HasRows)
			{
				reader.Read();
				object[] values = new object[reader.FieldCount];
				for (int i = 0; i < reader.FieldCount; i++)
				{
					// NULL columns leave their slot in values as null.
					if (!reader.IsDBNull(i))
					{
						System.Type type = reader.GetFieldType(i);

						bool isIntegerFamily = (type == typeof(short) || type == typeof(int) || type == typeof(long));

						// MEMO データベース上は64bit 以下なので、ここでLongを追従。
						values[i] = isIntegerFamily ? reader.GetInt64(i) : reader.GetValue(i);
					}
				}
				ret = DRUtility.Data.ConvertValuesToCSVString(values);
			}
			reader.Dispose();
		}
		catch (Exception)
		{
		}


		return ret;
	}


	/// <summary>
	/// data is the text inside the VALUES parentheses, in table column order, since no column list
	/// is written. For example, tableName t with data "1,'a'" gives INSERT OR REPLACE INTO t VALUES
	/// (1,'a'). Returns true only when exactly one change is reported.
	/// </summary>
	public bool InsertRecord(string tableName, string data, bool replace = true)
	{
		if (tableName == null ||
			data == null ||
			tableName.Length <= 0 ||
			data.Length <= 0)
		{
			return false;
		}


		// MEMO 現状では、定義にカラム名が入ってるのでカラム名指定して INSERT 出来ない、 テーブル定義にカラム名入れるの止めればセット出来るようになる
		// INSERT VALUES ('ccc', 1, 'ddd') 
		string commandStatement = string.Format("INSERT{0} INTO {1} VALUES ({2})", replace ? " OR REPLACE" : string.Empty, tableName, data);


		return 1 == ExecuteNonQuery(commandStatement);
	}


	/// <summary>
	/// column の指定つきのインサートを実行する. column, records を含む全文が data の引数に渡される
	/// </summary>
	/// <param name="tableName">Table name.</param>
	/// <param name="data">Data.</param>
	public void InsertRecordWithColumnName(string tableName, string data)
	{
		if (tableName == null ||
			data == null ||
			tableName.Length <= 0 ||
			data.Length <= 0)
		{
			return;
		}


		string[] lines = data.Split('\n');

		// Create statement builders based on column configuration.
		DRDatabaseInsertRecordsStatementBuilder builder = new DRDatabaseInsertRecordsStatementBuilder(tableName, lines[0]);

		using (SqliteCommand command = new SqliteCommand(_dbConnectionMemory))
		{
			for (int i = 1; i < lines.Length; ++i)
			{
				string recordCsv = lines[i].Trim();
				if (recordCsv.Length == 0)
				{
					// We can't INSERT empty records into the database.
					continue;
				}

				builder.AddRecord(recordCsv);
				if (i % 100 == 0)
				{
					command.CommandText = builder.GetStatement();
					ExecuteNonQuery(command);

					builder.ClearRecords();
				}
			}


			if (builder.HasRecords())
			{
				command.CommandText = builder.GetStatement();
				ExecuteNonQuery(command);

				builder.ClearRecords();
			}
		}
	}


	public bool UpdateRecord(string tableName, long id, Dictionary<string, string> dataDict)
	{
		if (tableName == null ||
			dataDict == null ||
			tableName.Length <= 0 ||
			dataDict.Count <= 0)
		{
			return false;
		}


		int ret = 0;
		using (SqliteCommand command = new SqliteCommand(DRDatabaseManager.Instance._dbConnectionMemory))
		{
			StringBuilder builder = new StringBuilder();
			int parameterIndex = 0;
			foreach (string key in dataDict.Keys)
			{
				string parameterName = "@p" + parameterIndex.ToString();
				parameterIndex++;

				builder.Append(key);
				builder.Append("=");
				builder.Append(parameterName);
				builder.Append(",");

				command.Parameters.AddWithValue(parameterName, dataDict[key]);
			}
			string command_param;
			// Drops the trailing comma left by the loop; dataDict is non-empty here, so the
			// builder holds at least one character.
			command_param = builder.ToString().Substring(0, builder.Length - 1);

			string commandStatement;
			commandStatement = string.Format("UPDATE {0} SET {1} WHERE id = {2}", tableName, command_param, id);

			command.CommandText = commandStatement;
			ret = DRDatabaseManager.Instance.ExecuteNonQuery(command);
		}

		return (ret > 0);

	}


	/// <summary>
	/// True only when exactly one row was deleted, so both no match and several rows sharing the id
	/// give false.
	/// </summary>
	public bool DeleteRecord(string tableName, long id)
	{
		if (tableName == null ||
			tableName.Length <= 0)
		{
			return false;
		}


		string commandStatement;
		commandStatement = string.Format("DELETE FROM {0} WHERE id = {1}", tableName, id);

		int ret = DRDatabaseManager.Instance.ExecuteNonQuery(commandStatement);

		return (ret == 1);
	}


	public bool ReplaceRecord(string tableName, string data)
	{
		if (tableName == null ||
			data == null ||
			tableName.Length <= 0 ||
			data.Length <= 0)
		{
			// Same rule as InsertRecord, but the rejected input is logged in debug builds.
			if (Debug.isDebugBuild)
			{
				Debug.Log(string.Format(
					"invalid tableName=[{0}] or data=[{1}]",
					tableName,
					data
					));
			}
			return false;
		}


		// INSERT OR REPLACE VALUES (10001, 'ローザ', '水メイジ', 1, '回復魔法', 58, 40, 46, 1, 'あ', 1, 1);
		string commandStatement;
		commandStatement = string.Format("INSERT OR REPLACE INTO {0} VALUES ( {1} )", tableName, data);

		int ret = DRDatabaseManager.Instance.ExecuteNonQuery(commandStatement);

		return (ret == 1);
	}


	#region File Input/Outputs.


	/// <summary>
	/// Writes one table's CSV text to FileDataPath/&lt;ciphered name&gt;. wave_enemies is routed to
	/// the per-ID split save instead.
	/// </summary>
	public void SaveTableToFile(string tableName, string records)
	{
		if (tableName == "wave_enemies")
		{
			SaveWaveEnemiesToFile(tableName, records);
			return;
		}


		DRUtility.Data.SimpleCipher(ref tableName);
		DRUtility.Data.Encrypt(ref records);


		StringBuilder builder = new StringBuilder();
		builder.Append(FileDataPath);
		builder.Append("/");
		builder.Append(tableName);

		// A table saved earlier as a directory of sub-files has to go first, because
		// File.WriteAllText cannot write to a path that is a directory.
		if (Directory.Exists(builder.ToString()))
		{
			Directory.Delete(builder.ToString(), true);
		}

		File.WriteAllText(builder.ToString(), records);
	}


	/// <summary>
	/// Writes one sub-file FileDataPath/&lt;ciphered name&gt;/&lt;subTableID&gt;. A plain file with
	/// the table's name is removed first, because it would block creating a directory of the same
	/// name. Sub-files for other IDs are left in place.
	/// </summary>
	public void SaveTableToFile(string tableName, string records, string subTableID)
	{
		DRUtility.Data.SimpleCipher(ref tableName);
		DRUtility.Data.Encrypt(ref records);


		StringBuilder pathNormalBuilder = new StringBuilder();
		pathNormalBuilder.Append(FileDataPath);
		pathNormalBuilder.Append("/");
		pathNormalBuilder.Append(tableName);

		StringBuilder pathSubBuilder = new StringBuilder(pathNormalBuilder.ToString());
		pathSubBuilder.Append("/");
		pathSubBuilder.Append(subTableID);


		if (File.Exists(pathNormalBuilder.ToString()))
		{
			File.Delete(pathNormalBuilder.ToString());
		}

		if (!Directory.Exists(pathNormalBuilder.ToString()))
		{
			Directory.CreateDirectory(pathNormalBuilder.ToString());
		}

		File.WriteAllText(pathSubBuilder.ToString(), records);
	}


	private void SaveWaveEnemiesToFile(string tableName, string tableRecords)
	{
		string[] lines = tableRecords.Split('\n');
		string columns = lines[0];


		List<IndexID> listIndexID = new List<IndexID>();
		string line = string.Empty;
		string[] parameters = null;
		for (int i = 1; i < lines.Length; i++)
		{
			line = lines[i].Trim();
			if (line.Length == 0)
			{
				continue;
			}

			// The third comma-separated field must parse as a long; otherwise long.Parse throws
			// before any file is written.
			parameters = line.Split(',');
			listIndexID.Add(new IndexID(i, DRUtility.Data.BattleFormationIDToFileID(long.Parse(parameters[2]))));
		}
		listIndexID.Sort((IndexID entry1, IndexID entry2) => { return entry1.ID.CompareTo(entry2.ID); });


		// currentID starts at 0, so the first entry either starts a new group or, when its ID is
		// 0, joins the empty buffer; either way nothing is written at that point.
		long currentID = 0;
		StringBuilder fileRecords = new StringBuilder();
		StringBuilder records = new StringBuilder();
		foreach (IndexID entry in listIndexID)
		{
			if (entry.ID != currentID)
			{
				if (records.Length > 0)
				{
					fileRecords.Length = 0;
					fileRecords.Append(columns);
					fileRecords.Append("\n");
					fileRecords.Append(records.ToString());
					SaveTableToFile(tableName, fileRecords.ToString(), currentID.ToString());
				}


				currentID = entry.ID;


				records.Length = 0;
			}


			records.Append(lines[entry.Index]);
			records.Append("\n");
		}
		// Saves the last group, which the loop leaves unsaved because no later ID change triggers
		// it.
		if (records.Length > 0)
		{
			fileRecords.Length = 0;
			fileRecords.Append(columns);
			fileRecords.Append("\n");
			fileRecords.Append(records.ToString());
			SaveTableToFile(tableName, fileRecords.ToString(), currentID.ToString());
		}
	}


	/// <summary>
	/// Checks for a file only. A null subTableID formats as empty text and gives just
	/// FileDataPath/&lt;name&gt;, so a table saved as a directory reports false unless subTableID
	/// names one of its sub-files.
	/// </summary>
	public bool FileDoesTableExist(string tableName, string subTableID = null)
	{
		DRUtility.Data.SimpleCipher(ref tableName);


		string tableFullPath = string.Format("{0}{1}",
			FileDataPath + "/" + tableName,
			subTableID == null ? null : "/" + subTableID);


		return File.Exists(tableFullPath);
	}


	public bool FileDoesTableDirectoryExist(string tableName)
	{
		DRUtility.Data.SimpleCipher(ref tableName);


		StringBuilder builder = new StringBuilder();
		builder.Append(FileDataPath);
		builder.Append("/");
		builder.Append(tableName);


		return Directory.Exists(builder.ToString());
	}


	/// <summary>
	/// Returns false with records set to null when the file is absent; read and decrypt errors are
	/// not caught here.
	/// </summary>
	public bool FileGetTableRecords(string tableName, out string records, string subTableID = null)
	{
		bool succeeded = false;


		DRUtility.Data.SimpleCipher(ref tableName);
		string tableFullPath = string.Format("{0}{1}",
			FileDataPath + "/" + tableName,
			subTableID == null ? null : "/" + subTableID);


		if (File.Exists(tableFullPath))
		{
			records = File.ReadAllText(tableFullPath);
			DRUtility.Data.Decrypt(ref records);


			succeeded = true;
		}
		else
		{
			records = null;
			succeeded = false;
		}


		return succeeded;
	}


	/// <summary>
	/// Without subTableID it removes the flat file or, if there is none, the whole directory. With
	/// a subTableID it removes only that sub-file and keeps the directory even when it is left
	/// empty.
	/// </summary>
	public void FileDeleteTable(string tableName, string subTableID = null)
	{
		DRUtility.Data.SimpleCipher(ref tableName);


		StringBuilder fileName = new StringBuilder();
		if (null == subTableID)
		{
			fileName.Append(this.FileDataPath);
			fileName.Append("/");
			fileName.Append(tableName);

			if (File.Exists(fileName.ToString()))
			{
				File.Delete(fileName.ToString());
			}
			else
			{
				if (Directory.Exists(fileName.ToString()))
				{
					Directory.Delete(fileName.ToString(), true);
				}
			}
		}
		else
		{
			fileName.Append(this.FileDataPath);
			fileName.Append("/");
			fileName.Append(tableName);
			fileName.Append("/");
			fileName.Append(subTableID);

			if (File.Exists(fileName.ToString()))
			{
				File.Delete(fileName.ToString());
			}
		}
	}


	/// <summary>
	/// Loads every flat table file, and with loadSubTables every per-ID directory, into the
	/// database inside one transaction; the data folder must exist. Each table is cleared first, so
	/// reloading does not duplicate rows. Names on disk are deciphered back to table names, which
	/// FileGetTableRecords ciphers again to find the file.
	/// </summary>
	public void FileLoadAllToDB(bool loadSubTables, ProgressCallback updateProgress = null)
	{
		DirectoryInfo dataDirectoryInfo = new DirectoryInfo(FileDataPath);
		DRDatabaseManager dbManager = DRDatabaseManager.Instance;
		dbManager.TransactionBegin();


		// Insert data in the root directory.
		FileInfo[] fileInfos = dataDirectoryInfo.GetFiles();
		for (int i = 0; i < fileInfos.Length; ++i)
		{
			string tableName = DRUtility.Data.SimpleDecipher(fileInfos[i].Name);
			string tableRecords = null;


			// The name came from the directory listing, so records is normally filled. A null one
			// makes InsertRecordWithColumnName return without inserting.
			FileGetTableRecords(tableName, out tableRecords);
			dbManager.ClearTable(tableName);
			InsertRecordWithColumnName(tableName, tableRecords);


			if (updateProgress != null)
			{
				// Progress is reported after each root file as i/n, for example 0, 0.25, 0.5 and
				// 0.75 for 4 files; directories add no further progress.
				float progress = (float)i / (float)fileInfos.Length;
				updateProgress.Invoke(progress);
			}
		}


		// Insert data in directories.
		if (loadSubTables)
		{
			DirectoryInfo[] directoryInfos = dataDirectoryInfo.GetDirectories();
			for (int i = 0; i < directoryInfos.Length; ++i)
			{
				string tableName = DRUtility.Data.SimpleDecipher(directoryInfos[i].Name);
				string tableRecords = null;


				// Cleared once per directory before its sub-files go in, so the rows of every ID
				// end up together in one table.
				dbManager.ClearTable(tableName);
				FileInfo[] subFileInfos = directoryInfos[i].GetFiles();
				for (int j = 0; j < subFileInfos.Length; ++j)
				{
					FileGetTableRecords(tableName, out tableRecords, subFileInfos[j].Name);
					InsertRecordWithColumnName(tableName, tableRecords);
				}
			}
		}


		dbManager.TransactionCommit();
	}


	/// <summary>
	/// Replaces one table's rows with the file's contents. A missing file leaves the table
	/// untouched and returns false. With subTableID the whole table is still cleared, so only that
	/// ID's rows remain.
	/// </summary>
	public bool FileLoadTableToDB(string tableName, string subTableID = null)
	{
		string tableRecords = null;
		bool result = FileGetTableRecords(tableName, out tableRecords, subTableID);


		if (result)
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			dbManager.TransactionBegin();
			dbManager.ClearTable(tableName);
			InsertRecordWithColumnName(tableName, tableRecords);
			dbManager.TransactionCommit();
		}


		return result;
	}


	/// <summary>
	/// Empties FileDataPath but keeps the folder itself.
	/// </summary>
	public void DeleteDatabaseFiles()
	{
		if (Directory.Exists(this.FileDataPath))
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(this.FileDataPath);


			foreach (FileInfo fileInfo in directoryInfo.GetFiles())
			{
				fileInfo.Delete();
			}


			foreach (DirectoryInfo subDirectoryInfo in directoryInfo.GetDirectories())
			{
				subDirectoryInfo.Delete(true);
			}
		}
	}


	#endregion File Input/Outputs.


	/// <summary>
	/// Reset table definitions. This will drop all the tables before creating them.
	/// </summary>
	public void ResetTableDefinitions()
	{
		// Only removes the TableDefinitions key, which CreateDatabaseTables reads as the previous
		// definitions when checkDefinitions is true.
		DRPlayerPrefs.DeleteKey("TableDefinitions");
		DRPlayerPrefs.Save();
	}


	/// <summary>
	/// Reset master data update times. This will make skip the table dropping step during creation.
	/// </summary>
	public void ResetMasterDownloadTimes()
	{
		// CreateDatabaseTables reads this key when checkDefinitions is true and writes it back
		// without the entries of tables it dropped.
		DRPlayerPrefs.DeleteKey("MasterDataUpdateTimes");
		DRPlayerPrefs.Save();
	}


	/// <summary>
	/// Flat files are listed first, then directories, all deciphered; the result is an empty list
	/// when the folder is missing.
	/// </summary>
	public List<string> FileGetAllDatabaseFileTableNames()
	{
		List<string> result = new List<string>();


		if (Directory.Exists(this.FileDataPath))
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(this.FileDataPath);


			foreach (FileInfo fileInfo in directoryInfo.GetFiles())
			{
				result.Add(DRUtility.Data.SimpleDecipher(fileInfo.Name));
			}


			foreach (DirectoryInfo subDirectoryInfo in directoryInfo.GetDirectories())
			{
				result.Add(DRUtility.Data.SimpleDecipher(subDirectoryInfo.Name));
			}
		}


		return result;
	}


	/// <summary>
	/// Logs the error instead of throwing, so a failed open leaves the connection closed and each
	/// later statement fails and logs on its own.
	/// </summary>
	private void ConnectionOpen(SqliteConnection dbConnection)
	{
		if (dbConnection == null)
		{
			return;
		}


		try
		{
			dbConnection.Open();
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("Failed to open DB. ConnectionString=[{0}] Exception=[{1}]", dbConnection.ConnectionString, e));
		}
	}


	private void ConnectionClose(SqliteConnection dbConnection)
	{
		if (dbConnection == null)
		{
			return;
		}


		try
		{
			dbConnection.Close();
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("Failed to close DB. ConnectionString=[{0}] Exception=[{1}]", dbConnection.ConnectionString, e));
		}
	}


	/// <summary>
	/// Every execute path ends here. An exception is logged with the SQL text and becomes 0, so
	/// callers see a failure only as a zero count.
	/// </summary>
	private int ExecuteNonQuery(SqliteCommand command)
	{
		int result = 0;


		try
		{
			result = command.ExecuteNonQuery();
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("Failed to execute non query command with CommandText=[{0}] ConnectionString=[{1}] Exception=[{2}]",
				command.CommandText, command.Connection.ConnectionString, e));
		}


		return result;
	}


	private SqliteDataReader ExecuteQuery(SqliteCommand command)
	{
		SqliteDataReader reader = null;


		try
		{
			reader = command.ExecuteReader();
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("Failed to execute query command with CommandText=[{0}] ConnectionString=[{1}] Exception=[{2}]",
				command.CommandText, command.Connection.ConnectionString, e));
		}


		return reader;
	}


	private object ExecuteScalar(SqliteCommand command)
	{
		object result = null;


		try
		{
			result = command.ExecuteScalar();
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("Failed to execute scalar command with CommandText=[{0}] ConnectionString=[{1}] Exception=[{2}]",
				command.CommandText, command.Connection.ConnectionString, e));
		}


		return result;
	}


	/// <summary>
	/// With checkDefinitions, each script is compared with the text saved under TableDefinitions.
	/// Only new or changed scripts drop and recreate the table named after the asset, and tables
	/// whose script has gone are dropped. Every dropped table loses its MasterDataUpdateTimes
	/// entry.
	/// </summary>
	private void CreateDatabaseTables(SqliteConnection dbConnection, bool checkDefinitions)
	{
		if (checkDefinitions)
		{
			Dictionary<string, string> definitionsDictCurr = new Dictionary<string, string>();
			Dictionary<string, string> definitionsDictPrev = DRUtility.Data.PlayerPrefsReadDictionary('^', '|', "TableDefinitions");
			Dictionary<string, string> masterDataUpdateTimes = DRUtility.Data.PlayerPrefsReadDictionary(',', ';', "MasterDataUpdateTimes");


			TransactionBegin();


			SqliteCommand commandDrop = null;
			SqliteCommand commandCreate = null;


			// Assets that are not TextAssets fail the cast below and are skipped.
			UnityEngine.Object[] definitionFiles = Resources.LoadAll("Database/TableCreates");
			foreach (UnityEngine.Object definitionFile in definitionFiles)
			{
				TextAsset definitionAsset = definitionFile as TextAsset;
				if (definitionAsset != null)
				{
					string definitionName = definitionAsset.name;
					string definitionCurr = definitionAsset.text;
					string definitionPrev = null;


					// Two scripts with the same asset name would make this Add throw.
					definitionsDictCurr.Add(definitionName, definitionCurr);
					definitionsDictPrev.TryGetValue(definitionName, out definitionPrev);


					// definitionPrev is null for a script not seen before, so a new table always
					// takes this branch.
					if (definitionCurr != definitionPrev)
					{
						// Drop the table.
						commandDrop = new SqliteCommand(string.Format("DROP TABLE IF EXISTS {0}", definitionName), dbConnection);
						ExecuteNonQuery(commandDrop);


						// Create the table bottom statement.


						string[] statements = definitionCurr.Split(';');
						for (int j = 0; j < statements.Length; j++)
						{
							string statement = statements[j].Trim();
							if (statement.Length > 0)
							{
								commandCreate = new SqliteCommand(statement, dbConnection);
								ExecuteNonQuery(commandCreate);
							}
						}


						// Remove the master data update times.
						masterDataUpdateTimes.Remove(definitionName);
					}
				}
			}


			// Drop left over tables.
			List<string> definitionNamesPrevList = new List<string>(definitionsDictPrev.Keys);
			List<string> definitionNamesLeftOverList = definitionNamesPrevList.FindAll(
				delegate(string data)
				{
					return definitionsDictCurr.ContainsKey(data) != true;
				}
			);


			for (int i = 0; i < definitionNamesLeftOverList.Count; i++)
			{
				// Drop the table.
				commandDrop = new SqliteCommand(string.Format("DROP TABLE IF EXISTS {0}", definitionNamesLeftOverList[i]), dbConnection);
				ExecuteNonQuery(commandDrop);


				// Remove the master data update times.
				masterDataUpdateTimes.Remove(definitionNamesLeftOverList[i]);
			}


			TransactionCommit();


			DRUtility.Data.PlayerPrefsWriteDictionary(masterDataUpdateTimes, ',', ';', "MasterDataUpdateTimes");
		}
		else
		{
			TransactionBegin();


			UnityEngine.Object[] definitionFiles = Resources.LoadAll("Database/TableCreates");
			foreach (UnityEngine.Object definitionFile in definitionFiles)
			{
				TextAsset definitionAsset = definitionFile as TextAsset;
				if (definitionAsset != null)
				{
					string[] statements = definitionAsset.text.Split(';');
					for (int j = 0; j < statements.Length; j++)
					{
						string statement = statements[j].Trim();
						if (statement.Length > 0)
						{
							// Create the table bottom statement.
							using (SqliteCommand command = new SqliteCommand(statement, dbConnection))
							{
								ExecuteNonQuery(command);
							}
						}
					}
				}
			}


			TransactionCommit();
		}
	}


	/// <summary>
	/// Example: "A; ;B;" gives ["A","B"], since each piece is trimmed and empty ones are dropped.
	/// </summary>
	private List<string> TextToStatementList(string text)
	{
		List<string> statementList = new List<string>();


		string[] statements = text.Split(';');
		for (int j = 0; j < statements.Length; j++)
		{
			string statement = statements[j].Trim();
			if (statement.Length > 0)
			{
				statementList.Add(statement);
			}
		}


		return statementList;
	}
}
