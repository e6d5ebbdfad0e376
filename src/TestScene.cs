/*
 * Moves straight on to the next scene when it starts.
 */
using UnityEngine;

public class TestScene : MonoBehaviour {

    void Start()
    {
        App.LoadNextScene();
    }
}
