/*
 * Shows the TV's programme and white noise while SetOn is true. Switching off waits six seconds
 * and then applies whatever the toggler holds by then, so turning it back on within that time
 * keeps it on.
 */
using UnityEngine;

public class ShopTv : MonoBehaviour
{
	[SerializeField]
	private GameObject whiteNoise;
	[SerializeField]
	private Animator show;
	
	private Toggler toggler;

	private void Start()
	{
		toggler = new Toggler(
			(bool toggled) => {
				if (!toggled)
				{		
					new BelriNia.Delay(6f, () => {
						show.SetBool("on", toggler.toggled);
						whiteNoise.SetActive(toggler.toggled);
					});
				}
				else{
					show.SetBool("on", toggled);
					whiteNoise.SetActive(toggled);
				}
			},
			false
		);
	}

	public void SetOn(bool on)
	{
		toggler.SetToggled(on);
	}
}
