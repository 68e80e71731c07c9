/*
 * Coach message settings: its id, a message id, an action string, and flags for a close button and
 * for forcing the message. The row constructor fills them through rowToEntity, which returns this.
 */
using UnityEngine;

[System.Serializable]
public class CoachMessage
{
	public string id;
	public string messageId;
	public bool closeButton;
	public string action;
	public bool forced;

	public CoachMessage()
    {}

	public CoachMessage(DataRow row)
	{
		rowToEntity(row);
	}

	virtual public CoachMessage rowToEntity(DataRow row)
	{
	        id = (string) row["id"];
	        messageId = (string) row["messageId"];
		closeButton = (bool) row["closeButton"];
	        action = (string) row["action"];
	        forced = (bool) row["forced"];

		return this;
	}
}
