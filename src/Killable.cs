/*
 * Kill runs once. It records the direction remains should fly, plays a sound, schedules
 * destruction, and raises both the per-object and static events. OnDestroy later uses that
 * direction to release the killed particles. It skips the release while quitting or loading a
 * scene, in the level editor scene, or if the object was never killed.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class Killable: MonoBehaviour
{
    public static event Action<Killable, HealthEffector> onAnyKilled;

    public event Action<HealthEffector> onKilled;

    public string killedSound;
    public VoxelParticles killedParticles;
    public float destroyAfterTime;

    public Piece piece;

    [SerializeField]
    string[] categories;

    const string levelEditorScene = "level editor";

    bool _killed;

    public bool killed {
        get {
            return _killed;
        }
    }

    public Vector3 killedDirection {
        get; set;
    }

    public bool emitDirectionFromKiller = true;

    /// <summary>
    /// Passing setDirection false keeps a killedDirection assigned beforehand through the public
    /// setter.
    /// </summary>
    public virtual void Kill(HealthEffector killer = null, bool setDirection = true)
    {
        if(killed) {
            return;
        }

        _killed = true;

        if (setDirection) {
            if (killer != null && emitDirectionFromKiller) {
                killedDirection = GetKillerDirection(killer);
            } else {
                killedDirection = killedParticles == null ? transform.forward : killedParticles.transform.forward;
            }
        }
        
        SoundEffects.instance.PlaySound(killedSound, transform.position);

        // A negative destroyAfterTime leaves the object alive.
        if(destroyAfterTime >= 0f) {
            Destroy(gameObject, destroyAfterTime);
        }

        if(onKilled != null) {
            onKilled(killer);
        }

        if(onAnyKilled != null) {
            onAnyKilled(this, killer);
        }
    }

    public static Vector3 GetKillerDirection(HealthEffector killer)
    {
        Player player = killer.GetComponent<Player>();
        if(player != null) {
            // Player killers report their last frame's movement direction; any other killer
            // reports its facing.
            return player.previousFrameDirection;
        } else {
            return killer.transform.forward;
        }
    }

    public bool HasCategory(string category)
    {
        // categories must be assigned, and the match is exact and case-sensitive.
        int index = Array.FindIndex(categories, (string c) => {
            return category.Equals(c);
        });
        
        return index > -1;
    }

    void OnDestroy()
    {
        bool levelEditor = SceneManager.GetActiveScene().name == levelEditorScene;

        if(!App.quitingOrLoadingScene && !levelEditor && killedParticles != null && killed) {
            XParticleSystem.Release(killedParticles, killedDirection, true);
        }
    }
}
