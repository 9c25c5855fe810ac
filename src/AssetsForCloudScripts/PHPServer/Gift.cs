/*
 * Holds one gift tied to a message: its own id, the id of the message it came with, the items it
 * grants and two timestamps. The JSON constructor builds the item array from the optional "gifts"
 * list, reading each entry's type and amount, then passes everything to init, which both
 * non-default constructors share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[Serializable] public class Gift
{
	public int			id;
	public int			messageID;
	public ItemInfoObject[] item;
	public long			createTime;
	public long			receiveTime;

	public Gift() {}

	public Gift(int id, int messageID, ItemInfoObject[] item, long createTime, long receiveTime)
	{
		init(id, messageID, item, createTime, receiveTime);
	}

	public Gift(JsonData json)
	{
		// Without a "gifts" key, item becomes an empty array rather than null, so loops over item
		// need no null check.
		if (((IDictionary)json).Contains("gifts"))
		{
			item = new ItemInfoObject[json["gifts"].Count];
			for (int i = 0; i < json["gifts"].Count; ++i)
			{
				item[i] = new ItemInfoObject((int)JsonToValue.Int(json["gifts"][i], "type", -1),
				                             (int)JsonToValue.Int(json["gifts"][i], "amount", -1));
			}
		}
		else
		{
			item = new ItemInfoObject[0];
		}
		init(JsonToValue.Int(json, "id", -1), 
		     JsonToValue.Int(json, "messageId", -1), 
		     item, 
		     JsonToValue.Long(json, "createTime", -1), 
		     JsonToValue.Long(json, "receiveTime", -1));
	}
	
	private void init(int id, int messageID, ItemInfoObject[] item, long createTime, long receiveTime)
	{
		this.id				= id;
		this.messageID		= messageID;
		this.item			= item;
		this.createTime		= createTime;
		this.receiveTime	= receiveTime;
	}
}
