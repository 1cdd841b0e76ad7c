/*
 * Holds game-wide data in static fields: a master Hash and a texts Hash, both set from outside,
 * plus a server status string. Each master-derived property casts one entry of master on every
 * read, so master must be assigned first or a NullReferenceException follows. @const is itself the
 * "const" entry and feeds masterVersion and the const_* helpers. Nothing is cached, so a newly
 * assigned master takes effect on the next read.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

/* 環境定義
 */
[System.Serializable]
public class GameEnv
{
		[System.NonSerialized]
		static protected Hash _master;
		[System.NonSerialized]
		static protected Hash _texts;   //texts_JP, texts_EN

		public GameEnv()
		{
		}

		[System.NonSerialized]
		static public string server_status = "undef";

		/// <summary>
		/// True only for the exact status "maintenance-lock"; the initial "undef" and any other
		/// value read as unlocked.
		/// </summary>
		static public bool isMaintenanceLock
		{
				get
				{
						return server_status == "maintenance-lock";
				}
		}

		static public Hash master
		{
				get
				{
						return _master;
				}
				set
				{
						_master = value;
				}
		}

		static public object masterVersion
		{
				get
				{
						return GameEnv.@const["master_version"];
				}
		}

		// 言語 依存する変数
		static public Hash texts   // key as text
		{
				get
				{
						return _texts;
				}
				set
				{
						_texts = value;
				}
		}

		static public List unitExps
		{
				get
				{
						return (List)GameEnv.master["unit_exps"];
				}
		}

		static public Hash @const
		{
				get
				{
						return (Hash)GameEnv.master["const"];
				}
		}

		/// <summary>
		/// The default is used only when the key is absent; a present key whose value cannot be
		/// unboxed to the requested type is not caught. const_single and const_string follow the
		/// same rule.
		/// </summary>
		static public int const_int(string key, int default_value)
		{
				if (!@const.ContainsKey(key)) return default_value;
				return RuntimeServices.UnboxInt32(@const[key]);
		}

		static public float const_single(string key, float default_value)
		{
				if (!@const.ContainsKey(key)) return default_value;
				return RuntimeServices.UnboxSingle(@const[key]);
		}

		static public string const_string(string key, string default_value)
		{
				if (!@const.ContainsKey(key)) return default_value;
				return (string)@const[key];
		}

		// unit parameter
		static public Hash masterUnits
		{
				get
				{
						return (Hash)GameEnv.master["units"];
				}
		}

		// stage master
		static public List masterStages
		{
				get
				{
						return (List)GameEnv.master["stages"];
				}
		}

		// bomb master
		static public List masterPopBomb
		{
				get
				{
						return (List)GameEnv.master["pop_bomb"];
				}
		}

		// item master
		static public List masterDropItems
		{
				get
				{
						return (List)GameEnv.master["drop_items"];
				}
		}

		// picture story
		static public Hash masterPictureStories
		{
				get
				{
						return (Hash)GameEnv.master["picture_stories"];
				}
		}

		// product master
		static public List masterProducts
		{
				get
				{
						return (List)GameEnv.master["products"];
				}
		}

		static public Hash masterAchievement
		{
				get
				{
						return (Hash)GameEnv.master["achievements"];
				}
		}
}
