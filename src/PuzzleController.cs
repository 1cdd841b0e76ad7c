/*
 * Owns one puzzle board: it creates a root object for the pieces, fits the piece camera to a band
 * of the screen, and holds the active PieceController. That controller is a component whose type
 * is chosen by tactic name. Tactic swaps and bottom-up requests are only recorded as flags, and
 * Update carries them out on frames where the controller is playable. After that, Update runs the
 * per-frame action registered in Init.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

public partial class PuzzleController : BaconActor
{
	protected bool is_touch_enable;
	protected PieceController piece_controller;
	protected Type next_tactics;
	protected bool do_bottom_up;
	protected BaconPlain piece_root;
	protected Action callback_gameover;

	public PuzzleController()
	{
		is_touch_enable = true;
	}

	public static PuzzleController Create(string tactics, int x, int y, int width, int height)
	{
		PuzzleController puzzle_controller = (BaconMonoBehaviour.CreateComponentAndGameObject(typeof(PuzzleController)) as PuzzleController);
		puzzle_controller.Init(tactics, x, y, width, height);
		return puzzle_controller;
	}

	public PieceController pieceController
	{
		get
		{
			return piece_controller;
		}
	}

	public bool canUseSkill
	{
		get {
			// Skills are usable only when the piece controller allows it and each_pieces yields
			// nothing. The sequence is copied into a list just to count it.
			return piece_controller.canUseSkill && new List(each_pieces()).Count == 0;
		}
	}

	public bool isTouchEnable
	{
		get
		{
			return is_touch_enable;
		}
		set
		{
			is_touch_enable = value;
		}
	}

	public string tacticsName
	{
		get
		{
			return piece_controller.tacticsName;
		}
	}

	public Camera piece_camera
	{
		get
		{
			// Looks the camera up by object name on every access.
			return GameObject.Find("PieceCamera").camera;
		}
	}

	public void Init(string tactics, int x, int y, int width, int height)
	{
		PuzzleController puzzle_controller = this;
		// Piece counters left non-zero from an earlier board are only logged here, not cleared.
		if (Piece.count != 0)
		{
			Util.UtilModule.LogError(new StringBuilder("Piece.count => ").Append(Piece.count).ToString());
		}
		if (Piece.movingCount != 0)
		{
			Util.UtilModule.LogError(new StringBuilder("Piece.movingCount => ").Append(Piece.movingCount).ToString());
		}
		if (Piece.deletingCount != 0)
		{
			Util.UtilModule.LogError(new StringBuilder("Piece.deletingCount => ").Append(Piece.deletingCount).ToString());
		}
		PieceGenerator.Reset();
		BasicPiece.SetRootPosition(0, 1136, 0);
		// No piece controller exists yet, so this builds one at once, before the root exists. It
		// is initialized again below with the new root and true.
		puzzle_controller.ChangeTactics(tactics);
		// Layout is scaled against a 1136-unit screen height. With height 560 and y 808, num is
		// about 0.493, the root sits near -288, the viewport starts at about 0.289, and the
		// orthographic size is about 3.50. Only y and height are used.
		double num = height / 1136.0;
		piece_root = BaconPlain.Create("piece_root");
		((Component)piece_root).gameObject.layer = LayerMask.NameToLayer("BaconIgnore");
		piece_root.y = (float)(-568 + 568 * num);
		piece_controller.Init(piece_root, true);
		Rect rect = puzzle_controller.piece_camera.rect;
		rect.y = (float)(1.0 - (double)y / 1136.0);
		rect.height = (float)num;
		puzzle_controller.piece_camera.rect = rect;
		puzzle_controller.piece_camera.orthographicSize = (float)(7.092 * (double)rect.height);
		update_action(new Action(puzzle_controller.act_game));
	}

	public void OnDestroy()
	{
		// The root is a separate game object, so it is destroyed here along with the board.
		if (piece_root)
		{
			UnityEngine.Object.Destroy(((Component)piece_root).gameObject);
			piece_root = null;
		}
	}

	public void Update()
	{
		PuzzleController puzzle_controller = this;
		if ((bool)piece_controller)
		{
			piece_controller.isTouchEnableForce = is_touch_enable;
		}
		if (piece_controller.isPlayable)
		{
			// Deferred tactic swaps and bottom-up requests run only on a frame where the current
			// controller reports itself playable.
			if (next_tactics != null)
			{
				puzzle_controller.change_tactics();
			}
			if (do_bottom_up && piece_controller)
			{
				piece_controller.BottomUp();
				do_bottom_up = false;
			}
		}
		puzzle_controller.action();
	}

	public void BottomUp()
	{
		do_bottom_up = true;
	}

	public void ChangeTactics(string tactics)
	{
		PuzzleController puzzle_controller = this;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("collect", typeof(CollectPieceController));
		Hashtable hashtable2 = hashtable;
		// Only "collect" is mapped, so any other name looks up null and passes a null type on.
		puzzle_controller.ChangeTactics(hashtable2[tactics] as Type);
	}

	public void ChangeTactics(Type klass)
	{
		PuzzleController puzzle_controller = this;
		next_tactics = klass;
		// When a controller already exists, the swap waits for Update; otherwise it happens
		// immediately.
		if (!piece_controller)
		{
			puzzle_controller.change_tactics();
		}
	}

	public void change_tactics()
	{
		if (piece_controller)
		{
			if (!piece_controller.isPlayable)
			{
				print("piece_controller is not playable");
			}
			UnityEngine.Object.Destroy(piece_controller);
		}
		piece_controller = (PieceController)gameObject.AddComponent(next_tactics);
		piece_controller.Init(piece_root, false);
		// Clearing the pending type stops Update from swapping again on the next frame.
		next_tactics = null;
	}

	public void act_game()
	{
	}
}
