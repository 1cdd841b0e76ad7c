using System;
using UnityEngine;

/// <summary>
/// The FetchPointBack scene's own component: fetches the player's points back from the offer wall,
/// converts whole lightnings' worth, and returns to the Menu scene, which hands the reward on.
/// </summary>
[Serializable]
public class FetchPointBack : MenuMonoBehaviour {
  public override void Start() {
    TapjoyUtil.instance.GetTapPoints(points_handler);
  }

  public void points_handler(int points) {
    // -1: the fetch failed, and the saved count stays.
    if (points >= 0) SaveData.tapPoints = points;
    TapjoyUtil.instance.ConvertAllTapPointsToLightning();
    Application.LoadLevel("Menu");
  }
}
