using System;
using UnityEngine;

/// <summary>
/// Plays the sound effects (Resources sound/ses/&lt;name&gt;) through the AudioSource of one
/// "SoundEffector" object, made on first use. A missing clip plays as null, which sounds nothing.
/// </summary>
[Serializable]
public class SoundEffector : MonoBehaviour {
  public static bool isMute;
  protected static SoundEffector instance;

  public static void Play(string se) {
    if (isMute) return;
    AudioClip clip = Resources.Load("sound/ses/" + se) as AudioClip;
    if (!instance) {
      GameObject g = new GameObject("SoundEffector");
      DontDestroyOnLoad(g);
      g.AddComponent<AudioSource>();
      instance = g.AddComponent<SoundEffector>();
    }
    instance.audio.clip = clip;
    instance.audio.Play();
  }
}
