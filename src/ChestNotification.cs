/*
 * Runs a reward chest spin. Start builds a pool of gold, skin and boost rewards: it drops boost
 * types the player already stacks to the cap and skins that cannot or need not be granted, then
 * weights each group. Animation events then call OnSpinStart many times, and each call picks a
 * weighted reward that becomes currentReward. OnFinalSpinStart records the chest open, and
 * OnChestOpen shakes the view, applies the reward to the save and updates the buttons and count.
 * The notification closes once a shown reward is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using BelriNia;

public class ChestNotification : Notification 
{
    public event Action onChestOpen;

    [SerializeField]
    private string boostRewardPath;
    [SerializeField]
    private string goldRewardPath;
    [SerializeField]
    private string[] rewardPaths;
    [SerializeField]
    private RectTransform currentHolder;
    [SerializeField]
    private RectTransform previousHolder;
    /// <summary>
    /// The three ratios are the shares that gold, skin and boost rewards are normalized to,
    /// 0.4/0.4/0.2 by default.
    /// </summary>
    [SerializeField]
    private float goldRatio = 0.4f;
    [SerializeField]
    private float skinRatio = 0.4f;
    [SerializeField]
    private float boostRatio = 0.2f;
    [SerializeField]
    private float maxWeightingMultiplier = 2;
    [SerializeField]
    public float spinDownDuration = 9;
    [SerializeField]
    private Chest.Type _type;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Shaker shaker;
    [SerializeField]
    private Image highlight;
    [SerializeField]
    private Sprite paletteSprite;
    [SerializeField]
    private Image[] chestGlows;
    [SerializeField]
    private Button spinButton;
    [SerializeField]
    private Button nextChestButton;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button closeButtonRight;
    [SerializeField]
    private Button shareButton;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private ChestRewardColor skinRewardPrefab;
    [SerializeField]
    private ChestRewardGold goldRewardPrefab;
    [SerializeField]
    private ChestRewardBoost boostRewardPrefab;
    /// <summary>
    /// A boost type with this many active boosts already gets no boost rewards from this chest.
    /// </summary>
    [SerializeField]
    private int maxBoostStacks = 5;

    /// <summary>
    /// Read in Start, so it must be set before the first frame to take effect.
    /// </summary>
    public bool autoSpin { get; set; }
    public bool finalChest { get; set; }
    public bool dontPlayOpenSound { get; set; }

	/// <summary>
	/// Index into rewards of the reward now shown; -1 until the first spin step.
	/// </summary>
	private int rewardIndex = -1;
	private int previousRewardIndex = -1;
    private List<ChestRewardData> rewards;

    private Tween spinDown;
    private bool spun;

	private bool hadReward;
    private Tween highlightTween;

    public int count
    {
        set
        {
            this.countText.text = value.ToString();
        }
    }

    public Chest.Type type
    {
        get
        {
            return this._type;
        }
    }

    /// <summary>
    /// Reads the ChestReward under currentHolder. The setter moves the old reward into
    /// previousHolder, tweens the highlight and chest glows to the new tier color over one second,
    /// then parents the new reward.
    /// </summary>
    public ChestReward currentReward
    {
        get
        {
            return currentHolder.GetComponentInChildren<ChestReward>();
        }
        private set
        {
            // Once set, Update treats a later missing reward as the cue to close.
            this.hadReward = true;
            
            var prevReward = this.currentReward;
            if(prevReward != null)
            {
                // Clearing previousHolder first keeps only one earlier reward there.
                XTransform.DestroyAllChildren (this.previousHolder);
                prevReward.transform.SetParent (this.previousHolder, false);
                prevReward.transform.localPosition = Vector3.zero;
            }

            if(this.highlightTween != null && this.highlightTween.isRunning)
            {
                // Finishing a running tween first stops two color tweens from writing the
                // highlight at once.
                this.highlightTween.Finish ();
            }
            this.highlightTween = new Tween(new ColorValueUpdater(this.highlight.color, value.tierColor, (newColor) => {
                this.highlight.color = newColor;
                for (int i = 0; i < this.chestGlows.Length; i++) 
                {
                    this.chestGlows [i].color = newColor;
                }
            }), 1, EaseFunctions.easeIn); 
            
            value.transform.SetParent (this.currentHolder, false);
            value.transform.localPosition = Vector3.zero;
        }
    }

    public ChestReward previousReward
    {
        get { return this.previousHolder.GetComponentInChildren<ChestReward>(); }
    }

    private void Start()
    {
        var save = Storage.instance.save;
        
        this.rewards = new List<ChestRewardData>();
        
        XTransform.DestroyAllChildren(this.currentHolder);
        
        // Copies of the loaded data, so the weight changes below stay with this chest.
        var boostRewards = new List<ChestRewardData>(Array.ConvertAll(Resources.LoadAll<ChestRewardBoostData>(boostRewardPath), Instantiate));
        var goldRewards = new List<ChestRewardData>(Array.ConvertAll(Resources.LoadAll<ChestRewardGoldData>(goldRewardPath), Instantiate));
        var skinRewards = new List<ChestRewardData>();

        foreach(var path in rewardPaths)
        {
            skinRewards.AddRange(Array.ConvertAll(Resources.LoadAll<ChestRewardSkinData>(path), Instantiate));
        }

        var boostTypes = Enum.GetValues(typeof(Boost.Type));
        foreach(Boost.Type boostType in boostTypes)
        {
            // Once a boost type reaches maxBoostStacks (5 by default), every reward of that type
            // is removed. Each item in boostRewards is ChestRewardBoostData, so the cast holds.
            if (save.GetActiveBoosts (boostType).Count >= maxBoostStacks)
            {
                boostRewards.RemoveAll(rewardData => {
                    var boostRewardData = (ChestRewardBoostData) rewardData;
                    return boostRewardData.type == boostType;
                });
            }
        }

        var removeRewards = new HashSet<ChestRewardData>();
        foreach(var rewardData in skinRewards)
        {
            if(rewardData is ChestRewardSkinData)
            {
                var data = (ChestRewardSkinData) rewardData;
                // A skin is dropped if its character is not owned or the skin is already owned.
                if(!save.HasCharacter(data.character) || save.HasSkin(data.character, data.skin.name))
                {
                    removeRewards.Add(rewardData);
                }
            }
        }
        skinRewards.RemoveAll(reward => removeRewards.Contains(reward));

        // A first brown chest halves common weights and doubles legend weights before normalizing;
        // rare weights stay the same.
        if (this.type == Chest.Type.Brown && !save.hasOpenedABrownChest) 
        {
            IncreaseOds (goldRewards, .5f, 1, 2);
            IncreaseOds (skinRewards, .5f, 1, 2);
        }

        // Each group is normalized on its own with its ratio and the cap multiplier before the
        // groups are merged into one pool.
        Weighting.NormalizeWeights (goldRewards, this.goldRatio, this.maxWeightingMultiplier);
        Weighting.NormalizeWeights (skinRewards, this.skinRatio, this.maxWeightingMultiplier);
        Weighting.NormalizeWeights (boostRewards, this.boostRatio, this.maxWeightingMultiplier);
        
        this.rewards.AddRange(goldRewards);
        this.rewards.AddRange(skinRewards);
        this.rewards.AddRange(boostRewards);

        if (this.autoSpin)
        {
            this.Spin();
        }
        else
        {
            XGameObject.Activate(this.spinButton.gameObject);
        }
    }

    private void Update()
    {
        // hadReward stops the notification closing before the first reward appears. After that, a
        // destroyed reward view closes it.
        if(this.hadReward && this.currentReward == null)
        {
            this.Close();
        }
    }

    /// <summary>
    /// Multiplies each reward's weight by the factor for its tier. Dud, Epic and other tiers keep
    /// their weight. For example, the factors (0, 2, 1) zero common, double rare and leave legend.
    /// </summary>
    private void IncreaseOds(List<ChestRewardData> rewards, float common, float rare, float legend)
    {
        foreach(var reward in rewards)
        {
            switch (reward.tier) {
            case ChestReward.Tier.Common:
                reward.weighting *= common;
                break;
                case ChestReward.Tier.Rare:
                reward.weighting *= rare;
                break;
                case ChestReward.Tier.Legend:
                reward.weighting *= legend;
                break;
            default:
                break;
            }
        }
    }

    public void SetButtonRightIcon(Sprite icon)
    {
        // Relies on the right close button having a child named "Image" with an Image component.
        closeButtonRight.transform.Find("Image").GetComponent<Image>().sprite = icon;
    }
    
    public Sprite GetButtonRightIcon()
    {
        return closeButtonRight.transform.Find("Image").GetComponent<Image>().sprite;
    }

    public override void Click()
    {
        base.Click();

        if(!this.autoSpin)
        {
            this.Spin();
        }
    }

    public void ShareClick()
    {
        if(this.currentReward is Shareable)
        {
            // The button stays disabled until the share info callback returns, which blocks a
            // second share in the meantime.
            this.shareButton.interactable = false;
            var shareable = (Shareable) this.currentReward;
            shareable.CreateShareInfo((text, filepath) => {
                NativeShare.Share(text, filepath, "http://game.example", String.Empty);
                this.shareButton.interactable = true;
            });
        }
    }

    public void Spin()
    {
		// The spun flag makes Spin run only once, whether it comes from autoSpin, Click or a
		// button.
		if (this.spun)
		{
			return;
		}

		this.spun = true;

		XGameObject.Deactivate(this.spinButton.gameObject);
		XGameObject.Deactivate(this.closeButton.gameObject);
		XGameObject.Deactivate(this.text.gameObject);
           
        this.animator.SetTrigger("spin");

		// Eases the animator's spin speed from its current value down to 0.2 over spinDownDuration
		// seconds (9 by default). This progress also lowers the tick pitch in OnSpinStart.
		this.spinDown = new Tween (new FloatValueUpdater(this.animator.GetFloat("spin speed"), .2f, (speed) => {
			this.animator.SetFloat("spin speed", speed);
		}), this.spinDownDuration);
		this.spinDown.dontRemoveOnLoad = true;
    }

    /// <summary>
    /// Called by an animation event. The first-chest check is read before the chest-open count is recorded.
    /// </summary>
    public void OnFinalSpinStart()
    {
        // This must be read before OnBrownChestOpen records the open, or the first brown chest
        // would not be recognized.
        var firstBrownChest = type == Chest.Type.Brown && !Storage.instance.save.hasOpenedABrownChest;
        switch(type)
        {
            case Chest.Type.Brown:
                Storage.instance.save.OnBrownChestOpen();
                break;
            case Chest.Type.Legend:
                Storage.instance.save.OnLegendChestOpen();
                break;
            default:
                break;
        }

        // Zeroing common weight guarantees the first brown chest lands on a rare or better reward.
        if(firstBrownChest)
        {
            // This runs after Start has normalized the pool, so it changes the weights of the
            // normalized pool directly.
            this.IncreaseOds(this.rewards, 0, 2, 1);
        }

        this.OnSpinStart();
    }

    /// <summary>
    /// Called once for each reward shown during the spin.
    /// </summary>
    public void OnSpinStart()
    {
        var tickSound = Singleton<SoundEffects>.instance.GetSoundEffect("chest notification tick");
        // The pitch falls from about 2.5 to 1 as the spin slows. For example, at half progress it
        // is about 1.75. With no spin tween, progress counts as 0.
        tickSound.pitch = Mathf.Lerp(2.5f + Random.Range(-0.01f, 0.01f), 1f, this.spinDown == null ? 0 : this.spinDown.rawProgress);
        Singleton<SoundEffects>.instance.PlaySound(tickSound, Camera.main.transform.position);

        this.previousRewardIndex = this.rewardIndex;
        
		var reward = this.currentReward;
		// The previous index is passed to the weighted pick along with the pool.
		this.rewardIndex = Weighting.RandomWeightedIndex(this.rewards, this.previousRewardIndex);

        // The data type picks the prefab. A new instance is made each step, and the currentReward
        // setter moves the last one aside.
        if(this.rewards[this.rewardIndex] is ChestRewardBoostData)
        {
            reward = Instantiate(this.boostRewardPrefab);
            reward.data = this.rewards[this.rewardIndex];
        }
        else if(this.rewards[this.rewardIndex] is ChestRewardGoldData)
        {
            reward = Instantiate(this.goldRewardPrefab);
            reward.data = this.rewards[this.rewardIndex];
        }
        else if(this.rewards[this.rewardIndex] is ChestRewardSkinData)
        {
            reward = Instantiate(this.skinRewardPrefab);
            reward.data = this.rewards[this.rewardIndex];
        }

        this.currentReward = reward;
        XGameObject.Activate(reward.gameObject);

        reward.Initialize(Storage.instance.save);
		
		var speedVersion = 0;
		// Picks the next spin animation variant: version 2 for a roll below 0.5 (50%), version 1
		// below 0.75 (25%), and version 0 otherwise (25%).
		var versionPercent = Random.value;
		if (versionPercent < .5f)
		{
			speedVersion = 2;
		}
		else if (versionPercent < .75f)
		{
			speedVersion = 1;
		}

		this.animator.SetInteger("spin version", speedVersion);
    }

    public void OnChestOpen()
    {
        var reward = this.currentReward;
        if (!dontPlayOpenSound) Singleton<SoundEffects>.instance.PlaySound("chest open", Camera.main.transform.position);

        var shakeDuration = .5f;
        var shakeForce = 5f;
        // Shake strength grows with tier: 0.5 s and 5 by default, 1 s and 10 for rare, 3 s and 20
        // for legend.
        switch(reward.data.tier)
        {
            case ChestReward.Tier.Rare:
                shakeDuration = 1f;
                shakeForce = 10;
                break;
            case ChestReward.Tier.Legend:
                shakeDuration = 3f;
                shakeForce = 20;
                break;
            default:
                break;
        }
        shaker.ShakeDown(shakeDuration, shakeForce);

        XGameObject.Activate(this.closeButton.gameObject);
        // Only the final chest shows the right close button; every other chest shows the
        // next-chest button instead.
        closeButtonRight.gameObject.SetActive(this.finalChest);
        nextChestButton.gameObject.SetActive(!this.finalChest);
        shareButton.gameObject.SetActive(reward is ChestRewardColor);

        // Apply writes to the save only once per reward, even if OnChestOpen is called again.
        reward.Apply(Storage.instance.save);

        if(this.onChestOpen != null)
        {
            this.onChestOpen();
        }

        // countText must hold a number, set through count. For example, "1" becomes 0, which shows
        // as empty text.
        var spentChest = int.Parse (this.countText.text) - 1;
        this.countText.text = spentChest < 1 ? string.Empty : spentChest.ToString ();

        Analytics.LogChestOpened (type, reward);
    }

    public void OnComplete()
    {

    }

    private void OnDestroy()
    {
        // The spin tween survives scene loads, so it is stopped here to keep it from driving a
        // destroyed animator.
        if (this.spinDown != null && this.spinDown.isRunning) 
        {
            this.spinDown.Stop (true);
        }
    }
}
