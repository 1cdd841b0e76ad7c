/*
 * Starts a coroutine built by applying a supplied function to a parameter hash.
 */
using System;
using UnityEngine;
using Boo.Lang;
using System.Collections;

[System.Serializable]
public class ConnectionHelper : MonoBehaviour {
  public void StartCoroutine ( Func<Hash,IEnumerator> func, Hash param ) {
    StartCoroutine( func( param ) );
  }
}
