/*
 * Shows the stage-cleared overlay. The caller sets stageNumber and monster through the chained
 * StageNumber and Monster setters, and Prepare then fills the labels from them and the player's
 * high score. show_children slides the widgets in on staggered delays, then starts two
 * self-repeating loops driven by Invoke: the monster's tilt-and-rise motion and bursts of
 * fireworks. Update jitters the monster sideways while it rises and rewrites the turn title from
 * the rank fields. The share and continue buttons route to share_click_handler and
 * close_click_handler, and hide_children fades everything out.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Runtime.InteropServices;


[Serializable]
public class PuzzleCongratulationsOverlay:PuzzleOverlayBase{
  public int stageNumber;
  public Monster monster;

  protected GameObject fireworks_prefab;
  protected GameObject panel;
  protected GameObject unit_layer_g;
  protected SimpleUnitLayer unit_layer;
  protected GameObject monster_name;
  protected UILabel monster_name_label;
  protected GameObject monster_image;
  protected UITexture monster_image_texture;
  protected GameObject high_score;
  protected GameObject high_score_title;
  protected GameObject high_score_mark;
  protected GameObject turn_record;
  protected UILabel turn_record_label;
  protected GameObject turn_record_title;
  protected UILabel turn_record_title_label;
  protected GameObject turn_record_mark;
  protected bool turn_record_active;
  protected int turn_record_rank;
  protected int turn_record_best;

  protected bool monster_rising;
  protected float monster_rising_time;

  protected OverlayButtonCell share;

  /// <summary>
  /// Caches the spark prefab and the child widgets under Panel once, so that Prepare, show_children
  /// and Update can use them without further lookups.
  /// </summary>
  public override void Awake(){
    var self=this;

    base.Awake();

    fireworks_prefab=(GameObject)Resources.Load("menu/prefab/PuzzleCongratulationsFireworks");

    panel=self.GetChild("Panel");
    unit_layer_g=GetChild(panel,"SimpleUnitLayer");
    unit_layer=unit_layer_g.GetComponent<SimpleUnitLayer>();
    monster_name=GetChild(panel,"MonsterName");
    monster_name_label=monster_name.GetComponent<UILabel>();

    monster_image=GetChild(panel,"MonsterImage");
    monster_image_texture=monster_image.GetComponent<UITexture>();

    high_score=GetChild(panel,"HighScore");
    high_score_title=GetChild(panel,"HighScoreTitle");
    high_score_mark=GetChild(panel,"MarkGameCenter");

    turn_record=GetChild(panel,"TurnRecord");
    turn_record_label=turn_record.GetComponent<UILabel>();
    turn_record_title=GetChild(panel,"TurnRecordTitle");
    turn_record_title_label=turn_record_title.GetComponent<UILabel>();
    turn_record_mark=GetChild(panel,"MarkGameCenterTurn");
  }

  /// <summary>
  /// Needs monster to be set, since its name and leaderboard id are read unconditionally. A
  /// stageNumber of 0 or less shows the opening-chapter text instead of the destroyed-stage line.
  /// </summary>
  public override void Prepare(){
    var self=this;

    title.GetComponent<UILabel>().text=I18NModule._("CONGRATULATIONS!");

    high_score_title.GetComponent<UILabel>().text=I18NModule._("HIGH SCORE");
    high_score.GetComponent<UILabel>().text=string.Format("{0:#,0}",Player.highScore);

    if(stageNumber>0)monster_name_label.text=I18NModule._("Destroyed Stage %0 : %1",new object[]{new StringBuilder(stageNumber.ToString()).ToString(),monster.localizedName});
    else monster_name_label.text=I18NModule._("The Beginning of Adventure");

    monster_image_texture.mainTexture=(Texture)LoadCharacterTexture(monster.name);

    // The turn record row appears only when the monster has a leaderboard id. Otherwise its three
    // widgets are hidden and turn_record_active stays false, so show_children, hide_children and
    // Update skip them.
    if(!string.IsNullOrEmpty(monster.leaderBoardId)){
      turn_record_active=true;
      // The displayed count is totalTurn + 1, and Update uses the same + 1 when it compares
      // against the best record.
      turn_record_label.text=string.Format("{0:#,0}",monster.totalTurn+1);
      self.load_rank();
    }else{
      SetWidgetActive(turn_record,false);
      SetWidgetActive(turn_record_title,false);
      SetWidgetActive(turn_record_mark,false);
    }
  }

  /// <summary>
  /// Fixed at 0.8, the same length as the monster image's scale-in in show_children.
  /// </summary>
  public override float titleDelay{
    get{
      return 0.8f;
    }
  }

  /// <summary>
  /// Entrances are staggered: monster at 0.2 s, name at 0.5 s, high-score row at 0.6 to 0.7 s, turn
  /// row at 0.65 to 0.75 s, buttons at 0.8 to 0.85 s. The score rows slide in from 640 units right
  /// of their resting x, so high_score moves from 740 to 100, while the name enters from -640.
  /// </summary>
  public override void show_children(bool animated){
    var W=640f;
    var H=196f;
    var self=this;

    AnimateAndThen(
      EaseOutElastic(Delay(FromS(TweenS(monster_image,0.8f,1),0),0.2f)),
      animated,()=>{
      this.start_monster_motion();
      unit_layer.NotifyCongratulations();
    });

    Animate(
      EaseOutCubic(Delay(FromX(TweenX(monster_name,0.3f,0),-640),0.5f)),
      animated);

    Animate(
      EaseOutCubic(Delay(FromX(TweenX(high_score,0.3f,100),640+100),0.6f)),
      animated);

    Animate(
      EaseOutCubic(Delay(FromX(TweenX(high_score_title,0.3f,100),640+100),0.6f)),
      animated);

    Animate(
      EaseOutCubic(Delay(FromX(TweenX(high_score_mark,0.3f,290),640+290),0.7f)),
      animated);

    if(turn_record_active){
      Animate(
        EaseOutCubic(Delay(FromX(TweenX(turn_record,0.3f,100),640+100),0.65f)),
        animated);

      Animate(
        EaseOutCubic(Delay(FromX(TweenX(turn_record_title,0.3f,100),640+100),0.65f)),
        animated);

      Animate(
        EaseOutCubic(Delay(FromX(TweenX(turn_record_mark,0.3f,290),640+290),0.75f)),
        animated);
    }

    unit_layer.Create();
    if(animated)unit_layer.NotifyShow(0.5f);

    share=self.show_button_at(1.25f,animated,0.8f)
      .LabelText(I18NModule._("share"))
      .ClickHandler(delegate{
        share_click_handler();
      });

    // The share button is resized to 640 by 196 after show_button_at creates it.
    share.GetComponent<UIWidget>().SetDimensions((int)W,(int)H);

    self.show_close(animated,0.85f)
      .LabelText(I18NModule._("continue"))
      .ClickHandler(delegate{
        close_click_handler();
      });

    // Starts the fireworks loop with an extra 1 s delay; make_fireworks reschedules itself each
    // time, so bursts keep repeating.
    self.start_fireworks(1);
    SoundEffector.Play("congratulations");
  }

  /// <summary>
  /// Mirrors show_children: the monster shrinks out, the text rows fade from alpha 1 to 0 after
  /// 0.04 s, the unit layer fades after 0.05 s, and both buttons are hidden.
  /// </summary>
  public override void hide_children(bool animated){
    var self=this;

    Animate(
      EaseInBack(TweenS(monster_image,0.3f,0)),
      animated);

    Animate(
      Delay(EaseOutSine(FromA(TweenA(monster_name,0.3f,0),1)),0.04f),
      animated);

    Animate(
      Delay(EaseOutSine(FromA(TweenA(high_score,0.3f,0),1)),0.04f),
      animated);

    Animate(
      Delay(EaseOutSine(FromA(TweenA(high_score_title,0.3f,0),1)),0.04f),
      animated);

    Animate(
      Delay(EaseOutSine(FromA(TweenA(high_score_mark,0.3f,0),1)),0.04f),
      animated);

    if(turn_record_active){
      Animate(
        Delay(EaseOutSine(FromA(TweenA(turn_record,0.3f,0),1)),0.04f),
        animated);

      Animate(
        Delay(EaseOutSine(FromA(TweenA(turn_record_title,0.3f,0),1)),0.04f),
        animated);

      Animate(
        Delay(EaseOutSine(FromA(TweenA(turn_record_mark,0.3f,0),1)),0.04f),
        animated);
    }

    Animate(
      Delay(EaseOutSine(FromA(TweenA(unit_layer_g,0.3f,0),1)),0.05f),
      animated);

    self.hide_button(share,animated,0.06f);
    self.hide_close(animated,0.05f);
  }

  /// <summary>
  /// Waits a random 0.5 to 1.5 s before the next motion; monster_motion calls this again at its
  /// end, which forms a repeating loop.
  /// </summary>
  public void start_monster_motion(){
    Invoke("monster_motion",0.5f+UnityEngine.Random.Range(0,1f));
  }

  /// <summary>
  /// Runs two chains at once: a tilt to 1.05·r that eases back through r/2 to r, and a 64-unit rise
  /// followed by a bounce back down. Both chains are stretched by the same random kdelay, so they
  /// end at about 3.18 + kdelay s and 3.2 + kdelay s.
  /// </summary>
  public void monster_motion(){
    var self=this;
    var kdelay=UnityEngine.Random.Range(0,0.5f);
    // eulerAngles.z lies in [0, 360), so r lies in [-360, 0).
    var r=monster_image.transform.localRotation.eulerAngles.z-360f;

    AnimateAndThen(
      EaseNone(FromR(TweenR(monster_image,0.3f,r*1.05f),r)),
      true,()=>{
        AnimateAndThen(
          EaseOutSine(FromR(TweenR(monster_image,2.7f+kdelay,r/2),r*1.05f)),
          true,()=>{
            EaseOutSine(FromR(TweenR(monster_image,0.18f,r),r/2));
          });
      });

    // oy is captured before the rise, so the bounce returns the image to the height it had when
    // this motion began.
    var oy=monster_image.transform.localPosition.y;

    // While monster_rising is set, Update jitters x. It is cleared before the bounce, so x snaps
    // back to 0.
    monster_rising=true;
    monster_rising_time=0;

    AnimateAndThen(
      EaseNone(TweenY(monster_image,3f+kdelay,oy+64f)),
      true,()=>{
        this.monster_rising=false;

        AnimateAndThen(
          EaseOutBounce(TweenY(this.monster_image,0.2f,oy)),
          true,()=>{
            this.start_monster_motion();
          });
      });
  }

  /// <summary>
  /// While rising, x is re-randomized within [-5, 5] every 0.06 s (about 16 times a second) rather
  /// than every frame; otherwise x is pinned at 0.
  /// </summary>
  public void Update(){
    if(monster_rising){
      monster_rising_time+=Time.deltaTime;

      if(monster_rising_time>=0.06f){
        monster_rising_time=0;

        var x=UnityEngine.Random.Range(-5f,5f);

        monster_image.transform.localPosition=new Vector3(x,monster_image.transform.localPosition.y,monster_image.transform.localPosition.z);
      }
    }else monster_image.transform.localPosition=new Vector3(0,monster_image.transform.localPosition.y,monster_image.transform.localPosition.z);

    // The turn title is rebuilt every frame from turn_record_rank and turn_record_best. Rank 0
    // shows plain TURN. A positive best below this run's turn count adds the best and the rank, so
    // best 12 with 15 turns at rank 3 shows BEST:12 #3. Otherwise only the rank is shown.
    if(turn_record_active){
      if(turn_record_rank==0)turn_record_title_label.text=I18NModule._("TURN");
      else if(turn_record_best>0 && turn_record_best<monster.totalTurn+1)turn_record_title_label.text=I18NModule._("TURN (BEST:%0 #%1)",new object[]{string.Format("{0:#,0}",turn_record_best),string.Format("{0:#,0}",turn_record_rank)});
      else turn_record_title_label.text=I18NModule._("TURN (#%0)",new object[]{string.Format("{0:#,0}",turn_record_rank)});
    }
  }

  public void start_fireworks(){
    start_fireworks(0);
  }

  /// <summary>
  /// Schedules the next burst after delay plus a random 0.1 to 0.6 s; the parameterless overload
  /// adds no extra delay.
  /// </summary>
  public void start_fireworks(float delay){
    Invoke("make_fireworks",delay+0.1f+UnityEngine.Random.Range(0,0.5f));
  }

  /// <summary>
  /// Each call spawns two bursts. Half the time a burst takes a random color from the monster's
  /// COLORS entry, or from DEFAULT_COLORS when there is none; otherwise it uses a fixed near-white.
  /// A burst has 8 to 16 sparks, a start x in [-300, 300] and y in [-100, 400], a radius step of 12
  /// to 24, a speed of 300 to 600 and a scale of 0.2 to 0.4.
  /// </summary>
  public void make_fireworks(){
    for(var i=0;i<2;i++){
      Color mainColor;

      if(UnityEngine.Random.Range(0,2f)<1){
        var colors=((Hashtable)BrokenMonsterPiece.COLORS)[monster.name] as Boo.Lang.List;
        if(colors==null)colors=BrokenMonsterPiece.DEFAULT_COLORS;

        var colorIndex=UnityEngine.Random.Range(0,(float)colors.Count);
        mainColor=RGB(Boo.Lang.Runtime.RuntimeServices.UnboxUInt32(colors[(int)colorIndex]));
      }else mainColor=RGB(0xEEEEEEu);

      var ni=Mathf.Floor(UnityEngine.Random.Range(8f,16f));
      var ox=UnityEngine.Random.Range(-300f,300f);
      var oy=UnityEngine.Random.Range(-100f,400f);
      var nr=UnityEngine.Random.Range(12f,24f);
      var nv=UnityEngine.Random.Range(300f,600f);
      var ns=UnityEngine.Random.Range(0.2f,0.4f);

      for(var j=0;j<(int)ni;j++){
        // Sparks are spread evenly by angle, for example 45 degrees apart with 8 sparks. Start
        // points accumulate on ox and oy, so they trace a polygon, while each velocity points
        // outward along the spark's own angle.
        var rad=(Mathf.PI*2)/ni*j;

        ox+=nr*Mathf.Cos(rad);
        oy+=nr*Mathf.Sin(rad);

        var nx=nv*Mathf.Cos(rad);
        var ny=nv*Mathf.Sin(rad);

        var f=(GameObject)Instantiate(fireworks_prefab);
        // Parenting to the overlay places the spark's local position in the overlay's space.
        f.transform.parent=transform;
        f.GetComponent<PuzzleCongratulationsFireworks>().Initialize(new Vector3(ox,oy,0),new Vector3(nx,ny,0),ns,mainColor);
      }
    }

    start_fireworks();
  }

  /// <summary>
  /// When the current stage is nonzero and equals maxStage, the stage select overlay opens in
  /// progress mode first, and this overlay closes only when that one closes. Otherwise it closes at
  /// once.
  /// </summary>
  public void close_click_handler(){
    if(Player.stage!=0 && Player.stage==Player.maxStage)PresentOverlay<StageSelectOverlay>(o=>o.ProgressMode()).closeHandler=delegate{
      Close();
    }; else Close();
  }

  public void share_click_handler(){
    var self=this;

    // Records the first-share achievement before sharing; the message follows the same
    // stage-number check as Prepare.
    Achievement.FirstShare("cleared_a_stage");

    if(stageNumber>0)self.Share(I18NModule._("I destroyed Stage %0 : %1 in @playMUJO! #mujo",new object[]{new StringBuilder(stageNumber.ToString()).ToString(),monster.localizedName}));
    else self.Share(I18NModule._("The Beginning of Adventure on @playMUJO #mujo"));
  }

  public void load_rank(){
  }

  /// <summary>
  /// Chainable setters that return this; both must run before Prepare, which reads the values they
  /// set.
  /// </summary>
  public PuzzleCongratulationsOverlay StageNumber(int sn){
    stageNumber=sn;
    return this;
  }

  public PuzzleCongratulationsOverlay Monster(Monster m){
    monster=m;
    return this;
  }
}
