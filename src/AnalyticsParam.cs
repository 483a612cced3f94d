// Analytics parameter keys, reported by name.
public enum AnalyticsParam {
	/// <summary>
	/// Keys come in families by prefix, such as character_, currency_, relic_, stage_, token_ and
	/// wheel_, with one member for each parameter name.
	/// </summary>
	action_source, action_special_name, character_ariadne_level, character_leon_level, character_level_group, character_name,
	character_skin_name, character_source, character_stat_attack, character_stat_health, character_stat_special,
	character_unlock_total, character_zoe_level, chest_type, control_type, currency_gem, currency_gem_group, currency_gold,
	currency_gold_group, event_item_gain, event_item_gain_total, event_milestone, gem_after_spend, iap_count, iap_pid, iap_revenue,
	is_synced, play_session_group, play_session_source, play_time_total, relic_count_1_3, relic_count_4, relic_count_5, relic_name,
	relic_star, reward_almanac_name, reward_almanac_tier, reward_daily_day, scene_name, scene_source, spend_amount, spend_type,
	stage_duration, stage_gem_gain, stage_gold_gain, stage_is_latest, stage_max, stage_max_int, stage_name, stage_normal_gain,
	/// <summary>
	/// token_hades, token_poseidon and token_zeus match the three token counts the blessing menu
	/// shows. Each value follows declaration order, so an inserted key renumbers the later ones.
	/// </summary>
	stage_pandora_gain, stage_won, stamina_end, stamina_start, stamina_used, status_effect_count, time_zone, token_hades,
	token_poseidon, token_zeus, video_ads_source, wave_counter, wave_interval, wave_trigger, wheel_free, wheel_is_special,
	wheel_spin_count, wheel_spin_reward, zombie_count, zombie_name
}
