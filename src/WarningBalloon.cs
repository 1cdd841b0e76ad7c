/*
 * A bobbing warning balloon. Awake fills its label with a random localized exclamation, and Start
 * records the rest position and starts move. move bobs the balloon 12 units up and back m times,
 * fades it out, keeps it hidden for 6 s, fades it back in and repeats with 2 bobs per cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.InteropServices;


[Serializable]
public class WarningBalloon:MenuMonoBehaviour{
  /// <summary>
  /// Static, so all balloons share it; it is filled only on the first Awake.
  /// </summary>
  [NonSerialized] static protected List<string> SOUNDS;

  protected Vector3 p;
  protected int n;
  protected int m=6;

  public void Awake(){
    var self=this;

    if(SOUNDS==null)SOUNDS=new List<string>(new[]{
      I18NModule._("Hey"),
      I18NModule._("Wow"),
      I18NModule._("OMG"),
      I18NModule._("Oh"),
      I18NModule._("Oops"),
    });

    var label=self.GetChild("Label").GetComponent<UILabel>();
    label.spacingY=4;
    label.text=I18NModule._("WARNING!\n%0, \"UP\" will break me",new object[]{SOUNDS[(int)Mathf.Floor(UnityEngine.Random.Range(0,(float)SOUNDS.Count))]});
  }

  public void Start(){
    var self=this;

    p=transform.localPosition;

    self.start_move();
  }

  public void start_move(){
    var self=this;

    n=0;
    self.move();
  }

  public void move(){
    // n counts bobs. The first cycle makes 6, and each later cycle makes 2 because m is set to 2
    // before start_move resets n.
    if((n++)<m)AnimateAndThen(EaseInSine(TweenY(gameObject,0.3f,p.y+12f)),true,()=>{
      AnimateAndThen(EaseOutSine(TweenY(gameObject,0.3f,p.y)),true,()=>{
        this.move();
      });
    });
    else AnimateAndThen(EaseInOutSine(TweenA(gameObject,0.3f,0)),true,()=>{
      AnimateAndThen(Delay(EaseInOutSine(TweenA(gameObject,0.3f,1)),6f),true,()=>{
        this.m=2;
        this.start_move();
      });
    });
  }
}
