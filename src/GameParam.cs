/*
 * Turns master constants and player state into gameplay numbers: rise timing, bomb, box and
 * saboteur spawn chances, score, damage, unit attack and item drops. Most values are read from
 * GameEnv.@const on every call, so GameEnv.master must be loaded first. Drops flow from DropItem
 * into drop_item, which draws a row with table_sample and, for some item types, grants the reward
 * before returning a description Hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using Utils;

/* 環境定義（定数）
 *
 * 基本的にはD/Bに記録するかUIに表示するかどちらか（どちらでもない場合はここに記述せず適所）
 * 
 */
public partial class GameParam
{
		[System.NonSerialized]
		static public float bottomUpTime = 0; // seconds

		static public int bottomUpTimeMax
		{
				get
				{
						return RuntimeServices.UnboxInt32(GameEnv.@const["bottom_up_time"]);
				}
		}

		// パック漏れして下からの上昇までの残り時間　の比
		static public float bottomUpTimeScale
		{
				get
				{
						// Fraction of the rise timer used up, e.g. bottomUpTime 15 with
						// bottom_up_time 30 gives 0.5; the float numerator keeps the division from
						// truncating.
						return bottomUpTime / bottomUpTimeMax;
				}
		}

		// stackの上昇で警告が出る高さ
		static public int warningStackSize
		{
				get
				{
						return 3;
				}
		}

		// Push up counterのレベル = stack/10
		static public int PuzzleLv(int stack)
		{
				return stack / 10;
		}

		// ボムを1個出す条件（ステージ、パズルレベル、ボム（未確定）の数、ボックスの中身（保留中）)
		static public bool IsPoppedBomb(
						int stage,
						int puzzle_lv,
						int bomb_count,
						List box_counts)
		{
				// Below the unlock stage or at the bomb cap no bomb pops, and no random draw is
				// made.
				int lock_stage = RuntimeServices.UnboxInt32(GameEnv.@const["bomb_unlock_stage"]);
				if (stage < lock_stage) return false;
				// ボム上限
				int max_bomb_count = RuntimeServices.UnboxInt32(GameEnv.@const["pop_bomb_count_max"]);
				if (bomb_count >= max_bomb_count) return false;
				// パズルレベル
				int co = puzzle_lv;
				// ハートによる係数を足す
				float cc = RuntimeServices.UnboxSingle(GameEnv.@const["pop_bomb_co_by_box0"]);
				// Each of box_counts[0..2] adds its coefficient times 0.1 times the count,
				// truncating to int after every addition, so box_counts needs at least three
				// entries. Example: puzzle_lv 2, coefficient 5, count 4 gives 2 + 2.0 = 4.
				co = (int)(co + cc * 0.1f * RuntimeServices.UnboxInt32(box_counts[0]));
				cc = RuntimeServices.UnboxSingle(GameEnv.@const["pop_bomb_co_by_box1"]);
				co = (int)(co + cc * 0.1f * RuntimeServices.UnboxInt32(box_counts[1]));
				cc = RuntimeServices.UnboxSingle(GameEnv.@const["pop_bomb_co_by_box2"]);
				co = (int)(co + cc * 0.1f * RuntimeServices.UnboxInt32(box_counts[2]));
				// 係数が0-100を範囲外だったら端数を切る
				co = UtilsModule.clamp(co, 0, GameEnv.masterPopBomb.Count - 1);
				// 確率を取り出してサイコロを振る
				int rate_t = RuntimeServices.UnboxInt32(GameEnv.masterPopBomb[co]);
				// The clamped level always indexes inside the pop_bomb table; its entry is a
				// threshold against rand(1000), so a larger entry makes a pop more likely.
				return rate_t > rand(1000);
		}

		// ボックスを1個出す条件（フリースロット数）　
		static public bool IsPoppedBox(int free_slot_size)
		{
				int base_rate = Player.monster.popBox;
				float slot_co = RuntimeServices.UnboxSingle(GameEnv.@const["pop_box_free_slot_co"]);
				// The current monster's pop_box is the base and each free slot adds
				// pop_box_free_slot_co; e.g. base 100, 4 slots, coefficient 25 gives 200, compared
				// with rand(1000).
				return base_rate + free_slot_size * slot_co > rand(1000);
		}

		// 妨害ユニットがドロップする数
		static public int DropSaboteurNum(int stage, int puzzle_lv)
		{
				int lock_stage = RuntimeServices.UnboxInt32(GameEnv.@const["saboteur_unlock_stage"]);
				if (stage < lock_stage) return 0;
				int min = RuntimeServices.UnboxInt32(GameEnv.@const["drop_saboteur_min"]);
				int max = RuntimeServices.UnboxInt32(GameEnv.@const["drop_saboteur_max"]);
				int lv = RuntimeServices.UnboxInt32(GameEnv.@const["drop_saboteur_lv"]);
				// Levels above drop_saboteur_lv set the count, held within min and max; e.g.
				// puzzle_lv 7, lv 3, min 1, max 3 gives 4, clamped to 3.
				return UnityEngine.Mathf.Clamp(puzzle_lv - lv, min, max);
		}

		// score_convter
		static public int Stack2Score(int stack)
		{
				return stack * stack;
		}

		// from score to damage
		static public int AttackDamage(int score, float player_atk)
		{
				return (int)(score * player_atk);
		}

		// player_atk
		static public float PlayerAtk(Unit[] units)
		{
				// Starts from the 1.0 base, so an empty or all-null array yields 1.0; each present
				// unit's atk is added.
				float atk = 1.0f;
				foreach (Unit u in units)
				{
						if (u != null) atk += u.atk;
				}
				return atk;
		}

		// player_atkが1.0の時の1体分のatk
		// 与ダメージの計算式用変数
		// プレイヤーのatk = 1.0 + 各ユニットのatk の合成値（全員分）
		// 各ユニットのatk = UnitAtkメソッドの返す値
		// 　装備の考慮を除いた各ユニットのatk = atk + (Lv-1)*0.1
		static public float UnitAtk(float atk, int lv, int weapons_count)
		{
				float co1 = RuntimeServices.UnboxSingle(GameEnv.@const["unit_atk_co"]);
				float co2 = 0.1f;
				if (RuntimeServices.ToBool(GameEnv.@const["weapon_atk"])) co2 = RuntimeServices.UnboxSingle(GameEnv.@const["weapon_atk"]);
				// When weapon_atk is falsy each weapon adds 0.1. Example: atk 0.5, lv 3,
				// unit_atk_co 0.1, 2 weapons gives 0.5 * 1.2 + 0.2 = 0.8, plus the small offset.
				return atk * (1.0f + (lv - 1) * co1) + co2 * weapons_count + 0.0001f;
				// 浮動小数点値を四捨五入して整数化しているところで0.99 => 0と誤認することがあるようだ
				// 0.99 => 1とする対策のため、ほんの僅かに数値を足す
		}

		// The non-null units of Player.units, read afresh on each enumeration.
		static public IEnumerable<Unit> UNITS_WITHOUT_INIT_UNIT
		{
				get
				{
						return new CollectPieceController.hw();
				}
		}

		// ドロップアイテムを抽出 
		// * item_type "unit", "weapon", "helm", "exp", "lightning", "empty"
		// unitsを参照するのはドロップ抽選時に所有個体数で確率テーブルを変化させたいため
		static public Hash DropItem(int grade,
						List units,
						List all_unit_names)
		{
				Hash result = null;
				// drop_item returns null for rejected draws, such as an owned unit or weapon, so
				// the draw is retried up to 200 times before logging an error and returning null.
				for (int i = 0; i < 200; i++)
				{
						result = drop_item(grade, units, all_unit_names);
						if (result != null) return result;
				}
				UtilsModule.error("error: cannot find drop item!");
				return result;
		}

		static public Hash drop_item(int grade,
						List units,
						List all_unit_names)
		{
				// Drop rows are read as name, item type, grade, owning unit, then per-grade
				// weights from index 4, so grade selects the weight column.
				List items_t = table_sample(GameEnv.masterDropItems, grade);
				string x = (string)items_t[0];
				string item_t = (string)items_t[1];
				int grade_t = RuntimeServices.UnboxInt32(items_t[2]);
				string unit_t = (string)items_t[3];
				Hash result_t;
				// Weapon, helm, exp and lightning rewards are granted here before the Hash is
				// returned, so the caller only has to display the result.
				if (item_t == "unit")
				{
						if (HasUnit(units, x))
						{
								UtilsModule.puts("has " + x);
								result_t = null;
						}
						else
						{
								result_t = new Hash { { "item", "unit" }, { "name", x } };
						}
				}
				else if (item_t == "weapon" || item_t == "helm")
				{
						if (all_unit_names.Contains(unit_t) == false)
						{
								UtilsModule.puts("dont has " + unit_t);
								result_t = null;
						}
						else
						{
								if (item_t == "weapon")
								{
										if (Player.HasWeapon(unit_t, grade_t))
										{
												UtilsModule.puts("has " + unit_t + " already");
												return null;
										}
										// プレイヤーに付与する
										Player.AddWeapon(unit_t, grade_t);
								}
								if (item_t == "helm")
								{
										// プレイヤーに付与する
										Player.AddHelm(unit_t, grade_t);
								}
								result_t = new Hash { { "item", item_t }, { "name", x }, { "unit", unit_t }, { "grade", grade_t } };
						}
				}
				else if (item_t == "exp")
				{
						// Every entry in units receives grade_t experience, so each must be a Unit
						// for the cast.
						foreach (Unit u in units)
						{
								// プレイヤーに付与する
								u.AddExp(grade_t);
						}
						result_t = new Hash { { "name", "ExpAddedAll" }, { "exp", grade_t } };
				}
				else if (item_t == "lightning")
				{
						// プレイヤーに付与する
						Player.AddLightning(grade_t);
						result_t = new Hash { { "item", "lightning" }, { "num", grade_t } };
				}
				else if (item_t == "empty")
				{
						result_t = new Hash { { "item", "empty" } };
				}
				else
				{
						UtilsModule.error("unknown name " + x);
						result_t = null;
				}
				return result_t;
		}

		static public bool HasUnit(List units, string name)
		{
				return new List(new hg(new hf { adn = units, ado = name })).Count > 0;
		}

		static private IEnumerable<Unit> has_unit_t(List units, string name)
		{
				foreach (Unit u in units)
				{
						if (u.name == name) yield return u;
				}
		}

		static public List table_sample(List table,
						int idx)
		{
				int len_t;
				List arr_t;
				int sum_t = 0;
				foreach (object a in table)
				{
						arr_t = (List)a;
						len_t = RuntimeServices.UnboxInt32(arr_t[4 + idx]);
						sum_t += len_t;
				}
				int @base = 0;
				// The first loop totals the chosen weights; here the row picked is the first whose
				// running total exceeds the draw, e.g. weights 5, 3, 2 and a draw of 6 give totals
				// 5 then 8, so the second row. Returns null if no row is reached.
				int seed = rand(sum_t);
				foreach (object a in table)
				{
						arr_t = (List)a;
						len_t = RuntimeServices.UnboxInt32(arr_t[4 + idx]);
						@base += len_t;
						if (seed < @base)
						{
								UtilsModule.p(arr_t);
								return arr_t;
						}
				}
				return null;
		}

		static public int rand(int size)
		{
				return UtilsModule.rand(size);
		}
}
