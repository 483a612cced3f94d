/*
 * Stands in for the backend using local data. It always reports being connected and uses device
 * time as server time. News, event quests and promotions come from a local SQLite database,
 * filtered to rows valid now, and are cached on first request with no refresh; the sync calls do
 * nothing. Event progress and daily-reward state persist through Storage. File loads, reward
 * confirmation and progress saves run as coroutines here, each waiting at least one frame before
 * calling back.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class DummyBackendService : MonoBehaviour, IBackendService {
	public float dummyLoadDuration;		// time in second for simulate file load time
	public float dummyProgressDelta;	// progress percent for simulate progressive load

	#region IBackendService implementation
	public event Action onConnected;
	public event Action onDisconnected;
	public bool IsConnected {
		get { return true; }
	}

	public DateTime ServerTime {
		get { return DateTime.Now; }
	}
	#endregion

	void Awake(){
		// Coroutines started on this component stop if it is destroyed, so the object is kept
		// across scene loads.
		DontDestroyOnLoad (this);
	}

	#region Cached data
	List<News> newsList = null;
	Queue<News> newsQueue = null;
	List<EventQuest> eventQuests = null;
	List<Promotion> promotions = null;
	#endregion

	Dictionary<int, int> _eventProgress = null;
	/// <summary>
	/// This loads from Storage on first use and falls back to an empty dictionary. Edits stay in
	/// this cached copy until SaveEventProgressCo or ForceReset writes the whole dictionary back.
	/// </summary>
	Dictionary<int, int> eventProgress {
		get {
			if (_eventProgress == null) {
				_eventProgress = Storage.Deserialize<Dictionary<int, int>> ("eventProgressDummy");
			}
			if (_eventProgress == null) {
				_eventProgress = new Dictionary<int, int> ();
			}
			return _eventProgress;
		}
	}

	#region Daily Reward
	DateTime? _lastGivenTime = null;
	int? _lastReward = null;
	/// <summary>
	/// The value is cached after the first read, and the setter updates the cache and writes to
	/// Storage at once, so each grant in ConfirmDailyRewardsCo is persisted immediately.
	/// </summary>
	DateTime lastGivenTime {
		get {
			if (_lastGivenTime == null) {
				_lastGivenTime = Storage.Deserialize<DateTime> ("lastGivenTime");
			}
			if (_lastGivenTime == null) {
				_lastGivenTime = DateTimeUtil.unixEpoch;
			}
			return _lastGivenTime.Value;
		}
		set {
			_lastGivenTime = value;
			Storage.Serialize<DateTime> (_lastGivenTime.Value, "lastGivenTime");
		}
	}

	/// <summary>
	/// Last day of the daily cycle that was granted, cached and written through like lastGivenTime;
	/// CheckDailyRewards reads it to choose the next day.
	/// </summary>
	int lastReward {
		get {
			if (_lastReward == null) {
				_lastReward = Storage.Deserialize<int> ("lastReward");
			}
			if (_lastReward == null) {
				_lastReward = 0;
			}
			return _lastReward.Value;
		}
		set {
			_lastReward = value;
			Storage.Serialize<int> (_lastReward.Value, "lastReward");
		}
	}
	#endregion

	#region Coroutine
	IEnumerator DummyGetFile(string path, Action<float> onProgress, Action<bool> onComplete){
		yield return null;
		// Wait until dummyLoadDuration finish
		float deltaTime = dummyLoadDuration * dummyProgressDelta;
		// Each step waits dummyLoadDuration × dummyProgressDelta seconds. With 2 s and 0.25, it
		// reports 0, 0.25, 0.5, 0.75 and 1, each followed by a 0.5 s wait, about 2.5 s in total.
		float progress = 0f;
		while (progress <= 1f) {
			if (onProgress != null) {
				onProgress (progress);
			}
			progress += dummyProgressDelta;
			yield return new WaitForSeconds (deltaTime);
		}

		// Transfer file from streamingAssets to persistent data
		var fullPath = Storage.BuildPath (Application.persistentDataPath, path);
		if (Storage.Exists (fullPath)) {
			Storage.Delete (path);
		}
		var bytes = Storage.ReadFromStreamingAssets (path);
		// onComplete still reports true when ReadFromStreamingAssets returns null and nothing is
		// written.
		if (bytes != null) {
			Storage.WriteTo (bytes, path);
		}


		if (onComplete != null) {
			onComplete (true);
		}
	}

	IEnumerator ConfirmDailyRewardsCo(Action onComplete){
		yield return null;
		int? nextReward = null;
		CheckDailyRewards ((r) => {
			nextReward = r;
		});
		// This waits frame by frame until the callback has set the index.
		while(nextReward == null){
			yield return null;
		}

		// Index 0 means no reward is due, so the stored date and day stay as they are.
		if(nextReward.Value > 0){
			lastGivenTime = ServerTime;
			lastReward = nextReward.Value;
		}

		if (onComplete != null) {
			onComplete ();
		}
	}

	IEnumerator SaveEventProgressCo(int eventId, int addProgress, Action<int, int, int[]> onComplete){
		yield return null;
		// Get progress
		int oldProgress = GetEventProgress (eventId);
		int newProgress = oldProgress + addProgress;
		// Save event progress
		if (eventProgress.ContainsKey (eventId)) {
			eventProgress [eventId] = newProgress;
		}else {
			eventProgress.Add (eventId, newProgress);
		}
		Storage.Serialize<Dictionary<int, int>> (eventProgress, "eventProgressDummy");

		// Get related quest to calculate result
		EventQuest relatedQuest = null;
		// GetEventQuests loads the quests if they were not fetched yet; relatedQuest is null for
		// an unknown id, which gives no rewards.
		foreach (var q in GetEventQuests ()) {
			if (q.id == eventId) {
				relatedQuest = q;
				break;
			}
		}
		// Reward idx = index - old is smaller than goal - new is bigger or equal goal
		List<int> rewards = new List<int> ();
		for (int i = 0; relatedQuest != null && i < relatedQuest.goals.Length; i++) {
			// A goal is reported only on the save that crosses it. With goals 10, 20 and 30, going
			// from 8 to 25 returns indices 0 and 1, and a later save from 25 to 27 returns none.
			if (oldProgress < relatedQuest.goals[i] && newProgress >= relatedQuest.goals[i]) {
				rewards.Add (i);
			}
		}
		if (onComplete != null) {
			onComplete (oldProgress, newProgress, rewards.ToArray());
		}
	}
	#endregion

	#region IBackendService implementation
	public void Connect () {
		if (onConnected != null) {
			onConnected ();
		}
	}

	public void Disconnect () {
		if (onDisconnected != null) {
			onDisconnected ();
		}
	}

	public void SyncTime () { }

	public void SyncNews () {
		// do nothing in dummy.
	}

	public void SyncEventQuests () {
		// do nothing in dummy.
	}

	public void SyncPromotions () {
		// do nothing in dummy.
	}

	public void SyncEventStages () {
		// do nothing in dummy.
	}

	public void SyncEventStageDatas () {
		// do nothing in dummy.
	}

	public void SyncEventProgress () {
		// do nothing in dummy.
	}

	public void SyncRemoteData () { }

	public void SyncAll (Action onComplete) {
		// do nothing in dummy.
		if (onComplete != null) {
			onComplete ();
		}
	}

	public void GetFile (string path, Action<float> onProgress, Action<bool> onComplete){
		StartCoroutine (DummyGetFile (path, onProgress, onComplete));
	}

	public IEnumerable<News> GetNews () {
		if (newsList == null) {
			newsList = new List<News> ();
			long qTime = (long)DateTimeUtil.ToUnix (ServerTime);
			// The current Unix time is bound to both placeholders. Rows that expire later stay in
			// the cached list.
			List<Dictionary<string, object>> result = SQLite.ExecuteQuery ("SELECT * FROM news WHERE validity_start <= ? AND validity_end >= ?", true, qTime, qTime);
			foreach (var d in result) {
				newsList.Add (new News (d, this));
			}
		}
		return newsList;
	}

	public News PopNews () {
		if (newsQueue == null) {
			newsQueue = new Queue<News> ();
			var allNews = GetNews ();
			foreach (var n in allNews) {
				newsQueue.Enqueue (n);
			}
		}
		// The queue is filled once from GetNews, so each item is handed out once for the life of
		// this object, and null comes back after the last one.
		return newsQueue != null && newsQueue.Count != 0 ? newsQueue.Dequeue () : null;
	}

	public void MarkNews (News n) {}

	public List<EventQuest> GetEventQuests () {
		if (eventQuests == null) {
			eventQuests = new List<EventQuest> ();
			long qTime = (long)DateTimeUtil.ToUnix (ServerTime);
			List<Dictionary<string, object>> result = SQLite.ExecuteQuery ("SELECT * FROM event_quest WHERE validity_start <= ? AND validity_end >= ?", true, qTime, qTime);
			foreach (var d in result) {
				eventQuests.Add (new EventQuest (d, this));
			}
		}
		return eventQuests;
	}

	public List<Promotion> GetPromotions () {
		if (promotions == null) {
			promotions = new List<Promotion> ();
			long qTime = (long)DateTimeUtil.ToUnix (ServerTime);
			List<Dictionary<string, object>> result = SQLite.ExecuteQuery ("SELECT * FROM promotions WHERE validity_start <= ? AND validity_end >= ?", true, qTime, qTime);
			foreach (var d in result) {
				promotions.Add (new Promotion (d, this));
			}
		}
		return promotions;
	}

	public List<Dictionary<string, object>> GetWheelData () {
		// do nothing in dummy.
		return null;
	}

	public List<Dictionary<string, object>> GetChestTable (int chestId) {
		// do nothing in dummy.
		return null;
	}

	public void CheckDailyRewards (Action<int> onComplete) {
		// Only calendar dates are compared. A grant at 23:59 and a check at 00:01 the next day
		// give Days = 1.
		TimeSpan timeDiff = ServerTime.Date - lastGivenTime.Date;

		// logic
		int rewardIdx = 0;
		// if last record was at least 2 days ago, or yesterday with last reward at least 7, return 1
		if (timeDiff.Days > 1 || (timeDiff.Days > 0 && lastReward >= 7)) {
			rewardIdx = 1;
		// if last record was yesterday, return last reward + 1
		} else if (timeDiff.Days > 0) {
			// A grant yesterday of day 3 gives day 4. Same-day checks, or a clock earlier than the
			// last grant, leave the index at 0.
			rewardIdx = (lastReward >= 7) ? 1 : (lastReward + 1);
		}
		// return rewardIdx
		if (onComplete != null) {
			onComplete (rewardIdx);
		}
	}

	public void ConfirmDailyRewards (Action onComplete) {
		// check reward index
		StartCoroutine (ConfirmDailyRewardsCo (onComplete));
	}

	public int GetEventProgress (int eventId) {
		int progress = 0;
		// TryGetValue leaves 0 for unknown ids, so a new event starts at zero.
		eventProgress.TryGetValue (eventId, out progress);
		return progress;
	}

	public void SaveEventProgress (int eventId, int addProgress, Action<int, int, int[]> onComplete) {
		StartCoroutine (SaveEventProgressCo (eventId, addProgress, onComplete));
	}

	/// <summary>
	/// Event progress and daily-reward state are reset in both the caches and Storage; cached news,
	/// quests and promotions are kept.
	/// </summary>
	public void ForceReset () {
		_eventProgress = new Dictionary<int, int> ();
		Storage.Serialize<Dictionary<int, int>> (_eventProgress, "eventProgressDummy");
		// Reset daily reward
		_lastGivenTime = DateTimeUtil.unixEpoch;
		Storage.Serialize<DateTime?> (_lastGivenTime, "lastGivenTime");
		_lastReward = 0;
		Storage.Serialize<int?> (_lastReward, "lastReward");
	}
	#endregion
}
