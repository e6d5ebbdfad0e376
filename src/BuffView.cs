/*
 * UI icon for one buff. Assigning buff sets the sprites and subscribes Deactivate to the buff's
 * onComplete. Update mirrors the stack count and the timer fraction every frame. Deactivate fades
 * the canvas group out over the pulser's duration and then destroys the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffView : MonoBehaviour {
    public Image foreground;
    public Image background;
    public Text count;

    public TransformPulser pulser;

    [SerializeField] private CanvasGroup canvasGroup;
    private BelriNia.Tween fade;

    private Buff _buff;
    public Buff buff {
        get { return _buff; }
        set {
            _buff = value;
            _buff.onComplete += Deactivate;

            foreground.sprite = _buff.GetIcon();
            background.sprite = _buff.iconBackground;
        }
    }

    private void Update() {
        count.text = buff.count.ToString();
        // The count label is shown only for two or more stacks.
        count.gameObject.SetActive(buff.count > 1);
        foreground.fillAmount = buff.normalizedTime;
    }

    public bool deactivating {
        get { return fade != null && fade.isRunning; }
    }

    public void Activate() {
        canvasGroup.alpha = 1;

        if(fade != null) {
            fade.Stop(false);
        }

        gameObject.SetActive(true);
        pulser.Pulse();
    }

    public void Deactivate() {
        count.text = "0";

        if(fade != null) {
            fade.Stop(false);
        }

        // Tweens alpha from 1 to 0 and destroys this view when the tween ends. Activate stops a
        // running fade and restores full alpha.
        fade = new BelriNia.Tween(new BelriNia.FloatValueUpdater(1, 0, alpha => {
            canvasGroup.alpha = alpha;
        }), pulser.duration, null, () => {
            Destroy(gameObject);
        }, true);

        pulser.Pulse();
    }
}
