// Analytics event keys, reported by name.
public enum AnalyticsEvent {
	/// <summary>
	/// Each value follows this declaration order, so inserting a key mid-list renumbers every key
	/// after it.
	/// </summary>
	action_special, character_killed, character_level_up, character_unlock, chest_open, control_changed, event_reward_get, fuse, gem_spend,
	iap, iap_first, play_session_daily, play_session_daily_post, play_session_end, play_session_start, reward_almanac, reward_daily,
	scene_changed, scene_gem_landed, stage_finish, stage_finish_post, stage_start, video_ads, wave_new, wheel_spin
}
