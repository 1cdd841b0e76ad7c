/*
 * Keeps the player's save state in static members and mirrors it into the SaveData.playerData
 * hash. Scalar values such as stage and lightning are read and written straight through typed
 * properties on that hash. Units, equipment, achievements, pieces and the current monster are kept
 * as JSON strings inside it. Load binds the hash, fills missing keys with defaults and
 * deserializes those collections, and Save serializes them back, so Load must run before any
 * property is used. Pending rewards are held in memory until PushReward grants them and raises
 * PuzzleEvent notifications.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FiveRocksUnity;
using Boo.Lang;
using Utils;


[Serializable]
public class Player
{
	/// <summary>
	/// Set by InitPlatformStatus from the platform, unless debugCurrentLanguage is non-empty.
	/// </summary>
	[System.NonSerialized]
	public static string currentLanguage;
	[System.NonSerialized]
	public static string debugCurrentLanguage;
	[System.NonSerialized]
	public static string countryCode;
	[System.NonSerialized]
	public static bool genuine;

	/// <summary>
	/// Current opponent: rebuilt from monster_json by load_monster, or created by EncounterMonster,
	/// and written back by Save.
	/// </summary>
	[System.NonSerialized]
	public static Monster monster;

	/// <summary>
	/// Three party slots where null means empty; _unit_names holds the matching name per slot.
	/// </summary>
	[System.NonSerialized]
	public static Unit[] units = new Unit[3];
	/// <summary>
	/// Maps unit name to that unit's hash, persisted as all_units_json; removed units keep their
	/// entry, so their progress survives being placed again.
	/// </summary>
	[System.NonSerialized]
	protected static Hash _all_units;
	/// <summary>
	/// Maps unit name to a List of owned counts indexed by grade; _helms uses the same layout.
	/// </summary>
	[System.NonSerialized]
	protected static Hash _weapons = new Hash();
	[System.NonSerialized]
	protected static Hash _helms = new Hash();
	[System.NonSerialized]
	protected static List _unit_names;
	[System.NonSerialized]
	protected static List _achievements;
	/// <summary>
	/// Filled only by load_pieces_list; Save writes pieces_json into data but does not refresh this
	/// list.
	/// </summary>
	[System.NonSerialized]
	protected static List saved_pieces;

	[System.NonSerialized]
	protected static bool is_pausing = false;
	[System.NonSerialized]
	protected static bool is_story_mode = false;
	/// <summary>
	/// Same hash as SaveData.playerData once bound; null until InitAccessPoint or Load runs.
	/// </summary>
	[System.NonSerialized]
	protected static Hash data;
	/// <summary>
	/// Default pieces_json for a save that has none; entries follow the four-value layout that Save
	/// writes for each piece.
	/// </summary>
	[System.NonSerialized]
	protected static string STAGE0_PIECES = "[[3,0,0,1],[2,1,0,1],[3,2,0,1],[4,3,0,1],[4,4,0,1],[2,5,0,1],[2,6,0,1],[3,7,0,1],[1,0,1,1],[3,1,1,1],[2,2,1,1],[4,3,1,1],[1,4,1,1],[1,5,1,1],[3,6,1,1],[3,7,1,1],[3,0,2,1],[3,1,2,1],[2,2,2,1],[1,3,2,1],[2,4,2,1],[3,5,2,1],[1,6,2,1],[2,7,2,1],[3,0,3,1],[2,1,3,1],[3,2,3,1],[2,3,3,1],[3,4,3,1],[1,5,3,1],[1,6,3,1],[1,7,3,1],[2,0,4,1],[1,1,4,1],[2,2,4,1],[1,3,4,1],[2,4,4,1],[3,5,4,1],[3,6,4,1],[2,7,4,1],[3,0,5,1],[3,1,5,1],[2,2,5,1],[1,3,5,1],[2,4,5,1],[1,5,5,1],[1,6,5,1],[1,7,5,1],[1,0,6,1],[1,1,6,1],[3,2,6,1],[3,3,6,1],[3,4,6,1],[1,5,6,1],[2,6,6,1],[2,7,6,1]]";

	public static bool isLoaded
	{
		get {
			return data != null;
		}
	}

	/// <summary>
	/// Cast of the flags entry, which Load creates; before Load this is null and the flag
	/// properties below fail.
	/// </summary>
	public static Hash flags
	{
		get {
			return (Hash)data["flags"];
		}
	}

	public static bool isLightningUnlocked
	{
		get {
			// Comparing with true makes a missing key read as false rather than throwing.
			return object.Equals(flags["isLightningUnlocked"], true);
		}
		set {
			flags["isLightningUnlocked"] = value;
		}
	}

	public static bool isSendSpecialLightning
	{
		get {
			return object.Equals(flags["isSendSpecialLightning"], true);
		}
		set {
			flags["isSendSpecialLightning"] = value;
		}
	}

	public static string gameCenterName
	{
		get {
			return (string)data["game_center_name"];
		}
		set {
			data["game_center_name"] = value;
		}
	}

	public static bool isTester
	{
		get {
			// Direct cast, so it throws if the key is absent; Load sets a default.
			return (bool)data["is_tester"];
		}
		set {
			data["is_tester"] = value;
		}
	}

	public static bool isBgmMute
	{
		get {
			return (bool)data["is_bgm_mute"];
		}
		set {
			data["is_bgm_mute"] = value;
			// Pushing the value into the audio effector keeps playback matching the saved setting.
			BgmEffector.isMute = value;
		}
	}

	public static bool isVoiceMute
	{
		get {
			return (bool)data["is_voice_mute"];
		}
		set {
			data["is_voice_mute"] = value;
			SoundEffector.isMute = value;
		}
	}

	public static string rewardDate
	{
		get {
			return (string)data["reward_date"];
		}
		set {
			data["reward_date"] = value;
		}
	}

	public static int stage
	{
		get {
			// Convert accepts whatever numeric type the stored value has, where a direct cast
			// would need an exact int.
			return Convert.ToInt32(data["stage"]);
		}
		set {
			data["stage"] = value;
		}
	}

	public static int maxStage
	{
		get {
			return Convert.ToInt32(data["max_stage"]);
		}
		set {
			data["max_stage"] = value;
		}
	}

	public static int totalLightning
	{
		get {
			// Paid plus free lightning; UseLightning spends from this combined pool.
			return lightning + freeLightning;
		}
	}

	public static int lightning
	{
		get {
			return Convert.ToInt32(data["lightning"]);
		}
		set {
			data["lightning"] = value;
		}
	}

	public static int freeLightning
	{
		get {
			return Convert.ToInt32(data["free_lightning"]);
		}
		set {
			data["free_lightning"] = value;
		}

	}

	public static ulong highScore
	{
		get {
			return Convert.ToUInt64(data["high_score"]);
		}
		set {
			data["high_score"] = value;
		}
	}

	public static int highNumber
	{
		get {
			return Convert.ToInt32(data["high_number"]);
		}
		set {
			data["high_number"] = value;
		}
	}

	public static int highSwordStack
	{
		get {
			return Convert.ToInt32(data["high_sword_stack"]);
		}
		set {
			data["high_sword_stack"] = value;
		}
	}

	public static Hash allUnits
	{
		get {
			return _all_units;
		}
	}

	public static int pieceCount
	{
		get {
			return Convert.ToInt32(data["piece_count"]);
		}
		set {
			data["piece_count"] = value;
		}
	}

	public static int highPieceCount
	{
		get {
			return Convert.ToInt32(data["high_piece_count"]);
		}
		set {
			data["high_piece_count"] = value;
		}
	}

	public static Hash weapons
	{
		get {
			return _weapons;
		}
	}

	public static Hash helms
	{
		get {
			return _helms;
		}
	}

	public static bool isStoryMode
	{
		set {
			is_story_mode = value;
		}
		get {
			return is_story_mode;
		}
	}

	public static bool isPausing
	{
		set {
			// Logs the old and new values before assigning.
			Utils.UtilsModule.puts("is_pausing => " + is_pausing + " -> " + value);
			is_pausing = value;
		}
		get {
			return is_pausing;
		}
	}

	public static float atk
	{
		get {
			return GameParam.PlayerAtk(units);
		}
	}

	public static bool isUnitSlotFull
	{
		get {
			// True only when every slot holds a unit; a single null slot gives false.
			foreach (Unit unit in units) {
				if (unit == null) {
					return false;
				}
			}
			return true;
		}
	}

	public static Hash status
	{
		get {
			// Built as a new Hash from data, so the login and master version entries are added to
			// the result only, not to the saved data.
			Hash hash = new Hash(data);
			hash["login"]          = SaveData.userLogin;
			hash["master_version"] = GameEnv.masterVersion;
			return hash;
		}
	}

	public static List savedPieces
	{
		get {
			return saved_pieces;
		}
	}

	public static string reviewVersion
	{
		get {
			return (string)data["review_version"];
		}
		set {
			data["review_version"] = value;
		}
	}

	public static void InitPlatformStatus()
	{
		currentLanguage = PlatformStatus.CurrentLanguage();
		if (!String.IsNullOrEmpty(debugCurrentLanguage)) {
			currentLanguage = debugCurrentLanguage;
		}
		countryCode = PlatformStatus.CountryCode();
		genuine = Application.genuine;
	}

	/// <summary>
	/// Spends free lightning first and takes any shortfall from paid lightning. Example: free 2,
	/// paid 10, value 5 gives free -3, then paid 10 + (-3) = 7 and free 0.
	/// </summary>
	public static void UseLightning(int value)
	{
		freeLightning -= value;
		if (freeLightning < 0) {
			lightning += freeLightning;
			freeLightning = 0;
		}
		Save();
	}

	public static void AddLightning(int value)
	{
		lightning += value;
		Save();
	}

	/// <summary>
	/// Clamps the new free total to [0, limit]; with limit 5, free 4 plus 3 ends at 5.
	/// </summary>
	public static void AddFreeLightning(int value)
	{
		int limit = GameEnv.const_int("free_lightning_limit", 5);
		freeLightning = Utils.UtilsModule.clamp(freeLightning + value, 0, limit);
		Save();
	}

	public static bool HasSkill(object skill_name)
	{
		return FindUnitHasSkill(skill_name) != null;
	}

	/// <summary>
	/// Returns the unit in the lowest slot whose master skill matches, or null.
	/// </summary>
	public static Unit FindUnitHasSkill(object skill_name)
	{
		foreach (Unit unit in units) {
			if ((unit != null) && object.Equals(unit.master.skill, skill_name)) {
				return unit;
			}
		}
		return null;
	}

	public static bool HasUnit(string name)
	{
		return GameParam.HasUnit(new List(units), name);
	}

	/// <summary>
	/// InitUnit runs first so that the _all_units lookup below finds a hash for the name;
	/// Piece.UpdateZipCountAll runs after the party changes.
	/// </summary>
	public static void PlaceUnit(int slot, string name)
	{
		InitUnit(name);
		_unit_names[slot] = name;
		Hash master_unit = (Hash)_all_units[name];
		units[slot] = new Unit(master_unit);
		Save();
		Piece.UpdateZipCountAll();
	}

	/// <summary>
	/// Creates and saves a default unit only when the name has no entry yet; an existing unit keeps
	/// its data. Always returns null.
	/// </summary>
	public static object InitUnit(string name)
	{
		if (_all_units[name] == null) {
			Unit unit = new Unit(name);
			_all_units[unit.name] = unit.to_hash;
			Save();
		}
		return null;
	}

	public static void RemoveUnit(int slot)
	{
		// Clears the slot only; the unit's entry in _all_units stays.
		_unit_names[slot] = null;
		units[slot] = null;
		Save();
		Piece.UpdateZipCountAll();
	}

	/// <summary>
	/// Returns false for an empty slot. Does not call Save, so the gained experience is stored on
	/// the next Save.
	/// </summary>
	public static bool AddExp(int slot, int exp)
	{
		Unit unit = units[slot];
		if (unit != null) {
			unit.AddExp(exp);
			return true;
		} else {
			return false;
		}
	}

	public static void ResetCoolDown()
	{
		foreach (Unit unit in units) {
			if (unit != null) {
				unit.ResetCoolDown();
			}
		}
	}

	#region event

	/// <summary>
	/// Picks the stage entry, queues its story and cutin picture events when the master data has
	/// them, then queues MonsterNew, so PuzzleEvent receives them in that order.
	/// </summary>
	public static void EncounterMonster()
	{
		Hash masterStage   = null;
		bool isRandom      = false;

		int master_stages_count = GameEnv.masterStages.Count;
		if (isRandom) {
			int index = UnityEngine.Random.Range(0, master_stages_count);
			masterStage = (Hash)GameEnv.masterStages[index];
		} else {
			// Stage wraps around the master list; with 10 stages, stage 12 uses entry 2.
			masterStage = (Hash)GameEnv.masterStages[stage % master_stages_count];

			string story = (string)masterStage["story"];
			string cutin = (string)masterStage["cutin"];
			Hash pic_story = null;
			if (!String.IsNullOrEmpty(story)) {
				pic_story = (Hash)GameEnv.masterPictureStories[story];
				if (pic_story != null) {
					Hash story_push = new Hash();
					story_push.Add("name", "PictureStory");
					story_push.Add("images", pic_story["images"]);
					PuzzleEvent.Push(story_push);
					// Any queued story or cutin turns story mode on.
					is_story_mode = true;
				}
			}
			if (!String.IsNullOrEmpty(cutin)) {
				pic_story = (Hash)GameEnv.masterPictureStories[cutin];
				if (pic_story != null) {
					Hash push = new Hash();
					push.Add("name", "PictureCutin");
					push.Add("images", pic_story["images"]);
					PuzzleEvent.Push(push);
					is_story_mode = true;
				}
			}

		}

		monster = new Monster((Hash)masterStage);
		Hash p = new Hash();
		p.Add("name", "MonsterNew");
		p.Add("monster", monster);
		PuzzleEvent.Push(p);
	}

	#endregion

	#region Save and Load
	//   Save & Load

	public static void InitAccessPoint()
	{
		// Binds data to the shared save hash. In a debug build with no is_tester entry yet, it
		// also sets SaveData.server_name_index to 1.
		data = SaveData.playerData;
		if (Debug.isDebugBuild) {
			if (data["is_tester"] == null) {
				SaveData.server_name_index = 1;
			}
		}
	}

	/// <summary>
	/// Order matters: defaults are filled before the loaders read them, units load before unit
	/// names resolve against them, and the monster loads last because EncounterMonster needs stage.
	/// </summary>
	public static void Load()
	{
		data = SaveData.playerData;
		InitAccessPoint();
		// Records the current master version in data; a changed version makes load_monster discard
		// the saved monster.
		bool is_master_updated = check_master_version();
		if (data["flags"]                == null) data["flags"]                = new Hash();
		if (data["game_center_name"]     == null) data["game_center_name"]     = "steve";
		if (data["is_tester"]            == null) data["is_tester"]            = false;
		if (data["is_bgm_mute"]          == null) data["is_bgm_mute"]          = false;
		if (data["is_voice_mute"]        == null) data["is_voice_mute"]        = false;
		if (data["stage"]                == null) data["stage"]                = 0;
		// Falls back to the stage value set just above.
		if (data["max_stage"]            == null) data["max_stage"]            = stage;
		if (data["lightning"]            == null) data["lightning"]            = GameEnv.const_int("lightning_default", 0);
		if (data["free_lightning"]       == null) data["free_lightning"]       = GameEnv.const_int("free_lightning_default", 0);
		if (data["high_score"]           == null) data["high_score"]           = 0;
		if (data["high_number"]          == null) data["high_number"]          = 0;
		if (data["high_sword_stack"]     == null) data["high_sword_stack"]     = 0;
		if (data["piece_count"]          == null) data["piece_count"]          = 0;
		if (data["high_piece_count"]     == null) data["high_piece_count"]     = 0;
		if (data["total_turn"]           == null) data["total_turn"]           = 0;
		if (data["total_lightning"]      == null) data["total_lightning"]      = 0;
		if (data["total_play_time"]      == null) data["total_play_time"]      = 0;
		if (data["reset_stages_json"]    == null) data["reset_stages_json"]    = Utils.UtilsModule.Serialize(new List());
		if (Debug.isDebugBuild) {
			// Debug builds are always marked as testers, whatever was saved.
			data["is_tester"] = true;
		}

		BgmEffector.isMute = isBgmMute;
		SoundEffector.isMute = isVoiceMute;

		load_all_units();
		load_unit_names();
		load_equipments();
		load_achievements();
		Debug.Log("--- Load ---");
		load_pieces_list();
		load_monster(is_master_updated);
		int limit = free_reward_lightning_stage;
		// Unlocks lightning once stage reaches free_reward_lightning_stage; the flag is never
		// cleared here.
		if(stage >= limit && !isLightningUnlocked) isLightningUnlocked = true;
		illegal_lightning_check();
		FiveRocks.SetUserId(SaveData.userLogin);
	}

	public static void illegal_lightning_check()
	{
		// Paid lightning at or above the limit, 1000 by default, is set to 0; free lightning is
		// not checked.
		int limit = GameEnv.const_int("llegal_lightning", 1000);
		if (lightning >= limit) {
			lightning = 0;
		}
	}

	//false: in version
	//true : other version
	public static bool check_master_version()
	{
		// Returns true when the saved version differs from GameEnv.masterVersion, which includes a
		// save with no version stored unless masterVersion is null too.
		object save_version = data["master_version"];

		bool is_updated = !object.Equals(GameEnv.masterVersion, save_version);

		if (is_updated) {
			Utils.UtilsModule.puts("master version " + save_version + " => " + GameEnv.masterVersion);
			data["master_version"] = GameEnv.masterVersion;
		}
		return is_updated;
	}

	public static void load_all_units()
	{
		if (data["all_units_json"] == null) data["all_units_json"] = Utils.UtilsModule.Serialize(new Hash());
		_all_units = Utils.UtilsModule.Deserialize((string)data["all_units_json"]) as Hash;
	}

	public static void load_unit_names()
	{
		// Defaults to three null names; the loop below reads one entry per slot, so the list needs
		// at least units.Length entries.
		if (data["unit_names_json"] == null) data["unit_names_json"] = Utils.UtilsModule.Serialize(new List(new object[3]));
		_unit_names = Utils.UtilsModule.Deserialize((string)data["unit_names_json"]) as List;

		for(int slot = 0; slot < units.Length; slot++) {
			string name = _unit_names[slot] as string;
			if (!String.IsNullOrEmpty(name)) {
				Hash master_unit = _all_units[name] as Hash;
				if (master_unit != null) {
					units[slot] = new Unit(master_unit);
				} else {
					// Logs the missing hash and falls back to a new unit built from the name
					// alone.
					Utils.UtilsModule.error("cound not found unit_data(" + name + ")");
					units[slot] = new Unit(name);
				}
			} else {
				units[slot] = null;
			}
		}
	}

	public static void load_equipments()
	{
		if (data["weapons_json"] == null) data["weapons_json"] = Utils.UtilsModule.Serialize(new Hash());
		if (data["helms_json"]   == null) data["helms_json"]   = Utils.UtilsModule.Serialize(new Hash());
		_weapons = Utils.UtilsModule.Deserialize((string)data["weapons_json"]) as Hash;
		_helms   = Utils.UtilsModule.Deserialize((string)data["helms_json"])   as Hash;
	}

	public static void load_achievements()
	{
		if (data["achievements_json"] == null) data["achievements_json"] = Utils.UtilsModule.Serialize(new List());
		_achievements = Utils.UtilsModule.Deserialize((string)data["achievements_json"]) as List;
	}

	public static void load_pieces_list()
	{
		// Used only when the key is absent; ResetStage stores an empty list, so this default is
		// not applied again.
		if (data["pieces_json"] == null) data["pieces_json"] = STAGE0_PIECES;
		saved_pieces = Utils.UtilsModule.Deserialize((string)data["pieces_json"]) as List;
	}

	public static void load_monster(bool is_master_updated)
	{
		if (data["monster_json"] == null) data["monster_json"] = Utils.UtilsModule.Serialize(null);
		Hash monster_params = Utils.UtilsModule.Deserialize((string)data["monster_json"]) as Hash;

		// The saved monster is reused only when it deserializes to a Hash and the master version
		// is unchanged; otherwise a new monster is encountered for the current stage.
		if (monster_params != null && !is_master_updated) {
			int master_stages_count = GameEnv.masterStages.Count;
			object master_stage = GameEnv.masterStages[stage % master_stages_count];
			monster = new Monster(monster_params, (Hash)master_stage);
		} else {
			EncounterMonster();
		}
	}

	public static void Save()
	{
		// Copies each live unit's state into _all_units first, so the JSON below carries current
		// experience and cooldowns.
		for (int slot = 0; slot < units.Length; slot++) {
			if (units[slot] != null) {
				_all_units[units[slot].name] = units[slot].to_hash;
			}
		}
		data["all_units_json"]      = Utils.UtilsModule.Serialize(_all_units);
		data["unit_names_json"]     = Utils.UtilsModule.Serialize(_unit_names);
		data["weapons_json"]        = Utils.UtilsModule.Serialize(_weapons);
		data["helms_json"]          = Utils.UtilsModule.Serialize(_helms);
		data["achievements_json"]   = Utils.UtilsModule.Serialize(_achievements);
		data["monster_json"]        = Utils.UtilsModule.Serialize(monster == null ? null : monster.to_hash);

		List save_list = new List();
		foreach (Piece piece in Piece.FindAll()) {
			save_list.Add(new List(new object[]{
				piece.colorIndex,
				piece.lineX,
				piece.lineY,
				piece.zipCount,
			}));
		}
		// At stage 0, pieces_json keeps its previous value, such as STAGE0_PIECES.
		if (stage > 0) {
			data["pieces_json"] = Utils.UtilsModule.Serialize(save_list);
		}
		// Writes the hash back to SaveData and sets the format version to 1.
		SaveData.playerData = data;
		SaveData.version = 1;
		Utils.UtilsModule.puts("++ player data is saved ++");
	}

	public static void ResetAllData()
	{
		// An empty hash makes Load rebuild every default, starting again at stage 0 with a newly
		// encountered monster.
		SaveData.playerData = new Hash();
		Load();
	}

	public static void ResetStage() { ResetStage(1); }
	/// <summary>
	/// Clearing monster_json forces a new monster and the empty pieces list replaces the board.
	/// Load then reloads units from the stored JSON, so in-memory unit changes since the last Save
	/// are dropped.
	/// </summary>
	public static void ResetStage(int stage)
	{
		data["stage"] = stage;
		data["monster_json"] = null;
		data["pieces_json"] = Utils.UtilsModule.Serialize(new List());
		SaveData.playerData = data;
		Load();
	}

	public static void ResetAchievements()
	{
		// load_achievements then stores an empty list; nothing is saved until the next Save.
		data["achievements_json"] = null;
		load_achievements();
	}
	#endregion

	#region Equipments

	public static bool HasWeapon(string unit, int grade)
	{
		// A grade past the end of the list, or a unit with no list, counts as not owned.
		List weapon = (List)_weapons[unit];
		if ((weapon != null) && (weapon.Count > grade)) {
			return Convert.ToInt32(weapon[grade]) > 0;
		} else {
			return false;
		}
	}

	public static void AddWeapon(string unit, int grade)
	{
		if (_weapons[unit] == null) _weapons[unit] = new List();
		List weapon = (List)_weapons[unit];
		if (weapon.Count <= grade) {
			// Pads with zeros so that index grade exists; with Count 1 and grade 3, three zeros
			// are added, giving Count 4.
			for (int i = weapon.Count; i != grade + 1; i += (grade + 1 < weapon.Count) ? -1 : 1) {
				weapon.Add(0);
			}
		}
		// Increments the owned count for that grade and saves.
		weapon[grade] = 1 + Convert.ToInt32(weapon[grade]);
		Utils.UtilsModule.p(weapons);
		Save();
	}

	public static void AddHelm(string unit, int grade)
	{
		if (_helms[unit] == null) _helms[unit] = new List();
		List helm = (List)_helms[unit];
		if (helm.Count <= grade) {
			// Same zero padding as AddWeapon, so the helm index grade exists before the increment.
			for (int i = helm.Count; i != grade + 1; i += (grade + 1 < helm.Count) ? -1 : 1) {
				helm.Add(0);
			}
		}
		helm[grade] = 1 + Convert.ToInt32(helm[grade]);

		Utils.UtilsModule.p(helms);
		Save();
	}
	#endregion

	#region Achievement

	public static bool IsAchieved(string name)
	{
		// Unknown names and a missing master table both give false, even if the name was recorded.
		return (
			GameEnv.masterAchievement != null &&
			GameEnv.masterAchievement.ContainsKey(name) &&
			_achievements.Contains(name)
		);
	}

	/// <summary>
	/// Grants each known achievement once: it records the name, adds its point value as paid
	/// lightning and queues an Achievement event. AddLightning saves, so the new entry is stored
	/// with it.
	/// </summary>
	public static void AddAchievement(string name)
	{
		if (GameEnv.masterAchievement == null) return;
		if (!GameEnv.masterAchievement.ContainsKey(name)) {
			Utils.UtilsModule.error("cound not found Achievement '" + name + "'");
			return;
		} else if (!_achievements.Contains(name)) {
			Hash achievement = (Hash)GameEnv.masterAchievement[name];
			int point = Convert.ToInt32(achievement["point"]);
			Utils.UtilsModule.puts("*** add achievements '" + name + "' ***");
			_achievements.Add(name);
			AddLightning(point);
			Hash param = new Hash();
			param.Add("name", "Achievement");
			param.Add("id", achievement["android_id"]);
			param.Add("lightning", point);
			PuzzleEvent.Push(param);
		}
	}
	#endregion

	#region RewardReserve

	/// <summary>
	/// Pending rewards are kept only in memory; each is delivered and cleared by PushReward.
	/// </summary>
	[System.NonSerialized]
	protected static Hash _reward;
	[System.NonSerialized]
	protected static Hash _ad_reward;
	[System.NonSerialized]
	protected static Hash _tap_reward;

	public static bool hasReward
	{
		get {
			return (_reward != null);
		}
	}

	public static void check_lightning_unlock()
	{
		if (!isLightningUnlocked) {
			// One-way: once true, it is never reset here.
			isLightningUnlocked = (stage >= free_reward_lightning_stage);
		}
	}

	public static void AddReward(Hash @params)
	{
		string date = (string)@params["date"];
		// Queues the daily reward only when its date differs from the last claimed one; a later
		// call replaces a pending reward. rewardDate changes only when PushReward delivers.
		if (date != rewardDate) {
			int limit = GameEnv.const_int("free_lightning_limit", 5);
			Hash info = new Hash();
			info.Add("name",       "Reward");
			info.Add("date",       date);
			info.Add("lightning",  limit);
			info.Add("old_value",  freeLightning);
			_reward = info;
		}
	}

	public static bool hasAdReward
	{
		get {
			return (_ad_reward != null);
		}
	}

	public static void AddAdReward(int count)
	{
		// Five paid lightning per count, so a count of 3 gives 15; old_value records paid
		// lightning before the grant.
		int lightning = count * 5;
		Hash info = new Hash();
		info.Add("name",       "AdReward");
		info.Add("lightning",  lightning);
		info.Add("old_value",  Player.lightning);
		_ad_reward = info;
	}

	public static bool hasTapReward
	{
		get {
			return (_tap_reward != null);
		}
	}

	public static void AddTapReward(int add)
	{
		Hash info = new Hash();
		info.Add("name", "TapReward");
		info.Add("lightning",  add);
		info.Add("old_value",  lightning);
		_tap_reward = info;
	}


	/// <summary>
	/// Nothing is delivered while lightning is locked, so pending rewards wait. The daily reward
	/// goes to free lightning and the others to paid lightning, each followed by its own event.
	/// </summary>
	public static void PushReward()
	{
		check_lightning_unlock();
		if (isLightningUnlocked) {
			if (hasReward) {
				rewardDate  = (string)_reward["date"];
				// The reward amount equals the free limit, so AddFreeLightning's clamp refills to
				// the limit; free 2 with limit 5 ends at 5.
				int lightning  = (int)_reward["lightning"];
				AddFreeLightning(lightning);
				PuzzleEvent.Push(_reward);
				_reward = null;
			}
			if (hasAdReward) {
				AddLightning((int)_ad_reward["lightning"]);
				PuzzleEvent.Push(_ad_reward);
				_ad_reward = null;
			}
			if (hasTapReward) {
				AddLightning((int)_tap_reward["lightning"]);
				PuzzleEvent.Push(_tap_reward);
				_tap_reward = null;
			}
		}
	}

	public static int free_reward_lightning_stage
	{
		get {
			// Falls back to stage 1 when the constant is missing or false under Boo's truthiness
			// rules.
			return Boo.Lang.Runtime.RuntimeServices.ToBool(GameEnv.@const["free_reward_lightning_stage"]) ? Convert.ToInt32(GameEnv.@const["free_reward_lightning_stage"]) : 1;
		}
	}

	public static int special_reward_lightning_stage
	{
		get {
			return GameEnv.const_int("special_reward_lightning_stage", -1);
		}
	}

	public static void PushSpecialLightningReward()
	{
		int lightning = special_reward_lightning_stage;
		// The flag is set before the grant, so the special reward is given once per save.
		if (stage == lightning && !isSendSpecialLightning) {
			isSendSpecialLightning = true;
			push_special_lightning_reward();
		}
	}

	public static void push_special_lightning_reward()
	{
		int lightning = GameEnv.const_int("special_reward_lightning", 1);
		// Androidの場合、数を調整しなくてはいけない
		if (Application.platform == RuntimePlatform.Android)
			lightning = GameEnv.const_int("special_reward_lightning_4android", 1);
		// Adds paid lightning without calling Save; it is stored on the next Save.
		Player.lightning += lightning;
		Hash param = new Hash() {
			{ "name",       "Reward" },
			{ "lightning",	 lightning }
		};
		PuzzleEvent.Push(param);
	}
	#endregion

	#region iOS review

	public static void RequestReview()
	{
		int stage = GameEnv.const_int("review_stage", 11);
		// Asks once the stage reaches review_stage (11 by default), and only if no review was
		// completed for the current client version.
		if (Player.stage >= stage) {
			if (Player.reviewVersion != App.clientVersion) {
				Hash param = new Hash() {
					{"name", "RequestReview"},
				};
				PuzzleEvent.Push(param);
			}
		}
	}

	public static void CompleteRequestReview()
	{
		//レビューをしてもしなくても、
		//バージョンが更新されるまでは申請画面を表示させないようにする
		reviewVersion = App.clientVersion;
		// Saves so the stored version keeps the prompt hidden after a restart.
		Save();
	}
	#endregion

}
