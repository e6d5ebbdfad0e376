/// <summary>
/// Shows floating amount text when the assigned player collects keys, reusing the coin emitter's
/// Emit but subscribing to onCollectKey instead.
/// </summary>
public class KeyTextEmitter: CoinTextEmitter {

    public override Player player {
        get {
            return _player;
        }
        set {
            _player = value;
            player.onCollectKey += OnCollectKey;
        }
    }

    protected override void OnDestroy()
    {
        if (player != null) {
            player.onCollectKey -= OnCollectKey;
        }
    }

    void OnCollectKey(int amount, UnityEngine.Vector3 position)
    {
        Emit(amount, position, false);
    }
}
