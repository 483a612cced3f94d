using System;
using System.Collections.Generic;

// The game's server: time, remote content (news, event quests, promotions, wheel and chest tables),
// daily rewards and event progress. DummyBackendService answers offline.
public interface IBackendService {
	event Action onConnected;
	bool IsConnected { get; }
	DateTime ServerTime { get; }

	void Connect();
	void SyncAll(Action onComplete);
	void GetFile(string path, Action<float> onProgress, Action<bool> onComplete);
	News PopNews();
	List<EventQuest> GetEventQuests();
	List<Promotion> GetPromotions();
	List<Dictionary<string, object>> GetChestTable(int chestId);
	void CheckDailyRewards(Action<int> onComplete);
	void ConfirmDailyRewards(Action onComplete);
	int GetEventProgress(int eventId);
	void SaveEventProgress(int eventId, int addProgress, Action<int, int, int[]> onComplete);
}
