/*
 * Relays the canvas animation's timeline events, which call these methods by name, to C# events
 * that Shop subscribes to.
 */
using UnityEngine;
using System;

public class ShopAnimationEvents : MonoBehaviour {

    public event Action onShowShop;
    public event Action onShowWorld;
    public event Action onShutDoor;

    private void ShutDoor()
    {
        onShutDoor();
    }
	
    private void ShowShop()
    {
        onShowShop();
    }

    private void ShowWorld()
    {
        onShowWorld();
    }

}
