/*
 * Tracks one monster's health and turn countdown from a master row: init copies hp and turn from
 * master, and the Hash constructor then restores values saved by to_hash. AddTurn drives each
 * turn, counting total turns, healing, and when the countdown runs out restarting Player.monster
 * and reporting an escape. A monster whose master hp is 0 counts as final and stays alive whatever
 * its hp.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using Utils;

[System.Serializable]
public class Monster
{
		protected Hash master;
		protected int total_turn = 0;
		public int hp;
		public int turn;
		private bool _initialized;

		public Monster(Hash @params, Hash master)
		{
				if (!_initialized)
						_initialized = true;

				this.master = master;
				init();

				// A saved hp, 0 included, replaces the value from init; total_turn is overwritten only
				// when truthy, and turn is always read from params.
				if (@params["hp"] != null) hp = RuntimeServices.UnboxInt32(@params["hp"]);
				if (RuntimeServices.ToBool(@params["total_turn"])) total_turn = RuntimeServices.UnboxInt32(@params["total_turn"]);
				turn = RuntimeServices.UnboxInt32(@params["turn"]);
		}

		public Monster(Hash master)
		{
				if (!_initialized)
						_initialized = true;

				this.master = master;
				init();
		}

		// other property
		public int totalTurn
		{
				get
				{
						return total_turn;
				}
		}

		public string name
		{
				get
				{
						return (string)master["monster"];
				}
		}

		public string localizedName
		{
				get
				{
						return I18N.Text(this.name);
				}
		}

		public int maxHp
		{
				get
				{
						return RuntimeServices.UnboxInt32(master["hp"]);
				}
		}

		public int heal
		{
				get
				{
						return RuntimeServices.UnboxInt32(master["heal"]);
				}
		}

		// == turn
		public int maxTurn
		{
				get
				{
						return RuntimeServices.UnboxInt32(master["turn"]);
				}
		}

		public int popBox
		{
				get
				{
						return RuntimeServices.UnboxInt32(master["pop_box"]);
				}
		}

		// 'unit_name, task_unit_name'
		public string dropUnit
		{
				get
				{
						return (string)master["drop_unit"];
				}
		}

		public string leaderBoardId
		{
				get
				{
						return (string)master["android_leader_board_id"];
				}
		}

		// ゲームオーバー判定
		public bool isAlive
		{
				get
				{
						// isFinal keeps a zero-max-hp monster alive even at hp 0, so isDead is
						// false for it.
						if (hp > 0) return true;
						return this.isFinal;
				}
		}

		public bool isDead
		{
				get
				{
						return !this.isAlive;
				}
		}

		public bool isFinal
		{
				get
				{
						return maxHp == 0;
				}
		}

		public Hash to_hash
		{
				get
				{
						return new Hash { { "hp", hp }, { "turn", turn }, { "total_turn", total_turn } };
				}
		}

		// init
		public void init()
		{
				hp = maxHp;
				turn = maxTurn;
		}

		// event
		public void Damage(int value)
		{
				hp -= value;
				// Holds hp in 0..maxHp, so a negative value heals only up to maxHp.
				hp = UtilsModule.clamp(hp, 0, maxHp);
				if (hp <= 0) hp = 0;
		}

		// return of true is MonsterEscaped call.
		public bool AddTurn()
		{
				AddTotalTurn(1);
				// Healing applies only while alive and below max; e.g. hp 90, heal 20, maxHp 100
				// ends at 100, yet the MonsterHeal event carries the full 20.
				if (isAlive && heal > 0 && hp < maxHp)
				{
						hp += heal;
						hp = UtilsModule.clamp(hp, 0, maxHp);
						PuzzleEvent.Push(new Hash { { "name", "MonsterHeal" }, { "value", heal } });
						UtilsModule.puts("hp => " + hp);
				}
				// A countdown already at 0 is never decremented, so no escape is reported; from 1
				// it reaches 0, Player.monster is restarted and true is returned.
				if (turn > 0)
				{
						turn -= 1;
						if (turn <= 0)
						{
								Player.monster.ReStart();
								return true;
						}
				}
				return false;
		}

		public void AddTotalTurn(int v)
		{
				total_turn += v;
		}

		public void ReStart()
		{
				init();
		}
}
