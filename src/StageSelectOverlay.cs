/*
 * Lists every stage after index 0 as a cell and scrolls to the player's current stage. In normal
 * mode, cells are buttons and a close footer is added. In progress mode, touch is off and the last
 * cleared stage plays its clear effect. The next stage plays its unlock effect, the list eases
 * toward it, and the overlay closes after three seconds.
 */
using System;
using System.Text;

using Boo.Lang;
using BooE = Boo.Lang.Runtime.DynamicDispatching.ExtensionRegistry;
using BooM = Boo.Lang.Runtime.RuntimeServices;

using UnityEngine;



[Serializable]
public class StageSelectOverlay : OverlayBase {
  protected bool is_progress_mode;
  protected float progress_scroll;
  protected float progress_dt;
  protected bool to_be_close;

  public override void Prepare() {
    header(make_label(I18NModule._("JOURNEY")));

    float cells_height_up_to_current_stage = 0;

    foreach (object[] pair in Builtins.enumerate(GameEnv.masterStages))
    {
      int        index;
      Hash stage;
      StageSelectCell cell;

      index = BooM.UnboxInt32(pair[0]);
      stage = (Hash) BooM.Coerce(pair[1], typeof(Hash));

      if (index > 0) {
        add(cell = make(index, stage));
        // Only cells after the fourth count: with Player.stage 7 and cells 5 to 7 of heights 1, 1
        // and 2, the scroll becomes 4 × 128 = 512.
        if (index > 4 && index <= Player.stage)
          cells_height_up_to_current_stage += cell.cellHeight;

        if (is_progress_mode && index == Player.maxStage + 1)
          progress_scroll += (cell.cellHeight * 128f);
      }
    }

    if (!is_progress_mode)
      footer(make_close());

    if (cells_height_up_to_current_stage > 0) {
      scrollAmount = cells_height_up_to_current_stage * 128;
      layout(false);
    }

    if (is_progress_mode) {
      progress_scroll += (cells_height_up_to_current_stage * 128f);

      Invoke("do_close", 3);
    }
  }

  public StageSelectCell make(int i, Hash stage) {
    bool isRPGStage       = (i <= Player.maxStage);
    bool shouldClearEffect             = (i < Player.maxStage);
    bool isCurrentStage   = (i == Player.stage);

    StageSelectCell cell;
    if (BooM.ToBool(stage["is_boss"]))
         cell = this.make<StageSelectBossCell>().Stage(stage);
    else cell = this.make<StageSelectNormalCell>();

    // Current comes last so its color overrides the one Locked chose.
    cell.StageNumber(i).Locked(!isRPGStage).Cleared(shouldClearEffect).Current(isCurrentStage);

    if (is_progress_mode) {
      cell.gameObject.AsButton().touchEnabled = false;
      // The stage after maxStage was locked above, which hid its check and line; UnlockEffect
      // reactivates them.
      if (i == Player.maxStage)     cell.ClearEffect();
      if (i == Player.maxStage + 1) cell.UnlockEffect();
    } else
      cell.ClickHandler(delegate {
        if (i == Player.stage)
          PresentMessage(I18NModule._("You are here."));

        else if (isRPGStage)
          PresentConfirm(I18NModule._("Are you sure to want to go to Stage %0?\n\n*Tiles will be reset.",  new StringBuilder().Append(i).ToString())).ConfirmHandler(delegate(ConfirmOverlay o, bool positive) {
            if (positive) {
              // After resetting, the AutoLogin scene is loaded; the confirm overlay is closed
              // whatever the answer.
              Player.ResetStage(i);
              Application.LoadLevel("AutoLogin");
            }
            o.Close();
          } );

        else
          PresentMessage(I18NModule._("Stage %0 is locked.",  new StringBuilder().Append(i).ToString()));

      } );

    return cell;
  }

  public void do_close() {
    // Set before Close so Update stops moving the scroll while the overlay closes.
    to_be_close = true;
    Close();
  }

  public override void Update() {
    base.Update();

    if (is_progress_mode && !to_be_close) {
      progress_dt += Time.deltaTime;

      // Waits 1.45 seconds, then moves 28% of the remaining distance each frame: from 512 toward
      // 768 the next value is 583.68.
      if (progress_dt >= 1.45f) {
        scrollAmount = scrollAmount + (progress_scroll - scrollAmount) * 0.28f;
        layout(false);
      }
    }
  }

  public StageSelectOverlay ProgressMode() {
    is_progress_mode = true;
    return this;
  }
}
