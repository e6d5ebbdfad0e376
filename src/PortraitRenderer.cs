/*
 * Renders one character into a RenderTexture for portraits: Awake builds the texture and a paused
 * looping spin of the holder, Start instantiates the character's prefab with behaviour and
 * collider disabled, applies the skin and moves it onto the portrait layer, and the capture
 * methods render on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortraitRenderer : MonoBehaviour {
	[SerializeField] Transform playerHolder;
	[SerializeField] Camera cam;
	[SerializeField] Index2 textureSize = new Index2(256, 256);
	[SerializeField] bool antialias;
	[SerializeField] Character character;
	[SerializeField] Texture skin;

	public RenderTexture texture { get; private set; }

	[SerializeField] float _spinDuration = 12f;
	public float spinDuration { get { return _spinDuration; } }

	Player player;

	BelriNia.Tween spin;

	void Awake () {
		float increment = 30f;
		// With 30° steps a turn has 12 steps, so the default 12 s spin moves 30° each second.
		int numIncrements = Mathf.CeilToInt(360f / increment);
		float stepDuration = spinDuration / numIncrements;
		spin = BelriNia.XGameObjectTween.rotateBy(playerHolder.gameObject, new Vector3(0, increment, 0), stepDuration);
		spin.Loop(BelriNia.LoopType.Loop);
		spin.Pause();


		texture = new RenderTexture(textureSize.x, textureSize.y, 24);
		texture.autoGenerateMips = false;
		texture.useMipMap = false;
		texture.format = RenderTextureFormat.ARGB32;
		texture.antiAliasing = antialias ? 2 : 1;
		cam.targetTexture = texture;
	}

	void Start () {
		Player characterPrefab = CharacterPrefabs.GetCharacter(character).prefab;
		player = Instantiate(characterPrefab, playerHolder, false);
		player.enabled = false;
		player.collider.enabled = false;

		var playerView = player.GetComponentInChildren<PlayerView>();
		playerView.skin = skin;
		Renderer rend = playerView.standModels[0].GetComponent<Renderer>();
		// Shifts the model so its bounds centre sits over the holder horizontally and lowers it by
		// half the first stand model's height; depth is left unchanged.
		Vector3 offset = rend.bounds.center - playerHolder.position;
		offset.y = rend.bounds.size.y / 2f;
		offset.z = 0;

		player.transform.position = playerHolder.position - offset;

		foreach (var trans in player.GetComponentsInChildren<Transform>(true)) {
			trans.gameObject.layer = Layers.PORTRAIT;
		}
	}

	public byte[] GetPortraitImage () {
		Texture2D png = new Texture2D (texture.width, texture.height, TextureFormat.RGB24, false);

		// The camera is deactivated so only the manual Render calls draw, each copied straight
		// into the readable texture.
		cam.gameObject.Deactivate();

		playerHolder.transform.localEulerAngles = new Vector3(0f, -10f, 0f);

		cam.Render();
		XRenderer.CopyToTexture2D(texture, png, new Index2(0, 0));

		var bytes = png.EncodeToPNG();
		Object.Destroy(png);

		cam.gameObject.Activate();
		return bytes;
	}

	public List<Moments.Encoder.GifFrame> GetGifFrames(int numFrames) {

		cam.gameObject.Deactivate();

		Texture2D png = new Texture2D (texture.width, texture.height, TextureFormat.RGB24, false);
		var frames = new List<Moments.Encoder.GifFrame>(numFrames);

		for (int i = 0; i < numFrames; i++) {
			// Frame i turns the character to 360*(i+1)/n degrees, so 4 frames give 90, 180, 270
			// and 360.
			float lerp = Mathf.InverseLerp(0, numFrames, i + 1);
			player.gameObject.transform.localEulerAngles = new Vector3(0, 360f * lerp, 0);
			cam.Render();
			XRenderer.CopyToTexture2D(texture, png, new Index2(0,0));
			// GetPixels32 returns a new array, so reusing one Texture2D still leaves each frame
			// its own pixels.
			frames.Add(new Moments.Encoder.GifFrame() {
				Width = texture.width,
				Height = texture.height,
				Data = png.GetPixels32()
			});
		}

		cam.gameObject.Activate();
		Object.Destroy(png);
		return frames;
	}

	void OnDestroy() {
		Destroy(texture);
		if (spin != null && spin.isRunning) {
			spin.Stop(false);
		}
	}

	/// <summary>
	/// Takes effect only if called before Start, which reads both fields.
	/// </summary>
	public void SetCharacter(Character character, Texture skin) {
		this.character = character;
		this.skin = skin;
	}

	public void SetSpinning(bool spinning) {
		spin.SetPaused(!spinning);
	}
}
