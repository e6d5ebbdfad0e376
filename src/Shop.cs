/*
 * Drives the player's walk into and out of the shop and the canvas fades around it. Enter receives
 * the arriving player; the canvas animation's events then play door sounds and, through ShowWorld,
 * load the next scene after Exit's fade-out. The start position and camera offset are scaled
 * between 4:3 and 16:9 screens.
 */
using System;
using BelriNia;
using UnityEngine;

public class Shop : MonoBehaviour
{
	public Animation canvasAnimation;

    [SerializeField]
    private Transform playerStartPositionWide;
    [SerializeField]
    private Transform playerStartPositionSlim;
    [SerializeField]
    private BaseScene scene;
    [SerializeField]
    private Transform cameraHolder;
    

    private ShopAnimationEvents canvasAnimationEvents;
    private Player player;
    private PlayerView playerView;
    private BaseScene.Scene fromScene;


    /// <summary>
    /// 0 at 4:3 or narrower and 1 at 16:9 or wider, clamped by InverseLerp; a 16:10 screen gives
    /// (1.6 - 1.333) / (1.778 - 1.333), about 0.6.
    /// </summary>
    private float screenAspectAmount {
      get {
        float currentAspectRatio = (float)Screen.width / (float)Screen.height;

        float maxAspectRatio = 16f / 9f;
        float minAspectRatio = 4f / 3f;

        return Mathf.InverseLerp(minAspectRatio, maxAspectRatio, currentAspectRatio);
      }
    }

    public Vector3 playerStartPosition
    {
        get {
            return Vector3.Lerp(playerStartPositionSlim.position, playerStartPositionWide.position, screenAspectAmount);
        }
    }

    public Vector3 playerStartDirection
    {
        get {
            // Taken from the wide marker alone, whatever the aspect ratio.
            return playerStartPositionWide.forward;
        }
    }


    public static Shop instance { get; private set; }


	private void Awake()
	{
        instance = this;

		canvasAnimationEvents = canvasAnimation.GetComponent<ShopAnimationEvents>();
		canvasAnimationEvents.onShowShop += ShowShop;
		canvasAnimationEvents.onShowWorld += ShowWorld;
		canvasAnimationEvents.onShutDoor += ShutDoor;

        // Shifts the camera left by up to 0.2 on the narrowest screens; at an aspect amount of 0.6
        // the shift is -0.08.
        float x = Mathf.Lerp(-0.2f, 0f, screenAspectAmount);
        cameraHolder.Translate(x, 0, 0, Space.Self);
	}

	void OnDestroy()
	{
        instance = null;

		canvasAnimationEvents.onShowShop -= ShowShop;
		canvasAnimationEvents.onShowWorld -= ShowWorld;
		canvasAnimationEvents.onShutDoor -= ShutDoor;
	}

    public void Enter(Player player, BaseScene.Scene fromScene, Action onComplete)
    {
        this.gameObject.SetActive(true);
        this.player = player;
        playerView = player.GetComponentInChildren<PlayerView>();
        this.fromScene = fromScene;

        player.canBeControlled = false;  // Disable taps
        
        playerView.SetState(PlayerView.State.Standing);
        playerView.Flip(Index2.ZERO);
        // The player walks to the aspect-adjusted start position and reports the move as finished;
        // its timers stay off while it is in the shop.
        XGameObjectTween.moveTo(player.gameObject, this.playerStartPosition, player.duration, null, () => {
            player.FireMoveEnd();
        }, true);
        player.SetTimersEnabled(false);
        
        XAnimation.Play(canvasAnimation, "shop_fade_in", onComplete);
    }

    private void ShowShop()
    {
        SoundEffects.instance.PlaySound("shop door open", transform.position);
    }

    public void Exit()
    {
        SoundEffects.instance.PlaySound("whip", player.transform.position);
        canvasAnimation.Play("shop_fade_out");

        // Turning the player around reverses transform.forward, so the move below walks three
        // units back the way it was facing.
        player.transform.Rotate(new Vector3(0, 180, 0));
        playerView.Flip(Index2.ZERO);
        XGameObjectTween.moveBy(player.gameObject, player.transform.forward * 3, player.duration, null, () => {
            player.FireMoveEnd();
        }, true, false);
    }

    private void ShowWorld()
    {
        // Coming from the shop itself would reload the shop, so character select is loaded
        // instead.
        if (fromScene == BaseScene.Scene.Shop)
        {
            App.LoadScene(BaseScene.Scene.CharacterSelect);
        }
        else
        {
            App.LoadScene(fromScene);
        }

    }

    private void ShutDoor()
    {
        SoundEffects.instance.PlaySound("shop door close", transform.position);
    }
}
