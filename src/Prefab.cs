/*
 * Removes its own game object immediately, as soon as it wakes.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Prefab : MenuMonoBehaviour {
    public void Awake() {
        Object.DestroyImmediate(gameObject);
    }
}
