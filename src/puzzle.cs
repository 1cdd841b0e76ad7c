/*
 * Drives the puzzle scene: Awake loads the player, Start creates the first board and the text
 * labels, and Update rewrites every label each frame from static game state. OnGUI draws the debug
 * menus only in debug builds. Each menu hands draw_menu a list of labels and a callback that takes
 * a label index.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

public partial class Puzzle : BaconMonoBehaviour
{
	protected BaconText score;
	protected BaconText monster_text;
	protected BaconText atk_text;
	protected BaconText power_text;
	protected BaconText moving_count;

	protected PuzzleController puzzle_controller;
	protected int puzzle_index;
	protected int fps;

	public Puzzle()
	{
		fps = 30;
	}

	public void Awake()
	{
		Util.UtilModule.Log("hello puzzle");
		Player.Load();
	}

	public void Start()
	{
		Puzzle puzzle = this;
		puzzle.create_puzzle_controller();
		score = BaconText.Create("score");
		((BaconPlain)score).SetPosition((int)Bacon.center.x, 88, 0);
		score.anchor = TextAnchor.UpperCenter;
		monster_text = BaconText.Create("monster");
		((BaconPlain)monster_text).SetPosition(8, (int)(Bacon.center.y - 480 + 30), 0);
		monster_text.fontSize = 72;
		atk_text = BaconText.Create("piece");
		((BaconPlain)atk_text).SetPosition(8, (int)(Bacon.center.y - 400 + 12), 0);
		atk_text.fontSize = 72;
		power_text = BaconText.Create("turn");
		((BaconPlain)power_text).SetPosition(8, (int)(Bacon.center.y + 240), 0);
		power_text.fontSize = 72;
		moving_count = BaconText.Create("moving");
		((BaconPlain)moving_count).SetPosition(0, (int)Bacon.screen.height, 0);
		moving_count.anchor = TextAnchor.LowerLeft;
	}

	public void Update()
	{
		score.text = new StringBuilder("パズルlv:").Append(PuzzleStatus.lv).Append(" 高score:").Append(Player.highScore).Append(" 高number:").Append(Player.highNumber).ToString();
		monster_text.text = new StringBuilder().Append(Player.monster.name).Append(":").Append(Player.monster.hp).Append(" atk:").Append(Player.atk).ToString();
		power_text.text = "free space";
		moving_count.text = new StringBuilder("lightning:").Append(Player.lightning).Append(" mv:").Append(Piece.movingCount).Append(" dm")
			.Append(Piece.damagingCount)
			.Append(" dl")
			.Append(Piece.deletingCount)
			.Append(" ")
			.ToString();
		atk_text.text = new StringBuilder("piece:").Append(Player.pieceCount).Append(" high:").Append(Player.highPieceCount).ToString();
	}

	public void OnGUI()
	{
		Puzzle puzzle = this;
		if (Debug.isDebugBuild)
		{
			puzzle.top_menu();
			puzzle.puzzle_menu();
			puzzle.unit_menu();
		}
	}

	public void top_menu()
	{
		Puzzle _ = this;
		// The list is rebuilt on every OnGUI call, so the FPS label always shows the current
		// value.
		List li = new List(new object[]
		{
			"RELOAD",
			"LOBBY",
			"MENU",
			new StringBuilder("FPS:").Append(fps).ToString()
		}, true);

		Action<int> act = (int i) =>
		{
			if (i == 0)
			{
				Application.LoadLevel(Application.loadedLevelName);
			}
			// LOBBY and MENU load scenes named by their own labels.
			if (i == 1 || i == 2)
			{
				Application.LoadLevel(li[i] as string);
			}
			// Each press halves the frame rate and wraps to 60 once it drops below 10. So 30 gives
			// 15, 15 gives 7 which becomes 60, and 60 gives 30.
			if (i == 3)
			{
				_.fps = _.fps / 2;
				if (_.fps < 10)
				{
					_.fps = 60;
				}
				Application.targetFrameRate = _.fps;
			}
		};
		draw_menu(0, 0, li, act);
	}

	public void puzzle_menu()
	{
		// Index 2 has an empty label and no action.
		List li = new List(new object[]
		{
			"BOTTOM UP",
			new StringBuilder("PAUSE:").Append((int)(100 * GameParam.bottomUpTimeScale)).ToString(),
			string.Empty,
			"destroy"
		}, true);

		Action<int> act = (int i) =>
		{
			Puzzle _ = this;
			if (i == 0)
			{
				if (puzzle_controller) puzzle_controller.BottomUp();
			}
			else if (i == 1)
			{
				// Toggles the shared pause flag that PuzzleEvent.ShotLightning also clears.
				Player.isPausing = !Player.isPausing;
			}
			else if (i == 3)
			{
				// The last entry toggles the board: it destroys the current controller's game
				// object, or builds a new one when none exists.
				if (puzzle_controller)
				{
					UnityEngine.Object.Destroy(puzzle_controller.gameObject);
					puzzle_controller = null;
				}
				else
				{
					_.create_puzzle_controller();
				}
			}
		};
		draw_menu(0, 1.45f, li, act);
	}

	public void unit_menu()
	{
		Puzzle _ = this;
		List li = new List(_.each_units_for_menu());
		Action<int> act = delegate(int i)
		{
			// The list skips empty slots, so menu position i counts the filled slots only.
			Unit unit = new List(GameParam.UNITS_WITHOUT_INIT_UNIT)[i] as Unit;
			if (unit != null)
			{
				UnitSkill.Use(unit);
			}
		};
		draw_menu(0, 1.595f, li, act);
	}

	public void create_puzzle_controller()
	{
		Puzzle puzzle = this;
		int i = 0;
		int puzzle_index = puzzle.puzzle_index;
		// puzzle_index is read before it is incremented, so the first board passes 0 to
		// PuzzleStatus.Init, the next passes 1, and so on. The checked block makes an overflow
		// throw.
		puzzle.puzzle_index = checked(puzzle_index + 1);
		PuzzleStatus.Init(i, puzzle_index);
		// The board uses the first listed tactic and a 640 by 560 area at x 0, y 808.
		string text = PuzzleStatus.tacticses[0];
		puzzle_controller = PuzzleController.Create(text, 0, 808, 640, 560);
	}
}
