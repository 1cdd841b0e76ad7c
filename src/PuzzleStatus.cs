/*
 * Tracks per-puzzle drop settings and the state of player units. PuzzleStatus keeps a static table
 * of drop counts keyed by "drop:..." strings, and rebuilds it only when Init gets a new
 * stage/level pair, resetting PieceGenerator at the same time. Unit holds a name, level,
 * experience and skill cool-down counter. It reads its fixed figures through UnitMaster, which
 * looks them up in GameEnv.masterUnits by name on every access. Attack and level cap also depend
 * on how many items Unit's two nested generators yield.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class PuzzleStatus
{
    [System.NonSerialized]
    protected static Hash _data;

    [System.NonSerialized]
    public static List boxs = new List();

    [System.NonSerialized]
    public static int lv = -1;

    [System.NonSerialized]
    protected static int stage = -1;

    public static string[] tacticses
    {
        get { return new string[] { "collect", "other" }; }
    }

    public static Hash data
    {
        get { return _data; }
    }

    public static void Init(int stage, int lv)
    {
        // Repeating a call with the same pair keeps the existing table and leaves PieceGenerator
        // untouched.
        if (PuzzleStatus.stage != stage || PuzzleStatus.lv != lv)
        {
            PuzzleStatus.lv = lv;
            PuzzleStatus.stage = stage;
            // The fields are set first because init reads stage through drop_piece4 and
            // drop_saboteur_num.
            init();
            PieceGenerator.Reset();
        }
    }

    /// <summary>
    /// Builds a fresh Hash and assigns it to _data only at the end, so data stays null until the
    /// first Init.
    /// </summary>
    public static void init()
    {
        Hash hash = new Hash();
        hash.Add("drop:piece1", System.Convert.ToInt32(GameEnv.@const["drop_piece1"]));
        hash.Add("drop:piece2", System.Convert.ToInt32(GameEnv.@const["drop_piece2"]));
        hash.Add("drop:piece3", System.Convert.ToInt32(GameEnv.@const["drop_piece3"]));
        hash.Add("drop:piece4", drop_piece4());
        hash.Add("drop:piece5", System.Convert.ToInt32(GameEnv.@const["drop_piece5"]));
        hash.Add("drop:saboteur", drop_saboteur_num());
        _data = hash;
    }

    public static int drop_piece4()
    {
        // Stage 0 drops no piece4, whatever the constant says.
        if (stage == 0)
        {
            return 0;
        }
        return System.Convert.ToInt32(GameEnv.@const["drop_piece4"]);
    }

    public static int drop_saboteur_num()
    {
        return GameParam.DropSaboteurNum(stage, lv);
    }
}

[System.Serializable]
public partial class Unit
{
    public string name;

    public int lv;

    public int exp;

    protected int cool_down_count;

    public Unit(Hash @params)
    {
        this.name = string.Empty;
        this.lv = 1;
        this.name = @params["name"] as string;
        this.lv = System.Convert.ToInt32(@params["lv"]);
        this.exp = System.Convert.ToInt32(@params["exp"]);
        // A missing, null or zero entry leaves cool_down_count at its default of 0.
        if (RuntimeServices.ToBool(@params["cool_down_count"]))
        {
            this.cool_down_count = System.Convert.ToInt32(@params["cool_down_count"]);
        }
    }

    public Unit(string name)
    {
        // This constructor leaves exp and cool_down_count at 0 and lv at 1.
        this.name = string.Empty;
        this.lv = 1;
        this.name = name;
    }

    public UnitMaster master
    {
        get { return new UnitMaster(name); }
    }

    public float atk
    {
        get
        {
            // Only the number of yielded items matters here, not their values.
            int t = new List(new AtkBonusGenerator(this)).Count;
            return GameParam.UnitAtk(master.atk, lv, t);
        }
    }

    public float expScale
    {
        get { return 1f * exp / maxExp; }
    }

    public int maxExp
    {
        get
        {
            // At max level this returns 1 instead of indexing exps, since lv - 1 may point past
            // the end of the list.
            return isLevelMax ? 1 : System.Convert.ToInt32(master.exps[(lv - 1)]);
        }
    }

    public bool isLevelMax
    {
        get
        {
            // Two caps apply. With 3 entries in exps, level 4 is the limit. Otherwise the limit is
            // lvCap plus 10 per item from LevelCapGenerator, so lvCap 20 with two items gives 30.
            if (lv >= master.exps.Count + 1)
                return true;
            int cap_count = new List(new LevelCapGenerator(this)).Count;
            return lv >= master.lvCap + (cap_count * 10);
        }
    }

    public object weapons
    {
        get
        {
            object temp = Player.weapons[name];
            // Falls back to an empty List when Player has no truthy entry for this unit.
            return RuntimeServices.ToBool(temp) ? temp : new List();
        }
    }

    public object helms
    {
        get
        {
            object temp = Player.helms[name];
            return RuntimeServices.ToBool(temp) ? temp : new List();
        }
    }

    public bool hasSkill
    {
        get { return !string.IsNullOrEmpty(master.skill); }
    }

    public bool canUseSkill
    {
        get
        {
            bool result = hasSkill;
            if (result)
            {
                result = cool_down_count == 0;
            }
            return result;
        }
    }

    public int coolDownCount
    {
        get { return cool_down_count; }
    }

    public int maxCoolDownCount
    {
        // Each level above 1 takes one turn off the base cool-down, clamped to 0..999. For
        // example, coolDown 5 at lv 3 gives 3, and at lv 10 gives 0.
        get { return Utils.UtilsModule.clamp(master.coolDown - (lv - 1), 0, 999); }
    }

    public Hash to_hash
    {
        get
        {
            Hash hash = new Hash();
            hash.Add("name", name);
            hash.Add("lv", lv);
            hash.Add("exp", exp);
            hash.Add("cool_down_count", cool_down_count);
            return hash;
        }
    }

    public void ResetCoolDown()
    {
        cool_down_count = 0;
    }

    public void DoCoolDown()
    {
        // The counter starts at the maximum. Each AddTurn lowers it by one, so canUseSkill becomes
        // true again after maxCoolDownCount turns.
        cool_down_count = maxCoolDownCount;
        Utils.UtilsModule.p("cool_down_count => " + cool_down_count);
    }

    public void AddTurn()
    {
        if (cool_down_count > 0)
            cool_down_count = cool_down_count - 1;
    }

    public void AddExp(int value)
    {
        exp = exp + value;
        level_up();
        // Experience left over once the unit reaches the level limit is discarded.
        if (isLevelMax)
            exp = 0;
    }

    public void level_up()
    {
        // maxExp is read again on each pass because lv has changed, so one gain can raise several
        // levels. With exps [10, 20], lv 1 and 35 added: the first pass leaves exp 25 at lv 2, and
        // the second leaves exp 5 at lv 3. Level 3 is the limit, so the loop stops and AddExp then
        // clears exp.
        while (exp >= maxExp && !isLevelMax)
        {
            exp = exp - maxExp;
            lv = lv + 1;
            Hash dat = new Hash();
            dat["name"] = "UnitLevelUp";
            dat["unit"] = this;
            // Each level gained pushes its own UnitLevelUp event and makes its own Achievement
            // call.
            PuzzleEvent.Push(dat);
            Achievement.LevelUp(lv);
        }
    }

    [System.Serializable]
    internal sealed partial class AtkBonusGenerator : GenericGenerator<int>
    {
        internal Unit unit;

        public AtkBonusGenerator(Unit unit)
        {
            this.unit = unit;
        }

        public override IEnumerator<int> GetEnumerator()
        {
            return new Enumerator(unit);
        }
    }

    [System.Serializable]
    internal sealed partial class LevelCapGenerator : GenericGenerator<int>
    {
        internal Unit unit;

        public LevelCapGenerator(Unit unit)
        {
            this.unit = unit;
        }

        public override IEnumerator<int> GetEnumerator()
        {
            return new Enumerator(unit);
        }
    }
}

[System.Serializable]
public class UnitMaster
{
    public string name;

    public UnitMaster(string name)
    {
        this.name = string.Empty;
        this.name = name;
    }

    public static UnitMaster Get(string name)
    {
        return new UnitMaster(name);
    }

    public Hash table
    {
        get { return GameEnv.masterUnits[name] as Hash; }
    }

    public int id
    {
        get { return System.Convert.ToInt32(table["id"]); }
    }

    public float atk
    {
        get { return System.Convert.ToSingle(table["atk"]); }
    }

    public string skill
    {
        get { return table["skill"] as string; }
    }

    public int skillCost
    {
        get { return table["skill_cost"] != null ? System.Convert.ToInt32(table["skill_cost"]) : 0; }
    }

    public string localizedName
    {
        get { return I18N.Text(name); }
    }

    public string localizedComment
    {
        get { return I18N.Text(name + "_comment"); }
    }

    public string localizedSkillName
    {
        get { return I18N.Text(skill + "_name"); }
    }

    public List exps
    {
        // Every unit shares GameEnv.unitExps. When GameEnv.master is null, the fixed list [1, 2,
        // 3] is used instead.
        get { return GameEnv.master != null ? GameEnv.unitExps : new List(new object[] { 1, 2, 3 }, true); }
    }

    public int lvCap
    {
        get { return System.Convert.ToInt32(table["lv_cap"]); }
    }

    public int coolDown
    {
        get { return System.Convert.ToInt32(table["cool_down"]); }
    }

    public string rare
    {
        get { return table["rare"] as string; }
    }

    public List boxs
    {
        // Returns an empty List when the table has no truthy boxs entry.
        get { return RuntimeServices.ToBool(table["boxs"]) ? (List)(table["boxs"]) : new List(); }
    }

    public int cost
    {
        // Reads the constant "unit_cost_" plus rare, defaulting to 0. A missing rare also gives 0.
        get { return !string.IsNullOrEmpty(rare) ? GameEnv.const_int("unit_cost_" + rare, 0) : 0; }
    }

    public int unlockCost
    {
        // Same lookup pattern as cost, with 100 as the default.
        get { return !string.IsNullOrEmpty(rare) ? GameEnv.const_int("unlock_cost_" + rare, 100) : 100; }
    }

    public bool canUnlockforce
    {
        get { return !(new List(new object[] { "nemean lion", "hades" }, true).Contains(name)); }
    }

    public bool isHidden
    {
        // These names count as hidden only in non-debug builds; in debug builds every unit is
        // visible.
        get { return !UnityEngine.Debug.isDebugBuild ? (new List(new object[] { "ceto", "chimera", "minotaur" }, true).Contains(name)) : false; }
    }
}

[System.Serializable]
public class ApiVersion
{
    public static int version
    {
        get { return 10; }
    }
}
