/*
 * Singleton component whose Start method performs no work.
 */
using UnityEngine;

public class FirebaseInit : Singleton<FirebaseInit> {
  void Start() {
  }
}
