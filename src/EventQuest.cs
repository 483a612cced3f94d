/*
 * Builds a quest from one database row. It holds three parallel goal, reward and amount slots
 * stored in Secure wrapper types, and a validity window. The numeric type column is cast straight
 * to QuestType by position.
 */
using System.Collections.Generic;

public class EventQuest {
	public int id;
	public string imageUrl;
	public enum QuestType {
		KillQuest,
		CollectQuest,
		RankQuest
	}
	public QuestType type;
	public string targetId;
	public SecureInt[] goals;
	public SecureString[] rewards;
	public SecureInt[] amounts;

	long validityStart;
	public long validityEnd;

	IBackendService _service;

	public EventQuest(Dictionary<string, object> data, IBackendService service){
		id = System.Convert.ToInt32 (data ["id"]);
		imageUrl = (string)data ["image_url"];
		type = (QuestType)System.Convert.ToInt32 (data ["type"]);
		targetId = (string)data ["target_id"];
		// Index i of goals, rewards and amounts describes the same tier, and SaveEventProgressCo
		// reports these indices when a goal is crossed.
		goals = new SecureInt[] {
			(SecureInt)System.Convert.ToInt32 (data ["goal_1"]),
			(SecureInt)System.Convert.ToInt32 (data ["goal_2"]),
			(SecureInt)System.Convert.ToInt32 (data ["goal_3"])
		};
		rewards = new SecureString[] {
			(SecureString)(string)data ["reward_1"],
			(SecureString)(string)data ["reward_2"],
			(SecureString)(string)data ["reward_3"]
		};
		amounts = new SecureInt[] {
			(SecureInt)System.Convert.ToInt32 (data ["amount_1"]),
			(SecureInt)System.Convert.ToInt32 (data ["amount_2"]),
			(SecureInt)System.Convert.ToInt32 (data ["amount_3"])
		};
		validityStart = System.Convert.ToInt64 (data ["validity_start"]);
		validityEnd = System.Convert.ToInt64 (data ["validity_end"]);
		_service = service;
	}

	public bool isValid {
		get { 
			var currentTime = DateTimeUtil.ToUnix (_service.ServerTime);
			// Both ends are inclusive Unix seconds compared against the service's ServerTime.
			return currentTime >= validityStart && currentTime <= validityEnd;
		}
	}
}
