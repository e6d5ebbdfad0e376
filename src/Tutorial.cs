/*
 * Scripted tutorial that sits between the player and its input controllers. Initialize hands every
 * controller this object as its second SetPlayer argument. A step counter, mirrored into the
 * animator, then gates input. A move passes only in the step's direction while the animator plays
 * that step's hop state. Attacks top up the lifebar, and the player's death tears the tutorial
 * down.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : PlayerController, Controllable
{
	public Animator animator;
	[SerializeField] private Image lifebarHighlight;

	int step;
	PlayerController[] controllers;


	int hopRightHash = Animator.StringToHash("hop_right");
	int hopRight2Hash = Animator.StringToHash("hop_right 2");
	int hopLeftHash = Animator.StringToHash("hop_left");
	int backflipHash = Animator.StringToHash("backflip");

	public event System.Action onHopsComplete;

	public void Initialize(Player player, PlayerController[] controllers)
	{
		SetPlayer(player, player);
		player.hasHealth.onKilled += OnDeath;
		player.onAttack += OnAttack;
		this.controllers = controllers;
		// The tutorial, not the player, is the second SetPlayer argument until Complete passes the
		// player again.
		for (int i = 0; i < controllers.Length; i++)
		{
			controllers[i].SetPlayer(player, this);
		}
		XGameObject.Activate(animator.gameObject);
		// Moves step from 0 to 1, the first hop-right stage.
		Next();
	}

	void OnDeath(HealthEffector effector)
	{
		Destroy();
	}

	void OnAttack()
	{
		XGameObject.Activate(lifebarHighlight.gameObject);
		player.lifebar.AddAmount(.2f);
		// Fades the highlight from green to transparent over three seconds.
		new BelriNia.Tween(new BelriNia.ColorValueUpdater(Color.green, XColor.GetTransparent(Color.green), color => lifebarHighlight.color = color), 3, null, null, true);
	}

	public bool CanUseItem(Item item)
	{
		// A weapon is accepted only at step 4, after the three hops, and only while the backflip
		// state plays. Acceptance advances to step 5, and every other item use is refused.
		if (step == 4 && item.type == Item.Type.Weapon)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash.Equals(backflipHash))
			{
				Next();
				return true;
			}
		}
		return false;
	}

	public override void Move(Index2 moveDelta)
	{
		switch (step)
		{
			case 1:
				// Step 1 expects (1, 1) during hop_right; any other direction or timing is dropped
				// without moving.
				if (moveDelta == new Index2(1, 1))
				{
					if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash.Equals(hopRightHash))
					{
						base.Move(moveDelta);
						Next();
					}
				}
				break;
			case 2:
				if (moveDelta == new Index2(-1, 1))
				{
					if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash.Equals(hopLeftHash))
					{
						base.Move(moveDelta);
						Next();
					}
				}
				break;
			case 3:
				if (moveDelta == new Index2(1, 1))
				{
					if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash.Equals(hopRight2Hash))
					{
						base.Move(moveDelta);
						// Grants one charge if the bar holds none, before the hop stages end and
						// onHopsComplete fires.
						if (!player.chargeBar.HasCharges(1)) { player.chargeBar.AdjustCharges(1, false); }
						Next();
						if (onHopsComplete != null) { onHopsComplete(); }
					}
				}
				break;
		}
	}

	void Next()
	{
		step++;
		// Keeps the animator's integer step parameter equal to the counter.
		animator.SetInteger("step", step);
	}

	void Complete()
	{
		for (int i = 0; i < controllers.Length; i++)
		{
			controllers[i].SetPlayer(player, player);
		}

		if (onComplete != null) { onComplete(); }
	}

	void Destroy()
	{
		// The null checks let teardown run even if Initialize never set the player.
		if (player != null)
		{
			player.onAttack -= OnAttack;
			if (player.hasHealth != null) { player.hasHealth.onKilled -= OnDeath; }
		}
		if (lifebarHighlight != null) { XGameObject.Deactivate(lifebarHighlight.gameObject); }
		Object.Destroy(gameObject);
	}


    public event System.Action onComplete;
}
