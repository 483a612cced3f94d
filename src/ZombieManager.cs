/*
 * Loads zombie definitions, skins and almanac rewards from the SQLite database, and caches the
 * zombie and skin tables in static dictionaries. Spawning goes through GetZombie, which looks up a
 * ZombieData by id and lets it pick a skin here. The async variants run as coroutines that spread
 * work over frames. They leave their result in one shared slot, which asyncResult returns once and
 * then clears. A caller therefore waits for the coroutine and reads the value before another async
 * call overwrites it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public class AlmanacReward : System.IComparable<AlmanacReward> {
    public const string         PREFIX              = "reward_almanac_";
    public int                  id;
    public int                  skinId;
    public string               rewardId;
    public int                  reward;
    public int                  unlockId;
    public float                progress;
    public bool                 unlockStatus;
    public string               missionDesc;
    public float                goal;

    public AlmanacReward(Dictionary<string, object> data) {
        id              = (int)data["id"];
        skinId          = (int)data["skin_id"];
        // For example, id 7 gives "reward_almanac_7".
        rewardId        = PREFIX + id;
        reward          = (int)data["reward"];
        unlockId        = (int)data["unlock_id"];
        progress        = (float)System.Convert.ToDouble(data["progress"]);
        unlockStatus    = System.Convert.ToBoolean(data["status"]);
        // The goal value replaces the <value> placeholder in the localized text; for example, goal
        // 50 puts "50" there.
        missionDesc     = Localization.Get((string)data["mission_desc"]).Replace("<value>", System.Convert.ToString(data["goal"]));
        goal            = (float)System.Convert.ToDouble(data["goal"]);
    }

    public bool notYetClaimed {
        get {
            // Whether the reward can still be given is asked live from RewardManager, not read
            // from the row.
            return RewardManager.AlmanacRewards[id].CanGive();
        }
    }

    #region IComparable implementation
    /// <summary>
    /// Orders by goal, ascending, which lets the grouped query's Min keep the lowest-goal reward
    /// for each skin.
    /// </summary>
    public int CompareTo(AlmanacReward other) {
        if (other.goal > goal)
            return -1;
        else if (other.goal == goal)
            return 0;
        else
            return 1;
    }
    #endregion
}

public static class ZombieManager {
    private static Dictionary<int, ZombieData>                      _zombieTable;
    private static Dictionary<int, List<ZombieSkin>>                _zombieSkinTable;

    private static Dictionary<int, ZombieData> zombieTable {
        get {
            // An empty table is treated like a missing one, so if the query returns no rows it
            // runs again on every access.
            if(_zombieTable == null || _zombieTable.Count == 0) {
                _zombieTable = new Dictionary<int, ZombieData>();
                var result = SQLite.ExecuteQuery("SELECT * FROM zombie", true);
                foreach (Dictionary<string, object> row in result) {
                    ZombieData data = new ZombieData(row);
                    _zombieTable.Add(data.id, data);
                }
            }
            return _zombieTable;
        }
    }

    private static object _asyncResult;
    public static object asyncResult {
        get {
            // The stored result is cleared as it is returned, so a second read gives null.
            object result = _asyncResult;
            _asyncResult = null;
            return result;
        }
    }

    public static GameObject GetZombie(int id, int skinId, Vector3 pos) {
        // An unknown id makes the dictionary lookup throw KeyNotFoundException.
        return zombieTable[id].GetZombie(pos, skinId);
    }

    public static GameObject GetZombie(int id, Vector3 pos) {
        return zombieTable[id].GetZombie(pos, -1);
    }

    public static int GetSkinCount() {
        var skinTable = GetAllSkin();
        int count = 0;
        // Counts skins across all zombies, not distinct zombies.
        foreach (var pair in skinTable) {
            count+=pair.Value.Count;
        }
        return count;
    }

    public static Dictionary<int, List<ZombieSkin>> GetAllSkin() {
        if(_zombieSkinTable == null || _zombieSkinTable.Count == 0) {
            _zombieSkinTable = new Dictionary<int, List<ZombieSkin>>();
            var result = SQLite.ExecuteQuery("SELECT * FROM zombie_skin", true);
            foreach (Dictionary<string, object> row in result) {
                ZombieSkin data = new ZombieSkin(row);
                // Skins are grouped by zombie id, in the order the query returns the rows.
                if (!_zombieSkinTable.ContainsKey(data.zombieId)) {
                    _zombieSkinTable.Add(data.zombieId, new List<ZombieSkin>());
                }
                _zombieSkinTable[data.zombieId].Add(data);
            }
        }
        return _zombieSkinTable;
    }

    private static IEnumerator GetAllSkinCo() {
        if(_zombieSkinTable == null || _zombieSkinTable.Count == 0) {
            // Filled aside and cached only when whole, so a sync lookup meanwhile loads its own.
            var table = new Dictionary<int, List<ZombieSkin>>();
            List<Dictionary<string, object>> result = null;
            SQLite.ExecuteQueryAsync("SELECT * FROM zombie_skin", true, res => { result = res; });

            // The async query's callback fills result, and the coroutine checks once per frame
            // until it arrives.
            while (result == null) {
                yield return null;
            }

            foreach (Dictionary<string, object> row in result) {
                ZombieSkin data = new ZombieSkin(row);
                if (!table.ContainsKey(data.zombieId)) {
                    table.Add(data.zombieId, new List<ZombieSkin>());
                }
                table[data.zombieId].Add(data);
                // Yielding after each row spreads the parsing across frames.
                yield return null;
            }
            _zombieSkinTable = table;
        }
        // The result is set even when the table was already cached, so the caller always finds it
        // in asyncResult.
        _asyncResult = _zombieSkinTable;
    }

    public static Coroutine GetAllSkinAsync() {
        return Coroutiner.StartCoroutineDelegate(GetAllSkinCo());
    }

    public static ZombieSkin GetSkin(int zombie_id, int skin_id) {
        var lst = GetAllSkin()[zombie_id];
        foreach (var skin in lst) {
            if (skin.id == skin_id)
                return skin;
        }
        // A skin_id that matches nothing falls back to the zombie's first skin.
        return lst[0];
    }

    public static ZombieSkin GetSkin(int zombie_id) {
        var lst = GetAllSkin()[zombie_id];

        int totalKill = 0;
        // A zombie that was never killed leaves totalKill at 0, so only skins with condition 0 or
        // less qualify.
        PlayerDataManager.Instance.totalRecord.killCount.TryGetValue(zombie_id, out totalKill);
        var validList = lst.FindAll(s => totalKill >= s.condition);
        float[] weights = new float[validList.Count];

        // The weights become cumulative: 1, 3 and 2 turn into 1, 4 and 6.
        for (int i = 0; i < validList.Count; i++) {
            if (i == 0) {
                weights[i] = validList[i].weight;
            } else {
                weights[i] = weights[i - 1] + validList[i].weight;
            }
        }

        // The float Random.Range can return the upper bound itself, which no cumulative weight
        // exceeds; the last valid skin is then returned after the loop. At least one skin must
        // meet its kill condition, because an empty weights array makes this indexing throw.
        float rand = Random.Range(0, weights[weights.Length - 1]);
        for (int i = 0; i < weights.Length; i++) {
            if(rand < weights[i]) {
                return validList[i];
            }
        }

        return validList[validList.Count - 1];
    }

    public static ZombieSkin GetSkinBySkinId(int skinId) {
        var table = GetAllSkin();
        foreach (var skins in table.Values) {
            foreach (var s in skins) {
                if (s.id == skinId)
                    return s;
            }
        }
        // Returns null when no zombie has a skin with that id.
        return null;
    }

    public static List<AlmanacReward> GetAlmanacRewards() {
        var result = SQLite.ExecuteQuery("SELECT * FROM almanac_reward_with_unlockables", true);
        List<AlmanacReward> lst = new List<AlmanacReward>();
        foreach (Dictionary<string, object> row in result) {
            lst.Add(new AlmanacReward(row));
        }
        return lst;
    }

    public static AlmanacReward GetAlmanacRewardByUnlockId(int id) {
        var result = SQLite.ExecuteQuery("SELECT * FROM almanac_reward_with_unlockables WHERE unlock_id = ?", true, id);
        // Only the first matching row is used, and null means no reward has that unlock id.
        if (result != null && result.Count > 0)
            return new AlmanacReward(result[0]);
        return null;
    }

    static IEnumerator GetSortedAlmanacRewardsCo() {
        List<Dictionary<string, object>> result = null;
        SQLite.ExecuteQueryAsync("SELECT * FROM almanac_reward_with_unlockables", true, res => { result = res; });

        while (result == null) {
            yield return null;
        }

        // Keeps the rewards that can still be given, groups them by skin, and keeps the
        // lowest-goal reward in each group. The query is deferred, so the filtering and parsing
        // actually happen inside the foreach below.
        var groupedResult = from row in result
                            where RewardManager.AlmanacRewards[(int)row["id"]].CanGive()
                            group row by (int)row["skin_id"] into sg
                            select sg.Min(row => new AlmanacReward(row));

        yield return null;

        var dict = new Dictionary<int, AlmanacReward>();
        foreach (AlmanacReward al in groupedResult) {
            // Grouping gives one reward per skin, so Add never meets a duplicate key.
            dict.Add(al.skinId, al);
            yield return null;
        }

        _asyncResult = dict;
    }

    public static Coroutine GetSortedAlmanacRewardsAsync() {
        return Coroutiner.StartCoroutineDelegate(GetSortedAlmanacRewardsCo());
    }

    public static bool ClaimReward(AlmanacReward ar) {
        var reward = RewardManager.AlmanacRewards[ar.id];
        // Because of short-circuit evaluation, Give runs only for unlocked rewards.
        return ar.unlockStatus && reward.Give();
    }
}
