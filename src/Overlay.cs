/*
 * Singleton that fades a UI Image in or out whenever its toggler flips. Awake caches the Image,
 * builds an updater that writes a given alpha into the image colour, and creates a Toggler whose
 * callback sets the fade range and starts a Tween lasting fadeTime.
 */
using BelriNia;
using UnityEngine;
using UnityEngine.UI;

	public class Overlay : Singleton<Overlay> {
		Toggler _toggler;
		public Toggler toggler{get{return _toggler;} set{_toggler = value;}}

		Image image;
		public float fadeTime = 1;

    FloatValueUpdater alphaUpdater;

    protected override void Awake(){
      base.Awake();
      image = GetComponent<Image>();

      // The colour is read at call time, so only the alpha channel changes and RGB is kept.
      alphaUpdater = new FloatValueUpdater(delegate(float newAlpha) {
        Color c = image.color;
        c.a = newAlpha;
        image.color = c;
      });
      
      if (image == null){
        Debug.LogError("Overlay must have an Image component which is a child of a UI canvas");
      }

      _toggler = new Toggler(toggled => {
        if (toggled) {
          // Toggled on fades from 0 to 1, and toggled off fades from 1 to 0.
          alphaUpdater.setFromToValues(0, 1);
        } else {
          alphaUpdater.setFromToValues(1, 0);
        }

        new Tween(alphaUpdater, fadeTime, null, null);
      }, true);
    }
	}
