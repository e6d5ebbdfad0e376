/*
 * Keeps a row of BuffView icons in step with a player's buffs. Assigning player drops the old
 * player's subscription, adds a view for each buff the new player already has, and then listens
 * for new buffs.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffsView : MonoBehaviour {
    [SerializeField] private BuffView template;
    [SerializeField] private Image background;
    [SerializeField] private HorizontalLayoutGroup layoutGroup;
    [SerializeField] private float[] countSpacing;

    private int buffCount {
        // Counts the children minus one, so one child is not counted as a buff view.
        get { return transform.childCount - 1; }
    }

    private Player _player;
    public Player player {
        get { return _player; }
        set {
            if(_player != null) {
                _player.onBuffAdded -= OnBuffAdded;
            }

            _player = value;

            for(int i = 0; i < _player.buffs.Count; i++) {
                OnBuffAdded(_player.buffs[i]);
            }

            _player.onBuffAdded += OnBuffAdded;
        }
    }

    void OnDestroy() {
        if(_player != null) {
            _player.onBuffAdded -= OnBuffAdded;
        }
    }

    void OnBuffAdded(Buff buff) {
        // Buffs without an icon, and ShieldStacks, get no view.
        if(buff.GetIcon() == null || buff is ShieldStacks) {
            return;
        }

        BuffView instance = Instantiate(template);
        instance.transform.SetParent(transform, false);
        instance.gameObject.SetActive(true);

        instance.buff = buff;

        // Spacing is chosen by the current number of views. With 2 views and 4 entries,
        // countSpacing[1] is used.
        if(countSpacing.Length > buffCount) {
            layoutGroup.spacing = countSpacing[buffCount - 1];
        }

        background.enabled = transform.childCount > 0;
    }
}
