/*
 * Dialogue data asset holding actor strings and an ordered list of lines, each of whose text goes
 * through Localization.Get when localize is set.
 */
using UnityEngine;
using FullInspector;
using System.Collections.Generic;

public struct ConversationState{
	public string actorName;
	[UnityEngine.SerializeField]
	string _message;
	[NotSerialized]public string message {
		get {
			if (localize)
				return Localization.Get (_message);
			return _message;
		}
	}
	public bool localize;
}

public class Conversation : BaseScriptableObject {
	public Dictionary<string, string> actorList;
	public ConversationState[] conversationList;
}
