/*
 * Runs the pieces of a grid match puzzle. A static flat buffer, indexed x + MAXX*y, maps cells to
 * pieces, and static counters track registered, moving and deleting pieces. Each piece's Update
 * runs a per-frame state machine on mode and mode_timer that animates falling, swapping, stacking,
 * damage and deletion. Chains of same-colour orthogonal neighbours, found by chain_pieces, drive
 * Zip, Collect and Shine. Damage marks a piece Matched, and its next active Update fires bomb
 * effects, hits adjacent saboteurs, pushes a BrokePiece event and destroys it. __finalize__ undoes
 * the buffer entry and counters when a piece is destroyed.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

public partial class Piece : BasicPiece
{
	/// <summary>
	/// Counts piece_buffer_add calls minus piece_buffer_clear calls, so it tracks how many pieces
	/// sit in the buffer.
	/// </summary>
	[NonSerialized]
	protected static int _count;

	/// <summary>
	/// Changed only by set_moving transitions, so each falling piece is counted once.
	/// </summary>
	[NonSerialized]
	protected static int moving_count;

	/// <summary>
	/// Incremented by SetMode on entry into Deleting or DelayedDeleting and decremented by
	/// __finalize__.
	/// </summary>
	[NonSerialized]
	protected static int deleting_count;

	/// <summary>
	/// Bombs damaged since the last ResetBurstBombCount; each new one reports the running total to
	/// Achievement.ChaindBombs.
	/// </summary>
	[NonSerialized]
	protected static int burst_bomb_count;

	/// <summary>
	/// Set once SetLine has stored the piece in piece_buffer. It guards piece_buffer_clear so a
	/// slot and _count are not cleared twice.
	/// </summary>
	protected bool is_member_piece_buffer;

	protected PieceMode mode = PieceMode.UnInitialized;

	/// <summary>
	/// Seconds spent in the current mode; SetMode zeroes it and the end of Update advances it.
	/// </summary>
	protected float mode_timer;

	protected bool is_moving;

	protected bool is_swaping;

	/// <summary>
	/// While positive, Update only counts it down, which staggers delayed damage, colour changes
	/// and deletions.
	/// </summary>
	protected float wait_time;

	protected bool change_texture;

	/// <summary>
	/// Set by Damage and consumed by the next Update that is not waiting.
	/// </summary>
	protected bool is_fire;

	protected bool is_shining;

	/// <summary>
	/// Lazily created lists that push_broke_event hands over and clears through the shift_ methods.
	/// </summary>
	protected List<string> effects;

	protected List<Hash> side_effects;

	protected bool is_packed;

	protected float flash_timer;

	protected BaconText zip_text;

	/// <summary>
	/// Stack size; 1 is a lone piece, and no count text is shown at 1 or below.
	/// </summary>
	protected int zip_count = 1;

	/// <summary>
	/// Makes the Zipped animation apply box_upgrade and the text update once per zip.
	/// </summary>
	protected bool zip_count_updated;

	protected float pre_zip_floating;

	protected float pre_zip_rotation;

	/// <summary>
	/// Temporary mark used by Shine so each chain is summed once per call.
	/// </summary>
	protected bool is_counted_score;

	protected string effect_mode;

	protected Piece effect_origin;

	protected float scale = 1f;

	protected float rotation;

	/// <summary>
	/// Shared by the fall and swap tweens; set_moving and set_swaping each overwrite these three
	/// values.
	/// </summary>
	protected float move_time;

	protected float move_duration;

	protected Vector3 move_start_position = Vector3.zero;

	[NonSerialized]
	protected static Piece[] piece_buffer = new Piece[checked(BasicPiece.MAXX * 100)];

	[NonSerialized]
	protected static float BOMB_DELAY = 0.02f;

	public static int count => _count;

	public static int movingCount => moving_count;

	public static int deletingCount => deleting_count;

	/// <summary>
	/// Each of these counts enumerates its generator into a new list on every access.
	/// </summary>
	public static int damagingCount
	{
		get
		{
			return new List(new DamagingPieces()).Count;
		}
	}

	public static int unstableCount
	{
		get
		{
			return new List(new UnstablePieces()).Count;
		}
	}

	public static int normalCount
	{
		get
		{
			return new List(new NormalPieces()).Count;
		}
	}

	public static int bombCount
	{
		get
		{
			return new List(new BombPieces()).Count;
		}
	}

	/// <summary>
	/// Returns 0 when there are no pieces.
	/// </summary>
	public static int zipCountMax
	{
		get
		{
			int result = 0;
			foreach (Piece piece2 in FindAll())
			{
				if (piece2.zipCount > result)
				{
					result = piece2.zipCount;
				}
			}
			return result;
		}
	}

	public static void ResetBurstBombCount()
	{
		burst_bomb_count = 0;
	}

	public static void UpdateZipCountAll()
	{
		Piece[] array = FindAll();
		int i = 0;
		for (int length = array.Length; i < length; i = checked(i + 1))
		{
			array[i].update_zip_count_text();
		}
	}

	/// <summary>
	/// The filter object carries idx into the PiecesByColorIndex enumerator.
	/// </summary>
	public static int CountByColorIndex(object idx)
	{
		ColorIndexFilter filter = new ColorIndexFilter();
		filter.idx = idx;
		return new List(new PiecesByColorIndex(filter)).Count;
	}

	public static Piece Create(BaconPlain root, int color_index, int x, int y)
	{
		// The offset starts the piece three cell widths lower in world y than its cell. The move
		// tween that SetLine starts then carries it into place.
		return CreateWithOffset(root, color_index, x, y, new Vector3(0f, checked(BasicPiece.WIDTH * -3), 0f));
	}

	public static Piece CreateWithOffset(BaconPlain root, int color_index, int x, int y, Vector3 offset)
	{
		string texname = BasicPiece.texture_name(color_index);
		Piece result = Create(root, texname);
		result.Init(color_index, x, y, offset);
		return result;
	}

	public static Piece Create(string texname)
	{
		return Create(BaconPlain.root(), texname);
	}

	public static Piece Create(BaconPlain parent, string texname)
	{
		return (Piece)(object)BaconTexture.Create(parent, texname, typeof(Piece));
	}

	public static Piece Find(int x, int y)
	{
		// Coordinates outside the grid yield null instead of indexing the buffer.
		if (x >= 0 && x < BasicPiece.MAXX && y >= 0 && y < BasicPiece.MAXY)
		{
			return piece_buffer_get(x, y);
		}
		return null;
	}

	public static Piece[] FindAll()
	{
		return (Piece[])Builtins.array(typeof(Piece), new AllPieces());
	}

	public static Piece[] FindAllAlmighy()
	{
		return (Piece[])Builtins.array(typeof(Piece), new AlmightyPieces(null));
	}

	public static GameObject[] FindGameObjects()
	{
		return GameObject.FindGameObjectsWithTag("Piece");
	}

	/// <summary>
	/// Nulls the slot without checking it was occupied, so callers guard with
	/// is_member_piece_buffer to keep _count right.
	/// </summary>
	public static void piece_buffer_clear(int x, int y)
	{
		piece_buffer[RuntimeServices.NormalizeArrayIndex(piece_buffer, checked(x + BasicPiece.MAXX * y))] = null;
		checked
		{
			_count--;
		}
	}

	public static void piece_buffer_add(int x, int y, Piece piece)
	{
		piece_buffer[RuntimeServices.NormalizeArrayIndex(piece_buffer, checked(x + BasicPiece.MAXX * y))] = piece;
		checked
		{
			_count++;
		}
	}

	public static Piece piece_buffer_get(int x, int y)
	{
		return piece_buffer[RuntimeServices.NormalizeArrayIndex(piece_buffer, checked(x + BasicPiece.MAXX * y))];
	}

	/// <summary>
	/// Exchanges two slots; _count stays the same.
	/// </summary>
	public static void piece_buffer_swap(int x0, int y0, int x1, int y1)
	{
		Piece piece = piece_buffer[RuntimeServices.NormalizeArrayIndex(piece_buffer, checked(x0 + BasicPiece.MAXX * y0))];
		piece_buffer[RuntimeServices.NormalizeArrayIndex(piece_buffer, checked(x0 + BasicPiece.MAXX * y0))] = piece_buffer[RuntimeServices.NormalizeArrayIndex(piece_buffer, checked(x1 + BasicPiece.MAXX * y1))];
		piece_buffer[RuntimeServices.NormalizeArrayIndex(piece_buffer, checked(x1 + BasicPiece.MAXX * y1))] = piece;
	}

	public bool canMatch
	{
		get
		{
			// Unlike isReady, this also accepts Matched and Damaged pieces, but never a moving
			// one.
			return (mode == PieceMode.Idle || mode == PieceMode.PreZipping || mode == PieceMode.Zipped || mode == PieceMode.Matched || mode == PieceMode.Damaged) && !is_moving;
		}
	}

	public bool isPacked
	{
		get
		{
			return is_packed;
		}
		set
		{
			is_packed = value;
		}
	}

	public bool isShining => is_shining;

	public bool isIdle => mode == PieceMode.Idle;

	public bool isReady
	{
		get
		{
			return (mode == PieceMode.Idle || mode == PieceMode.PreZipping || mode == PieceMode.Zipped) && !is_moving && !is_swaping;
		}
	}

	public bool isPreZipping => mode == PieceMode.PreZipping;

	public bool isBusy
	{
		get
		{
			// Damage ignores busy pieces, and the bomb triggers skip them.
			return isMatched || isDamaged || is_deleting;
		}
	}

	public bool isTouching => mode == PieceMode.Touching;

	public bool isMatched => mode == PieceMode.Matched;

	public bool isDamaged => mode == PieceMode.Damaged;

	public bool isMoving => is_moving;

	public bool isSwaping => is_swaping;

	public bool is_deleting => mode == PieceMode.Deleting || mode == PieceMode.DelayedDeleting;

	public bool isChangingColor => mode == PieceMode.ChangingColor;

	public bool isUpdatingZipCount => mode == PieceMode.UpdatingZipCount;

	public Vector3 targetPosition
	{
		get
		{
			return target_position();
		}
	}

	/// <summary>
	/// Sets Destroyed after __finalize__. If destroy_gameobject already ran, mode is BeforeDestroy,
	/// so is_deleting is false and deleting_count is not decremented again.
	/// </summary>
	public void OnDestroy()
	{
		__finalize__();
		mode = PieceMode.Destroyed;
		UnityEngine.Object.Destroy(((Component)this).gameObject);
	}

	public void shine(bool flag)
	{
		is_shining = flag;
		shine_text(flag);
	}

	public void shine_text(bool flag)
	{
		// Unity object truthiness makes this false when the text is missing or destroyed, so
		// pieces without a count label are skipped.
		if ((bool)zip_text)
		{
			if (flag)
			{
				((BaconPlain)zip_text).color = new Color(1f, 1f, 0.3333f);
			}
			else
			{
				((BaconPlain)zip_text).color = Color.white;
			}
		}
	}

	public void Flash()
	{
		// 12.566371 is 4π. Update subtracts 4π per second, so a flash lasts one second and the
		// cosine passes two full cycles. Brightness is 1.28 − 0.28·cos, which swings between 1 and
		// 1.56.
		flash_timer = 12.566371f;
	}

	public Piece FindByOffset(int ox, int oy)
	{
		return checked(Find(line_x + ox, line_y + oy));
	}

	/// <summary>
	/// Clearing the old slot before adding the new one matters when the cell is unchanged. The
	/// reverse order would null the freshly stored slot. The move tween starts from the current
	/// position, and a Zipped piece keeps its mode so its stacking animation continues.
	/// </summary>
	public override void SetLine(int x, int y)
	{
		if (is_member_piece_buffer)
		{
			piece_buffer_clear(line_x, line_y);
		}
		piece_buffer_add(x, y, this);
		is_member_piece_buffer = true;
		base.SetLine(x, y);
		// Placed after base.SetLine because set_moving derives the tween duration from
		// target_position(), which reads line_x and line_y.
		set_moving(true);
		if (mode != PieceMode.Zipped)
		{
			SetMode(PieceMode.Idle);
		}
	}

	/// <summary>
	/// Swaps buffer slots and line coordinates directly rather than through SetLine, so _count and
	/// both modes are untouched. The other piece's coordinates are read before being overwritten,
	/// and both pieces start the 0.5 s swap tween.
	/// </summary>
	public void Swap(Piece piece)
	{
		int result = piece.lineX;
		int result2 = piece.lineY;
		piece_buffer_swap(line_x, line_y, result, result2);
		piece.line_x = line_x;
		piece.line_y = line_y;
		piece.set_swaping(true);
		line_x = result;
		line_y = result2;
		set_swaping(true);
	}

	public bool Match(int other)
	{
		return color_index == other;
	}

	/// <summary>
	/// Returns the missing piece itself when other is falsy, otherwise a boxed bool; callers
	/// convert with RuntimeServices.ToBool.
	/// </summary>
	public object Match(Piece other)
	{
		if (!other)
		{
			return other;
		}
		return Match(other.colorIndex);
	}

	public Piece MatchByOffset(int ox, int oy)
	{
		// Rows at or past MAXY are rejected before Find.
		if (checked(line_y + oy) >= BasicPiece.MAXY)
		{
			return null;
		}
		Piece piece = checked(Find(line_x + ox, line_y + oy));
		if ((bool)piece && RuntimeServices.ToBool(piece.Match(this)))
		{
			return piece;
		}
		return null;
	}

	/// <summary>
	/// Only the texture changes; color_index is kept, so ResetLightning can restore the texture.
	/// </summary>
	public void ChangeToLightning()
	{
		is_lightning = true;
		SetTexture(BasicPiece.texture_name(BasicPiece.LIGHTNING_COLOR_INDEX));
	}

	public void ResetLightning()
	{
		if (isLightning)
		{
			is_lightning = false;
			SetTexture(BasicPiece.texture_name(color_index));
		}
	}

	public void ChangeColor(int new_color_index)
	{
		ChangeColor(0f, new_color_index);
	}

	/// <summary>
	/// color_index changes at once, so matching sees the new colour immediately. With a positive
	/// wait, the texture swap waits for the ChangingColor branch of Update.
	/// </summary>
	public void ChangeColor(float wait_time, int new_color_index)
	{
		color_index = new_color_index;
		if (wait_time > 0f)
		{
			this.wait_time = wait_time;
			SetMode(PieceMode.ChangingColor);
		}
		else
		{
			SetTexture(BasicPiece.texture_name(color_index));
		}
		shine(false);
	}

	public void create_zip_text()
	{
		// A child label drawn slightly in front (z −0.1), rotated −45°, on the Piece layer.
		zip_text = BaconText.Create(this, "0");
		((Component)zip_text).gameObject.layer = LayerMask.NameToLayer("Piece");
		((BaconPlain)zip_text).SetPosition(new Vector3(0f, 0f, -0.1f));
		zip_text.fontSize = 64;
		zip_text.textMesh.fontStyle = FontStyle.Bold;
		((Component)zip_text).transform.localScale = Vector3.one;
		((Component)zip_text).transform.localRotation = Quaternion.Euler(0f, 0f, -45f);
		zip_text.anchor = TextAnchor.MiddleCenter;
	}

	public int zipCount
	{
		get
		{
			return zip_count;
		}
		set
		{
			// Only this setter refreshes the label; direct writes to zip_count elsewhere do not.
			zip_count = value;
			update_zip_count_text();
		}
	}

	/// <summary>
	/// Example: this piece at 1, bonus 1, and two chained pieces at 2 and 1 gives zip_count 1+1+2+1
	/// = 5. The other two are damaged with mode "stack" and this piece as origin. Chains under 3
	/// return an empty list and leave zip_count unchanged; otherwise the whole chain, including
	/// this piece, is returned.
	/// </summary>
	public List Zip(int bonus)
	{
		List list = chain_pieces(new List());
		if (list.Count < 3)
		{
			return new List();
		}
		zip_count = checked(zip_count + bonus);
		foreach (Piece piece in list)
		{
			if (piece != this)
			{
				zip_count = checked(zip_count + piece.zipCount);
				piece.Damage(7, "stack", this);
			}
		}
		zip_count_updated = false;
		SetMode(PieceMode.Zipped);
		return list;
	}

	public void PreZipping()
	{
		// Lift of 20–30 units and tilt of 5–30 degrees with a random sign; Update eases both in
		// over 0.3 s.
		pre_zip_floating = UnityEngine.Random.Range(20f, 30f);
		pre_zip_rotation = UnityEngine.Random.Range(5f, 30f) * (UnityEngine.Random.Range(0f, 1f) >= 0.5f ? 1f : -1f);
		SetMode(PieceMode.PreZipping);
	}

	public void CancelPreZipping()
	{
		// Tweens the lifted piece back from its current position to its cell.
		set_moving(true);
		SetMode(PieceMode.Idle);
	}

	public void SetZipCount(float wait_time, uint count)
	{
		// The label is redrawn only after wait_time and then 0.1 s in UpdatingZipCount.
		zip_count = (int)count;
		this.wait_time = wait_time;
		SetMode(PieceMode.UpdatingZipCount);
	}

	/// <summary>
	/// Steps box0 to box1 to box2 with integer division of the count, e.g. 10 becomes 3. A box2 is
	/// left as is.
	/// </summary>
	public void box_upgrade()
	{
		if (IsA("box0"))
		{
			ChangeColor(BasicPiece.NameToIndex("box1"));
			zip_count = checked(zip_count / 3);
		}
		else if (IsA("box1"))
		{
			ChangeColor(BasicPiece.NameToIndex("box2"));
			zip_count = checked(zip_count / 3);
		}
	}

	/// <summary>
	/// Boxes score their raw count; swords convert the stack score through AttackDamage with
	/// Player.atk.
	/// </summary>
	public int zipScore
	{
		get
		{
			if (isBox)
			{
				return zip_count;
			}
			if (isSword)
			{
				return GameParam.AttackDamage(GameParam.Stack2Score(zip_count), Player.atk);
			}
			return GameParam.Stack2Score(zip_count);
		}
	}

	public void update_zip_count_text()
	{
		if (zip_count <= 1)
		{
			return;
		}
		if (isBox)
		{
			return;
		}
		int zipScore = this.zipScore;
		// Formats with thousands separators; font size shrinks with length. Lengths 2 and 3
		// truncate to 59 and 40. "1,234" has length 5, giving 161/5 = 32.
		string text = string.Format("{0:#,0}", zipScore);
		int length = text.Length;
		if (!zip_text)
		{
			create_zip_text();
		}
		if (length == 1)
		{
			zip_text.fontSize = 90;
		}
		else if (length == 2)
		{
			zip_text.fontSize = checked((int)59.5);
		}
		else if (length == 3)
		{
			zip_text.fontSize = checked((int)40.25);
		}
		else
		{
			zip_text.fontSize = checked((int)(161.0 / (double)text.Length));
		}
		zip_text.text = text;
		((Component)zip_text).transform.localScale = Vector3.one;
	}

	public void match_around(Action<Piece> func)
	{
		// The four orthogonal offsets; func runs once per same-coloured neighbour, so no diagonal
		// neighbours are included.
		foreach (List rule in new List(new object[4]
		{
			new List(new object[2] { -1, 0 }, true),
			new List(new object[2] { 1, 0 }, true),
			new List(new object[2] { 0, 1 }, true),
			new List(new object[2] { 0, -1 }, true)
		}, true))
		{
			int ox = RuntimeServices.UnboxInt32(rule[0]);
			int oy = RuntimeServices.UnboxInt32(rule[1]);
			Piece piece = MatchByOffset(ox, oy);
			if ((bool)piece)
			{
				func(piece);
			}
		}
	}

	public List Collect(string eff_mode, Piece eff_origin)
	{
		// Bombs never start a collection. A chain of 3 or more is damaged whole, including this
		// piece.
		if (isBomb)
		{
			return new List();
		}
		List list = chain_pieces(new List());
		if (list.Count < 3)
		{
			return new List();
		}
		foreach (Piece piece in list)
		{
			piece.Damage(7, eff_mode, eff_origin);
		}
		return list;
	}

	public int PreCollect()
	{
		return PreCollectList().Count;
	}

	public List PreCollectList()
	{
		// A preview that damages nothing; bombs and saboteurs report an empty chain.
		if (isBomb || isSaboteur)
		{
			return new List();
		}
		return chain_pieces(new List());
	}

	public int score
	{
		get
		{
			// Square of the stack size, e.g. 4 gives 16.
			return checked(zipCount * zipCount);
		}
	}

	/// <summary>
	/// For each sword or box not yet counted, sums the scores of its chain and marks every member,
	/// so later members of the same chain are skipped. Example: swords at 2, 1, 1 give 4+1+1 = 6,
	/// and they shine if AttackDamage(6, atk) reaches border. A sword that misses this can still
	/// light its own label if its own score reaches border.
	/// </summary>
	public static void Shine(int border, float atk)
	{
		Piece[] array = FindAll();
		int i = 0;
		for (int length = array.Length; i < length; i = checked(i + 1))
		{
			if (array[i].is_counted_score || (!array[i].isSword && !array[i].isBox))
			{
				continue;
			}
			List list = array[i].chain_pieces(new List());
			int num = 0;
			foreach (Piece piece in list)
			{
				num = checked(num + piece.score);
				piece.is_counted_score = true;
			}
			foreach (Piece piece2 in list)
			{
				if (piece2.isSword)
				{
					bool flag = list.Count >= 3;
					if (flag)
					{
						flag = GameParam.AttackDamage(num, atk) >= border;
					}
					piece2.shine(flag);
					if (!flag && GameParam.AttackDamage(piece2.score, atk) >= border)
					{
						piece2.shine_text(true);
					}
				}
				else
				{
					piece2.shine(list.Count >= 3);
				}
			}
		}
		// Clears the marks so the next call recounts every chain.
		Piece[] array2 = FindAll();
		int num2 = 0;
		for (int length2 = array2.Length; num2 < length2; num2 = checked(num2 + 1))
		{
			array2[num2].is_counted_score = false;
		}
	}

	/// <summary>
	/// Recursive flood fill over same-coloured orthogonal neighbours. The Contains check stops
	/// revisits, making this quadratic in chain length, and recursion depth can reach the chain
	/// length. This piece comes first in the result.
	/// </summary>
	public List chain_pieces(List pieces)
	{
		if (pieces.Contains(this))
		{
			return pieces;
		}
		pieces.Add(this);
		match_around(delegate(Piece e)
		{
			e.chain_pieces(pieces);
		});
		return pieces;
	}

	public void Damage(int v, string effect_mode, Piece effect_origin)
	{
		Damage(v, 0f, effect_mode, effect_origin);
	}

	/// <summary>
	/// A busy piece only prints and returns. Otherwise it turns Matched and sets is_fire, and its
	/// next Update past wait_time fires bombs and saboteur hits before Matched turns into Deleting.
	/// </summary>
	public void Damage(int v, float wait_time, string effect_mode, Piece effect_origin)
	{
		this.wait_time = wait_time;
		this.effect_mode = effect_mode;
		this.effect_origin = effect_origin;
		if (isBusy)
		{
			MonoBehaviour.print("this piece is damaged!");
			return;
		}
		SetMode(PieceMode.Matched);
		is_fire = true;
		if (isBomb)
		{
			achievement_chained_bombs();
		}
		else
		{
			achievement_lost_stacked_piece(effect_mode);
		}
	}

	public void achievement_chained_bombs()
	{
		burst_bomb_count = checked(burst_bomb_count + 1);
		Achievement.ChaindBombs(burst_bomb_count);
	}

	public void achievement_lost_stacked_piece(string effect_mode)
	{
		// Only these four modes count; "stack" and "saboteur" damage do not.
		if (effect_mode == "lightning" || effect_mode == "burst" || effect_mode == "explosion" || effect_mode == "skill")
		{
			Achievement.LostStackedPiece(zipScore);
		}
	}

	public void damage_saboteur()
	{
		// Saboteurs never hit neighbouring saboteurs. Other pieces damage each orthogonal saboteur
		// with a 0.05 s delay.
		if (!isSaboteur)
		{
			foreach (List offset in new List(new object[4]
			{
				new List(new object[2] { -1, 0 }, true),
				new List(new object[2] { 1, 0 }, true),
				new List(new object[2] { 0, 1 }, true),
				new List(new object[2] { 0, -1 }, true)
			}, true))
			{
				int x = RuntimeServices.UnboxInt32(offset[0]);
				int y = RuntimeServices.UnboxInt32(offset[1]);
				if (checked(line_y + y) >= BasicPiece.MAXY)
				{
					continue;
				}
				Piece piece = checked(Find(line_x + x, line_y + y));
				if ((bool)piece && piece.isSaboteur)
				{
					piece.Damage(1, 0.05f, "saboteur", this);
				}
			}
		}
	}

	/// <summary>
	/// deleting_count rises only on a transition into a deleting mode from another mode, so
	/// DelayedDeleting followed by Deleting counts once. Zeroing mode_timer restarts every timed
	/// animation.
	/// </summary>
	public void SetMode(PieceMode mode)
	{
		bool num = is_deleting;
		this.mode = mode;
		if (is_deleting && !num)
		{
			deleting_count = checked(deleting_count + 1);
		}
		mode_timer = 0f;
	}

	public void AddEffect(string name)
	{
		if (effects == null)
		{
			effects = new List<string>();
		}
		effects.Add(name);
	}

	public void AddSideEffect(Hash @params)
	{
		if (side_effects == null)
		{
			side_effects = new List<Hash>();
		}
		side_effects.Add(@params);
	}

	public void Init(int color_index, int x, int y, Vector3 offset)
	{
		((Component)this).tag = "Piece";
		((Component)this).gameObject.layer = LayerMask.NameToLayer("Piece");
		this.color_index = color_index;
		// Position is set before SetLine so set_moving captures the offset start point and sizes
		// the tween from that distance.
		position = target_position(x, y) + offset;
		((BaconPlain)this).SetPosition(position);
		SetLine(x, y);
	}

	public void Update()
	{
		// Nothing else runs while waiting, including the mode animations and the mode_timer
		// advance.
		if (wait_time > 0f)
		{
			wait_time -= BaconMonoBehaviour.dt;
			return;
		}
		if (change_texture)
		{
			SetTexture(BasicPiece.texture_name(color_index));
			change_texture = false;
		}
		// A fired piece skips its tween step for that frame.
		if (is_fire)
		{
			trigger_bom();
			damage_saboteur();
			is_fire = false;
		}
		else if (is_swaping)
		{
			move_to_swap_target();
		}
		else if (is_moving)
		{
			move_to_target();
		}
		checked
		{
			if (mode == PieceMode.Idle)
			{
				// Exponential approach at rate 12 per second toward scale 1 and rotation 0.
				if (scale != 1f)
				{
					scale += (1f - scale) * 12f * BaconMonoBehaviour.dt;
				}
				if (rotation != 1f)
				{
					rotation += (0f - rotation) * 12f * BaconMonoBehaviour.dt;
				}
				((BaconPlain)this).z = target_position().z;
			}
			else if (mode == PieceMode.Touching)
			{
				scale = 1.5f;
				((BaconPlain)this).z = target_position().z - 1;
			}
			else if (mode == PieceMode.PreZipping)
			{
				// Ramps from 0 to 1 over 0.3 s; at 0.15 s the piece is half lifted and half
				// tilted.
				float num = Mathf.Min(1f, mode_timer / 0.3f);
				position = target_position() + new Vector3(0f, 0f - pre_zip_floating, 0f) * num;
				rotation = pre_zip_rotation * num;
				((BaconPlain)this).SetPosition(position);
			}
			else if (mode == PieceMode.Zipped)
			{
				// For 0.32 s the scale eases toward 1. Then the box upgrade and label update run
				// once. Scale grows linearly to 1.75 over 0.1 s (1.375 at 0.05 s), bounces back
				// toward 1 over 0.3 s, and returns to Idle at 0.72 s.
				if (!(mode_timer < 0.32f))
				{
					if (!zip_count_updated)
					{
						zip_count_updated = true;
						box_upgrade();
						update_zip_count_text();
					}
					float num2 = mode_timer - 0.32f;
					if (!(num2 < 0.4f))
					{
						scale = 1f;
						SetMode(PieceMode.Idle);
					}
					else if (!(num2 < 0.1f))
					{
						scale = UITweener.easeOutBounce(num2 - 0.1f, 1.75f, -0.75f, 0.3f);
					}
					else
					{
						scale = 1f + 0.75f * (num2 / 0.1f);
					}
				}
				else
				{
					scale += (1f - scale) * 12f * BaconMonoBehaviour.dt;
				}
			}
			else if (mode == PieceMode.Damaged)
			{
				// mode_timer is exactly 0 only on the first frame, because it is advanced at the
				// end of Update. Scale then grows 2 per second from 0.5, reaching 1 and Idle after
				// 0.25 s.
				if ((double)mode_timer == 0.0)
				{
					push_broke_event();
					scale = 0.5f;
				}
				scale += BaconMonoBehaviour.dt * 2f;
				if (!(scale < 1f))
				{
					scale = 1f;
					SetMode(PieceMode.Idle);
				}
			}
			else if (mode == PieceMode.Matched)
			{
				// Lasts one frame: event, scale 0, then Deleting, which destroys the object after
				// 0.1 s.
				push_broke_event();
				scale = 0f;
				SetMode(PieceMode.Deleting);
			}
			else if (mode == PieceMode.Deleting)
			{
				if (!(mode_timer < 0.1f))
				{
					destroy_gameobject();
				}
			}
			else if (mode == PieceMode.DelayedDeleting)
			{
				// Reached only after wait_time has run out, so the delayed deletion happens now.
				push_broke_event();
				destroy_gameobject();
			}
			else if (mode == PieceMode.ChangingColor)
			{
				SetTexture(BasicPiece.texture_name(color_index));
				SetMode(PieceMode.Idle);
			}
			// Rate at which the tint approaches its target colour each second.
			float num3 = 8f;
			Color color;
			if (mode == PieceMode.UpdatingZipCount)
			{
				num3 = 16f;
				// Doubles the tint and speeds the fade while the label update is pending.
				color = Color.white * 2f;
				if (!(mode_timer < 0.1f))
				{
					update_zip_count_text();
					SetMode(PieceMode.Idle);
				}
			}
			else if (flash_timer > 0f && !isBox)
			{
				float num4 = 0.28f;
				color = Color.white * (1f + num4 - Mathf.Cos(flash_timer) * num4);
				flash_timer -= 12.566371f * BaconMonoBehaviour.dt;
				num3 = 10f;
			}
			else if (is_shining)
			{
				// Pulses brightness between 1 and 2 at 12 radians per second.
				color = Color.white * (1f + (Mathf.Sin(Time.time * 12f) + 1f) * 0.5f);
			}
			else
			{
				color = Color.white;
			}
			((BaconPlain)this).color = ((BaconPlain)this).color + (color - ((BaconPlain)this).color) * num3 * BaconMonoBehaviour.dt;
			((Component)this).transform.localScale = Vector3.one * scale;
			((Component)this).transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
			mode_timer += BaconMonoBehaviour.dt;
		}
	}

	public void trigger_bom()
	{
		// Only the first matching bomb kind fires; a cross fires both lines.
		if (isHLineBom)
		{
			trigger_hline_bom();
			Hash hash = new Hash();
			hash.Add("name", "HLineBom");
			hash.Add("color", colorIndex);
			PuzzleEvent.Push(hash);
			AddEffect("HLineBom");
		}
		else if (isVLineBom)
		{
			trigger_vline_bom();
			Hash hash2 = new Hash();
			hash2.Add("name", "VLineBom");
			hash2.Add("color", colorIndex);
			PuzzleEvent.Push(hash2);
			AddEffect("VLineBom");
		}
		else if (isCrossBom)
		{
			trigger_hline_bom();
			trigger_vline_bom();
			Hash hash3 = new Hash();
			hash3.Add("name", "CrossLineBom");
			hash3.Add("color", colorIndex);
			PuzzleEvent.Push(hash3);
			AddEffect("CrossLineBom");
		}
		else if (isSquareBom)
		{
			trigger_square_bom();
			Hash hash4 = new Hash();
			hash4.Add("name", "SquareLineBom");
			hash4.Add("color", colorIndex);
			PuzzleEvent.Push(hash4);
			AddEffect("SquareLineBom");
		}
	}

	/// <summary>
	/// Damages each non-busy piece in the row with 0.02 s delay per column of distance, e.g. 0.06 s
	/// three columns away. The firing piece is Matched, so it is busy and skipped.
	/// </summary>
	public void trigger_hline_bom()
	{
		int num = 0;
		int mAXX = BasicPiece.MAXX;
		if (mAXX < 0)
		{
			throw new ArgumentOutOfRangeException("max");
		}
		while (num < mAXX)
		{
			int num2 = num;
			num = checked(num + 1);
			Piece piece = Find(num2, lineY);
			if ((bool)piece && !piece.isBusy)
			{
				int num3 = Mathf.Abs(checked(piece.lineX - lineX));
				float timer = BOMB_DELAY * (float)num3;
				piece.Damage(1, timer, "explosion", this);
			}
		}
	}

	/// <summary>
	/// Same along the column, scanning rows 0 to MAXY−2.
	/// </summary>
	public void trigger_vline_bom()
	{
		int num = 0;
		int num2 = checked(BasicPiece.MAXY - 1);
		if (num2 < 0)
		{
			throw new ArgumentOutOfRangeException("max");
		}
		while (num < num2)
		{
			int num3 = num;
			num = checked(num + 1);
			Piece piece = Find(lineX, num3);
			if ((bool)piece && !piece.isBusy)
			{
				int num4 = Mathf.Abs(checked(piece.lineY - lineY));
				float timer = BOMB_DELAY * (float)num4;
				piece.Damage(1, timer, "explosion", this);
			}
		}
	}

	/// <summary>
	/// Covers rows lineY−1 to lineY+1 and columns lineX−1 to lineX+1, all with a 0.02 s delay. The
	/// bound is always above the start, so the step stays +1. Find returns null for cells off the
	/// grid.
	/// </summary>
	public void trigger_square_bom()
	{
		int num = checked(lineY - 1);
		int num2 = checked(lineY + 2);
		int num3 = 1;
		if (num2 < num)
		{
			num3 = -1;
		}
		while (num != num2)
		{
			int num4 = num;
			num += num3;
			int num5 = checked(lineX - 1);
			int num6 = checked(lineX + 2);
			int num7 = 1;
			if (num6 < num5)
			{
				num7 = -1;
			}
			while (num5 != num6)
			{
				int num8 = num5;
				num5 += num7;
				if (num4 < checked(BasicPiece.MAXY - 1))
				{
					Piece piece = Find(num8, num4);
					if ((bool)piece && !piece.isBusy)
					{
						float timer = BOMB_DELAY * 1f;
						piece.Damage(1, timer, "explosion", this);
					}
				}
			}
		}
	}

	/// <summary>
	/// The target is recomputed each frame, so the tween follows a cell change; at the end it snaps
	/// and clears the moving state.
	/// </summary>
	public void move_to_target()
	{
		Vector3 vector = target_position();
		move_time += BaconMonoBehaviour.dt;
		if (move_time >= move_duration)
		{
			position = vector;
			set_moving(false);
		}
		else
		{
			Vector3 vector2 = move_start_position;
			Vector3 vector3 = vector - vector2;
			position = vector2 + vector3 * UITweener.easeOutBounce(move_time, 0f, 1f, move_duration);
		}
		((BaconPlain)this).SetPosition(position);
	}

	/// <summary>
	/// Uses easeInBack over the fixed 0.5 s set by set_swaping.
	/// </summary>
	public void move_to_swap_target()
	{
		Vector3 vector = target_position();
		move_time += BaconMonoBehaviour.dt;
		if (move_time >= move_duration)
		{
			position = vector;
			set_swaping(false);
		}
		else
		{
			Vector3 vector2 = move_start_position;
			Vector3 vector3 = vector - vector2;
			position = vector2 + vector3 * UITweener.easeInBack(move_time, 0f, 1f, move_duration);
		}
		((BaconPlain)this).SetPosition(position);
	}

	public Vector3 target_position()
	{
		return target_position(line_x, line_y);
	}

	/// <summary>
	/// Cell centres: x grows with lx, y falls as ly grows. Cell (2,1) sits at base_x + 2·WIDTH +
	/// WIDTH/2, base_y − WIDTH − WIDTH/2.
	/// </summary>
	public Vector3 target_position(int lx, int ly)
	{
		return checked(new Vector3(BasicPiece.base_x + lx * BasicPiece.WIDTH + BasicPiece.WIDTH / 2, BasicPiece.base_y - ly * BasicPiece.WIDTH - BasicPiece.WIDTH / 2, target_z(ly)));
	}

	public float target_z(int ly)
	{
		// Each row adds 0.1 to z; a touching piece is pulled 0.15 nearer.
		float num = BasicPiece.base_z + (float)ly * 0.1f;
		if (isTouching)
		{
			num -= 0.15f;
		}
		return num;
	}

	public void set_moving(bool flag)
	{
		// Starting while already moving is ignored, so the first duration stands. Duration is 0.22
		// s plus 0.065 s per cell of distance, e.g. 3 cells give 0.415 s.
		if (flag && !is_moving)
		{
			is_moving = true;
			moving_count = checked(moving_count + 1);
			move_time = 0f;
			move_duration = 0.22f + 0.065f * (target_position() - position).magnitude / (float)BasicPiece.WIDTH;
			move_start_position = position;
		}
		else if (is_moving && !flag)
		{
			is_moving = false;
			moving_count = checked(moving_count - 1);
		}
	}

	public void set_swaping(bool flag)
	{
		// Unlike set_moving, this leaves moving_count untouched.
		if (flag && !is_swaping)
		{
			is_swaping = true;
			move_time = 0f;
			move_duration = 0.5f;
			move_start_position = position;
		}
		else if (is_swaping && !flag)
		{
			is_swaping = false;
		}
	}

	public float distance(Piece other)
	{
		return Vector3.Distance(position, other.position);
	}

	public void Delete(string effect_mode, Piece effect_origin)
	{
		Delete(0f, effect_mode, effect_origin);
	}

	public void Delete(float wait_time, string effect_mode, Piece effect_origin)
	{
		this.effect_mode = effect_mode;
		this.effect_origin = effect_origin;
		achievement_lost_stacked_piece(effect_mode);
		// A positive wait defers the event and destruction to the DelayedDeleting branch of
		// Update.
		if (wait_time > 0f)
		{
			this.wait_time = wait_time;
			SetMode(PieceMode.DelayedDeleting);
		}
		else
		{
			push_broke_event();
			destroy_gameobject();
		}
	}

	public void destroy_gameobject()
	{
		__finalize__();
		// Set after __finalize__ so the OnDestroy call that follows finds is_deleting false and
		// does not decrement deleting_count again.
		mode = PieceMode.BeforeDestroy;
		UnityEngine.Object.Destroy(((Component)this).gameObject);
	}

	public void push_broke_event()
	{
		Hash hash = new Hash();
		hash.Add("name", "BrokePiece");
		hash.Add("mode", effect_mode);
		hash.Add("color_index", color_index);
		hash.Add("is_box", isBox);
		hash.Add("is_sword", isSword);
		hash.Add("is_bomb", isBomb);
		hash.Add("is_saboteur", isSaboteur);
		hash.Add("zip_count", zipCount);
		hash.Add("zip_score", zipScore);
		hash.Add("position", position);
		hash.Add("origin", effect_origin);
		// The shift calls hand over and clear the lists, so each effect is reported in one event.
		hash.Add("side_effects", shift_side_effects());
		hash.Add("effects", shift_effects());
		hash.Add("texture", BasicPiece.texture_name_only(color_index));
		PuzzleEvent.Push(hash);
	}

	public List<string> shift_effects()
	{
		List<string> result = effects;
		effects = null;
		return result;
	}

	public List<Hash> shift_side_effects()
	{
		List<Hash> result = side_effects;
		side_effects = null;
		return result;
	}

	/// <summary>
	/// Undoes the buffer entry, the deleting count and any moving count; each step is guarded, so
	/// repeated calls are harmless.
	/// </summary>
	public void __finalize__()
	{
		if (is_member_piece_buffer)
		{
			piece_buffer_clear(line_x, line_y);
			is_member_piece_buffer = false;
		}
		if (is_deleting)
		{
			deleting_count = checked(deleting_count - 1);
		}
		set_moving(false);
	}

	[Serializable]
	internal class ColorIndexFilter
	{
		internal object idx;
	}

	[Serializable]
	internal sealed partial class DamagingPieces : GenericGenerator<Piece>
	{
		public override System.Collections.Generic.IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator();
		}
	}

	[Serializable]
	internal sealed partial class UnstablePieces : GenericGenerator<Piece>
	{
		public override System.Collections.Generic.IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator();
		}
	}

	[Serializable]
	internal sealed partial class NormalPieces : GenericGenerator<Piece>
	{
		public override System.Collections.Generic.IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator();
		}
	}

	[Serializable]
	internal sealed partial class BombPieces : GenericGenerator<Piece>
	{
		public override System.Collections.Generic.IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator();
		}
	}

	[Serializable]
	internal sealed partial class PiecesByColorIndex : GenericGenerator<Piece>
	{
		internal ColorIndexFilter filter;

		public PiecesByColorIndex(ColorIndexFilter filter)
		{
			this.filter = filter;
		}

		public override System.Collections.Generic.IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator(filter);
		}
	}

	[Serializable]
	internal sealed partial class AllPieces : GenericGenerator<Piece>
	{
		public override System.Collections.Generic.IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator();
		}
	}

	[Serializable]
	internal sealed partial class AlmightyPieces : GenericGenerator<Piece>
	{
		internal Piece owner;

		public AlmightyPieces(Piece owner)
		{
			this.owner = owner;
		}

		public override System.Collections.Generic.IEnumerator<Piece> GetEnumerator()
		{
			return new Enumerator(owner);
		}
	}
}
