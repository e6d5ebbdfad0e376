/*
 * Adds screen feedback to kills made by the player: a camera shake, a dip in time scale, and a
 * camera kickback opposite the player's facing. While enabled it hears every enemy kill through
 * the static Enemy.onKilled. It cuts all three effects short whenever the assigned player starts a
 * move.
 */
using UnityEngine;

public class Juice: MonoBehaviour
{
    public Shaker cameraShaker;
    public TimeDilation timeDilation;
    public Kickback kickback;
    public FollowMulti cameraFollow;

    private Player _player;

    [Header("Camera Shake")]
    public float shakeDuration = 0.25f;
    public float amount = 0.25f;

    [Header("Camera Kickback")]
    public float kickbackAmount = 0.5f;

    [Header("Time Dilation")]
    public float dilateDuration = 1f;
    public float minTimeScale = 0.5f;

    /// <summary>
    /// Searches for the tagged object on every access and returns null if none exists, which
    /// FireKickShake relies on.
    /// </summary>
    public static Juice instance {
        get {
            GameObject go = GameObject.FindGameObjectWithTag("juice");
            if(go != null) {
                return go.GetComponent<Juice>();
            }

            return null;
        }
    }

    public Player player {
        get {
            return _player;
        }
        // Every assignment adds a handler, and OnDestroy unsubscribes only the current player.
        set {
            _player = value;
            _player.onMoveStart += OnPlayerMoveStart;
        }
    }

    void OnDestroy()
    {
        if(player != null) {
            player.onMoveStart -= OnPlayerMoveStart;
        }
    }

    void OnEnable()
    {
        Enemy.onKilled += OnKill;
    }

    void OnDisable()
    {
        Enemy.onKilled -= OnKill;
    }

    void OnPlayerMoveStart(Index2 delta)
    {
        kickback.Finish();
        cameraShaker.Finish();
        timeDilation.Finish();
    }

    void OnKill(Enemy enemy, HealthEffector killer)
    {
        // Only kills whose killer is the player's own object trigger the effect.
        if(player == null || killer == null || killer.gameObject != player.gameObject) {
            return;
        }

        KickShake();
    }

    public void KickShake(bool isBoss = false)
    {
        // A boss triples shake and kickback; for example, amount 0.25 becomes 0.75.
        cameraShaker.ShakeDown(shakeDuration, isBoss ? amount * 3f : amount);

        timeDilation.Dilate(dilateDuration, minTimeScale, EaseFunctions.linear);

        // With no player, the kick points along world back.
        Vector3 direction = player != null ? -player.transform.forward : Vector3.back;
        kickback.amount = direction * (isBoss ? kickbackAmount * 3f : kickbackAmount);
        kickback.Kick();
    }

    public static void FireKickShake(bool isBoss = false)
    {
        Juice juice = Juice.instance;
        if(juice != null) {
            juice.KickShake(isBoss);
        }
    }
}
