/*
 * A short-lived sword spark. It appears at a random point 40 units from p, then spins and grows to
 * scale s after a delay staggered by n. It then flies to the point returned by d and shrinks
 * before destroying itself.
 */
using System;
using UnityEngine;


[Serializable]
public class SwordParticle:MenuMonoBehaviour{
  public void Initialize(float n,Vector3 p,Func<Vector2> d,float s){
    var a=UnityEngine.Random.Range(0,360f);
    var b=UnityEngine.Random.Range(0,Mathf.PI*2);
    var r=40f;

    var x=p.x+(r*Mathf.Cos(b));
    var y=p.y+(r*Mathf.Sin(b));

    transform.localPosition=new Vector3(x,y,0);
    transform.localScale=Vector3.zero;
    transform.localRotation=Quaternion.Euler(0,0,a);

    // The start delay grows by 0.05 s per unit of n, so n = 3 starts at 0.12 + 0.15 = 0.27 s.
    EaseOutExpo(
      Delay(TweenR(gameObject,0.1f+UnityEngine.Random.Range(0,0.05f),a+(RandomAbs(180f,360f))),0.12f+0.05f*n));

    AnimateAndThen(
      EaseOutBack(Delay(TweenS(gameObject,0.1f+UnityEngine.Random.Range(0,0.05f),s),0.12f+0.05f*n)),
      true,()=>{
        var e=0.3f+UnityEngine.Random.Range(0,0.05f);

        EaseInSine(
          Delay(TweenS(gameObject,0.1f,0),e-0.1f));

        // d is evaluated when the flight starts, not in Initialize. The shrink begins 0.1 s before
        // the flight ends, so both finish together at e.
        AnimateAndThen(EaseInCubic(TweenP(gameObject,e,d().x,d().y)),true,()=>{
          Destroy(gameObject);
        });
      });
  }
}
