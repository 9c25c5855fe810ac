/*
 * Holds one mailbox message and converts it to and from JSON. The JSON constructor and ToObject
 * use matching keys, such as "senderImg" for senderIconURL and "senderId" for senderID, so an
 * object written by ToObject can be read back by the JSON constructor, which the mailbox archive
 * relies on. For absent values the constructor passes -1 for numbers and string.Empty for strings
 * as defaults.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable] public class Mail
{
	public int		id;
	public int		type;

	public int		senderID;
	public int		senderShowID;
	public string	senderName;
	public string	senderIconURL;
	public int		senderTotem;
	
	public string	title;
	public string	message;
	public long		createTime;
	
	public Mail() {}
	
	public Mail(int id, int type, int senderID, int senderShowID, string senderName,
	            string senderIconURL, int senderTotem, string title, string message, long createTime)
	{
		init(id, type, senderID, senderShowID, senderName, senderIconURL, senderTotem, title, message, createTime);
	}
	
	public Mail(JsonData json)
	{		   
		init(JsonToValue.Int(json, "id", -1), 
		     JsonToValue.Int(json, "type", -1),
		     JsonToValue.Int(json, "senderId", -1), 
		     JsonToValue.Int(json, "senderShowId", -1), 
		     JsonToValue.String(json, "senderName", string.Empty), 
		     JsonToValue.String(json, "senderImg", string.Empty), 
		     JsonToValue.Int(json, "senderTotem", -1),
		     JsonToValue.String(json, "title", string.Empty), 
		     JsonToValue.String(json, "message", string.Empty), 
		     JsonToValue.Long(json, "createTime", -1));
	}
	
	/// <summary>
	/// Shared by both non-default constructors; copies each argument into its field unchanged.
	/// </summary>
	private void init(int id, int type, int senderID, int senderShowID, string senderName,
	                  string senderIconURL, int senderTotem, string title, string message, long createTime)
	{
		this.id				= id;
		this.type			= type;
		this.senderID		= senderID;
		this.senderShowID	= senderShowID;
		this.senderName		= senderName;
		this.senderIconURL	= senderIconURL; 
		this.senderTotem	= senderTotem;
		this.title			= title;
		this.message		= message;
		this.createTime		= createTime;
	}
	
	/// <summary>
	/// Mailbox.updateArchive saves these objects to the archive file, and readArchive feeds them
	/// back through parseMail into Mail(JsonData).
	/// </summary>
	public JsonData ToObject()
	{
		JsonData tmp = new JsonData();
		tmp["id"]			= id;
		tmp["type"]			= type;
		tmp["senderId"]		= senderID;
		tmp["senderShowId"]	= senderShowID;
		tmp["senderName"]	= senderName;
		tmp["senderImg"]	= senderIconURL;
		tmp["senderTotem"]	= senderTotem;
		tmp["title"]		= title;
		tmp["message"]		= message;
		tmp["createTime"]	= createTime;
		return tmp;
	}
}
