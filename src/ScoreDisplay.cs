/*
 * A floating score popup. Awake caches its two labels, then Initialize sets the number with
 * thousands separators and the detail text, pops the popup in from zero scale and shrinks it away
 * before destroying it.
 */
using System;
using UnityEngine;


[Serializable]
public class ScoreDisplay:MenuMonoBehaviour{
  protected GameObject number;
  protected UILabel number_label;
  protected GameObject detail;
  protected UILabel detail_label;

  public void Awake(){
    var self=this;
    number=self.GetChild("ScoreNumber");
    number_label=number.GetComponent<UILabel>();

    detail=self.GetChild("ScoreDetail");
    detail_label=detail.GetComponent<UILabel>();
  }

  /// <summary>
  /// Total life is about 0.075 + 0.2 + 0.4 + 0.3, roughly 0.98 s. Awake must have run first so the
  /// labels are cached.
  /// </summary>
  public void Initialize(long n,string detail,Vector3 p){
    number_label.text=string.Format("{0:#,0}",n);
    detail_label.text=detail;
    transform.localPosition=p;

    transform.localScale=new Vector3(0,0,1);

    AnimateAndThen(
      Delay(EaseOutBack(TweenS(gameObject,0.2f,1)),0.075f),
      true,()=>{
      AnimateAndThen(Delay(EaseInBack(TweenS(gameObject,0.3f,0)),0.4f),true,()=>{
        Destroy(gameObject);
      });
    });
  }
}
