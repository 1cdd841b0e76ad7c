/*
 * Drives the touch controller for the "collect" puzzle mode by turning one touch per frame into a
 * tap-collect, a hold-to-stack, or a lightning strike on groups of matching pieces. input_touch is
 * the entry point; it times how long a piece is held, previews, collects or zips groups, and then
 * calls pack, which schedules the next board action. rec_score and the methods after it score the
 * result, attack the monster or add experience, and send every outcome through notify as
 * PuzzleEvent hashes. Killing the monster sets is_result_mode, so the next pack runs
 * act_collect_all, then act_damage_all and its loop, which clears the board and advances
 * Player.stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using Utils;

public partial class CollectPieceController : PieceController
{
    /// <summary>
    /// Seconds the current piece has been held; reset when a touch begins and grown only while a
    /// piece is held. Under 0.2 counts as a tap, 0.2 starts the preview and 0.5 stacks.
    /// </summary>
    protected float touching_time;

    /// <summary>
    /// Set once the monster dies; while set, pack clears the board instead of packing, and
    /// rec_score opens no boxes.
    /// </summary>
    protected bool is_result_mode;

    /// <summary>
    /// Pieces shown in the stack preview, without the held piece; null means no preview is active.
    /// </summary>
    protected List pre_zipping_pieces;

    /// <summary>
    /// True during the 0.85 s wait between firing lightning and applying its effect; all other
    /// touch handling is skipped meanwhile.
    /// </summary>
    protected bool is_using_lightning;

    protected float lightning_time;

    /// <summary>
    /// Set when a drag slides onto a different piece; touches are ignored until the next begin or
    /// end.
    /// </summary>
    protected bool is_freezed;

    /// <summary>
    /// Lightning choice copied from PuzzleEvent.shot_lightning: "cancel", "damage", or any other
    /// value, which raises the stack count.
    /// </summary>
    protected string shot_lightning;

    protected int tutorial_use_stack;

    protected int tutorial_use_tap;

    /// <summary>
    /// Taps are allowed outside stage 0, from tutorial level 3 on, or on non-sword pieces; it reads
    /// touched_piece, so it is only checked while a piece is held.
    /// </summary>
    public bool can_tap { get { return Player.stage != 0 || tutorial_level >= 3 || !touched_piece.isSword; } }

    public void Awake()
    {
        tactics_name = "collect";
        // Clears any pending lightning choice, so a value left from earlier is not consumed on the
        // first touch.
        PuzzleEvent.shot_lightning = null;
    }

    public override void input_touch()
    {
        tutorial_levelup(1);
        BaconTouch bt = BaconTouch.touches[0];
        // The else pairs with the inner if: while frozen, a begin or end touch unfreezes and
        // processing goes on, and any other phase returns at once.
        if (is_freezed) if (bt.isBegan || bt.isEnded) is_freezed = false; else return;
        if (is_using_lightning)
        {
            lightning_time += BaconMonoBehaviour.dt;
            // Waits 0.85 s of frame time before the lightning effect lands, then the board is
            // packed with no added turn.
            if (lightning_time >= 0.85f)
            {
                int lv2;
                is_using_lightning = false;
                if (shot_lightning == "damage")
                {
                    touched_piece.Damage(5, "lightning", touched_piece);
                    // A box struck by lightning is scored as a one-piece group whose only stack
                    // count is its own zipCount.
                    if (touched_piece.isBox) rec_score(touched_piece, new List(new Piece[] { touched_piece }), new List(new int[] { touched_piece.zipCount }));
                    else SoundEffector.Play("p_bomb");
                }
                else
                {
                    // The stack count comes from the best sword stack, scaled by a config value
                    // that defaults to 0.3; for example a highSwordStack of 10 gives 3, so the
                    // piece gets zip count 3 and the monster gets 30 more turns.
                    lv2 = (int)(Player.highSwordStack * GameEnv.const_single("stack_lightning_scale", 0.3f));
                    touched_piece.SetZipCount(0.2f, (uint)lv2);
					Player.monster.AddTotalTurn (lv2 * 10);
                }
                pack(0);
            }
        }
        else
        {
            if (bt.isBegan) touching_time = 0;
            // A lightning choice posted by the menu is taken once and then cleared, so
            // shoot_lightning runs a single time for each choice.
            if (PuzzleEvent.shot_lightning != null)
            {
                shot_lightning = PuzzleEvent.shot_lightning;
                PuzzleEvent.shot_lightning = null;
                shoot_lightning();
            }
            else
            {
                if (touched_piece) touching_time += BaconMonoBehaviour.dt;
                if (bt.isBegan || bt.isMoved)
                {
                    Piece lv4 = touching_piece(bt);
                    if (lv4)
                    {
                        is_beginning = true;
                        if (null == touched_piece)
                        {
                            if (touched_piece)
                            {
                                touching_time = 0;
                                cancel_pre_zipping_pieces();
                                cancel_touch();
                            }
                            // The first piece touched becomes the held piece; later pieces in the
                            // same drag only lead to the freeze below.
                            touched_piece = lv4;
                            touched_piece.SetMode(PieceMode.Touching);
                            //最初に触ったやつだけ
                            if (touched_piece.isBomb)
                            {
                                if (Player.stage >= 1) PuzzleEvent.Push(new Hash { { "name", "TutorialBomb" }, { "position", touched_piece.piecePosition } });
                                cancel_touch();
                                SoundEffector.Play("p_tap");
                            }
                            else if (touched_piece.PreCollect() < 3)
                            {
                                if (Player.isLightningUnlocked)
                                {
                                    Player.isPausing = true;
                                    touched_piece.ChangeToLightning();
                                    PuzzleEvent.Push(new Hash() { { "name", "LightningMenu" },
                                        { "position", touched_piece.piecePosition },
                                        { "is_box", touched_piece.isBox }
                                    });
                                    SoundEffector.Play("p_tap_lightning");
                                }
                                else
                                {
                                    if (Player.stage >= 1) PuzzleEvent.Push(new Hash { { "name", "TutorialThreeMatch" }, { "position", touched_piece.piecePosition } });
                                    cancel_touch();
                                }
                            }
                            else SoundEffector.Play("p_tap");
                        }
                        else if (lv4 != touched_piece)
                        {
                            // Dragging onto another piece drops both the touch and the preview and
                            // returns before the stack checks run.
                            is_freezed = true;
                            cancel_touch();
                            cancel_pre_zipping_pieces();
                            return;
                        }
                    }
                    else
                    {
                        cancel_touch();
                    }
                }
                else if (bt.isEnded)
                {
                    //Collect
                    if (touched_piece && touched_piece.isTouching && !touched_piece.isLightning)
                        if (touching_time < 0.2f && can_tap)
                        {
                            int lv5 = touched_piece.PreCollect();
                            if (lv5 >= 3)
                            {
                                List lv6 = touched_piece.Collect("collected", touched_piece);
                                // The stack counts handed to rec_score are built from the
                                // collected list.
                                List lv7 = new List(new hv(new hu { aey = lv6 }));
                                List lv8 = lv7;
                                rec_score(touched_piece, lv6, lv8);
                                piece_sound(touched_piece);
                                pack(1);
                            }
                        }
                        else
                        {
                            touched_piece.SetMode(PieceMode.Idle);
                            cancel_touch();
                        }
                    // connect_pieces runs only if a preview was showing, and it must run before
                    // the call below sets the list to null.
                    if ((object)pre_zipping_pieces != null) connect_pieces();
                    cancel_pre_zipping_pieces();
                }
                else
                {
                    // Frames with no new touch phase drive the idle hint timer.
                    find_connection();
                }
                //Stack
                if (!bt.isEnded && touched_piece && touched_piece.isTouching && !touched_piece.isLightning)
                    if (touching_time >= 0.5f)
                    {
                        if (tutorial_level <= 2 || !touched_piece.isSword)
                        {
                            if (touched_piece.isSword) tutorial_levelup(2);
                            cancel_pre_zipping_pieces();
                            int lv9 = touched_piece.PreCollect();
                            // Box2 pieces are never stacked, even in a group of three or more.
                            if (lv9 >= 3 && !touched_piece.isBox2)
                            {
                                tutorial_use_tap_event();
                                // The zip count and score before the zip are kept for the Stacked
                                // event's "old" values.
                                int lv10 = touched_piece.zipCount;
                                long lv11 = touched_piece.zipScore;
                                int lv12 = 0;
                                if (touched_piece.isSword)
                                {
                                    Unit lv13;
                                    // If a unit has the love_bomb skill, each bomb on the board
                                    // adds one to the bonus passed to Zip; the Skill event is
                                    // pushed only when at least one bomb exists.
                                    if ((lv13 = Player.FindUnitHasSkill("love_bomb")) != null)
                                    {
                                        List lv14 = new List();
                                        Piece[] values = Piece.FindAll();
                                        for (int i = 0, values_len = values.Length; i < values_len; i++)
                                        {
                                            if (values[i].isBomb)
                                            {
                                                ++lv12;
                                                lv14.Add(values[i]);
                                            }
                                        }
                                        Utils.UtilsModule.puts("bonus => " + lv12);
                                        if (lv12 > 0) PuzzleEvent.Push(new Hash { 
                                        { "name", "Skill" }, { "unit", lv13 }, { "effects", new List(new string[] { "love_bomb" }) }, 
                                        { "pieces", lv14 }, { "position", touched_piece.piecePosition }
                                    });
                                    }
                                }
                                List lv16 = touched_piece.Zip(lv12);
                                // Zip's result includes the held piece, which is removed so that
                                // only the absorbed pieces get side effects.
                                lv16.Remove(touched_piece);
                                lv9 = touched_piece.zipCount;
                                long lv17 = touched_piece.zipScore;
                                stacked_event(lv16, lv9, lv10, lv17, lv11, lv12);
                                pack(1);
                                SoundEffector.Play("p_stack");
                            }
                        }
                    }
                    else if (touching_time >= 0.2f && (object)pre_zipping_pieces == null)
                    {
                        List lv18 = touched_piece.PreCollectList();
                        if (lv18.Count >= 3)
                        {
                            // The held piece is left out so that only its neighbours show the
                            // pre-zipping state.
                            lv18.Remove(touched_piece);
                            pre_zipping_pieces = lv18;
                            foreach (Piece lv19 in pre_zipping_pieces) lv19.PreZipping();
                        }
                        delete_connection(false);
                    }
            }
        }
    }

    public void shoot_lightning()
    {
        // "cancel" just releases the piece; any other choice spends one lightning and starts the
        // 0.85 s timer that input_touch checks.
        if (shot_lightning == "cancel")
        {
            cancel_touch();
        }
        else
        {
            is_using_lightning = true;
            lightning_time = 0;
            touched_piece.ResetLightning();
            touched_piece.SetMode(PieceMode.Idle);
            // The free lightning count is read before UseLightning, so the event carries the value
            // from before this use.
            int lv20 = Player.freeLightning;
            Player.UseLightning(1);
            PuzzleEvent.Push(new Hash() { { "name", "Lightning" }, { "position", touched_piece.piecePosition }, { "color_index", touched_piece.colorIndex }, { "lightning", lv20 }, { "is_box", touched_piece.isBox } });
            SoundEffector.Play("p_on_thunder");
        }
    }

    public void act_collect_all()
    {
        if (Player.isPausing) return;
        // The clear-out starts only on a stable board; act_damage_all then waits until
        // actionCounter reaches 2.
        if (is_stable) update_action(new Action(act_damage_all));
    }

    public void act_damage_all()
    {
        if (Player.isPausing) return;
        if (actionCounter >= 2)
        {
            update_action(new Action(act_damage_all_loop));
            SoundEffector.Play("p_reset");
            delete_connection(true);
        }
    }

    public void act_damage_all_loop()
    {
        // Every 0.085 s, once the board is stable, at most three pieces are deleted, working from
        // the end of FindAll, and the loop reschedules itself until the board is empty.
        if (actionTimer >= 0.085f && is_stable)
        {
            int lv21 = 0;
            IEnumerable lv22 = Builtins.reversed(Piece.FindAll());
            foreach (Piece lv23 in lv22)
            {
                lv23.Delete("result", lv23);
                if (++lv21 >= 3)
                {
                    break;
                }
                delete_connection(false);
            }
            // When no pieces are left the stage is won: the tutorial level resets, the stage and
            // maxStage go up, rewards and the next monster are set up, and progress is saved
            // before the board refills.
            if (Piece.FindAll().Length > 0) update_action(new Action(act_damage_all_loop));
            else
            {
                //result
                //レベルアップ
                tutorial_level = 0;
                Player.stage++;
                if (Player.stage > Player.maxStage) Player.maxStage = Player.stage;
                Player.PushReward();
                Player.EncounterMonster();
                Player.ResetCoolDown();
                Player.Save();
                is_result_mode = false;
                update_action(new Action(act_pack_piece));
                FiveRocksUnity.FiveRocks.SetUserLevel(Player.stage);
            }
        }
    }

    public override void cancel_touch()
    {
        if (touched_piece)
        {
            // A piece that is still touching is reset and set idle; the reference is cleared
            // either way.
            if (touched_piece.isTouching)
            {
                touched_piece.ResetLightning();
                touched_piece.SetMode(PieceMode.Idle);
            }
            touched_piece = null;
        }
    }

    public void cancel_pre_zipping_pieces()
    {
        // Each previewed piece leaves its pre-zipping state before the list is set to null, which
        // marks that no preview is active.
        if ((object)pre_zipping_pieces != null)
        {
            foreach (Piece lv24 in pre_zipping_pieces)
            {
                lv24.CancelPreZipping();
            }
            pre_zipping_pieces = null;
        }
    }

    public void pack(int added_turn)
    {
        delete_connection(false);
        // Result mode takes priority; otherwise, when add_turn returns true the board is cleared
        // with act_delete_all, and if not it is packed.
        if (is_result_mode) update_action(new Action(act_collect_all));
        else if (add_turn(added_turn, added_turn)) update_action(new Action(act_delete_all));
        else update_action(new Action(act_pack_piece));
        touched_piece = null;
    }

    /// <summary>
    /// nums holds one stack count per group; the score is the sum of GameParam.Stack2Score over
    /// them, and the largest count is kept for the sword record.
    /// </summary>
    public void rec_score(Piece piece, List all_pieces, List nums)
    {
        int lv25 = 0;
        int lv26 = 0;
        foreach (object lv27 in nums)
        {
            int lv28 = (int)lv27;
            lv25 += GameParam.Stack2Score(lv28);
            if (lv28 > lv26) lv26 = lv28;
        }
        // Only experience pieces can set a new highNumber record, which is sent to every affected
        // piece.
        if (piece.isExp && lv25 > Player.highNumber)
        {
            Player.highNumber = lv25;
            notify(all_pieces, new Hash() { { "name", "HighNumber" }, { "num", lv25 } });
        }
        if (piece.isBox)
        {
            //simulation中はnotifyが出来ないので
            if (!is_result_mode) open_box(all_pieces, piece.boxGrade + 1, piece.piecePosition);
        }
        else if (piece.isSword)
        {
            if (lv26 > Player.highSwordStack) Player.highSwordStack = lv26;
            int lv29 = GameParam.AttackDamage(lv25, Player.atk);
            Achievement.SwordDamage(lv29);
            // Sword damage is counted for achievements even against a final monster, which is
            // never attacked here.
            if (!Player.monster.isFinal) attack_monster(all_pieces, lv25, lv29, piece.piecePosition);
            if (lv29 > (long)Player.highScore)
            {
                Player.highScore = (ulong)lv29;
                notify(all_pieces, new Hash() { { "name", "HighScore" }, { "score", lv29 } });
            }
        }
        else if (piece.isExp)
        {
            add_exp(all_pieces, piece.colorIndex - 1, lv25, piece.piecePosition);
            update_sword_zip_count();
            Achievement.CollectedExp(lv25);
        }
    }

    public void open_box(List all_pieces, int grade, Vector3 pos)
    {
        Utils.UtilsModule.puts("box grade => " + grade);
        // The drop pool is every unit except the starting unit, checked against the units the
        // player already owns; a unit drop is added to the player before the event goes out.
        List lv30 = new List(GameParam.UNITS_WITHOUT_INIT_UNIT);
        Hash lv31 = GameParam.DropItem(grade, lv30, new List(Player.allUnits.Keys));
        if (object.Equals(lv31["item"], "unit")) Player.InitUnit((string)lv31["name"]);
        notify(all_pieces, new Hash() { { "name", "BoxOpened" }, { "result", lv31 }, { "position", pos } });
        SoundEffector.Play("tbox_open");
    }

    public void attack_monster(List all_pieces, int score, int damage, Vector3 pos)
    {
        Utils.UtilsModule.puts("Player.atk => " + Player.atk);
        if (!is_result_mode)
        {
            // On stage 5, each third small stack (score 3 to 8) pushes a hint to stack instead.
            if (Player.stage == 5 && score >= 3 && score < 9)
            {
                tutorial_use_stack++;
                if (tutorial_use_stack % 3 == 0)
                {
                    PuzzleEvent.Push(new Hash { { "name", "TutorialUseStack" }, { "position", pos } });
                }
            }
            Monster lv32 = Player.monster;
            lv32.Damage(damage);
            notify(all_pieces, new Hash() { { "name", "MonsterDamage" }, { "damage", damage }, { "hp", lv32.hp }, { "has_heal", lv32.heal > 0 }, { "position", pos } });
            if (lv32.isDead)
            {
                Achievement.DestroyedMonster(lv32.name);
                Hash lv33 = new Hash { { "name", "MonsterDead" }, { "monster", lv32 }, { "stage", Player.stage } };
                // A monster's drop unit is granted only when the player does not have it yet, and
                // the result is attached to the MonsterDead event.
                if (!string.IsNullOrEmpty(lv32.dropUnit) && !Player.HasUnit(lv32.dropUnit))
                {
                    lv33["result"] = new Hash() { { "item", "unit" }, { "name", lv32.dropUnit } };
                    Player.InitUnit(lv32.dropUnit);
                }
                PuzzleEvent.Push(lv33);
                Player.RequestReview();
                // Setting result mode makes the next pack start the board clear-out.
                is_result_mode = true;
            }
        }
    }

    public void add_exp(List all_pieces, int slot, int score, Vector3 pos)
    {
        // An ExpAdded event is sent only when Player.AddExp returns true; the slot is the piece's
        // colorIndex minus one.
        if (Player.AddExp(slot, score))
        {
            notify(all_pieces, new Hash { { "name", "ExpAdded" }, { "slot", slot }, { "exp", score }, { "position", pos } });
        }
    }

    public void update_sword_zip_count()
    {
        int i = 0;
        Piece[] values = Piece.FindAll();
        // Only sword pieces with a zip count of 2 or more refresh their count text.
        for (int values_len = values.Length; i < values_len; i++)
            if (values[i].isSword && values[i].zipCount >= 2) values[i].update_zip_count_text();
    }

    public void stacked_event(List all_pieces, int zip_num, int old_zip_num, long zip_score, long old_zip_score, int bonus)
    {
        int lv34 = 0;
        // "all" is the sum of the zip counts of the absorbed pieces, while "num" and "old" are the
        // held piece's count after and before the zip.
        foreach (Piece lv35 in all_pieces) lv34 += lv35.zipCount;
        notify(all_pieces, new Hash() { { "name", "Stacked" }, { "num", zip_num }, { "old", old_zip_num }, { "bonus", bonus }, { "all", lv34 }, { "score", zip_score }, { "old_score", old_zip_score }, { "is_sword", touched_piece.isSword }, { "position", touched_piece.piecePosition } });
    }

    public void notify(List pieces, Hash @params)
    {
        // The same hash is stored on every piece as a side effect and then pushed once as a global
        // event.
        foreach (Piece lv36 in pieces)
        {
            lv36.AddSideEffect(@params);
        }
        PuzzleEvent.Push(@params);
    }

    public void tutorial_use_tap_event()
    {
        // On stage 1, every fifth stack pushes the tap tutorial hint.
        if (Player.stage == 1)
        {
            tutorial_use_tap++;
            if (tutorial_use_tap % 5 == 0)
            {
                PuzzleEvent.Push(new Hash { { "name", "TutorialUseTap" }, { "position", touched_piece.piecePosition } });
            }
        }
    }

    public void find_connection()
    {
        // Hints run only outside the tutorial, at most once every 5 s, and not while some piece is
        // already shining.
        if (tutorial_level > 0) return;
        flash_timer += BaconMonoBehaviour.dt;
        if (flash_timer <= 5) return;
        flash_timer = 0;
        if (has_shining_piece()) return;
        List lv37 = is_exit_connection();
        // A connection found by is_exit_connection flashes its pieces; if none is found, the help
        // button is flashed instead.
        if ((object)lv37 != null)
        {
            foreach (Piece lv38 in lv37) lv38.Flash();
        }
        else
        {
            //お助けボタン
            PuzzleEvent.Push(new Hash() { { "name", "FlashUpButton" } });
        }
    }

    public bool has_shining_piece()
    {
        IEnumerable lv39 = Builtins.reversed(Piece.FindAll());
        foreach (Piece lv40 in lv39)
        {
            // Returns at the first shining piece found, walking FindAll from the end.
            if (lv40.isShining) return true;
        }
        return false;
    }

    public void piece_sound(Piece piece)
    {
        if (piece.isSword)
        {
            // Collecting a sword raises the tutorial to level 4, and a killing blow stops the
            // music before the heavier attack sound.
            tutorial_levelup(4);
            if (Player.monster.isDead)
            {
                BgmEffector.Stop();
                SoundEffector.Play("p_attack2");
            }
            else SoundEffector.Play("p_attack");
        }
        else SoundEffector.Play("p_fall");
    }

    private static IEnumerable<int> zip_counts(List pieces)
    {
        // Yields each piece's zipCount lazily, in list order.
        foreach (Piece piece in pieces) yield return piece.zipCount;
    }
}
