/*
 * A single firework spark. Initialize places, scales and tints it once. Each frame it then moves
 * by its velocity under a constant downward pull, and after half a second it shrinks until it
 * destroys itself.
 */
using System;
using UnityEngine;


[Serializable]
public class PuzzleCongratulationsFireworks:MenuMonoBehaviour{
  protected float elapsed_time;
  protected Vector3 velocity;
  protected float scale;

  public void Initialize(Vector3 p,Vector3 v,float s,Color color){
    velocity=v;
    scale=s;

    transform.localPosition=p;
    transform.localScale=new Vector3(scale,scale,0);

    var c=Brightness(color,102);

    Animate(TweenC(gameObject,1f,color),false);
    TweenC(gameObject,0.15f+UnityEngine.Random.Range(0,0.1f),c);
  }

  public void Update(){
    var delta=Time.deltaTime;

    elapsed_time+=delta;

    transform.localPosition=transform.localPosition+(velocity*delta);
    // Gravity is 784 units per second squared, and the position is advanced before the velocity
    // changes.
    velocity+=new Vector3(0,-784,0)*delta;

    if(elapsed_time>=0.5f){
      scale-=delta*2f;
      transform.localScale=new Vector3(scale,scale,0);

      // Scale drops by 2 per second, so a spark that starts at 0.3 lasts about 0.15 s past the 0.5
      // s mark.
      if(scale<=0.01f)Destroy(gameObject);
    }
  }
}
