/*
 * Writes the save to storage when it has significant changes: every frame once saveCooldown
 * seconds have passed since the last write, and also before a scene load and on quit. It restores
 * from cloud storage when the network returns, when the app regains focus while signed in, and
 * when the Toggler's callback receives true for the sign-in state. Handlers are attached to App's
 * events in Awake and removed in OnDestroy.
 */
using BelriNia;

public class AutoSave : Singleton<AutoSave>
{
    [UnityEngine.SerializeField]
    private float saveCooldown = 5;

    public float timeSinceSave
    {
        get { return UnityEngine.Time.time - previousSaveTime; }
    }

    public float previousSaveTime { get; private set; }

    private Toggler authenticatedToggle;

    protected override void Awake()
    {
        base.Awake();

		authenticatedToggle = new Toggler((bool authenticated) =>
        {
            if (authenticated)
            {
                Storage.instance.RestoreFromCloud();
            }
        }, false);

        // float.MinValue makes timeSinceSave huge, so the first Update with significant changes
        // writes right away.
        previousSaveTime = float.MinValue;

        App.onNetConnectionChange += OnNetConnectionChange;
        App.beforeLoadScene += BeforeLoadScene;
        App.onAppFocusChange += OnAppFocusChange;
    }

    void OnDestroy()
    {
        App.onNetConnectionChange -= OnNetConnectionChange;
        App.beforeLoadScene -= BeforeLoadScene;
        App.onAppFocusChange -= OnAppFocusChange;
    }

    void OnAppFocusChange(bool focused)
    {
        if (focused && UnityEngine.Social.localUser.authenticated)
        {
            Storage.instance.RestoreFromCloud();
        }
    }

    void OnNetConnectionChange(bool hasConnection)
    {
        if (hasConnection)
        {
            Storage.instance.RestoreFromCloud();
        }
    }

    void Update()
    {
        // Fed the sign-in state every frame; its callback restores from cloud only when given
        // true.
        authenticatedToggle.SetToggled(UnityEngine.Social.localUser.authenticated);

        if (timeSinceSave >= saveCooldown)
        {
            TrySave();
        }
    }

    void OnApplicationQuit()
    {
        TrySave();
    }

    void BeforeLoadScene()
    {
        TrySave();
    }

    void TrySave()
    {
        if (Storage.instance.save != null && Storage.instance.save.hasSignificantChanges)
        {
            Storage.instance.Write();
            // The clock resets only when a write happens, so without significant changes TrySave
            // is tried again every frame once the cooldown has passed.
            previousSaveTime = UnityEngine.Time.time;
        }
    }
}
