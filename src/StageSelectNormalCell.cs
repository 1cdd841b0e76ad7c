/*
 * Plain stage cell adding nothing, giving the overlay a distinct non-boss type.
 */
using System;

using Boo.Lang;
using BooE = Boo.Lang.Runtime.DynamicDispatching.ExtensionRegistry;
using BooM = Boo.Lang.Runtime.RuntimeServices;

using UnityEngine;



[Serializable]
public class StageSelectNormalCell : StageSelectCell {
}
