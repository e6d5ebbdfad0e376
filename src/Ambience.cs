/*
 * Eases the scene's fog color, sun intensity and ambient intensity toward the lighting of the
 * board's current environment. ChangeEnvironment, called directly or through the
 * boardView.onChangeEnvironment event, records a target and, in its two-argument form, the values
 * to blend from. Each frame Update places a goal between those two by how many environment rows
 * the board has generated, then moves the live settings a deltaTime-sized step toward that goal.
 * Fog start and end distances are copied from the inspector fields every frame.
 */
using UnityEngine;
using System;

public class Ambience : MonoBehaviour
{
    public float changeRate = 1.0f;

    public float fogStart;
    public float fogEnd;

    public GameBoardView boardView;
    public Light sun;
    
    /// <summary>
    /// Target values set by ChangeEnvironment; the previous fields below hold the values the blend
    /// starts from.
    /// </summary>
    private Color fogColor;
    private float sunIntensity;
    private float ambientIntensity;

    private Color previousFogColor;
    private float previousSunIntensity;
    private float previousAmbientIntensity;

    /// <summary>
    /// Sun and ambient intensity stop easing once they are within this distance of their goal; fog
    /// color has no such cutoff.
    /// </summary>
    private const float threshold = 0.01f;

    void Awake()
    {
        // Fog follows whether the component is enabled; OnEnable and OnDisable then switch fog on
        // and off along with it.
        RenderSettings.fog = enabled;

        // Start and target are both seeded from the current settings, so until an environment
        // change arrives the blend holds the scene as it is.
        fogColor = RenderSettings.fogColor;
        sunIntensity = sun.intensity;
        ambientIntensity = RenderSettings.ambientIntensity;

        previousFogColor = fogColor;
        previousSunIntensity = sunIntensity;
        previousAmbientIntensity = ambientIntensity;
    }

    void OnEnable()
    {
        RenderSettings.fog = true;

        if (boardView != null)
        {
            boardView.onChangeEnvironment += ChangeEnvironment;
        }
    }

    void OnDisable()
    {
        RenderSettings.fog = false;

        if (boardView != null)
        {
            boardView.onChangeEnvironment -= ChangeEnvironment;
        }
    }

    public void ChangeEnvironment(GameBoardView.Environment to)
    {
        fogColor = to.fogColor;
        sunIntensity = to.sunIntensity;
        ambientIntensity = to.ambientIntensity;
    }

    public void ChangeEnvironment(GameBoardView.Environment from, GameBoardView.Environment to)
    {
        previousFogColor = from.fogColor;
        previousSunIntensity = from.sunIntensity;
        previousAmbientIntensity = from.ambientIntensity;

        ChangeEnvironment(to);
    }

    void Update()
    {
        Color fogColor;
        float sunIntensity;
        float ambientIntensity;

        float progress;

        if (boardView != null)
        {
            // Progress grows with rows generated and Lerp clamps it to 0..1: with changeRate 0.1
            // the goal is halfway after 5 rows and equals the target from 10 rows on. With no
            // board the target is used at once.
            progress = boardView.environmentRowsGenerated * changeRate;
        }
        else
        {
            progress = 1;
        }

        fogColor = Color.Lerp(previousFogColor, this.fogColor, progress);
        sunIntensity = Mathf.Lerp(previousSunIntensity, this.sunIntensity, progress);
        ambientIntensity = Mathf.Lerp(previousAmbientIntensity, this.ambientIntensity, progress);
        
        // A second Lerp by deltaTime eases the live value toward the goal instead of jumping to
        // it.
        RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, fogColor, Time.deltaTime);
        RenderSettings.fogStartDistance = fogStart;
        RenderSettings.fogEndDistance = fogEnd;

        if (Mathf.Abs(sun.intensity - sunIntensity) > threshold)
        {
            sun.intensity = Mathf.Lerp(sun.intensity, sunIntensity, Time.deltaTime);
        }

        if (Mathf.Abs(RenderSettings.ambientIntensity - ambientIntensity) > threshold)
        {
            RenderSettings.ambientIntensity = Mathf.Lerp(RenderSettings.ambientIntensity, ambientIntensity, Time.deltaTime);
        }
    }
}
