/*
 * Collects one run's battle statistics through the Set_ methods and turns them into a single JSON
 * object as an action log. Most Set_ methods append a record to their own private list.
 * Set_Damage_from_player_skill, Set_gameover_wave and Set_Reason_of_death overwrite a single
 * stored value instead. GetActionLog walks every list in insertion order and writes one array per
 * list under a fixed key, converting numbers to double. Nothing is ever cleared, so each
 * GetActionLog call returns everything recorded so far.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using Object = System.Object;

public class RequestActionLog
{
    /// <summary>
    /// Values are numbered explicitly because Set_Reason_of_death stores only the integer, and that
    /// integer is what GetActionLog writes as reason_of_death; renumbering or reordering members
    /// changes the logged values.
    /// </summary>
    public enum ReasonOFDeath
    {
        byShot = 0,
        byDeadLine = 1,                             // ダムにダメージくらって死んだ
        bySpecialShot = 2,
        byMyFieldShot = 3,                          // 味方フィールドダメージ
        byPenaltyDamage = 4,                        // 敵フィールドに入った
        byTimeLimit = 5,                            // ゲーム側の制限時間
        byMySkill = 6,
        byItemHP = 7,            //アイテム自殺
    }

    /// <summary>
    /// These nested classes are plain rows, one per logged entry, and GetActionLog turns each one
    /// into a JSON object. A field added here appears in the output only once GetActionLog also
    /// writes it.
    /// </summary>
    protected class Damage_of_player
    {
        public long wave_id;
        public int damage;
    }
    protected class Total_time_of_each_unit
    {
        public long user_unit_id;
        public double time;
    }
    protected class Dead_line
    {
        public long wave_id;
        public int count;
    }
    protected class Damage_from_enemy
    {
        public long wave_id;
        /// <summary>
        /// Set_Damage_from_enemy replaces this default with the caller's list. If the caller passes
        /// null there, GetActionLog throws when it reads Count.
        /// </summary>
        public List<Wave_enemy> wave_enemy = new List<Wave_enemy>();
    }
    /// <summary>
    /// Public, unlike most row types, because callers build lists of these and pass them to
    /// Set_Damage_from_enemy.
    /// </summary>
    public class Wave_enemy
    {
        public int enemy_grid;
        public int damage;
    }
    protected class Continue
    {
        public long wave_id;
        public int count;
    }
    protected class RemainHp
    {
        public long wave_id;
        public int remain_hp;
    }
    protected class Skill_history
    {
        public long wave_id;
        public List<Wave> wavePlayer = new List<Wave>();
        public List<Wave> waveEnemy = new List<Wave>();
    }
    /// <summary>
    /// Public so callers can build the player and enemy lists passed to Set_skill_history.
    /// </summary>
    public class Wave
    {
        public long id;
        public long skill_id;
        public int count;
    }
    protected class Killed_by
    {
        public long wave_id;
        public int grid_id;
    }
    protected class Gameover_wave
    {
        public long route_id;
        public long wave_id;
    }
    protected class Party_unit
    {
        public long user_unit_id;
        public long unit_id;
        public int hp;
        public int attack;
    }
    private List<Damage_of_player> damage_of_playerList
        = new List<Damage_of_player>();
    private List<Total_time_of_each_unit> total_time_of_each_unitList
        = new List<Total_time_of_each_unit>();
    private List<Dead_line> dead_lineList
        = new List<Dead_line>();
    private List<Damage_from_enemy> damage_from_enemyList
        = new List<Damage_from_enemy>();
    public ReasonOFDeath death;
    /// <summary>
    /// This integer is the one that gets serialized. It starts at 0, which equals byShot, so a run
    /// where Set_Reason_of_death is never called logs reason_of_death as 0.
    /// </summary>
    public int reasone_of_death; 
    /// <summary>
    /// Exactly six fixed slots, indexed directly by Set_Damage_from_player_skill. GetActionLog
    /// always writes all six, with 0 for any slot never set.
    /// </summary>
    private List<int> damage_from_player_skillList
        = new List<int> { 0, 0, 0, 0, 0, 0 };
    /// <summary>
    /// Bare wave ids, emitted as a flat array of numbers rather than as objects.
    /// </summary>
    private List<long> fullboko_wave_idList
        = new List<long>();
    private List<RemainHp> remain_hpList
        = new List<RemainHp>();
    private List<Continue> continueList
        = new List<Continue>();
    private List<Skill_history> skill_historyList
        = new List<Skill_history>();
    private List<Killed_by> killed_byList
        = new List<Killed_by>();
    /// <summary>
    /// A single record rather than a list. If Set_gameover_wave is never called, the log carries
    /// route_id 0 and wave_id 0.
    /// </summary>
    private Gameover_wave gameover_wave
        = new Gameover_wave();
    private List<Party_unit> party_unitList
        = new List<Party_unit>();
    
    public void Set_Damage_of_player(long wave_id, int damage)
    {
        Damage_of_player addData = new Damage_of_player();
        addData.wave_id = wave_id;
        addData.damage = damage;
        this.damage_of_playerList.Add(addData);
    }
    public void Set_Total_time_of_each_unit(long user_unit_id, double time)
    {
        Total_time_of_each_unit addData = new Total_time_of_each_unit();
        addData.user_unit_id = user_unit_id;
        addData.time = time;
        this.total_time_of_each_unitList.Add(addData);
    }
    public void Set_Dead_line(long wave_id, int count)
    {
        Dead_line addData = new Dead_line();
        addData.count = count;
        addData.wave_id = wave_id;
        this.dead_lineList.Add(addData);
    }
    /// <summary>
    /// Stores a reference to the caller's list, not a copy. Changes the caller makes to that list
    /// before GetActionLog runs show up in the output.
    /// </summary>
    public void Set_Damage_from_enemy(long wave_id, List<Wave_enemy> wave_enemy)
    {
        Damage_from_enemy addData = new Damage_from_enemy();
        addData.wave_id = wave_id;
        addData.wave_enemy = wave_enemy;
        this.damage_from_enemyList.Add(addData);
    }
    /// <summary>
    /// Overwrites the slot rather than adding to it. Any index outside 0 to 5 throws
    /// ArgumentOutOfRangeException, because the list holds exactly six entries.
    /// </summary>
    public void Set_Damage_from_player_skill(int index, int damage)
    {
        this.damage_from_player_skillList[index] = damage;
    }
    public void Set_fullboko_wave_id(long id)
    {
        this.fullboko_wave_idList.Add(id);
    }
    public void Set_remain_hp(long wave_id, int hp)
    {
        RemainHp data = new RemainHp();
        data.wave_id = wave_id;
        data.remain_hp = hp;
        this.remain_hpList.Add(data);
    }
    public void Set_Continue(long wave_id, int count)
    {
        Continue addData = new Continue();
        addData.count = count;
        addData.wave_id = wave_id;
        this.continueList.Add(addData);
    }
    /// <summary>
    /// Both lists are kept by reference, so later changes to them by the caller are reflected when
    /// GetActionLog serializes them.
    /// </summary>
    public void Set_skill_history(long wave_id, List<Wave> wavePlayer, List<Wave> waveEnemy)
    {
        Skill_history addData = new Skill_history();
        addData.wave_id = wave_id;
        addData.wavePlayer = wavePlayer;
        addData.waveEnemy = waveEnemy;
        this.skill_historyList.Add(addData);
    }
    public void Set_killed_by(long wave_id, int grid_id)
    {
        Killed_by addData = new Killed_by();
        addData.wave_id = wave_id;
        addData.grid_id = grid_id;
        this.killed_byList.Add(addData);
    }
    /// <summary>
    /// The last call wins; earlier route and wave ids are discarded.
    /// </summary>
    public void Set_gameover_wave(long route_id, long wave_id)
    {
        this.gameover_wave.wave_id = wave_id;
        this.gameover_wave.route_id = route_id;
    }
    /// <summary>
    /// Only the cast integer is kept. For example, byTimeLimit becomes 5 and is logged as
    /// reason_of_death 5.
    /// </summary>
    public void Set_Reason_of_death(ReasonOFDeath death)
    {
        this.reasone_of_death = (int)death;
    }

    public void Set_party_unit(long user_unit_id, long unit_id, int hp, int attack)
    {
        Party_unit addData = new Party_unit();
        addData.user_unit_id = user_unit_id;
        addData.unit_id = unit_id;
        addData.hp = hp;
        addData.attack = attack;
        this.party_unitList.Add(addData);
    }
    
    /// <summary>
    /// Builds a new JSON tree from the current lists on every call and leaves the lists untouched.
    /// Long ids are cast to double, which holds integers exactly only up to 2^53, so larger ids
    /// would come out rounded.
    /// </summary>
    public JSONObject GetActionLog()
    {
        JSONObject logData = new JSONObject();
        
        JSONArray party_unitArray = new JSONArray();
        for (int i = 0; i < party_unitList.Count; i++)
        {
            JSONObject addList = new JSONObject();
            addList.Add("user_unit_id", (double)this.party_unitList[i].user_unit_id);
            addList.Add("unit_id", (double)this.party_unitList[i].unit_id);
            addList.Add("hp", (double)this.party_unitList[i].hp);
            addList.Add("attack", (double)this.party_unitList[i].attack);
            party_unitArray.Add(addList);
        }
        // The array key is client_units, even though the source list is named after party units.
        logData.Add("client_units", party_unitArray);

        JSONArray damage_of_playerArray = new JSONArray();
        for (int i = 0; i < this.damage_of_playerList.Count; i++)
        {
            JSONObject addList = new JSONObject();
            addList.Add("wave_id", (double)this.damage_of_playerList[i].wave_id);
            addList.Add("damage", (double)this.damage_of_playerList[i].damage);
            damage_of_playerArray.Add(addList);
        }
        logData.Add("damage_of_player", damage_of_playerArray);
        
        JSONArray total_time_of_each_unitArray = new JSONArray();
        for (int i = 0; i < this.total_time_of_each_unitList.Count; i++)
        {
            JSONObject addUnitList = new JSONObject();
            addUnitList.Add("user_unit_id", (double)this.total_time_of_each_unitList[i].user_unit_id);
            // Time is already a double, so it is written without a cast.
            addUnitList.Add("time", this.total_time_of_each_unitList[i].time);
            total_time_of_each_unitArray.Add(addUnitList);
        }
        logData.Add("total_time_of_each_unit", total_time_of_each_unitArray);

        JSONArray dead_lineArray = new JSONArray();
        for (int i = 0; i < this.dead_lineList.Count; i++)
        {
            JSONObject addList = new JSONObject();
            addList.Add("wave_id", (double)this.dead_lineList[i].wave_id);
            addList.Add("count", (double)this.dead_lineList[i].count);
            dead_lineArray.Add(addList);
        }
        logData.Add("dead_line", dead_lineArray);

        JSONArray damage_from_enemyArray = new JSONArray();
        for (int i = 0; i < this.damage_from_enemyList.Count; i++)
        {
            JSONObject addList = new JSONObject();
            JSONArray waveEnemyArray = new JSONArray();
            // Each damage_from_enemy entry nests its own wave_enemy array, with one enemy_grid and
            // damage object per element of the stored list.
            for (int j = 0; j < this.damage_from_enemyList[i].wave_enemy.Count; j++)
            {
                JSONObject waveEnemyList = new JSONObject();
                waveEnemyList.Add("enemy_grid", (double)this.damage_from_enemyList[i].wave_enemy[j].enemy_grid);
                waveEnemyList.Add("damage", (double)this.damage_from_enemyList[i].wave_enemy[j].damage);
                waveEnemyArray.Add(waveEnemyList);
            }
            addList.Add("wave_id", (double)this.damage_from_enemyList[i].wave_id);
            addList.Add("wave_enemy", waveEnemyArray);
            damage_from_enemyArray.Add(addList);
        }
        logData.Add("damage_from_enemy", damage_from_enemyArray);

        JSONArray damage_from_player_skillArray = new JSONArray();
        // This loop always runs six times, because the list is fixed at six slots.
        for (int i = 0; i < this.damage_from_player_skillList.Count; i++)
        {
            damage_from_player_skillArray.Add((double)this.damage_from_player_skillList[i]);
        }
        logData.Add("damage_from_player_skill", damage_from_player_skillArray);

        JSONArray fullboko_wave_idArray = new JSONArray();
        for (int i = 0; i < this.fullboko_wave_idList.Count; i++)
        {
            fullboko_wave_idArray.Add((double)this.fullboko_wave_idList[i]);
        }
        logData.Add("fullboko_wave_id", fullboko_wave_idArray);

        JSONArray remain_hpArray = new JSONArray();
        for (int i = 0; i < this.remain_hpList.Count; i++)
        {
            JSONObject addList = new JSONObject();
            addList.Add("wave_id", (double)this.remain_hpList[i].wave_id);
            addList.Add("remain_hp", (double)this.remain_hpList[i].remain_hp);
            remain_hpArray.Add(addList);
        }
        logData.Add("remain_hp", remain_hpArray);

        JSONArray continueArray = new JSONArray();
        for (int i = 0; i < this.continueList.Count; i++)
        {
            JSONObject addList = new JSONObject();
            addList.Add("wave_id", (double)this.continueList[i].wave_id);
            addList.Add("count", (double)this.continueList[i].count);
            continueArray.Add(addList);
        }
        logData.Add("continue", continueArray);

        // Each skill history entry becomes one object with its wave_id plus player and enemy
        // arrays. Both arrays are built the same way, as id, skill_id and count objects from the
        // two stored lists.
        JSONArray skill_historyArray = new JSONArray();
        for (int i = 0; i < this.skill_historyList.Count; i++)
        {
            JSONObject addList = new JSONObject();
            JSONArray waveArray = new JSONArray();
            for (int j = 0; j < this.skill_historyList[i].wavePlayer.Count; j++)
            {
                JSONObject waveList = new JSONObject();
                waveList.Add("id", (double)this.skill_historyList[i].wavePlayer[j].id);
                waveList.Add("skill_id", this.skill_historyList[i].wavePlayer[j].skill_id);
                waveList.Add("count", this.skill_historyList[i].wavePlayer[j].count);
                waveArray.Add(waveList);
            }

            JSONArray enemyWaveArray = new JSONArray();
            for (int j = 0; j < this.skill_historyList[i].waveEnemy.Count; j++)
            {
                JSONObject waveList = new JSONObject();
                waveList.Add("id", (double)this.skill_historyList[i].waveEnemy[j].id);
                waveList.Add("skill_id", this.skill_historyList[i].waveEnemy[j].skill_id);
                waveList.Add("count", this.skill_historyList[i].waveEnemy[j].count);
                enemyWaveArray.Add(waveList);
            }

            addList.Add("wave_id", (double)this.skill_historyList[i].wave_id);
            addList.Add("player", waveArray);
            addList.Add("enemy", enemyWaveArray);
            skill_historyArray.Add(addList);
        }
        logData.Add("skill_hisory", skill_historyArray);

        JSONArray killed_byArray = new JSONArray();
        for (int i = 0; i < this.killed_byList.Count; i++)
        {
            JSONObject addList = new JSONObject();
            addList.Add("wave_id", (double)this.killed_byList[i].wave_id);
            addList.Add("grid_id", (double)this.killed_byList[i].grid_id);
            killed_byArray.Add(addList);
        }
        logData.Add("killed_by", killed_byArray);

        // Written as an object rather than an array, because only one game-over wave is held.
        JSONObject gameover_waveObject = new JSONObject();
        gameover_waveObject.Add("route_id", (double)this.gameover_wave.route_id);
        gameover_waveObject.Add("wave_id", (double)this.gameover_wave.wave_id);
        logData.Add("gameover_wave", gameover_waveObject);
        
        // Written as a number, not as the enum member's name.
        logData.Add("reason_of_death", (double)this.reasone_of_death);

        return logData;
    }
}
