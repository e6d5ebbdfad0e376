/*
 * Maps a five-step slider to the master mixer volume and keeps the chosen step in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeSlider : MonoBehaviour
{
    const string MASTER_VOLUME_PARAM = "master volume";
    /// <summary>
    /// Indexed by step 0-4, so the slider must stay in that range or the lookup throws.
    /// </summary>
    static int[] volumes = new int[5]{ -80, -20, -14, -8, 2 };

    [SerializeField] AudioMixer mixer;
    [SerializeField] Slider slider;

	private void Awake()
	{
        SetMixerVolume(GetVolumeSetting());
        // If setting the slider fires OnValueChange, the step equals the saved one and that method
        // returns early.
        slider.value = GetVolumeSetting();
	}

	public void OnValueChange(float val)
    {
        // Example: 2.6 rounds to step 3, which sets -8 on the mixer.
        int volSetting = Mathf.RoundToInt(val);

        if (volSetting == GetVolumeSetting())
        {
            return;
        }

        SetMixerVolume(volSetting);
        SaveVolumeSetting(volSetting);
        
    }

    public static int GetVolumeSetting()
    {
        // Default step 4 maps to 2.
        return PlayerPrefs.GetInt(MASTER_VOLUME_PARAM, 4);
    }

    public void SetMixerVolume(int volumeSetting)
    {
        mixer.SetFloat(MASTER_VOLUME_PARAM, volumes[volumeSetting]);
    }



    void SaveVolumeSetting(int volumeSetting)
    {
        PlayerPrefs.SetInt(MASTER_VOLUME_PARAM, volumeSetting);
        PlayerPrefs.Save();
    }
}
