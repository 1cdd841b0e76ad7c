using System;
using UnityEngine;

/// <summary>
/// A tappable widget: a click runs clickHandler, with its sound, only while touchEnabled.
/// </summary>
[Serializable]
public class Button : MonoBehaviour {
  public CompilerGenerated.jo clickHandler;
  public bool touchEnabled = true;
  public string se;

  public void OnClick() {
    if (!touchEnabled) return;
    if (!string.IsNullOrEmpty(se)) SoundEffector.Play(se);
    if (clickHandler != null) clickHandler();
  }
}
