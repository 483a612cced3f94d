/*
 * Tracks progress toward one goal described by a MissionData, which is parsed from a dictionary
 * with id, goal, description, topic, only_greater and save_progress entries.
 */
using UnityEngine;

public class Mission {
	public bool onlyGreater{get; protected set;}
	public bool saveProgress{get; protected set;}
	public float goal{get; protected set;}
	public float progress{get; protected set;}
	public bool isCompleted{get{return progress >= goal;}}
    public MissionData missionData{ get; protected set; }

    public Mission(MissionData data)
    {
		onlyGreater = data.onlyGreater;
		saveProgress = data.saveProgress;
		goal = data.goal;
        missionData = data;
	}

	public Mission(MissionData data, float savedProgress) : this(data){
		progress = savedProgress;
	}
	
	public void Reset(){
		progress = 0f;
	}
	
	public bool Update(float value){
		float prevProgress = progress;
		if(onlyGreater){
			// onlyGreater keeps the best value seen; otherwise values add up.
			progress = Mathf.Max(value, progress);
		}else{
			progress += value;
		}
		// Returns true when the goal is met or, with saveProgress, when progress changed: with
		// goal 10 and progress 4, Update(3) raises it to 7 and returns saveProgress.
		return isCompleted || (saveProgress && prevProgress != progress);
	}
	
	public string GetCompletionString(){
		// The cast truncates: goal 10 with progress 7.5 leaves 2 to go.
		int remaining = (int) (goal - progress);
		if(remaining <= 0){
			return Localization.Get("mission.label.complete");
		}else{
			return "[00FF00]" + remaining.ToString("0") + "[-] " + Localization.Get("mission.label.togo");
		}
	}
}

public class MissionData {
	public int id;
	public string description;
	public string topic;
	public float goal;
	public bool onlyGreater;
	public bool saveProgress;
    public string achievementInternalID;

	public MissionData(System.Collections.Generic.Dictionary<string, object> data){
		id = (int) data["id"];
		goal = (float) System.Convert.ToDouble(data["goal"]);
		// Every "<value>" in the localized text is replaced by the goal.
		description = Localization.Get((string) data["description"]).Replace("<value>", goal.ToString());
		topic = (string) data["topic"];
		onlyGreater = System.Convert.ToBoolean(data["only_greater"]);
		saveProgress = System.Convert.ToBoolean(data["save_progress"]);
        achievementInternalID = topic + "_" + id;
	}
}
