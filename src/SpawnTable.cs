/*
 * Defines waves of zombie and skin pairs, plus a WaveList that hands the waves out in order or at
 * random. A wave without canDuplicate remembers what it spawned and stays unavailable while any of
 * those objects still exists. Random picks also check each entry's min/max range against a call
 * counter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class WaveData {
    public  bool                    canDuplicate;
    public  List<ZombieSkinPair>    spawnList = new List<ZombieSkinPair>();
    private List<GameObject>        spawnedList = new List<GameObject>();

    public WaveData() {
        spawnList = new List<ZombieSkinPair>();
    }

    public WaveData(JSONObject json) {
        canDuplicate = json["canDuplicate"].b;
        spawnList = new List<ZombieSkinPair>();
        // Numbers arrive as floats and are truncated to int.
        foreach (JSONObject j in json["spawnList"].list) {
            spawnList.Add(
                new ZombieSkinPair { zombieId = (int)j["zombieId"].f, skinId = (int)j["skinId"].f });
        }
    }

    public WaveData(string jsonString)
        : this (new JSONObject(jsonString, -2, false, false)) {
    }

    public bool CanSpawn {
        get {
            // Reading this property has a side effect: it empties the tracking list whenever it
            // returns true.
            if (canDuplicate) {
                spawnedList.Clear();
                return true;
            }
            if (spawnedList == null || spawnedList.Count == 0)
                return true;
            foreach (GameObject go in spawnedList) {
                // Destroyed Unity objects compare equal to null, so a single live object blocks
                // the wave.
                if (go != null)
                    return false;
            }
            spawnedList.Clear();
            return true;
        }
    }

    public void RegisterSpawnedObject(GameObject go) {
        if(!canDuplicate)
            spawnedList.Add(go);
    }
}

[Serializable]
public class WaveDataContainer {
    public WaveData waveData;
    public int      min = -1;
    public int      max = -1;
}

public class WaveList : ScriptableObject {
    public WaveDataContainer[] waveDatas;
    private int counter;
    public bool randomized = true;

    public WaveData GetWave() {
        if (randomized) {
            // The counter is incremented before filtering, so the first call tests 1. An entry
            // with min 3 and max 5 qualifies on calls 3 to 5, and -1 disables either bound. At
            // least one entry must pass; with none, the index list is empty and the lookup throws.
            counter++;
            List<int> indexes = new List<int>();
            for(int i = 0; i < waveDatas.Length; i++) {
                if(waveDatas[i].min >= 0 && waveDatas[i].min > counter)
                    continue;
                if(waveDatas[i].max >= 0 && waveDatas[i].max < counter)
                    continue;
                if(!waveDatas[i].waveData.CanSpawn)
                    continue;
                indexes.Add(i);
            }
            int index = indexes[UnityEngine.Random.Range(0, indexes.Count)];
            return waveDatas[index].waveData;
        }
        else {
            // Sequential mode cycles through the indexes 0, 1, 2, 0 and so on for three entries.
            int index = counter % waveDatas.Length;
            counter++;
            return waveDatas[index].waveData;
        }
    }

    public void ResetCounter() {
        counter = 0;
    }
}
