/*
 * A lightning bolt sprite stretched between two points. Initialize anchors it at the point to,
 * scales its height to the distance and rotates it toward p with zero width. After the delay, a
 * short width pulse plays and the bolt collapses and destroys itself.
 */
using System;
using UnityEngine;


[Serializable]
public class Thunderbolt:MenuMonoBehaviour{
  public void Initialize(Vector3 p,Vector3 to,float delay){
    var distance=(to-p).magnitude;
    // Adding 270 degrees to the p-to-to angle turns the sprite's local +y axis along that
    // direction.
    var rotation=Mathf.Atan2(to.y-p.y,to.x-p.x)/Mathf.PI*180f+270f;

    transform.localPosition=to;
    // A y scale of 1 spans 1024 units, so a distance of 512 gives 0.5. Zero width keeps the bolt
    // invisible until start_animation.
    transform.localScale=new Vector3(0,distance/1024f,1);
    transform.localRotation=Quaternion.Euler(0,0,rotation);

    Invoke("start_animation",delay);
  }

  public void start_animation(){
    var scale=0.5f;

    transform.localScale=new Vector3(scale,transform.localScale.y,transform.localScale.z);

    AnimateAndThen(
      EaseOutExpo(TweenSX(gameObject,0.03f,0.75f)),
      true,()=>{
        AnimateAndThen(
          EaseOutElastic(TweenSX(gameObject,0.06f,0.5f)),
          true,()=>{
            AnimateAndThen(
              EaseOutSine(TweenSY(gameObject,0.06f,0)),
              true,()=>{
                Destroy(gameObject);
              });
          });
      });
  }
}
