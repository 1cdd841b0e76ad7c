using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

public partial class PieceController
{
	protected BaconPlain piece_root;
	protected string tactics_name;
	protected int tutorial_level;
	protected Piece touched_piece;
	protected bool is_beginning;
	protected float flash_timer;
	protected bool is_touch_enable_force = true;
	protected List connection;
	protected float pack_wait;
	// Rows pushed up since this board was built; the puzzle level follows it.
	protected int bottom_up_count;

	public string tacticsName
	{
		get
		{
			return tactics_name;
		}
	}

	public bool isTouchEnableForce
	{
		set
		{
			is_touch_enable_force = value;
		}
	}

	// The board takes input in act_play only; it is playable there once at rest with no piece held.
	public bool isPlayable
	{
		get
		{
			return current_action == (Action)act_play && is_stable && !touched_piece;
		}
	}

	public bool canUseSkill
	{
		get
		{
			return isPlayable;
		}
	}

	// At rest: no piece is busy (matched, damaged, deleting), moving, swapping or changing.
	protected bool is_stable
	{
		get
		{
			return !has_busy_piece && Piece.unstableCount == 0;
		}
	}

	protected bool has_busy_piece
	{
		get
		{
			foreach (Piece piece in Piece.FindAll())
			{
				if (piece.isBusy)
				{
					return true;
				}
			}
			return false;
		}
	}

	public virtual void input_touch()
	{
	}

	public virtual void cancel_touch()
	{
		touched_piece = null;
	}

	// first builds the board from the save's [colour, x, y, stack] entries (a new save holds the
	// opening board); a tactics switch keeps the pieces already there.
	public void Init(BaconPlain root, bool first)
	{
		piece_root = root;
		update_action(new Action(act_play));
		if (first)
		{
			foreach (IList e in Player.savedPieces)
			{
				Piece piece = Piece.Create(root, RuntimeServices.UnboxInt32(e[0]), RuntimeServices.UnboxInt32(e[1]), RuntimeServices.UnboxInt32(e[2]));
				piece.zipCount = RuntimeServices.UnboxInt32(e[3]);
			}
			update_action(new Action(act_pack_piece));
		}
	}

	public void Update()
	{
		if (current_action == (Action)act_play)
		{
			if (is_touch_enable_force && !Player.isPausing)
			{
				input_touch();
			}
			// After the first touch, bottom_up_time seconds without a pack bring a new row up by itself.
			if (is_beginning && !Player.isPausing && (GameParam.bottomUpTime += dt) >= GameParam.bottomUpTimeMax && isPlayable)
			{
				BottomUp();
			}
		}
		action();
	}

	public void act_play()
	{
	}

	// The skills' entry: packs after wait seconds, once their deletes are done.
	public void Pack(float wait)
	{
		delete_connection(false);
		pack_wait = wait;
		update_action(new Action(act_pack_piece));
	}

	// Once no piece waits to be deleted, each column falls to row 0 (the bottom) and PieceGenerator
	// fills the cells left above with the drops of the player's stage and the board's puzzle level.
	public void act_pack_piece()
	{
		if (actionTimer < pack_wait || has_busy_piece)
		{
			return;
		}
		pack_wait = 0f;
		GameParam.bottomUpTime = 0f;
		PuzzleStatus.Init(Player.stage, GameParam.PuzzleLv(bottom_up_count));
		List fresh = new List();
		for (int x = 0; x < BasicPiece.MAXX; x++)
		{
			int n = 0;
			for (int y = 0; y < BasicPiece.MAXY; y++)
			{
				Piece piece = Piece.Find(x, y);
				if (piece)
				{
					if (y != n)
					{
						piece.SetLine(x, n);
					}
					n++;
				}
			}
			for (; n < BasicPiece.MAXY; n++)
			{
				fresh.Add(Piece.Create(piece_root, PieceGenerator.Pop(), x, n));
			}
		}
		if (fresh.Count > 0)
		{
			pop_special(fresh);
		}
		update_action(new Action(act_settle));
	}

	// One new piece may become a bomb of a random kind, and one a box (likelier with empty god slots).
	protected void pop_special(List fresh)
	{
		List boxes = new List(new object[] { Piece.CountByColorIndex(BasicPiece.BOX0_COLOR_INDEX), Piece.CountByColorIndex(BasicPiece.BOX1_COLOR_INDEX), Piece.CountByColorIndex(BasicPiece.BOX2_COLOR_INDEX) }, true);
		if (GameParam.IsPoppedBomb(Player.stage, PuzzleStatus.lv, Piece.bombCount, boxes))
		{
			((Piece)fresh[rand(fresh.Count)]).ChangeColor(BasicPiece.NameToIndex("hlinebom") + rand(4));
		}
		if (GameParam.IsPoppedBox(new List(new EmptyUnitGenerator()).Count))
		{
			((Piece)fresh[rand(fresh.Count)]).ChangeColor(BasicPiece.BOX0_COLOR_INDEX);
		}
	}

	// Once at rest the board is saved and waits for input; the first settled move opens tutorial step 3,
	// from which the opening swords can be tapped (stage 0 drops no more of them).
	public void act_settle()
	{
		if (!is_stable)
		{
			return;
		}
		Piece.ResetBurstBombCount();
		if (tutorial_level >= 1)
		{
			tutorial_levelup(3);
		}
		Player.Save();
		update_action(new Action(act_play));
	}

	// After the monster escaped, the whole board is cleared once at rest and packed anew.
	public void act_delete_all()
	{
		if (Player.isPausing || !is_stable)
		{
			return;
		}
		delete_connection(true);
		foreach (Piece piece in Piece.FindAll())
		{
			piece.Delete("burst", piece);
		}
		update_action(new Action(act_pack_piece));
	}

	// A new row comes in from the bottom: the top row is pushed out and every column moves up a
	// cell. Called when playable, so the board is full.
	public void BottomUp()
	{
		GameParam.bottomUpTime = 0f;
		bottom_up_count++;
		delete_connection(false);
		ij top = new ij();
		top.agb = Piece.Find(0, BasicPiece.MAXY - 1);
		foreach (Piece piece in new List(new RowPieceGenerator(top)))
		{
			piece.Delete("burst", piece);
		}
		for (int x = 0; x < BasicPiece.MAXX; x++)
		{
			ij column = new ij();
			column.agb = Piece.Find(x, 0);
			List pieces = new List(new ColumnPieceGenerator(column));
			for (int i = pieces.Count - 1; i >= 0; i--)
			{
				Piece piece = (Piece)pieces[i];
				piece.SetLine(x, piece.lineY + 1);
			}
			Piece.CreateWithOffset(piece_root, PieceGenerator.Pop(), x, 0, new Vector3(0f, BasicPiece.WIDTH, 0f));
		}
		update_action(new Action(act_pack_piece));
	}

	// Counts turns on the monster and on the gods' cool-downs; true when the monster escaped.
	protected bool add_turn(int monster_turn, int unit_turn)
	{
		bool escaped = false;
		for (int i = 0; i < monster_turn; i++)
		{
			escaped |= Player.monster.AddTurn();
		}
		for (int i = 0; i < unit_turn; i++)
		{
			foreach (Unit unit in Player.units)
			{
				if (unit != null)
				{
					unit.AddTurn();
				}
			}
		}
		if (escaped)
		{
			PuzzleEvent.Push(new Hash { { "name", "MonsterEscaped" }, { "monster", Player.monster } });
		}
		return escaped;
	}

	// The tutorial runs in stage 0 only, and its level only goes up.
	protected void tutorial_levelup(int lv)
	{
		if (Player.stage == 0 && lv > tutorial_level)
		{
			tutorial_level = lv;
		}
	}

	// The piece whose cell is under the touch, seen through the PieceCamera.
	protected Piece touching_piece(BaconTouch bt)
	{
		Vector3 p = piece_root.transform.InverseTransformPoint(GameObject.Find("PieceCamera").camera.ScreenToWorldPoint(bt.position));
		foreach (Piece piece in Piece.FindAll())
		{
			Vector3 d = piece.targetPosition - p;
			if (Mathf.Abs(d.x) * 2f < BasicPiece.WIDTH && Mathf.Abs(d.y) * 2f < BasicPiece.WIDTH)
			{
				return piece;
			}
		}
		return null;
	}

	// A group of three or more that a tap could collect, or null when the board has none.
	protected List is_exit_connection()
	{
		ik all = new ik();
		all.agc = Piece.FindAll();
		foreach (Piece piece in new NonBombPieceGenerator(all))
		{
			List group = piece.PreCollectList();
			if (group.Count >= 3)
			{
				return group;
			}
		}
		return null;
	}

	// The group held up last stays lit after it is let go, until the next hold or pack.
	protected void connect_pieces()
	{
		delete_connection(false);
		connection = new List();
		foreach (Piece piece in Piece.FindAll())
		{
			if (piece.isPreZipping)
			{
				piece.shine(true);
				connection.Add(piece);
			}
		}
	}

	// all also puts out every other lit piece.
	protected void delete_connection(bool all)
	{
		if (connection != null)
		{
			foreach (Piece piece in connection)
			{
				if (piece)
				{
					piece.shine(false);
				}
			}
		}
		connection = null;
		if (all)
		{
			foreach (Piece piece in Piece.FindAll())
			{
				piece.shine(false);
			}
		}
	}
}
