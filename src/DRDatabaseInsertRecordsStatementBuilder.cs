/*
 * Collects CSV rows and joins them into one multi-row INSERT for a fixed table and column list.
 * The statement head is formatted once in the constructor. GetStatement rebuilds the whole text
 * from the stored rows on each call, so a caller can add rows, read the statement, clear and reuse
 * the builder once per batch.
 */
using System.Text;
using System.Collections.Generic;


public class DRDatabaseInsertRecordsStatementBuilder
{
	private static readonly string INSERT_STATEMENT = "INSERT INTO {0} ({1}) VALUES ";
	private static readonly string COMMA = ",";


	private string[] _columns;
	private List<string> _records;
	private StringBuilder _statement;
	private string _topStatement;

	public DRDatabaseInsertRecordsStatementBuilder(string tableName, string columnCsv)
	{
		_topStatement = CreateTopStatement(tableName, columnCsv);


		_columns = DRUtility.Data.DBCsvToStringArray(columnCsv);
		_records = new List<string>();
		_statement = new StringBuilder();
	}


	public void AddRecord(string recordCsv)
	{
		_records.Add(recordCsv);
	}


	public void AddRecords(string[] recordCsvArray)
	{
		_records.AddRange(recordCsvArray);
	}


	private string CreateTopStatement(string tableName, string columnCsv)
	{
		return string.Format(INSERT_STATEMENT, tableName, columnCsv);
	}


	public string GetStatement()
	{
		_statement.Length = 0;

		_statement.AppendLine(_topStatement);


		bool first = true;

		for (int i = 0; i < _records.Count; ++i)
		{
			string recordCsv = _records[i].Trim();
			if (recordCsv.Length == 0)
			{
				continue;
			}


			// Example: table t, columns "id,name" and rows "1,'a'", "" and "2,'b'" give INSERT
			// INTO t (id,name) VALUES, a line break, then (1,'a'),(2,'b'). The blank row is
			// skipped, so no empty parentheses appear.
			if (first)
			{
				_statement.Append(string.Format("({0})", recordCsv));
				first = false;
			}
			else
			{
				_statement.Append(string.Format(",({0})", recordCsv));
			}
		}


		return _statement.ToString();
	}


	public bool HasRecords()
	{
		return _records.Count != 0;
	}


	public void ClearRecords()
	{
		_records.Clear();
	}
}
