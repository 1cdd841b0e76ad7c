using System;
using strange.extensions.mediation.impl;
using UnityEngine;
using System.Runtime.InteropServices;

using GameConfig=GlobalElement.GameConfigManager;
using GameDataIndex=GlobalElement.GameDataIndex;
using GlobalConfig=GlobalElement.GlobalConfigHelper;
using Spine;

[Serializable]
public class UseSkillCancel:MenuMonoBehaviour{
  /// <summary>
  /// Sets the localized caption once when the button becomes active.
  /// </summary>
  public void Start(){
    var self=this;

    self.GetChild("Label").GetComponent<UILabel>().text=I18NModule._("Cancel");
  }
}
