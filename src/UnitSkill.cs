/*
 * Runs unit skills on the puzzle board by name. The static constructor maps each skill string from
 * unit.master.skill to a delegate, and Use checks board stability, cooldown and lightning before
 * calling that delegate. After a skill runs, Use starts the unit's cooldown, spends its lightning
 * cost and packs the board. Most skills walk the board through pieces_each with a small capture
 * class that changes, deletes or damages matching pieces and collects them in a list. notify then
 * pushes a "Skill" PuzzleEvent listing those pieces. pack_wait_time is shared state: deleting
 * skills raise it, and pack uses it and resets it to 0.
 */
using System;
using System.Text;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using Util;

public partial class UnitSkill : BaconMonoBehaviour
{
    /// <summary>
    /// These are delays passed to Delete, Damage and ChangeColor. They are set in the static
    /// constructor.
    /// </summary>
    [NonSerialized]
    static protected float DAMAGE_WAIT_TIME;

    [NonSerialized]
    static protected float DELETE_WAIT_TIME;

    [NonSerialized]
    static protected float CHANGE_WAIT_TIME;

    /// <summary>
    /// Deleting skills set this to 0.5, 0.7 or 0.9 while they run. pack reads it and resets it to
    /// 0, so a skill that deletes nothing packs with a delay of 0.
    /// </summary>
    [NonSerialized]
    static protected float pack_wait_time;

    [NonSerialized]
    static protected Hash skill_functions;

    /// <summary>
    /// Each access searches the scene for the PuzzleController object again; nothing is cached.
    /// </summary>
    public static PuzzleController puzzleController
    {
        get
        {
            return (PuzzleController)GameObject.Find("PuzzleController").GetComponent(typeof(PuzzleController));
        }
    }

    /// <summary>
    /// Looks up the delegate registered under the unit's skill name. IsActive treats a null result
    /// as "no usable skill", and Use logs it as an unknown skill.
    /// </summary>
    public static ICallable skill_function_of(Unit unit)
    {
        string skill = unit.master.skill;
        object value = skill_functions[skill];
        if ( !(value is ICallable) ) value = RuntimeServices.Coerce(value, typeof(ICallable));
        return (ICallable)value;
    }

    public static bool IsActive(Unit unit)
    {
        return skill_function_of(unit) != null;
    }

    /// <summary>
    /// The checks run in this order: board stable, unit ready, enough lightning. The first check
    /// that fails only logs a message, so nothing is spent and no cooldown starts.
    /// </summary>
    public static void Use(Unit unit)
    {
        if ( !puzzleController.canUseSkill )
        {
            Utils.UtilsModule.puts("is not stable");
        }
        else if ( !unit.canUseSkill )
        {
            Utils.UtilsModule.puts(new StringBuilder("unit is cooling down(").Append(unit.coolDownCount).Append(")").ToString());
        }
        else if ( Player.totalLightning < unit.master.skillCost )
        {
            Utils.UtilsModule.puts("no lightning");
        }
        else
        {
            ICallable callable = skill_function_of(unit);
            if ( callable != null )
            {
                // The skill runs before the cooldown and the lightning spend. pack comes last, so
                // it uses whatever pack_wait_time the skill's deletions set.
                callable.Call(new object[] { unit });
                unit.DoCoolDown();
                Player.UseLightning(unit.master.skillCost);
                pack();
            }
            else
            {
                Util.UtilModule.LogError(new StringBuilder().Append(unit.master.skill).Append(" is unknown skill").ToString());
            }
        }
    }

    /// <summary>
    /// Each key must match a unit.master.skill string exactly. Any other name reaches the
    /// unknown-skill branch of Use.
    /// </summary>
    static UnitSkill()
    {
        DAMAGE_WAIT_TIME = 0.37f;
        DELETE_WAIT_TIME = 0.37f;
        CHANGE_WAIT_TIME = 0.38f;
        skill_functions = new Hash
        {
            { "delete_bomb", new CompilerGenerated.kh(skill_delete_bomb) },
            { "add_turn", new CompilerGenerated.kh(skill_add_turn) },
            { "cool_down", new CompilerGenerated.kh(skill_cool_down) },
            { "shuffle", new CompilerGenerated.kh(skill_shuffle) },
            { "shuffle_bomb", new CompilerGenerated.kh(skill_shuffle_bomb) },
            { "change_color", new CompilerGenerated.kh(skill_change_color) },
            { "sword_to_exp", new CompilerGenerated.kh(skill_sword_to_exp) },
            { "exp_to_sword", new CompilerGenerated.kh(skill_exp_to_sword) },
            { "any_to_box", new CompilerGenerated.kh(skill_any_to_box) },
            { "delete_saboteur", new CompilerGenerated.kh(skill_delete_saboteur) },
            { "saboteur_to_box_or_bomb", new CompilerGenerated.kh(skill_saboteur_to_box_or_bomb) },
            { "bomb_to_saboteur", new CompilerGenerated.kh(skill_bomb_to_saboteur) },
            { "delete_stack1", new CompilerGenerated.kh(skill_delete_stack1) },
            { "delete_bottom_line", new CompilerGenerated.kh(skill_delete_bottom_line) },
            { "fire_bomb", new CompilerGenerated.kh(skill_fire_bomb) },
            { "delete_without_max", new CompilerGenerated.kh(skill_delete_without_max) },
            { "change_stack1_to_stack2_or_bomb", new CompilerGenerated.kh(skill_change_stack1_to_stack2_or_bomb) },
            { "damage_one_color", new CompilerGenerated.kh(skill_damage_one_color) },
            { "change_to_almighty", new CompilerGenerated.kh(skill_change_to_almighty) },
            { "damage_all", new CompilerGenerated.kh(skill_damage_all) },
            { "damage_two_colors", new CompilerGenerated.kh(skill_damage_two_colors) },
            { "create_hline_bom", new CompilerGenerated.kh(skill_create_hline_bom) },
            { "create_vline_bom", new CompilerGenerated.kh(skill_create_vline_bom) },
            { "create_cross_bom", new CompilerGenerated.kh(skill_create_cross_bom) },
            { "create_square_bom", new CompilerGenerated.kh(skill_create_square_bom) }
        };
    }

    /// <summary>
    /// Collects every saboteur piece it changes into pieces, for the notify event.
    /// </summary>
    [Serializable]
    internal class SaboteurToBoxOrBomb
    {
        internal List pieces;

        public void Invoke(Piece piece)
        {
            if ( piece.isSaboteur )
            {
                int new_color = BasicPiece.CROSSBOM_COLOR_INDEX;
                // A saboteur becomes BOX0 when rand(2) returns 0, and the cross bomb colour
                // otherwise.
                if ( rand(2) == 0 ) new_color = BasicPiece.BOX0_COLOR_INDEX;
                piece.ChangeColor(CHANGE_WAIT_TIME, new_color);
                pieces.Add(piece);
            }
        }
    }

    [Serializable]
    internal class BombToSaboteur
    {
        internal List pieces;

        public void Invoke(Piece piece)
        {
            if ( piece.isBomb )
            {
                int tmpcolor = BasicPiece.SABOTEUR_COLOR_INDEX;
                piece.ChangeColor(CHANGE_WAIT_TIME, tmpcolor);
                pieces.Add(piece);
            }
        }
    }

    [Serializable]
    internal class DeleteStack1
    {
        internal List pieces;

        public void Invoke(Piece piece)
        {
            // && binds tighter than ||. So this deletes exp or sword pieces with a zipCount of 1,
            // and every box piece whatever its count.
            if ( piece.zipCount == 1 && (piece.isExp || piece.isSword) || piece.isBox )
            {
                piece.Delete(DELETE_WAIT_TIME, "skill", piece);
                pieces.Add(piece);
                pack_wait_time = 0.7f;
            }
        }
    }

    [Serializable]
    internal class FireBomb
    {
        internal List pieces;

        /// <summary>
        /// Each bomb takes one point of damage with the "bomb" reason. Unlike the other classes, it
        /// passes no wait time.
        /// </summary>
        public void Invoke(Piece piece)
        {
            if ( piece.isBomb )
            {
                piece.Damage(1, "bomb", piece);
                pieces.Add(piece);
            }
        }
    }

    [Serializable]
    internal class DeleteWithoutMax
    {
        internal List pieces;
        internal int max;

        /// <summary>
        /// Every piece whose zipCount is below max is deleted, so only pieces already at the
        /// board's highest count survive.
        /// </summary>
        public void Invoke(Piece piece)
        {
            if ( piece.zipCount < max )
            {
                piece.Delete(DAMAGE_WAIT_TIME, "skill", piece);
                pieces.Add(piece);
            }
        }
    }

    [Serializable]
    internal class DamageAll
    {
        internal List pieces;

        public void Invoke(Piece piece)
        {
            // Every piece on the board takes one point of damage; no filter is applied.
            piece.Damage(1, DAMAGE_WAIT_TIME, "skill", piece);
            pieces.Add(piece);
        }
    }

    [Serializable]
    internal class ChangeColor
    {
        internal List pieces;
        internal int old_color;
        internal int new_color;

        public void Invoke(Piece piece)
        {
            // Only pieces whose colour equals old_color are recoloured and recorded.
            if ( piece.colorIndex == old_color )
            {
                piece.ChangeColor(CHANGE_WAIT_TIME, new_color);
                pieces.Add(piece);
            }
        }
    }

    [Serializable]
    internal class DamageOneColor
    {
        internal List pieces;
        internal int target_color;

        public void Invoke(Piece piece)
        {
            // Each piece of the target colour is deleted, not damaged. pack_wait_time is raised to
            // 0.9 so the board waits before packing.
            if ( piece.colorIndex == target_color )
            {
                piece.Delete(DELETE_WAIT_TIME, "skill", piece);
                pieces.Add(piece);
                pack_wait_time = 0.9f;
            }
        }
    }

    [Serializable]
    internal sealed partial class BombGenerator : GenericGenerator<Piece>
    {
        public override System.Collections.Generic.IEnumerator<Piece> GetEnumerator()
        {
            return new Enumerator();
        }
    }

    public static void skill_delete_bomb(Unit u)
    {
        // One bomb is picked at random from all bombs on the board. With no bombs, nothing happens
        // and no event is sent.
        List bombs = new List(new BombGenerator());
        if ( bombs.Count > 0 )
        {
            object value = bombs[rand(bombs.Count)];
            if ( !(value is Piece) ) value = RuntimeServices.Coerce(value, typeof(Piece));
            Piece bomb = (Piece)value;
            bomb.Delete(DAMAGE_WAIT_TIME, "skill", bomb);
            notify(u, new List(new object[] { "affect" }, true), new List(new object[] { bomb }, true));
        }
    }

    public static void skill_add_turn(Unit u)
    {
        // Extra turns are given only when the monster has a turn limit, that is, when maxTurn is
        // greater than 0. The amount comes from GameEnv.
        if ( Player.monster.maxTurn > 0 )
        {
            int add_turn = RuntimeServices.UnboxInt32(GameEnv.@const["skill_add_turn"]);
            Player.monster.turn = checked(Player.monster.turn + add_turn);
        }
    }

    public static void skill_cool_down(Unit u)
    {
        // Units are recorded before any turns advance, so the event lists only the other units
        // that were still cooling down.
        List affected = new List();
        foreach ( Unit other in Player.units )
        {
            if ( other != null && !RuntimeServices.EqualityOperator(other, u) && other.coolDownCount > 0 )
            {
                affected.Add(other);
            }
        }
        int count = RuntimeServices.UnboxInt32(GameEnv.@const["skill_cool_down"]);
        if ( count < 0 ) throw new ArgumentOutOfRangeException("max");
        // Each unit, including the one that used the skill, gets AddTurn count times. For example,
        // a count of 2 advances every unit twice. Use then calls DoCoolDown, which restarts the
        // user's own cooldown.
        for ( int j = 0; j < count; j++ )
        {
            foreach ( Unit other in Player.units )
            {
                if ( other != null ) other.AddTurn();
            }
        }
        Hash ev = new Hash();
        ev.Add("name", "Skill");
        ev.Add("unit", u);
        ev.Add("effects", new List(new object[] { "cool_down" }, true));
        ev.Add("units", affected);
        global::PuzzleEvent.Push(ev);
    }

    public static void skill_shuffle(Unit u)
    {
        // Every occupied cell is swapped with a random cell while the board is walked. shine then
        // runs; no notify event is sent.
        pieces_each(new CompilerGenerated.kf(shuffle_piece));
        shine();
    }

    public static void skill_shuffle_bomb(Unit u)
    {
        pieces_each(new CompilerGenerated.kf(shuffle_bomb_piece));
        shine();
    }

    public static void skill_change_color(Unit u)
    {
        // Example: if rand(3) returns 1, from is 2. If rand(2) then returns 0, to is 1 + 2 % 3 =
        // 3; if it returns 1, to is 1 + 3 % 3 = 1. So for from in 1..3, to is one of the other two
        // colours.
        int from = checked(1 + rand(3));
        int to = checked(1 + (from + rand(2)) % 3);
        skill_change_color(u, from, to);
    }

    public static void skill_sword_to_exp(Unit u)
    {
        int from = BasicPiece.SWORD_COLOR_INDEX;
        // Sword pieces become a colour given by 1 + rand(3).
        int to = checked(1 + rand(3));
        skill_change_color(u, from, to);
    }

    public static void skill_exp_to_sword(Unit u)
    {
        int from = checked(1 + rand(3));
        int to = BasicPiece.SWORD_COLOR_INDEX;
        skill_change_color(u, from, to);
        // Only some colour-changing skills call shine after the change, this one and any_to_box.
        shine();
    }

    public static void skill_any_to_box(Unit u)
    {
        int from = checked(1 + rand(4));
        // The target is BOX0 plus an offset of rand(3), so the result is one of the box colours
        // that follow BOX0.
        int to = checked(BasicPiece.BOX0_COLOR_INDEX + rand(3));
        skill_change_color(u, from, to);
        shine();
    }

    public static void skill_delete_saboteur(Unit u)
    {
        // Saboteurs are removed by deleting every piece of the saboteur colour.
        skill_damage_one_color(u, BasicPiece.SABOTEUR_COLOR_INDEX);
    }

    public static void skill_saboteur_to_box_or_bomb(Unit u)
    {
        List changes = new List();

        pieces_each(new CompilerGenerated.kf(new SaboteurToBoxOrBomb
        {
            pieces = changes
        }.Invoke));
        notify(u, new List(new object[] { "affect", "change" }, true), changes);
    }

    public static void skill_bomb_to_saboteur(Unit u)
    {
        List changed = new List();

        pieces_each(new CompilerGenerated.kf(new BombToSaboteur
        {
            pieces = changed
        }.Invoke));
        notify(u, new List(new object[] { "affect", "change" }, true), changed);
    }

    public static void skill_delete_stack1(Unit u)
    {
        List deletes = new List();

        pieces_each(new CompilerGenerated.kf(new DeleteStack1
        {
            pieces = deletes
        }.Invoke));
        notify(u, new List(new object[] { "delete" }, true), deletes);
    }

    public static void skill_delete_bottom_line(Unit u)
    {
        List deleted = new List();
        // The two rows y = 0 and y = 1 are cleared across all MAXX columns. Every piece found
        // there is deleted and recorded for the "delete_3" event.
        for ( int y = 0; y < 2; y++ )
        {
            int max = BasicPiece.MAXX;
            if ( max < 0 ) throw new ArgumentOutOfRangeException("max");
            for ( int x = 0; x < max; x++ )
            {
                Piece piece = Piece.Find(x, y);
                if ( (UnityEngine.Object)piece )
                {
                    piece.Delete(DELETE_WAIT_TIME, "skill", piece);
                    deleted.Add(piece);
                    pack_wait_time = 0.5f;
                }
            }
        }
        notify(u, new List(new object[] { "affect", "delete_3" }, true), deleted);
    }

    public static void skill_fire_bomb(Unit u)
    {
        List bombs = new List();

        pieces_each(new CompilerGenerated.kf(new FireBomb
        {
            pieces = bombs
        }.Invoke));
        notify(u, new List(new object[] { "affect" }, true), bombs);
    }

    public static void skill_delete_without_max(Unit u)
    {
        List pieces = new List();
        int max = Piece.zipCountMax;
        Utils.UtilsModule.puts(new StringBuilder("max => ").Append(max).ToString());

        pieces_each(new CompilerGenerated.kf(new DeleteWithoutMax
        {
            pieces = pieces,
            max = max
        }.Invoke));
        notify(u, new List(new object[] { "affect" }, true), pieces);
    }

    public static void skill_change_stack1_to_stack2_or_bomb(Unit u)
    {
        List printed = new List();
        int count = 0;
        // Up to 1024 random probes turn at most 3 stack-1 exp or sword pieces into cross bombs. If
        // the probes miss, fewer than 3 are changed.
        for ( int i = 0; i < 1024; i++ )
        {
            Piece p = Piece.Find(rand(BasicPiece.MAXX), rand(BasicPiece.MAXY));
            if ( (UnityEngine.Object)p && p.zipCount == 1 && (p.isExp || p.isSword) )
            {
                int new_color = BasicPiece.CROSSBOM_COLOR_INDEX;
                p.ChangeColor(CHANGE_WAIT_TIME, new_color);
                printed.Add(p);
                count = checked(count + 1);
                if ( count >= 3 ) break;
            }
        }
        notify(u, new List(new object[] { "affect", "change" }, true), printed);
        // After the event, every remaining stack-1 exp or sword piece is raised to a zipCount of
        // 4.
        pieces_each(new CompilerGenerated.kf(stack1_to_stack2));
    }

    public static void skill_change_to_almighty(Unit u)
    {
        // A colour from 1 + rand(4) becomes the almighty colour.
        int from = checked(rand(4) + 1);
        int to = BasicPiece.ALMIGHTY_COLOR_INDEX;
        skill_change_color(u, from, to);
    }

    public static void skill_damage_all(Unit u)
    {
        List deleted = new List();

        pieces_each(new CompilerGenerated.kf(new DamageAll
        {
            pieces = deleted
        }.Invoke));
        notify(u, new List(new object[] { "affect" }, true), deleted);
    }

    public static void skill_damage_one_color(Unit u)
    {
        int len7 = 7;
        // The target colour is rand(7) + 1.
        skill_damage_one_color(u, checked(rand(len7) + 1));
    }

    public static void skill_damage_two_colors(Unit u)
    {
        int len8 = 7;
        // Example: if target is 6 and rand(6) returns 0, target1 is 7 % 7 = 0, so colours 7 and 1
        // are deleted, each with its own event.
        int target = rand(len8);
        // The offset is 1..6, so after the modulo 7 target1 is always another colour.
        int target1 = checked(target + rand(len8 - 1) + 1);
        target1 %= len8;
        skill_damage_one_color(u, checked(target + 1));
        skill_damage_one_color(u, checked(target1 + 1));
    }

    public static void skill_create_hline_bom(Unit u)
    {
        // Each create_* skill converts 3 random non-bomb pieces into the named bomb. No notify
        // event is sent.
        create_bom("hlinebom", 3);
    }

    public static void skill_create_vline_bom(Unit u)
    {
        create_bom("vlinebom", 3);
    }

    public static void skill_create_cross_bom(Unit u)
    {
        create_bom("crossbom", 3);
    }

    public static void skill_create_square_bom(Unit u)
    {
        create_bom("squarebom", 3);
    }

    public static void create_bom(string name, int num)
    {
        int count = 0;
        // Up to 1024 random probes are made, and an empty cell or an existing bomb is skipped. The
        // loop ends once num pieces have changed, so fewer change on a board with few non-bomb
        // pieces.
        for ( int i = 0; i < 1024; i++ )
        {
            Piece p = Piece.Find(rand(BasicPiece.MAXX), rand(BasicPiece.MAXY));
            if ( (UnityEngine.Object)p && !p.isBomb )
            {
                int new_color = BasicPiece.NameToIndex(name);
                p.ChangeColor(CHANGE_WAIT_TIME, new_color);
                count = checked(count + 1);
                if ( count >= num ) break;
            }
        }
    }

    public static void pieces_each(CompilerGenerated.kf func)
    {
        // The walk goes row by row from y = 0, then along each row from x = 0, and func is called
        // only on occupied cells. A negative board size throws before any cell is visited.
        int maxy = BasicPiece.MAXY;
        if ( maxy < 0 ) throw new ArgumentOutOfRangeException("max");
        for ( int y = 0; y < maxy; y++ )
        {
            int maxx = BasicPiece.MAXX;
            if ( maxx < 0 ) throw new ArgumentOutOfRangeException("max");
            for ( int x = 0; x < maxx; x++ )
            {
                Piece piece = Piece.Find(x, y);
                if ( (UnityEngine.Object)piece )
                {
                    func(piece);
                }
            }
        }
    }

    public static void skill_change_color(Unit u, int old_color, int new_color)
    {
        List pieces = new List();

        pieces_each(new CompilerGenerated.kf(new ChangeColor
        {
            pieces = pieces,
            old_color = old_color,
            new_color = new_color
        }.Invoke));
        notify(u, new List(new object[] { "affect", "change" }, true), pieces);
    }

    public static void skill_damage_one_color(Unit u, int target_color)
    {
        List deleted = new List();

        pieces_each(new CompilerGenerated.kf(new DamageOneColor
        {
            pieces = deleted,
            target_color = target_color
        }.Invoke));
        notify(u, new List(new object[] { "affect", "delete_2" }, true), deleted);
    }

    public static void pack()
    {
        // The delay is used once and then reset, so it cannot carry over into the next skill's
        // pack.
        puzzleController.pieceController.Pack(pack_wait_time);
        pack_wait_time = 0;
    }

    public static void shine()
    {
        // Pieces are not shone while the final monster is on the board.
        if ( !Player.monster.isFinal ) Piece.Shine(Player.monster.hp, Player.atk);
    }

    /// <summary>
    /// The event is a Hash with name, unit, effects and pieces entries. skill_cool_down builds the
    /// same shape but uses a units entry instead of pieces.
    /// </summary>
    public static void notify(Unit unit, List effects, List pieces)
    {
        Hash ev = new Hash();
        ev.Add("name", "Skill");
        ev.Add("unit", unit);
        ev.Add("effects", effects);
        ev.Add("pieces", pieces);
        global::PuzzleEvent.Push(ev);
    }

    static internal void shuffle_piece(Piece piece)
    {
        Piece swapper = Piece.Find(rand(BasicPiece.MAXX), rand(BasicPiece.MAXY));
        // Picking an empty cell, or the piece itself, leaves the piece where it is.
        if ( (UnityEngine.Object)swapper && (UnityEngine.Object)piece != (UnityEngine.Object)swapper )
        {
            piece.Swap(swapper);
        }
    }

    static internal void shuffle_bomb_piece(Piece piece)
    {
        if ( piece.isBomb )
        {
            // A bomb gets up to 10 tries to find a non-bomb piece to swap with. If every try
            // fails, the bomb stays in place.
            for ( int i = 0; i < 10; i++ )
            {
                Piece other = Piece.Find(rand(BasicPiece.MAXX), rand(BasicPiece.MAXY));
                if ( (UnityEngine.Object)other && (UnityEngine.Object)piece != (UnityEngine.Object)other && !other.isBomb )
                {
                    piece.Swap(other);
                    break;
                }
            }
        }
    }

    static internal void stack1_to_stack2(Piece piece)
    {
        // Only stack-1 exp or sword pieces are affected; their zipCount is set to 4 after the
        // change delay.
        if ( piece.zipCount == 1 && (piece.isExp || piece.isSword) ) piece.SetZipCount(CHANGE_WAIT_TIME, (uint)4);
    }
}
