/*
 * Switches a component on and off in time with the music. On each beat it reads that beat's flag
 * from onBeats and passes it to a Toggler, which calls TurnOn or TurnOff. The beat list is found
 * once by tag and shared statically. Listening starts on enable and stops on disable.
 */
using UnityEngine;

public abstract class RhythmToggle : MonoBehaviour
{
    [SerializeField] private bool[] onBeats;

    private int countdown;
    private Toggler toggle;

    public static BeatList beatList;

    protected virtual void Awake()
    {
        if (beatList == null)
        {
            beatList = GameObject.FindGameObjectWithTag("beat list").GetComponent<BeatList>();
        }
        toggle = new Toggler(
            (toggled) => {
                if (toggled) {
                    TurnOn();
                } else {
                    TurnOff();
                }
            },
            false
        );
    }

    protected abstract void TurnOn();

    protected abstract void TurnOff();

    public void SetBeats(bool[] onBeats)
    {
        // The toggle is reset to off before the pattern is swapped.
        toggle.SetToggled(false);
        this.onBeats = onBeats;
    }

    private void OnEnable()
    {
        beatList.AddBeatListener(OnBeat);
    }

    private void OnDisable()
    {
        beatList.RemoveBeatListener(OnBeat);
    }

    private void OnBeat(SimpleBeat beat)
    {
        // The beat number indexes onBeats directly, so the pattern needs an entry for every beat
        // number the list sends.
        int index = (int) beat.beat;
        toggle.SetToggled(onBeats[index]);
    }
}
