/*
 * Holds one watch-history entry: video and user ids, timing, display data and playback position.
 * The key kId is vId and uId joined by an underscore. Constructors that take both ids build the
 * key, and setKId splits it back apart. PlayRecordHelper writes and reads records through the
 * getters and setters, and compareTo orders newer createTime first.
 */
using UnityEngine;
using System; 

public class PlayRecord
{
	public string kId;

	public string vId;
	// 8个0表示未登录时使用的默认用户Id
	public string uId;


	public string subId;
	public long createTime;
	public int duration;
	public int vType;
	public string name;
	public string postUrl;
	public int playPos;
	public int mode;
	
	public string subtilteStrInfo;
	/// <summary>
	/// Stored as int, although getOrinCreateTime widens it to long, so only values within int range
	/// can be held.
	/// </summary>
	public int orinCreateTime;
	public int playResolution;
	/// <summary>
	/// Used by PlayRecordHelper.readRecord, which then fills every stored field through setters.
	/// </summary>
	public PlayRecord()
	{

	}

	/// <summary>
	/// Sets only vId; kId and uId stay null until setKId is called.
	/// </summary>
	public PlayRecord(string vId)
	{
		this.vId = vId;
	}
	/// <summary>
	/// Builds kId from vId and uId, so "v1" and "u2" give "v1_u2". Subtitle info, orinCreateTime
	/// and resolution keep their defaults.
	/// </summary>
	public PlayRecord(string vId, string uId, int mode, string subId, long createTime, int duration, int vType, string name, string postUrl, int playPos)
	{
		this.vId = vId;
		this.uId = uId;
		this.kId = vId + "_" + uId;
		this.createTime = createTime;
		this.duration = duration;
		this.vType = vType;
		this.name = name;
		this.postUrl = postUrl;
		this.playPos = playPos;
		this.subId = subId;
		this.mode = mode;
	}
	
	/// <summary>
	/// Like the overload above but also sets subtitle info. Here mode is the third parameter, while
	/// the next two overloads take it after playPos.
	/// </summary>
	public PlayRecord(string vId, string uId,int mode, string subId, long createTime, int duration, int vType, string name, string postUrl, int playPos, string subtilteStrInfo)
	{
		this.vId = vId;
		this.uId = uId;
		this.kId = vId + "_" + uId;
		this.createTime = createTime;
		this.duration = duration;
		this.vType = vType;
		this.name = name;
		this.postUrl = postUrl;
		this.playPos = playPos;
		this.subId = subId;
		this.mode = mode;
		this.subtilteStrInfo = subtilteStrInfo;
	}

	/// <summary>
	/// Sets every field. Mode comes after playPos here, so arguments cannot be moved over from the
	/// overloads above unchanged.
	/// </summary>
	public PlayRecord(string vId, string uId, string subId, long createTime, int duration, int vType, string name, string postUrl, int playPos, int mode, string subtilteStrInfo, int orinCreateTime, int resolution)
	{
		this.vId = vId;
		this.uId = uId;
		this.kId = vId + "_" + uId;
		this.subId = subId;
		this.createTime = createTime;
		this.duration = duration;
		this.vType = vType;
		this.name = name;
		this.postUrl = postUrl;
		this.playPos = playPos;
		this.mode = mode;
		this.subtilteStrInfo = subtilteStrInfo;
		this.orinCreateTime = orinCreateTime;
		this.playResolution = resolution;
	}
	
	/// <summary>
	/// Takes a ready-made key instead of separate ids and splits it with setKId.
	/// </summary>
	public PlayRecord(string kId, string subId, long createTime, int duration, int vType, string name, string postUrl, int playPos, int mode, string subtilteStrInfo, int orinCreateTime, int resolution)
	{
		this.setKId(kId);
		this.subId = subId;
		this.createTime = createTime;
		this.duration = duration;
		this.vType = vType;
		this.name = name;
		this.postUrl = postUrl;
		this.playPos = playPos;
		this.mode = mode;
		this.subtilteStrInfo = subtilteStrInfo;
		this.orinCreateTime = orinCreateTime;
		this.playResolution = resolution;
	}
	
	public string getKId() {
		return kId;
	}
	
	/// <summary>
	/// Splits at the last underscore, so "a_b_c" gives vId "a_b" and uId "c". A uId that itself
	/// contains an underscore does not survive the round trip. A key with no underscore makes index
	/// -1, and Substring(0, -1) then throws ArgumentOutOfRangeException.
	/// </summary>
	public void setKId(string kId) {
		this.kId = kId;
		int index = kId.LastIndexOf("_");
		this.vId = kId.Substring(0, index);
		this.uId = kId.Substring(index + 1);
	}
	
	public string getSubId() {
		return subId;
	}
	
	public void setSubId(string subId) {
		this.subId = subId;
	}
	
	public long getCreateTime() {
		return createTime;
	}
	
	public void setCreateTime(long createTime) {
		this.createTime = createTime;
	}
	
	public int getDuration() {
		return duration;
	}
	
	public void setDuration(int duration) {
		this.duration = duration;
	}
	
	public int getVType() {
		return vType;
	}
	
	public void setVType(int vType) {
		this.vType = vType;
	}
	
	public string getName() {
		return name;
	}
	
	public void setName(string name) {
		this.name = name;
	}
	
	public string getPostUrl() {
		return postUrl;
	}
	
	public void setPostUrl(string postUrl) {
		this.postUrl = postUrl;
	}
	
	public int getPlayPos() {
		return playPos;
	}
	
	public void setPlayPos(int playPos) {
		this.playPos = playPos;
	}
	
	public int getMode() {
		return mode;
	}
	
	public void setMode(int mode) {
		this.mode = mode;
	}
	
	public string getSubtilteStrInfo() {
		return subtilteStrInfo;
	}
	
	public void setSubtilteStrInfo(string subtilteStrInfo) {
		this.subtilteStrInfo = subtilteStrInfo;
	}

	public long getOrinCreateTime() {
		return orinCreateTime;
	}
	
	public void setOrinCreateTime(int orinCreateTime) {
		this.orinCreateTime = orinCreateTime;
	}
	
	public int getPlayResolution() {
		return playResolution;
	}
	
	public void setPlayResolution(int playResolution) {
		this.playResolution = playResolution;
	}

	public string getVId() {
		return vId;
	}

	public string getUId() {
		return uId;
	}
	
	/// <summary>
	/// Returns 1 when another was created later, so a sort using this puts the newest record first;
	/// for example, this 100 and another 200 give 1. The long difference is reduced to -1, 0 or 1
	/// instead of being cast to int.
	/// </summary>
	public int compareTo(PlayRecord another) { // 比较降序排列 （后开始播放的放最上面）
		long compare = another.createTime - this.createTime;
		return compare > 0 ? 1 : (compare < 0 ? -1 : 0);
	}

	/// <summary>
	/// Not written by PlayRecordHelper, so every loaded record starts with this false.
	/// </summary>
	public bool isSelected = false;
}
