/*
 * Keeps watch-history records in a local SQLite database named from Androidispacher.DATA_PATH plus
 * "playrecord", through one lazily created instance. Each row is keyed by vId, an underscore and
 * the user id. Every write rebuilds that key from record.getVId() and the userId argument, not
 * from the record's own kId or uId. Statements are built by string concatenation: text values go
 * through escapeSql, and the user-suffix pattern goes through escapeLike. readRecord maps a row
 * back into a PlayRecord. addOrReplace looks for an existing row first and then chooses insert or
 * update.
 */
using UnityEngine;
using System; 
using System.Collections.Generic;
using System.Data;
using UnitySQL;

/// <summary>
/// Play record helper.
/// </summary>
public class PlayRecordHelper
{
	private static PlayRecordHelper mInstance;
	
	private SQLite mSQLite;
	
	private string mDBAccesserName;

	/// <summary>
	/// Column names used when building statements and reading rows. They must match the column
	/// names written in createTable.
	/// </summary>
	private static string TABLE_NAME = "PLAY_RECORD";
	private static string K_ID = "K_ID";
	private static string SUB_ID = "SUB_ID";
	private static string CREATE_TIME = "CREATE_TIME";
	private static string DURATION = "DURATION";
	private static string V_TYPE = "V_TYPE";
	private static string NAME = "NAME";
	private static string POST_URL = "POST_URL";
	private static string PLAY_POS = "PLAY_POS";
	private static string MODE = "MODE";
	private static string SUBTILTE_STR_INFO = "SUBTILTE_STR_INFO";
	private static string ORIN_CREATE_TIME = "ORIN_CREATE_TIME";
	private static string PLAY_RESOLUTION = "PLAY_RESOLUTION";

	private PlayRecordHelper()
	{
		// Only the database name is set here; this constructor creates no table.
		mDBAccesserName = Androidispacher.DATA_PATH + "playrecord";
		mSQLite = new SQLite();
		mSQLite.SetDbName(mDBAccesserName);
	}

	/// <summary>
	/// Doubles single quotes so the value can sit inside a '...' literal; for example, O'Neil
	/// becomes O''Neil. Null becomes an empty string, so null text fields are stored as ''.
	/// </summary>
	private static string escapeSql(string value)
	{
		return value == null ? string.Empty : value.Replace("'", "''");
	}

	/// <summary>
	/// Builds a LIKE pattern that uses backslash as its escape, matching ESCAPE '\' in loadRecords.
	/// Backslashes are doubled first so that the escapes added next for % and _ are not doubled
	/// again; for example, _u_1 becomes \_u\_1.
	/// </summary>
	private static string escapeLike(string value)
	{
		return escapeSql(value).Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
	}

	private void createTable(SQLite db, bool ifNotExists)
	{
	    // With ifNotExists false, SQLite rejects CREATE TABLE when the table already exists.
	    string ifNotExistsSql = ifNotExists ? "IF NOT EXISTS " : "";
	    string sql = "CREATE TABLE " + ifNotExistsSql + "'PLAY_RECORD' (" 
	            + "'K_ID' TEXT PRIMARY KEY NOT NULL ," 
	            + "'SUB_ID' TEXT," 
	            + "'CREATE_TIME' INTEGER," 
	            + "'DURATION' INTEGER," 
	            + "'V_TYPE' INTEGER," 
	            + "'NAME' TEXT," 
	            + "'POST_URL' TEXT," 
	            + "'PLAY_POS' INTEGER,"
	            +"'MODE' INTEGER,"
	            + "'SUBTILTE_STR_INFO' TEXT,"
	            + "'ORIN_CREATE_TIME' INTEGER,"
	            + "'PLAY_RESOLUTION' INTEGER);";
	    db.Execute(sql);
	}	

	private void dropTable(SQLite db, bool ifExists)
	{
	    string sql = "DROP TABLE " + (ifExists ? "IF EXISTS " : "") + "'PLAY_RECORD'";
	    db.Execute(sql);
	}	

	/// <summary>
	/// Creates the helper on the first call; later calls return the same object and database
	/// handle.
	/// </summary>
	public static PlayRecordHelper Instance()
	{
		if(mInstance == null)
		{
			mInstance = new PlayRecordHelper();
		}
		
		return mInstance;
	}

	/**
	 * 获取观看历史
	 * @return
	 */
	public List<PlayRecord> loadRecords(string userId)
	{
		List<PlayRecord> records = new List<PlayRecord>();
		// Matches every key that ends in an underscore followed by userId. The underscore is
		// escaped so that it matches only a literal underscore, not any single character. User 42
		// gives the pattern %\_42, which matches "v_42" but not "v_142".
		string sql = "SELECT * FROM " + TABLE_NAME + " WHERE " + K_ID + " LIKE '%" + escapeLike("_" + userId) + "' ESCAPE '\\'";
		// No ORDER BY is applied; a newest-first order has to come from PlayRecord.compareTo.
		IDataReader reader = mSQLite.QueryAsReader(sql, null);
		while (reader.Read()) {
			records.Add(readRecord(reader));
		}

		return records;
	}

	/**
	 * 清空观看记录
	 */
	public void deleteRecords(List<PlayRecord> list, string userId)
	{
		// An empty list returns early without touching the database.
		if(list.Count < 1)
		{
			return;
		}
		
		// delete local
		string sql = "DELETE FROM " + TABLE_NAME + " WHERE " + K_ID + " in (";
		
		// The first key is written without a comma and each later key with one, so two records
		// give IN ('a_u','b_u').
		PlayRecord record = list[0];
		sql += "'" + escapeSql(record.getVId() + "_" + userId) + "'";
		for(int i = 1; i < list.Count; i++)
		{
			record = list[i];
			string value = "'" + escapeSql(record.getVId() + "_" + userId) + "'";
			sql += ",";
			sql += value;
		}
		
		sql += ")";
		mSQLite.Execute(sql);
	}

	/**
	 * Only support ONLINE items
	 */
	public void addOrReplace(PlayRecord record, string userId)
	{
		// If a row exists for this vId and user it is updated in place; otherwise a new row is
		// inserted, so the primary key stays unique.
		PlayRecord existRecord = getPlayRecord(record.getVId(), userId);
		if (existRecord == null) {
			inersetRecord(record, userId);
		} else {
			updateRecord(record, userId);
		}
	}

	/// <summary>
	/// Numbers are concatenated unquoted and text is quoted through escapeSql. Passing a null
	/// record throws before any SQL is run.
	/// </summary>
	private void inersetRecord(PlayRecord record, string userId)
	{
	    string sql = "INSERT INTO " + TABLE_NAME +" (";
	    sql += K_ID + ",";
	    sql += SUB_ID + ",";
	    sql += CREATE_TIME + ",";
	    sql += DURATION + ",";
	    sql += V_TYPE + ",";
	    sql += NAME + ",";
	    sql += POST_URL + ",";
	    sql += PLAY_POS + ",";
		sql += MODE + ",";
	    sql += SUBTILTE_STR_INFO + ",";
	    sql += ORIN_CREATE_TIME + ",";
	    sql += PLAY_RESOLUTION + ")";
	    
	    sql += " VALUES (";
	    sql += "'" + escapeSql(record.getVId() + "_" + userId) + "',";
		sql += "'" + escapeSql(record.getSubId()) + "',";
	    sql += record.getCreateTime() + ",";
	    sql += record.getDuration() + ",";
	    sql += record.getVType() + ",";
	    sql += "'" + escapeSql(record.getName()) + "',";
	    sql += "'" + escapeSql(record.getPostUrl()) + "',";
	    sql += record.getPlayPos() + ",";
		sql += record.getMode() + ",";
	    sql += "'" + escapeSql(record.getSubtilteStrInfo()) + "',";
	    sql += record.getOrinCreateTime() + ",";
	    sql += record.getPlayResolution() + ")";

		mSQLite.Execute(sql);
	}
	
	private void updateRecord(PlayRecord record, string userId)
	{
		// Overwrites every column except K_ID for the row whose key is rebuilt from vId and
		// userId.
		string kId = record.getVId() + "_" + userId;
	    string sql = "UPDATE " + TABLE_NAME + " SET ";
	    sql += SUB_ID + " = '" + escapeSql(record.getSubId())+ "',";
	    sql += CREATE_TIME + " = " + record.getCreateTime()+ ",";
	    sql += DURATION + " = " + record.getDuration()+ ",";
	    sql += V_TYPE + " = " + record.getVType()+ ",";
	    sql += NAME + " = '" + escapeSql(record.getName())+ "',";
	    sql += POST_URL + " = '" + escapeSql(record.getPostUrl())+ "',";
	    sql += PLAY_POS + " = " + record.getPlayPos()+ ",";
		sql += MODE + " = " + record.getMode()+ ",";
	    sql += SUBTILTE_STR_INFO + " = '" + escapeSql(record.getSubtilteStrInfo())+ "',";
	    sql += ORIN_CREATE_TIME + " = " + record.getOrinCreateTime()+ ",";
	    sql += PLAY_RESOLUTION + " = " + record.getPlayResolution()+ "";
	    sql += " WHERE " + K_ID + " = '" + escapeSql(kId) + "'";
		mSQLite.Execute(sql);
	}

	public void deleteRecordById(string vId, string userId)
	{
		string kId = vId + "_" + userId;
		string sql = "DELETE FROM " + TABLE_NAME + " WHERE " + K_ID + " = '" + escapeSql(kId) + "'";
		mSQLite.Execute(sql);
	}
	
	/// <summary>
	/// Returns 0 when no row exists, which cannot be told apart from a stored position of 0.
	/// </summary>
	public int getLastedPlayPos(string vId, string userId)
	{
		PlayRecord record = getPlayRecord(vId, userId);
		if (record == null) {
			return 0;
		}
		return record.getPlayPos();
	}
	
	public PlayRecord getPlayRecord(string vId, string userId)
	{ 
		string kId = vId + "_" + userId;
		string sql = "SELECT * FROM " + TABLE_NAME + " WHERE " + K_ID + " = '" + escapeSql(kId) + "'";
		// Only the first row is read, and K_ID is the primary key, so there is at most one match.
		IDataReader reader = mSQLite.QueryAsReader(sql, null);
		if(!reader.Read())
		{
			return null;
		}
		
		return readRecord(reader);
	}

	private PlayRecord readRecord(IDataReader reader)
	{
		PlayRecord record = new PlayRecord();
		
		// setKId splits the stored key back into vId and uId, so both are filled even though only
		// K_ID is stored.
		string kId = reader.GetString(reader.GetOrdinal(K_ID));
		record.setKId(kId);
		string subId = reader.GetString(reader.GetOrdinal(SUB_ID));
		record.setSubId(subId);
		long createTime = reader.GetInt64(reader.GetOrdinal(CREATE_TIME));
		record.setCreateTime(createTime);
		int duration = reader.GetInt32(reader.GetOrdinal(DURATION));
		record.setDuration(duration);
		int vType = reader.GetInt32(reader.GetOrdinal(V_TYPE));
		record.setVType(vType);
		string name = reader.GetString(reader.GetOrdinal(NAME));
		record.setName(name);
		string postUrl = reader.GetString(reader.GetOrdinal(POST_URL));
		record.setPostUrl(postUrl);
		int playPos = reader.GetInt32(reader.GetOrdinal(PLAY_POS));
		record.setPlayPos(playPos);
		int mode = reader.GetInt32(reader.GetOrdinal(MODE));
		record.setMode(mode);
		string subtilteStrInfo = reader.GetString(reader.GetOrdinal(SUBTILTE_STR_INFO));
		record.setSubtilteStrInfo(subtilteStrInfo);
		// Read as a 32-bit int to match the PlayRecord field type.
		int orinCreateTime = reader.GetInt32(reader.GetOrdinal(ORIN_CREATE_TIME));
		record.setOrinCreateTime(orinCreateTime);
		int playResolution = reader.GetInt32(reader.GetOrdinal(PLAY_RESOLUTION));
		record.setPlayResolution(playResolution);
		return record;
	}
}
