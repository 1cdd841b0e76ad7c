/*
 * Static helpers: thin wrappers over Mathf and UnityEngine.Random, logging through Util.UtilModule
 * with p and error writing objects as JSON, and MiniJSON round-tripping. Deserialize walks the
 * parsed tree depth first, turning dictionaries into Boo Hash and lists into Boo List while
 * passing other values through unchanged.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using MiniJSON;
using UnityEngine;
namespace Utils {
[System.Runtime.CompilerServices.CompilerGlobalScope]
public sealed class UtilsModule
{
private UtilsModule()
{
}
public static float clamp(float v, float min, float max)
{
return Mathf.Clamp(v, min, max);
}
public static int clamp(int v, int min, int max)
{
return Mathf.Clamp(v, min, max);
}
public static int max(int a, int b)
{
return Mathf.Max(a, b);
}
public static float max(float a, float b)
{
return Mathf.Max(a, b);
}
public static int min(int a, int b)
{
return Mathf.Min(a, b);
}
public static float min(float a, float b)
{
return Mathf.Min(a, b);
}
/// <summary>
/// The integer Range overload excludes its upper bound: rand(3) returns 0, 1 or 2.
/// </summary>
public static int rand(int size)
{
return UnityEngine.Random.Range(0, size);
}
public static float rand()
{
return UnityEngine.Random.value;
}
/// <summary>
/// rand(Count) keeps the index within a non-empty list.
/// </summary>
public static object sample(List a)
{
return a[rand(a.Count)];
}
public static void puts(object obj)
{
Util.UtilModule.Log(obj);
}
public static void p(object obj)
{
Util.UtilModule.Log(Serialize(obj));
}
public static void error(object obj)
{
Util.UtilModule.LogError(Serialize(obj));
}
public static string Serialize(object obj)
{
return Json.Serialize(obj);
}
public static object Deserialize(string str)
{
return parse(Json.Deserialize(str));
}
private static object parse(object val)
{
if (val is IDictionary)
{
return parse((IDictionary) RuntimeServices.Coerce(val, typeof(IDictionary)));
}
else if (val is IList)
{
return parse((IList) RuntimeServices.Coerce(val, typeof(IList)));
}
else
{
return val;
}
}
private static List parse(IList val)
{
List res_ = new List();
foreach (object o__ in val)
{
if (o__ is IDictionary)
{
res_.Add(parse((IDictionary) RuntimeServices.Coerce(o__, typeof(IDictionary))));
}
else if (o__ is IList)
{
res_.Add(parse((IList) RuntimeServices.Coerce(o__, typeof(IList))));
}
else
{
res_.Add(o__);
}
}
return res_;
}
/// <summary>
/// Keys are coerced to string and nested dictionaries and lists are converted recursively, so
/// {"a":[{"b":1}]} becomes a Hash holding a List holding a Hash.
/// </summary>
private static Hash parse(IDictionary val)
{
Hash ret_ = new Hash();
foreach (object keyObject in val.Keys)
{
string key__ = (string) RuntimeServices.Coerce(keyObject, typeof(string));
if (val[key__] is IDictionary)
{
ret_[key__] = parse((IDictionary) RuntimeServices.Coerce(val[key__], typeof(IDictionary)));
}
else if (val[key__] is IList)
{
ret_[key__] = parse((IList) RuntimeServices.Coerce(val[key__], typeof(IList)));
}
else
{
ret_[key__] = val[key__];
}
}
return ret_;
}
}
}
