/*
 * Localizes the confirm control's Label on start. Lightning writes the given count into its
 * Lightning child label as plain digits.
 */
using System;
using System.Text;
using UnityEngine;
using System.Runtime.InteropServices;


[Serializable]
public class UseSkillConfirm:MenuMonoBehaviour{
  public void Start(){
    var self=this;

    self.GetChild("Label").GetComponent<UILabel>().text=I18NModule._("Use the skill");
  }

  public void Lightning(int l){
    var self=this;

    self.GetChild("Lightning").GetComponent<UILabel>().text=new StringBuilder(l.ToString()).ToString();
  }
}
