/*
 * A Unity component whose only logic is PublicMethod calling private_method with true, which
 * prints messages chosen by the flag and by private_value; Start and Update are empty.
 */
using System;
using UnityEngine;
[Serializable]
public class CodingRuleBoo : UnityEngine.MonoBehaviour
{
[NonSerialized]
public static int publicStaticValue;
[NonSerialized]
protected static int staticValue;
public int publicValue = 0;
protected int private_value = 0;
protected int getter_value = 0;
protected int setter_value = 0;
public int getterValue
{
get
{
	return getter_value;
}
}
public int set_setterValue(object value)
{
return setter_value;
}
public void PublicMethod()
{
private_method(true);
}
public void Start()
{
}
public void Update()
{
}
private void private_method(bool flag)
{
// The else branch and the !flag check both print the false message, so a false flag prints it
// twice, while true prints one line.
if (flag)
{
UnityEngine.MonoBehaviour.print("flag == true");
}
else
{
UnityEngine.MonoBehaviour.print("flag == false");
}
if (!flag)
{
UnityEngine.MonoBehaviour.print("flag == false");
}
if (private_value == 0)
{
UnityEngine.MonoBehaviour.print("private_value == 0");
}
if (private_value != 0)
{
UnityEngine.MonoBehaviour.print("private_value != 0");
}
}
#region Generated members
public CodingRuleBoo() : base()
{
}
static CodingRuleBoo()
{
}
#endregion
}
