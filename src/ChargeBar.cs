/*
 * Runs a row of progress bars as a charge meter where each full bar is one charge, filled in
 * order. The adjust and set methods rewrite every bar from a count or amount so fill stays
 * contiguous. Update glows full bars and trickles fillRate per unscaled second into the first
 * unfilled bar. SetColors must run before Update, which reads colors per bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChargeBar : MonoBehaviour {
    public ProgressBar[] progressBars;
    public Image[] glows;
    private BelriNia.Tween[] glowTweens;
    private const float GLOW_ALPHA = 0.4f;
    public float fillRate;

	private void Awake()
	{
		glowTweens = new BelriNia.Tween[glows.Length];
	}

	/// <summary>
	/// The index of the first bar below full: progress 1, 1, 0.4, 0 gives 2; all full gives the bar
	/// count.
	/// </summary>
	public int charges {
		get
		{
			for( int i = 0; i < progressBars.Length; ++i ) {
				if( progressBars[i].progress < 1 ) {
					return i;
				}
			}
			return progressBars.Length;
		}
	}

    public float totalChargeAmount {
        get
        {
            var totalCharge = 0f;
            for( int i = 0;  i < progressBars.Length; ++i ) {
                totalCharge += progressBars[i].progress;
			}
            return totalCharge;
        }
    }

	public bool HasCharges( int charges )
	{
		return this.charges >= charges;
	}

	/// <summary>
	/// Adds or removes whole charges, clamped to the bar count. With retainProgress the partial
	/// fill moves: 1, 1, 0.4, 0 adjusted by -1 becomes 1, 0.4, 0, 0.
	/// </summary>
	public void AdjustCharges( int charges, bool retainProgress = false )
	{
		if( paused ) return;

		var currentCharges = this.charges;
		// A full meter has no partial bar, so there is no progress to retain.
		var progress = currentCharges < progressBars.Length ? progressBars[currentCharges].progress : 0f;
		var finalCharges = Mathf.Min( Mathf.Max(0, currentCharges + charges ), progressBars.Length );
		for( var i = 0; i < progressBars.Length; ++i ) {
			if( i < finalCharges ) {
				progressBars[i].progress = 1;
			} else if( retainProgress && i == finalCharges ) {
                progressBars[i].progress = progress;
			} else {
                progressBars[i].progress = 0f;
			}
		}
	}

    /// <summary>
    /// Unlike AdjustCharges, this does not check paused.
    /// </summary>
    public void AdjustChargeAmount( float byAmount )
    {
        SetChargeAmount( totalChargeAmount + byAmount );
    }

    public void SetChargeAmount( float amount )
    {
        // Bars past the partial one are emptied, so lowering the amount clears them.
        amount = Mathf.Clamp( amount, 0, progressBars.Length );
        // 2.4 gives two full bars and 0.4 in the third; an amount equal to the bar count leaves no
        // partial bar.
        int baseCharges = Mathf.FloorToInt( amount );
        float remainder = amount - Mathf.Floor( amount );
        for( int i = 0; i < progressBars.Length; ++i ) {
            if( i < baseCharges ) {
                progressBars[i].progress = 1;
            } else if( i == baseCharges ) {
                progressBars[i].progress = remainder;
            } else {
                progressBars[i].progress = 0f;
            }
        }
    }

    public Color[] colors { get; private set; }
    public bool paused { get; set; }

    private void Update()
    {
        for( int i = 0; i < progressBars.Length; ++i ) {
            var glow = glows[i];
            var color = colors[i];

            // if fill is full, show glow
            if( progressBars[i].progress == 1 && !glow.gameObject.activeSelf ) {
                glow.gameObject.SetActive( true );
                glow.color = color;
                if( glowTweens[i] != null ) {
                    glowTweens[i].Stop( true );
                }
                // color is a per-iteration copy captured by the callback, so the fade changes only
                // this glow's alpha.
                glowTweens[i] = new BelriNia.Tween( new BelriNia.FloatValueUpdater( 1f, GLOW_ALPHA, ( float alpha ) => {
                    color.a = alpha;
                    glow.color = color;
                } ), 2f, EaseFunctions.easeOutCubic );

                // Only the last bar filling, meaning the meter is full, plays the completion
                // sound.
                if( i == progressBars.Length - 1 ) {
                    Singleton<SoundEffects>.instance.PlaySound( "charge complete3", transform.position );
                }
            }
            // if fill is not full, hide glow
            else if( progressBars[i].progress < 1 && glow.gameObject.activeSelf ) {
                glow.gameObject.SetActive( false );
            }
        }

        AdjustAmount( fillRate * Time.unscaledDeltaTime );
    }

    public void AdjustAmount( float amount )
	{
		// Update uses unscaled time, so the settings panel check is what halts filling while it is
		// open.
		if( paused || charges >= progressBars.Length || Singleton<SettingsPanel>.instance.isOn ) return;

		progressBars[charges].progress += amount;
	}

    private void FinishGlowTweens()
    {
        for( int i = 0; i < glowTweens.Length; ++i ) {
            if( glowTweens[i] != null ) glowTweens[i].Finish();
        }
    }

    public void SetColors( Color[] colors )
    {
        // Each running fade writes its own captured color, so fades are finished before
        // recoloring.
        FinishGlowTweens();
        this.colors = colors;
        for( int i = 0; i < progressBars.Length; ++i ) {
            progressBars[i].progressPanel.color = colors[i];
            glows[i].color = XColor.GetTransparent( colors[i], glows[i].color.a );
        }
    }
}
