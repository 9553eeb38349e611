/*
 * Batches named key/value pairs into analytics events, reports each batch through
 * FlurryAndroid.logEvent and echoes every pair to DebugLogger. Each nested event class keeps its
 * own public fields and copies them into the shared data dictionary when send is called. It then
 * hands off to baseEvent.send, which splits the pairs into batches of at most ten and logs each
 * batch as its own numbered event. The add methods fill data before send, and send empties it
 * afterwards, so one instance can be filled and sent again.
 */
using System;
using System.Collections.Generic;

public class GameMetricEvents
{
    public GameMetricEvents()
    {
    }

    public abstract class baseEvent
    {
        protected string name = null;
        /// <summary>
        /// Pending parameters keyed by parameter name. The add methods and the subclass send
        /// overrides fill it, and the end of baseEvent.send empties it.
        /// </summary>
        protected Dictionary<string, string> data = new Dictionary<string, string>();

        protected baseEvent(string sName)
        {
            name = sName;
        }

        ~baseEvent()
        {
            data = null;
            name = null;
        }

        /// <summary>
        /// Walks data in the dictionary's enumeration order and flushes a batch each time it
        /// reaches ten entries. For example, 23 entries go out as name_1 and name_2 with ten each
        /// and name_3 with three. Empty data sends nothing.
        /// </summary>
        public virtual void send()
        {
            const int MAX_PARAMS = 10;

            int iCurrentCount = 0;
            int iEventNumber = 0;
            Dictionary<string, string> tempData = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kvp in data)
            {
                tempData.Add(kvp.Key, kvp.Value);
                iCurrentCount++;
                if (iCurrentCount >= MAX_PARAMS)
                {
                    sendData(ref tempData, ++iEventNumber);
                    iCurrentCount = 0;
                }
            }
            // Sends the remainder. With exactly 20 entries, the loop has already flushed both
            // batches and tempData is empty here, so no third event goes out.
            if (tempData.Count > 0)
            { // Check for 1 to 10 entries
                sendData(ref tempData, ++iEventNumber);
            }
            // Clearing lets the overrides call data.Add with the same fixed keys on the next send
            // without Dictionary throwing on a duplicate key.
            data.Clear();
        }

        /// <summary>
        /// The event name is the base name plus the batch number, such as level_completed_2. The
        /// batch is cleared afterwards so send can refill the same dictionary with the next chunk.
        /// </summary>
        private void sendData(ref Dictionary<string, string> tempData, int num)
        {
            FlurryAndroid.logEvent(name + "_" + num, tempData, false);
            DebugLogger.DEBUG_INFO("Send GameMetricEvent : " + (name + "_" + num));
            foreach (KeyValuePair<string, string> kvp in tempData)
            {
                DebugLogger.DEBUG_INFO("----- " + String.Format("{0} : {1}", kvp.Key, kvp.Value));
            }
            tempData.Clear();
        }
    }

    public class LevelCompleted : baseEvent
    {
        public int iLevelNumber;
        public int iScore;
        public int iStarsEarned;
        public int iCompletionTime;
        public int iScoreBonus;
        public int iTotalEnemiesKilled;
        public int iTotalEnemyTypesKilled;
        public int iTimeElapsedSinceGameStart;

        public LevelCompleted() : base("level_completed")
        {
        }

        ~LevelCompleted()
        {
        }

        /// <summary>
        /// Stores the count as text keyed by enemy type name, and a repeated name overwrites the
        /// earlier value. These names share the dictionary with the fixed keys added in send, so a
        /// name equal to one of them (for example score) makes data.Add in send throw.
        /// </summary>
        public void addEnemyTypesKilled(string sEnemyTypeName, int iNumKilled)
        {
            if (!data.ContainsKey(sEnemyTypeName))
                data.Add(sEnemyTypeName, string.Empty + iNumKilled);
            else
                data[sEnemyTypeName] = string.Empty + iNumKilled;
        }

        public void addAchievementsEarned(string sAchievementName, string sDateTime)
        {
            if (!data.ContainsKey(sAchievementName))
                data.Add(sAchievementName, sDateTime);
            else
                data[sAchievementName] = string.Empty + sDateTime;
        }

        /// <summary>
        /// Appends the fixed fields to whatever the add methods stored. With more than two added
        /// entries, the event is therefore split across several numbered batches.
        /// </summary>
        public override void send()
        {
            data.Add("level_number", string.Empty + iLevelNumber);
            data.Add("score", string.Empty + iScore);
            data.Add("stars_earned", string.Empty + iStarsEarned);
            data.Add("completion_time", string.Empty + iCompletionTime);
            data.Add("score_bonus", string.Empty + iScoreBonus);
            data.Add("total_enemies_killed", string.Empty + iTotalEnemiesKilled);
            data.Add("total_enemy_types_killed", string.Empty + iTotalEnemyTypesKilled);
            data.Add("time_elapsed_since_game_start", string.Empty + iTimeElapsedSinceGameStart);

            base.send();
        }
    }

    public class LevelContinue : baseEvent
    {
        public bool bProgressNext = true;
        public int iLives;

        public LevelContinue() : base("level_continue")
        {
        }

        ~LevelContinue()
        {
        }

        public override void send()
        {
            // bProgressNext starts as true, so an instance whose flag is never changed reports
            // next.
            data.Add("progress_selected", (bProgressNext ? "next" : "replay"));
            data.Add("lives", string.Empty + iLives);

            base.send();
        }
    }

    public class PlayerDeath : baseEvent
    {
        public string sInsectKilledBy = string.Empty;
        public int iCurrentLevel;
        public float iInsectSpeedMultiplier;

        public PlayerDeath() : base("player_death")
        {
        }

        ~PlayerDeath()
        {
            sInsectKilledBy = null;
        }
        
        public override void send()
        {
            data.Add("insect_killed_by", sInsectKilledBy);
            data.Add("current_level", string.Empty + iCurrentLevel);
            data.Add("insect_speed_multiplier", string.Empty + iInsectSpeedMultiplier);

            base.send();
        }
    }

    public abstract class WeaponInventoryLevel : baseEvent
    {
        public int iTotalWeaponTypes;

        /// <summary>
        /// The event name becomes weapon_inventory_level_start or weapon_inventory_level_end,
        /// depending on the subclass.
        /// </summary>
        protected WeaponInventoryLevel(string sName) : base("weapon_inventory_level_" + sName)
        {
        }

        ~WeaponInventoryLevel()
        {
        }

        /// <summary>
        /// Uses the same overwrite rule as the LevelCompleted add methods. A weapon type named
        /// total_weapon_type would collide with the key that send adds.
        /// </summary>
        public void addWeaponType(string sWeaponTypeName, int iNumWeapons)
        {
            if (!data.ContainsKey(sWeaponTypeName))
                data.Add(sWeaponTypeName, string.Empty + iNumWeapons);
            else
                data[sWeaponTypeName] = string.Empty + iNumWeapons;
        }

        public override void send()
        {
            data.Add("total_weapon_type", string.Empty + iTotalWeaponTypes);

            base.send();
        }
    }

    public class WeaponInventoryLevelStart : WeaponInventoryLevel
    {
        public WeaponInventoryLevelStart() : base("start")
        {
        }

        ~WeaponInventoryLevelStart()
        {
        }
    }

    public class WeaponInventoryLevelEnd : WeaponInventoryLevel
    {
        public WeaponInventoryLevelEnd() : base("end")
        {
        }

        ~WeaponInventoryLevelEnd()
        {
        }
    }
}
