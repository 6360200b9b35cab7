/*
 * Keeps the game's local achievement list: loads saved progress, rebuilds the fixed set of
 * achievements and their targets, updates progress from player stats, reports changes and saves
 * the result. The class is reached through the lazily created singleton, and Load should run
 * first, since Check, CalcCompletion and the lookups read the shared static list and dictionary it
 * fills. Init and Reset both end in a save through the singleton field, so they rely on that field
 * being set. The list keeps the order for saving and totals, and the dictionary gives lookup by
 * id; both always hold the same objects.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Collections.Generic;

public class LocalAchievements
{
    /// <summary>
    /// Key passed to SavedData and removed from PlayerPrefs on reset.
    /// </summary>
    private const string _keyAchievements = "Achievements";

    private LocalAchievements()
    {
    }

    // singleton
    private static LocalAchievements _instance;
    /// <summary>
    /// Static, so every access goes through these same two collections; AddAchievement and Load add
    /// each object to both.
    /// </summary>
    private static List<LocalAchievement> _achievements = new List<LocalAchievement>();
    private static Dictionary<Achievements, LocalAchievement> _achievementsById = new Dictionary<Achievements, LocalAchievement>();

    /// <summary>
    /// After any load path, Init runs, so the full set always exists even if the save held fewer
    /// entries.
    /// </summary>
    public void Load()
    {
        SavedData decryptedSavedData = SavedData.Load(_keyAchievements);

        if (decryptedSavedData != null)
        {
            try
            {
                // Saved entries keep their progress fields; Init later overwrites only their
                // targets.
                LocalAchievement[] achievements = JsonReader.Deserialize<LocalAchievement[]>(decryptedSavedData.decryptedData);

                foreach (var achievement in achievements)
                {
                    _achievements.Add(achievement);
                    // A duplicate id, including one already added by an earlier Load, makes Add
                    // throw; the catch then clears everything and resets.
                    _achievementsById.Add(achievement.achievementId, achievement);
                }
            }
            catch (Exception e)
            {
                Debug.Log(string.Empty + e);

                // Reset clears entries added before the failure, so no half-loaded data remains.
                Reset();
            }
        }
        else
        {
            // Nothing saved: start from a fresh set.
            Reset();
        }

        Init();
    }

    /// <summary>
    /// Reuses an existing entry, so calling Init again keeps progress and only refreshes the id and
    /// target.
    /// </summary>
    private void AddAchievement(Achievements achievementId, int valueNeeded)
    {
        LocalAchievement achievement = null;
        if (_achievementsById.ContainsKey(achievementId))
        {
            achievement = _achievementsById[achievementId];
        }
        else
        {
            achievement = new LocalAchievement();
            _achievements.Add(achievement);
            _achievementsById.Add(achievementId, achievement);
        }

        achievement.achievementId = achievementId;
        // The code's target always wins over a saved one, so changing a number here takes effect
        // on the next Load.
        achievement.valueNeeded = valueNeeded;
    }

    private void Init()
    {
        AddAchievement(Achievements.Good_Start, 5);
        // The Start and 100 tiers of each medal share the same two entries of
        // Medal.rankStatesValues.
        AddAchievement(Achievements.Bronze_Start, Medal.rankStatesValues[0]);
        AddAchievement(Achievements.Bronze_100, Medal.rankStatesValues[1]);
        AddAchievement(Achievements.Silver_Start, Medal.rankStatesValues[0]);
        AddAchievement(Achievements.Silver_100, Medal.rankStatesValues[1]);
        AddAchievement(Achievements.Gold_Start, Medal.rankStatesValues[0]);
        AddAchievement(Achievements.Gold_100, Medal.rankStatesValues[1]);
        AddAchievement(Achievements.Diamond_Start, Medal.rankStatesValues[0]);
        AddAchievement(Achievements.Diamond_100, Medal.rankStatesValues[1]);
        AddAchievement(Achievements.Pro, 150);
        AddAchievement(Achievements.Master, 200);
        AddAchievement(Achievements.Saviour, 25);
        AddAchievement(Achievements.Halfway, 15);
        AddAchievement(Achievements.Full_House, 30);
        AddAchievement(Achievements.Birds, 10);
        AddAchievement(Achievements.Rocket_Man, 15);
        AddAchievement(Achievements.Helicopter, 1);
        AddAchievement(Achievements.Triple_Rescue, 3);
        AddAchievement(Achievements.Grand_Rescue, 1000);
        AddAchievement(Achievements.Fires_1k, 1000);
        AddAchievement(Achievements.Fires_10k, 10000);
        AddAchievement(Achievements.Fires_100k, 100000);

        // Goes through the singleton field, which is set only once the instance getter has run.
        _instance.Save();
    }

    public void Save()
    {
        SavedData.Save(_achievements, _keyAchievements);
    }

    /// <summary>
    /// Reached from Load on a missing or unreadable save; Init runs inside, so Load runs Init a
    /// second time, which only refreshes the targets.
    /// </summary>
    public void Reset()
    {
        _achievements.Clear();
        _achievementsById.Clear();

        // The stored key is dropped before Init writes a fresh, zeroed set.
        PlayerPrefs.DeleteKey(_keyAchievements);
        _instance.Init();
    }

    /// <summary>
    /// Ids not in the dictionary are ignored.
    /// </summary>
    private void UpdateAchievement(Achievements achievementId, int newValue, bool forceReport)
    {
        if (_achievementsById.ContainsKey(achievementId))
        {
            LocalAchievement achievement = _achievementsById[achievementId];
            float origPercAmount = achievement.percentageReported;

            achievement.valueCurrent = newValue;
            achievement.percentageReported = achievement.CalcPercentage();

            // Reports only when the percentage changed, or when forced and already complete. For
            // example, a value of 5 that leaves 100 at 100 is reported only with forceReport set.
            if (origPercAmount != achievement.percentageReported || (forceReport && achievement.percentageReported >= 100f))
            {
                // The unlock message appears only on the crossing from below 100 to 100 or more,
                // for example 80 then 100, and only while the manager is not connected.
                if (origPercAmount < 100f && achievement.percentageReported >= 100f && !ScoresAndAchievementsManager.instance.connected)
                {
                    MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("ACHIEVEMENT_UNLOCKED"), GetAchievementText(achievementId), "Achievement", 1f, 3f);
                }

                ScoresAndAchievementsManager.instance.ReportAchievement(achievementId, achievement.percentageReported);
            }
        }
    }

    /// <summary>
    /// Several achievements read the same stat (scoreRecord feeds Pro and Master), and each gets
    /// its own target. The save runs once, after all updates.
    /// </summary>
    public void Check(bool forceReport = false)
    {
        UpdateAchievement(Achievements.Good_Start, Stats.instance.gamesPlayed, forceReport);
        UpdateAchievement(Achievements.Bronze_Start, Stats.instance.medalsCollected[(int)Medal.RankStates.BRONZE], forceReport);
        UpdateAchievement(Achievements.Bronze_100, Stats.instance.medalsCollected[(int)Medal.RankStates.BRONZE], forceReport);
        UpdateAchievement(Achievements.Silver_Start, Stats.instance.medalsCollected[(int)Medal.RankStates.SILVER], forceReport);
        UpdateAchievement(Achievements.Silver_100, Stats.instance.medalsCollected[(int)Medal.RankStates.SILVER], forceReport);
        UpdateAchievement(Achievements.Gold_Start, Stats.instance.medalsCollected[(int)Medal.RankStates.GOLD], forceReport);
        UpdateAchievement(Achievements.Gold_100, Stats.instance.medalsCollected[(int)Medal.RankStates.GOLD], forceReport);
        UpdateAchievement(Achievements.Diamond_Start, Stats.instance.medalsCollected[(int)Medal.RankStates.DIAMOND], forceReport);
        UpdateAchievement(Achievements.Diamond_100, Stats.instance.medalsCollected[(int)Medal.RankStates.DIAMOND], forceReport);
        UpdateAchievement(Achievements.Pro, Stats.instance.scoreRecord, forceReport);
        UpdateAchievement(Achievements.Master, Stats.instance.scoreRecord, forceReport);
        UpdateAchievement(Achievements.Saviour, Stats.instance.peopleSavedRecord, forceReport);
        // CountUnlockedSurvivors is called once for each of the two achievements.
        UpdateAchievement(Achievements.Halfway, SurvivorData.instance.CountUnlockedSurvivors(), forceReport);
        UpdateAchievement(Achievements.Full_House, SurvivorData.instance.CountUnlockedSurvivors(), forceReport);
        UpdateAchievement(Achievements.Birds, Stats.instance.birdsScaredRecord, forceReport);
        UpdateAchievement(Achievements.Rocket_Man, Stats.instance.comboRecord, forceReport);
        UpdateAchievement(Achievements.Helicopter, Stats.instance.helicoptersRecord, forceReport);
        UpdateAchievement(Achievements.Triple_Rescue, Stats.instance.helicoptersRecord, forceReport);
        UpdateAchievement(Achievements.Grand_Rescue, Stats.instance.helicoptersTotal, forceReport);
        UpdateAchievement(Achievements.Fires_1k, Stats.instance.firesExtinguishedTotal, forceReport);
        UpdateAchievement(Achievements.Fires_10k, Stats.instance.firesExtinguishedTotal, forceReport);
        UpdateAchievement(Achievements.Fires_100k, Stats.instance.firesExtinguishedTotal, forceReport);

        _instance.Save();
    }

    /// <summary>
    /// Averages reported percentages over every entry. With 22 entries, maxPercentage is 2200, and
    /// a total of 1100 gives 50.
    /// </summary>
    public float CalcCompletion()
    {
        float maxPercentage = _achievements.Count * 100f;
        float totalPercentage = 0;

        foreach (var achievement in _achievements)
        {
            totalPercentage += achievement.percentageReported;
        }

        // Clamp01 keeps the result within 0 to 100 even if the total goes over the maximum.
        return Mathf.Clamp01(totalPercentage / maxPercentage) * 100f;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException if the id has not been added by Load or
    /// Init.
    /// </summary>
    public LocalAchievement GetAchievement(Achievements achievementId)
    {
        return _achievementsById[achievementId];
    }

    /// <summary>
    /// Maps each id to its localized title for the unlock message.
    /// </summary>
    public string GetAchievementText(Achievements achievementId)
    {
        switch (achievementId)
        {
            case Achievements.Good_Start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_GOOD_START");
            case Achievements.Bronze_Start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_BRONZE_START");
            case Achievements.Bronze_100:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_BRONZE_100");
            case Achievements.Silver_Start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_SILVER_START");
            case Achievements.Silver_100:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_SILVER_100");
            case Achievements.Gold_Start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_START");
            case Achievements.Gold_100:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_100");
            case Achievements.Diamond_Start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_DIAMOND_START");
            case Achievements.Diamond_100:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_DIAMOND_100");
            case Achievements.Pro:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_PRO");
            case Achievements.Master:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_MASTER");
            case Achievements.Saviour:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_SAVIOUR");
            case Achievements.Halfway:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HALFWAY");
            case Achievements.Full_House:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_FULL_HOUSE");
            case Achievements.Birds:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_BIRDS");
            case Achievements.Rocket_Man:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_ROCKET_MAN");
            case Achievements.Helicopter:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HELICOPTER");
            case Achievements.Triple_Rescue:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_TRIPLE_RESCUE");
            case Achievements.Grand_Rescue:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_GRAND_RESCUE");
            case Achievements.Fires_1k:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_FIRES_1K");
            case Achievements.Fires_10k:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_FIRES_10K");
            case Achievements.Fires_100k:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_FIRES_100K");
            default:
                // An unhandled id is logged and gets an empty title rather than an exception.
                Debug.Log("WARNING: Unknown achievement: " + achievementId);
                return string.Empty;
        }
    }

    /// <summary>
    /// Creates the instance on first access; this must happen before Init or Check save through the
    /// field.
    /// </summary>
    public static LocalAchievements instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LocalAchievements();
            }

            return _instance;
        }
    }
}
