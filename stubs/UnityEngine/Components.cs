// Stand-in for UnityEngine's built-in components Camera (orthographic screen/world mapping), AudioSource (play state,
// no sound) and TextMesh (text state, no drawing).
namespace UnityEngine {
  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
  public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

  public class Camera : Behaviour {
    public float orthographicSize = 5;
    public Rect rect = new Rect(0, 0, 1, 1);   // viewport, 0..1 of the screen

    // Screen pixels to world units through the viewport rect; z is the distance in front of the camera.
    public Vector3 ScreenToWorldPoint(Vector3 p) {
      float pw = rect.width * Screen.width, ph = rect.height * Screen.height;
      float u = (p.x - rect.x * Screen.width) / pw * 2 - 1, v = (p.y - rect.y * Screen.height) / ph * 2 - 1;
      return transform.position + transform.rotation * new Vector3(u * orthographicSize * pw / ph, v * orthographicSize, p.z);
    }
    public Vector3 WorldToScreenPoint(Vector3 p) {
      float pw = rect.width * Screen.width, ph = rect.height * Screen.height;
      Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
      return new Vector3((l.x / (orthographicSize * pw / ph) + 1) / 2 * pw + rect.x * Screen.width,
        (l.y / orthographicSize + 1) / 2 * ph + rect.y * Screen.height, l.z);
    }
  }

  public class AudioSource : Behaviour, IDescribe {
    public AudioClip clip;
    public float volume = 1;
    public bool isPlaying { get; private set; }
    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }
    public string Describe() { return (clip ? clip.name : "no clip") + (isPlaying ? " playing" : "") + " vol " + volume; }
  }

  public class TextMesh : Component, IDescribe {
    public string text = "";
    public int fontSize;
    public TextAnchor anchor;
    public FontStyle fontStyle;
    public Color color = Color.white;
    public string Describe() { return "\"" + text + "\""; }
  }
}
