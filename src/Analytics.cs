/*
 * Builds analytics events for stages, characters, sessions, gameplay, rewards and purchases and
 * sends them as custom events through the Fentaza SDK. Each Record method pairs an AnalyticsParam
 * array with a value array in the same order, and RecordCustom turns the enum names into string
 * keys via BuildParameter before forwarding the event name and dictionary. Values are first
 * normalized by the private formatting helpers. These add fixed prefixes, zero-pad numbers,
 * lowercase names and sort levels, currencies and hours into labeled groups, so the SDK receives
 * category strings rather than raw values for those fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Fentaza.Framework;

public static class Analytics
{
    #region Stage
    public static void RecordStageStart(Stage playedStage)
    {
        RecordCustom(AnalyticsEvent.stage_start,
            new AnalyticsParam[] { AnalyticsParam.stage_name },
            new object[] { ToAnalyticsStandard(playedStage) });
    }

    /// <summary>
    /// pc must be non-null because its name and upgrade levels are read; relic may be null and is
    /// then reported as relic_name_none.
    /// </summary>
    public static void RecordStageFinish(Stage playedStage, bool isWon, bool isLatest, int duration, PlayerCharacter pc, RelicData relic, int star)
    {
        // Names and values are matched by position, so a new parameter must go into both arrays at
        // the same index; upgrade slots 0, 1 and 2 are reported as attack, health and special, and
        // star 4 becomes relic_star_004.
        RecordCustom(AnalyticsEvent.stage_finish,
            new AnalyticsParam[]
            {
                AnalyticsParam.stage_name,
                AnalyticsParam.stage_won,
                AnalyticsParam.stage_is_latest,
                AnalyticsParam.stage_duration,
                AnalyticsParam.character_name,
                AnalyticsParam.character_stat_attack,
                AnalyticsParam.character_stat_health,
                AnalyticsParam.character_stat_special,
                AnalyticsParam.relic_name,
                AnalyticsParam.relic_star
            },
            new object[]
            {
                ToAnalyticsStandard(playedStage),
                ToAnalyticsStandard(isWon),
                ToAnalyticsStandard(isLatest),
                duration,
                ToAnalyticsStandard(pc),
                pc.upgrade.GetUpgradeLevel(0),
                pc.upgrade.GetUpgradeLevel(1),
                pc.upgrade.GetUpgradeLevel(2),
                ToAnalyticsStandard(relic),
                "relic_star_" + ToAnalyticsStandard(star)
            });
    }

    public static void RecordStageFinishPost(Stage playedStage, int eventItem, int gold, int gem, int normal, int pandora)
    {
        // Gains are sent as raw integers, not as formatted labels.
        RecordCustom(AnalyticsEvent.stage_finish_post,
            new AnalyticsParam[]
            {
                AnalyticsParam.stage_name,
                AnalyticsParam.event_item_gain,
                AnalyticsParam.stage_gold_gain,
                AnalyticsParam.stage_gem_gain,
                AnalyticsParam.stage_normal_gain,
                AnalyticsParam.stage_pandora_gain
            },
            new object[] { ToAnalyticsStandard(playedStage), eventItem, gold, gem, normal, pandora });
    }
    #endregion

    #region Character
    public static void RecordCharacterLevelUp(Stage latestStage, PlayerCharacter pc, int level)
    {
        // latestStage is sent twice, as the padded label and as the raw id under stage_max_int;
        // level 7, for example, goes out as character_level_6_8.
        RecordCustom(AnalyticsEvent.character_level_up,
            new AnalyticsParam[]
            {
                AnalyticsParam.stage_max,
                AnalyticsParam.character_name,
                AnalyticsParam.character_level_group,
                AnalyticsParam.stage_max_int
            },
            new object[] { ToAnalyticsStandard(latestStage), ToAnalyticsStandard(pc), ToLevelGroup(level), latestStage.id });
    }

    public static void RecordCharacterUnlock(Stage latestStage, PlayerCharacter pc, PlayerSkin skin, string source)
    {
        // When pc is null the skin's name is used instead, both under character_skin_name but with
        // different prefixes; skin must then be non-null.
        RecordCustom(AnalyticsEvent.character_unlock,
            new AnalyticsParam[]
            {
                AnalyticsParam.stage_max,
                AnalyticsParam.character_skin_name,
                AnalyticsParam.character_source,
                AnalyticsParam.stage_max_int
            },
            new object[]
            {
                ToAnalyticsStandard(latestStage),
                pc != null ? ToAnalyticsStandard(pc) : ToAnalyticsStandard(skin),
                source,
                latestStage.id
            });
    }

    public static void RecordAlmanacUnlock(AlmanacReward ar, Stage latestStage)
    {
        // The tier is ar.id % 3 + 1, so ids 0, 1 and 2 map to tiers 1, 2 and 3 and id 7 maps to 2;
        // a negative id gives 0 or -1.
        ZombieSkin skin = ZombieManager.GetSkinBySkinId(ar.skinId);
        RecordCustom(AnalyticsEvent.reward_almanac,
            new AnalyticsParam[]
            {
                AnalyticsParam.reward_almanac_name,
                AnalyticsParam.reward_almanac_tier,
                AnalyticsParam.stage_max
            },
            new object[] { ToAnalyticsStandard(skin), ar.id % 3 + 1, ToAnalyticsStandard(latestStage) });
    }
    #endregion

    #region Session
    public static void RecordSessionStart(int staminaStart, string sessionSource)
    {
        // Session group and time zone use the device's local clock; GetUtcOffset(...).Hours keeps
        // only the whole-hour part, so an offset of +5:30 is sent as 5 and -3:00 as -3.
        RecordCustom(AnalyticsEvent.play_session_start,
            new AnalyticsParam[]
            {
                AnalyticsParam.play_session_group,
                AnalyticsParam.stamina_start,
                AnalyticsParam.play_session_source,
                AnalyticsParam.time_zone
            },
            new object[]
            {
                ToSessionGroup(DateTime.Now),
                staminaStart,
                sessionSource,
                TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours
            });
    }

    public static void RecordSessionDaily(int leonLevel, int ariadneLevel, int zoeLevel, int gold, int gem, bool isSynced)
    {
        // Gold and gem are sent both raw and grouped; gold 12000 adds
        // CURRENCY_GOLD_GROUP_10000_49999 and gem 150 adds CURRENCY_GEM_GROUP_21_200.
        RecordCustom(AnalyticsEvent.play_session_daily,
            new AnalyticsParam[]
            {
                AnalyticsParam.character_leon_level,
                AnalyticsParam.character_ariadne_level,
                AnalyticsParam.character_zoe_level,
                AnalyticsParam.currency_gold,
                AnalyticsParam.currency_gem,
                AnalyticsParam.currency_gold_group,
                AnalyticsParam.currency_gem_group,
                AnalyticsParam.is_synced
            },
            new object[] { leonLevel, ariadneLevel, zoeLevel, gold, gem, ToGoldGroup(gold), ToGemGroup(gem), ToAnalyticsStandard(isSynced) });
    }

    public static void RecordSessionDailyPost(int count_1_3, int count_4, int count_5, int eventItemTotal, int zeus, int poseidon, int hades)
    {
        RecordCustom(AnalyticsEvent.play_session_daily_post,
            new AnalyticsParam[]
            {
                AnalyticsParam.relic_count_1_3,
                AnalyticsParam.relic_count_4,
                AnalyticsParam.relic_count_5,
                AnalyticsParam.event_item_gain_total,
                AnalyticsParam.token_zeus,
                AnalyticsParam.token_poseidon,
                AnalyticsParam.token_hades
            },
            new object[] { count_1_3, count_4, count_5, eventItemTotal, zeus, poseidon, hades });
    }

    public static void RecordSessionEnd(int staminaUsed, int staminaEnd)
    {
        RecordCustom(AnalyticsEvent.play_session_end,
            new AnalyticsParam[] { AnalyticsParam.stamina_used, AnalyticsParam.stamina_end },
            new object[] { staminaUsed, staminaEnd });
    }
    #endregion

    #region Gameplay
    public static void RecordKilledEvent(Stage stage, PlayerCharacter pc, ZombieSkin killer, RelicInventorySlot relicUsed, int statusEffectCount)
    {
        // The relic name comes from whatever GetRelic returns for the slot, and a null relic is
        // reported as relic_name_none.
        RelicData relic = RelicManager.GetRelic(relicUsed);
        string relicName = ToAnalyticsStandard(relic);
        // Without a relic slot the star defaults to 1, sent as relic_star_001.
        string relicStar = relicUsed != null ? ToAnalyticsStandard(relicUsed.star) : ToAnalyticsStandard(1);

        RecordCustom(AnalyticsEvent.character_killed,
            new AnalyticsParam[]
            {
                AnalyticsParam.stage_name,
                AnalyticsParam.character_name,
                AnalyticsParam.zombie_name,
                AnalyticsParam.relic_name,
                AnalyticsParam.relic_star,
                AnalyticsParam.status_effect_count
            },
            new object[] { ToAnalyticsStandard(stage), ToAnalyticsStandard(pc), ToAnalyticsStandard(killer), relicName, "relic_star_" + relicStar, statusEffectCount });
    }

    public static void RecordSpecialAction(Stage stage, string actionName, int zombieCount, string source = null)
    {
        // A null or omitted source is reported as action_source_player.
        if (source == null)
        {
            source = "action_source_player";
        }

        RecordCustom(AnalyticsEvent.action_special,
            new AnalyticsParam[]
            {
                AnalyticsParam.stage_name,
                AnalyticsParam.action_special_name,
                AnalyticsParam.zombie_count,
                AnalyticsParam.action_source
            },
            new object[] { ToAnalyticsStandard(stage), actionName, zombieCount, source });
    }

    public static void RecordSpin(int spinCount, int spinReward, bool isFree, bool isSpecial)
    {
        // spinReward is padded to two digits, not the three used by the int formatter, so 3
        // becomes wheel_reward_03 while 123 stays wheel_reward_123.
        RecordCustom(AnalyticsEvent.wheel_spin,
            new AnalyticsParam[]
            {
                AnalyticsParam.wheel_spin_count,
                AnalyticsParam.wheel_spin_reward,
                AnalyticsParam.wheel_free,
                AnalyticsParam.wheel_is_special
            },
            new object[] { spinCount, "wheel_reward_" + spinReward.ToString("00"), ToAnalyticsStandard(isFree), ToAnalyticsStandard(isSpecial) });
    }

    public static void RecordFuse(RelicData relic, int star)
    {
        RecordCustom(AnalyticsEvent.fuse,
            new AnalyticsParam[] { AnalyticsParam.relic_name, AnalyticsParam.relic_star },
            new object[] { ToAnalyticsStandard(relic), "relic_star_" + ToAnalyticsStandard(star) });
    }

    public static void RecordNewWave(Stage stage, string trigger, float interval, int counter)
    {
        // interval goes out as a float and counter as an int, both unformatted.
        RecordCustom(AnalyticsEvent.wave_new,
            new AnalyticsParam[]
            {
                AnalyticsParam.stage_name,
                AnalyticsParam.wave_trigger,
                AnalyticsParam.wave_interval,
                AnalyticsParam.wave_counter
            },
            new object[] { ToAnalyticsStandard(stage), trigger, interval, counter });
    }
    #endregion

    #region Scene Change
    public static void RecordSceneChange(string sceneName)
    {
        RecordCustom(AnalyticsEvent.scene_changed,
            new AnalyticsParam[] { AnalyticsParam.scene_name },
            new object[] { sceneName });
    }

    public static void RecordGemLanded(string source)
    {
        RecordCustom(AnalyticsEvent.scene_gem_landed,
            new AnalyticsParam[] { AnalyticsParam.scene_source },
            new object[] { source });
    }
    #endregion

    #region Rewards
    public static void RecordChestOpen(RelicData relic, int star, string chestType)
    {
        RecordCustom(AnalyticsEvent.chest_open,
            new AnalyticsParam[] { AnalyticsParam.relic_name, AnalyticsParam.relic_star, AnalyticsParam.chest_type },
            new object[] { ToAnalyticsStandard(relic), "relic_star_" + ToAnalyticsStandard(star), chestType });
    }

    public static void RecordVideoAds(string source)
    {
        RecordCustom(AnalyticsEvent.video_ads,
            new AnalyticsParam[] { AnalyticsParam.video_ads_source },
            new object[] { source });
    }

    public static void RecordEventRewardGain(int mileStone)
    {
        // Milestone 5 is sent as event_milestone_05.
        RecordCustom(AnalyticsEvent.event_reward_get,
            new AnalyticsParam[] { AnalyticsParam.event_milestone },
            new object[] { "event_milestone_" + mileStone.ToString("00") });
    }
    #endregion

    #region Purchases
    public static void RecordFirstPurchase(int playTime, Stage latestStage, string pid, int unlockedChar, string source)
    {
        // latestStage must be non-null because its id is read directly as well as formatted.
        RecordCustom(AnalyticsEvent.iap_first,
            new AnalyticsParam[]
            {
                AnalyticsParam.play_time_total,
                AnalyticsParam.stage_max,
                AnalyticsParam.iap_pid,
                AnalyticsParam.character_unlock_total,
                AnalyticsParam.scene_source,
                AnalyticsParam.stage_max_int
            },
            new object[] { playTime, ToAnalyticsStandard(latestStage), pid, unlockedChar, source, latestStage.id });
    }

    public static void RecordPurchase(string pid, float revenue, Stage latestStage, int iapCount, int unlockedChar)
    {
        // The session group is taken from the local hour at the moment of this call.
        RecordCustom(AnalyticsEvent.iap,
            new AnalyticsParam[]
            {
                AnalyticsParam.iap_pid,
                AnalyticsParam.play_session_group,
                AnalyticsParam.stage_max,
                AnalyticsParam.iap_revenue,
                AnalyticsParam.iap_count,
                AnalyticsParam.character_unlock_total
            },
            new object[] { pid, ToSessionGroup(DateTime.Now), ToAnalyticsStandard(latestStage), revenue, iapCount, unlockedChar });
    }

    public static void RecordGemSpend(string spendType, int spendAmount, int afterSpend)
    {
        RecordCustom(AnalyticsEvent.gem_spend,
            new AnalyticsParam[] { AnalyticsParam.spend_type, AnalyticsParam.spend_amount, AnalyticsParam.gem_after_spend },
            new object[] { spendType, spendAmount, afterSpend });
    }
    #endregion

    #region FentazaSDK bindings
    public static void RecordTransaction(string productId, decimal price, string currency, string receipt = null, string signature = null)
    {
        // Forwards the store transaction unchanged; receipt and signature are passed as null when
        // omitted.
        FentazaSDK.Analytics.SendIAPTransactionEvent(productId, price, currency, receipt, signature);
    }

    /// <summary>
    /// Every other RecordCustom overload ends here; a null parameter dictionary sends the event
    /// without parameters.
    /// </summary>
    public static void RecordCustom(string eventKey, Dictionary<string, object> parameter)
    {
        FentazaSDK.Analytics.SendCustomEvent(eventKey, parameter);
    }

    /// <summary>
    /// Enum keys become their names, so AnalyticsParam.stage_name becomes the key "stage_name".
    /// </summary>
    public static void RecordCustom(AnalyticsEvent eventKey, Dictionary<AnalyticsParam, object> parameter)
    {
        RecordCustom(eventKey.ToString(), ConvertParameter(parameter));
    }

    public static void RecordCustom(AnalyticsEvent eventKey, AnalyticsParam[] paramNames, object[] paramValues)
    {
        RecordCustom(eventKey.ToString(), BuildParameter(paramNames, paramValues));
    }

    /// <summary>
    /// Sends the event name alone, with a null parameter dictionary.
    /// </summary>
    public static void RecordCustom(AnalyticsEvent eventKey)
    {
        RecordCustom(eventKey.ToString(), (Dictionary<string, object>)null);
    }

    public static Dictionary<string, object> ConvertParameter(Dictionary<AnalyticsParam, object> parameter)
    {
        // A null dictionary stays null, so the event is sent without parameters.
        if (parameter == null)
        {
            return null;
        }

        Dictionary<string, object> result = new Dictionary<string, object>();

        foreach (KeyValuePair<AnalyticsParam, object> p in parameter)
        {
            result.Add(p.Key.ToString(), p.Value);
        }

        return result;
    }

    public static Dictionary<string, object> BuildParameter(AnalyticsParam[] paramNames, object[] paramValues)
    {
        // Either array being null yields null parameters.
        if (paramNames == null || paramValues == null)
        {
            return null;
        }

        Dictionary<string, object> result = new Dictionary<string, object>();
        // Only names drive the loop: values beyond paramNames.Length are ignored, fewer values
        // throw IndexOutOfRangeException, and a repeated name throws ArgumentException from
        // Dictionary.Add.
        for (int i = 0; i < paramNames.Length; i++)
        {
            result.Add(paramNames[i].ToString(), paramValues[i]);
        }

        return result;
    }
    #endregion

    #region Formatting
    /// <summary>
    /// Spaces become underscores and the text is lowercased, so "Iron Shield" becomes
    /// "iron_shield"; text must be non-null.
    /// </summary>
    private static string ToAnalyticsStandard(this string text)
    {
        return text.Replace(' ', '_').ToLower();
    }

    private static string ToAnalyticsStandard(this bool b)
    {
        return b ? "TRUE" : "FALSE";
    }

    /// <summary>
    /// Pads to at least three digits: 7 becomes 007, 42 becomes 042, and 1234 stays 1234.
    /// </summary>
    private static string ToAnalyticsStandard(this int number)
    {
        return number.ToString("000");
    }

    private static string ToAnalyticsStandard(this Stage stage)
    {
        // Stage id 12 becomes stage_story_012.
        return "stage_story_" + ToAnalyticsStandard(stage.id);
    }

    private static string ToAnalyticsStandard(this PlayerCharacter pc)
    {
        return "character_name_" + ToAnalyticsStandard(pc.name);
    }

    private static string ToAnalyticsStandard(this PlayerSkin skin)
    {
        return "character_skin_" + ToAnalyticsStandard(skin.name);
    }

    private static string ToAnalyticsStandard(this ZombieSkin skin)
    {
        return "zombie_name_" + ToAnalyticsStandard(skin.name);
    }

    private static string ToAnalyticsStandard(this RelicData relic)
    {
        // A missing relic is reported as relic_name_none, while the other object formatters read
        // their argument directly and need it non-null.
        if (relic == null)
        {
            return "relic_name_none";
        }

        return "relic_name_" + ToAnalyticsStandard(relic.name);
    }

    private static string ToLevelGroup(this int level)
    {
        // Levels 1 to 10 fall into four groups; anything outside that range, such as 0 or 11, is
        // reported as character_level_error.
        switch (level)
        {
            case 1:
                return "character_level_1";
            case 2:
            case 3:
            case 4:
            case 5:
                return "character_level_2_5";
            case 6:
            case 7:
            case 8:
                return "character_level_6_8";
            case 9:
            case 10:
                return "character_level_9_10";
            default:
                return "character_level_error";
        }
    }

    private static string ToGoldGroup(this int gold)
    {
        // Checked top down, so negatives fall into the 0_999 group, exactly 100000 into
        // 50000_100000, and only values above 100000 reach the open-ended group.
        if (gold <= 999)
            return "CURRENCY_GOLD_GROUP_0_999";
        if (gold >= 1000 && gold <= 9999)
            return "CURRENCY_GOLD_GROUP_1000_9999";
        if (gold >= 10000 && gold <= 49999)
            return "CURRENCY_GOLD_GROUP_10000_49999";
        if (gold >= 50000 && gold <= 100000)
            return "CURRENCY_GOLD_GROUP_50000_100000";
        if (gold > 100000)
            return "CURRENCY_GOLD_GROUP_100000";

        return string.Empty;
    }

    private static string ToGemGroup(this int gem)
    {
        // Same top-down grouping for gems: negatives land in 0_4, 3000 in 2001_3000, and 3001
        // upward in CURRENCY_GEM_GROUP_3000.
        if (gem <= 4)
            return "CURRENCY_GEM_GROUP_0_4";
        if (gem >= 5 && gem <= 20)
            return "CURRENCY_GEM_GROUP_5_20";
        if (gem >= 21 && gem <= 200)
            return "CURRENCY_GEM_GROUP_21_200";
        if (gem >= 201 && gem <= 1000)
            return "CURRENCY_GEM_GROUP_201_1000";
        if (gem >= 1001 && gem <= 2000)
            return "CURRENCY_GEM_GROUP_1001_2000";
        if (gem >= 2001 && gem <= 3000)
            return "CURRENCY_GEM_GROUP_2001_3000";
        if (gem > 3000)
            return "CURRENCY_GEM_GROUP_3000";

        return string.Empty;
    }

    private static string ToSessionGroup(this DateTime time)
    {
        // Labels the one-hour window of the given time without zero padding: 14:35 gives
        // play_session_group_14_15 and 23:10 gives play_session_group_23_24.
        int hour = time.Hour;
        return "play_session_group_" + hour.ToString() + "_" + (hour + 1).ToString();
    }
    #endregion
}
