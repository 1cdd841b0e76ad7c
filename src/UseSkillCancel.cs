/*
 * Sets the cancel control's child Label to the localized Cancel text when it starts.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;


[Serializable]
public class UseSkillCancel:MenuMonoBehaviour{
  public void Start(){
    var self=this;

    self.GetChild("Label").GetComponent<UILabel>().text=I18NModule._("Cancel");
  }
}
