/*
 * Builds each character's shop and every prefab its entries point at. Tree picks one tuple of
 * weapons, specials and buff lists per character, copies it into a new CharacterSkillTree and sets
 * the layer collisions the weapons rely on. Every entry goes through Use (items) or Skill (buffs):
 * both attach the component, set cost, required level and icons from the object's name, then apply
 * the caller's name/value pairs, so those pairs win over the defaults. Go, Hurts, Shot and Fx
 * build the physical parts (view model, damaging trigger, flight animation, particles) shared by
 * the throwing, homing, dashing and summoning items. ItemLog then reports at run time what those
 * items and buffs do to the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using B = Host.Build;
using W = Item.Type;

namespace Host
{
    // Each character's shop: a CharacterSkillTree of weapons, specials and buff lists, each entry with its
    // cost and required level, and the prefabs its items and buffs use. Between them the characters carry every item and
    // buff class; the potions come in the pickup a landed weapon leaves (WeaponPickupCharge), and the debuffs (hex, stuck,
    // poison) from the board's pieces. Built inside the character prefab's Engine.Prefabs() scope.
    public static class Items
    {
        /// <summary>
        /// The five enemy cell types that the targeting specials aim at. Shots, Missiles, Teleport,
        /// Grab and Cub all read this one array; some pass it as is and some as a list.
        /// </summary>
        static readonly Cell.Type[] foes = { Cell.Type.Enemy, Cell.Type.ProjectileEnemy, Cell.Type.HexerEnemy, Cell.Type.ShieldEnemy, Cell.Type.DebuffEnemy };

        /// <summary>
        /// The chain of conditionals is checked in order, and any Character not named falls through
        /// to the last tuple (gremlin bomb, panda cub, gremlins, ghost amulet).
        /// </summary>
        public static CharacterSkillTree Tree(GameObject go, Character c)
        {
            var t = go.AddComponent<CharacterSkillTree>();
            // Both moves are built on every call, whether or not the chosen tree uses them. A rows
            // value of 1 flips one row forward; -1 moves one row back.
            Item hop = Move("hop", W.Weapon, 1, 0, 0, "item_description_forwardflip"), back = Move("backflip", W.Special, -1, 0, 0, "item_description_backflip");
            // Each list holds the successive levels of one buff line. For example, the Hero's
            // first list holds "lifebar 1" (cost 100, level 2) and then "lifebar 2" (cost 200,
            // level 3).
            List<Buff> L(params Buff[] b) { return b.ToList(); }
            (Item[] w, Item[] s, List<Buff>[] b) tree =
                c == Character.Hero ? (new[] { hop, Move("leap", W.Weapon, 2, 300, 2, "item_description_forwardflip") }, new[] { back, Dash("dash", 400, 3) },
                    new[] { L(Skill<LifebarBuff>("lifebar 1", 100, 2, "skill_description_lifebar_buff1"),
                        Skill<LifebarBuff>("lifebar 2", 200, 3, "skill_description_lifebar_buff2", ("ratePercentIncrease", 0.4f))),
                        L(Skill<SpecialCostBuff>("retain charge", 150, 2, "skill_description_special_retain_charge", ("reduction", 1))) })
                : c == Character.Amazon ? (new[] { Spear("spear", 0, 0, 0, ("descriptionKey", "item_description_spear_b"), ("descriptionParameters", new[] { "4" })), Three() }, new[] { back, Shots() },
                    new[] { L(Skill<CollectorWeapons>("collector", 150, 2, "skill_description_collector_weapons")), L(Skill<WeaponPickupCharge>("weapon pickup", 250, 3, "skill_description_weapon_pickup_charge", ("pickupPrefab", Drop()), ("descriptionParameters", new[] { "1" }))) })
                : c == Character.Wizard ? (new[] { hop }, new[] { Use<TimeDilationItem>("slow time", W.Special, 0, 0, ("duration", 5f), ("fadeDuration", 0.5f), ("overlaySprite", B.Sprite("slow time tint")),
                    ("descriptionKey", "skill_description_time_dilation"), ("descriptionParameters", new[] { "5" })), Missiles() },
                    new[] { L(Skill<ChargebarBuff>("fast charge", 150, 2, "skill_description_chargebar_buff", ("rate", 0.1f), ("descriptionParameters", new[] { "100%" }))), L(Skill<PoisonImmunity>("antidote", 200, 3, "skill_description_poison_immunity")) })
                : c == Character.Monk ? (new[] { hop, Spear("shuriken", 300, 2, 0, ("descriptionKey", "item_description_shurikens_b"), ("descriptionParameters", new[] { "4" })) }, new[] { back, Teleport() },
                    new[] { L(Skill<DamageShield>("shield", 150, 2, "skill_description_shield_a", ("shieldAnimationPrefab", Anim("shield"))), Skill<ShieldStacks>("shield stacks", 300, 4, "skill_description_shield_stacks", ("_stacksIncrease", 2), ("descriptionParameters", new[] { "3" }),
                        ("shieldBuffPrefab", Skill<DamageShield>("shields", 0, 0, ("shieldAnimationPrefab", Anim("shield")), ("_count", 3))))),
                        L(Skill<Helmet>("helmet", 200, 3, "skill_description_helmet1"), Skill<Helmet>("helmet 2", 350, 5, "skill_description_helmet2", ("returnToSender", true))) })
                : c == Character.Sumo ? (new[] { hop }, new[] { back, Grab() },
                    new[] { L(Skill<BigCoinBuff>("big coins", 200, 2)), L(Skill<PickPocket>("pickpocket", 250, 3, "skill_description_pickpocket_a", ("descriptionParameters", new[] { "50%" }), ("probability", 0.5f), ("trippleProbability", 0.1f),
                        ("quadrupleProbability", 0.05f), ("coinPrefab", B.Add<Currency>(B.Obj("stolen coin"), ("amountMin", 1), ("amountMax", 1))))) })
                : c == Character.Werewolf ? (new[] { hop }, new[] { Use<ChickenCluck>("cluck", W.Special, 0, 0, ("duration", 2f)), Berserk() },
                    new[] { L(Skill<PointCrit>("crit", 150, 2, ("probabilityPerCount", 0.3f))), L(Skill<CoinCrit>("coin crit", 200, 3, ("probabilityPerCount", 0.3f))) })
                : (new[] { hop, GremlinBomb() }, new[] { Cub(), Gremlins() },
                    new[] { L(Skill<GhostAmulet>("ghost amulet", 150, 2, "skill_description_ghost_amulet1"), Skill<GhostAmulet>("ghost amulet 2", 300, 4, ("lvl2", true))) });
            t.weapons = tree.w.ToList();
            t.specials = tree.s.ToList();
            // Each buff list is wrapped in its own BuffList, so the tree keeps the tuple's
            // grouping and order.
            t.buffLists = tree.b.Select(l => new CharacterSkillTree.BuffList { buffs = l }).ToList();
            // The project's collision matrix: weapons pass through the player and the pickups unless a collector buff
            // puts them on the collector layer.
            foreach (int l in new[] { Layers.WEAPON, Layers.COLLECTOR_WEAPON }) { Physics.IgnoreLayerCollision(l, Layers.PLAYER); Physics.IgnoreLayerCollision(l, l); }
            // Only the plain weapon layer ignores the interactable layer, so a landed pickup
            // (built on "interactable" in Drop) can be touched only by a collector-layer weapon.
            Physics.IgnoreLayerCollision(Layers.WEAPON, Layers.INTERACTABLE);
            return t;
        }

        // A shop item: its type, cost, required level and icons; a special takes one charge.
        static T Use<T>(GameObject go, W type, int cost, int level, params (string, object)[] fields) where T : Item
        {
            // Specials default to one charge and the "special" sound, weapons to no charge and
            // "whip". Icons are looked up by the object's name: "spear" uses sprites "spear" and
            // "spear disabled".
            var item = B.Add<T>(go, ("type", type), ("_purchaseCost", cost), ("_requiredLevel", level), ("icon", B.Sprite(go.name)),
                ("iconDisabled", B.Sprite(go.name + " disabled")), ("chargeCost", type == W.Special ? 1 : 0), ("useSound", type == W.Special ? "special" : "whip"));
            // Because these pairs are set after the defaults above, a field named twice takes the
            // caller's value, as with Move's chargeCost.
            foreach (var f in fields) B.Set(item, f.Item1, f.Item2);
            return item;
        }
        /// <summary>
        /// Makes a fresh, empty object with the given name and builds the item on it.
        /// </summary>
        static T Use<T>(string name, W type, int cost, int level, params (string, object)[] fields) where T : Item { return Use<T>(B.Obj(name), type, cost, level, fields); }

        static Item Move(string name, W type, int rows, int cost, int level, string key)
        {
            // The special case here overrides Use's charge cost: a special move costs 2 charges,
            // not 1. The move is always along the board: Index2(0, rows), so "leap" moves 2 rows.
            return Use<PlayerMoveItem>(name, type, cost, level, ("chargeCost", type == W.Special ? 2 : 0), ("moveAmount", new Index2(0, rows)), ("descriptionKey", key));
        }

        // A passive buff bought in the shop, one level of a buff list.
        static T Skill<T>(string name, int cost, int level, params (string, object)[] fields) where T : Buff
        {
            // The buff's icon and background come from its name: "shield" uses "shield" and
            // "shield disabled".
            var buff = B.Add<T>(B.Obj(name), ("_purchaseCost", cost), ("_requiredLevel", level), ("_icon", B.Sprite(name)), ("_iconBackground", B.Sprite(name + " disabled")));
            foreach (var f in fields) B.Set(buff, f.Item1, f.Item2);
            return buff;
        }
        static T Skill<T>(string name, int cost, int level, string key, params (string, object)[] fields) where T : Buff
        {
            // The description key is appended, so it is set after the caller's fields.
            return Skill<T>(name, cost, level, fields.Append(("descriptionKey", key)).ToArray());
        }

        /// <summary>
        /// The layer is looked up by name, "weapon" by default. The "view" child added here is what
        /// Missiles and Cub later find by name.
        /// </summary>
        static GameObject Go(string name, GameObject parent = null, string layer = "weapon")
        {
            var go = B.Obj(name, parent);
            go.layer = LayerMask.NameToLayer(layer);
            B.Model("view", go.transform);
            return go;
        }
        static ParticleSystem Fx(string name, GameObject parent) { return B.Obj(name, parent).AddComponent<ParticleSystem>(); }
        /// <summary>
        /// A trigger sphere whose HealthEffector takes one unit of health from what it touches. The
        /// collider is returned so that Cub can hand it to the PandaCub.
        /// </summary>
        static SphereCollider Hurts(GameObject go, float radius)
        {
            B.Add<HealthEffector>(go, ("healthEffect", -1), ("soundEffect", "hit"));
            return B.Add<SphereCollider>(go, ("isTrigger", true), ("radius", radius));
        }
        /// <summary>
        /// A one-second Lifetime with an Animator, used as the shield animation prefab.
        /// </summary>
        static Animator Anim(string name)
        {
            var go = B.Obj(name);
            B.Add<Lifetime>(go, ("seconds", 1f));
            return go.AddComponent<Animator>();
        }

        // A thrown weapon: it flies distance over duration along its arc clip and stays where it lands (marked by its shadow).
        static Projectile Shot(GameObject go, Vector3 distance, float duration, params string[] clips)
        {
            Hurts(go, 0.3f);
            B.Add<BlobShadow>(B.Obj("shadow", go));
            // Each named clip is built one second long. The first clip becomes the default, so at
            // least one name must be given.
            var anim = B.Animation(go, clips.Select(n => B.Clip(n, 1f)).ToArray());
            anim.clip = anim.GetClip(clips[0]);
            // The distance is an offset: Spear uses (x, 0, 4), four rows ahead shifted x sideways,
            // and an arrow uses Vector3.forward.
            return B.Add<Projectile>(go, ("distance", distance), ("duration", duration), ("trail", Fx("trail", go)), ("hitParticles", Fx("hit", go)));
        }
        static ThrowItem Spear(string name, int cost, int level, float x = 0, params (string, object)[] fields)
        {
            var go = Go(name);
            Shot(go, new Vector3(x, 0, 4), 0.5f, "throw");
            // throwStart is appended last, so every spear starts a quarter unit above its thrower.
            return Use<ThrowItem>(go, W.Weapon, cost, level, fields.Append(("throwStart", Vector3.up * 0.25f)).ToArray());
        }
        static Item Three()
        {
            var item = Use<MultiThrowItem>("three spears", W.Weapon, 400, 3);
            // Three free spear prefabs at x = -1, 0 and 1 become children of the item. Passing
            // false keeps their local positions as set rather than their world positions.
            foreach (float x in new[] { -1f, 0, 1 }) Spear("spear", 0, 0, x).transform.SetParent(item.transform, false);
            return item;
        }
        // Arrows fly to the next foes, one when used and one on each of the next hops.
        static Item Shots()
        {
            var arrow = Go("arrow");
            var p = Shot(arrow, Vector3.forward, 0.5f, "arrow_shot", "arrow_shot_far");
            // Unlike a spear, an arrow is removed when its flight completes instead of staying
            // where it lands.
            p.destroyOnComplete = true;
            // The arrow prefab also carries a free ThrowItem of its own.
            Use<ThrowItem>(arrow, W.Weapon, 0, 0);
            return Use<QuickShotItem>("quick shot", W.Special, 400, 3, ("projectilePrefab", p), ("projectileSpeed", 8f), ("throwTargetTypes", foes.ToList()),
                ("ticks", 3), ("autoTick", false), ("descriptionKey", "skill_description_quick_shot"), ("descriptionParameters", new[] { "2" }));
        }

        static Item Dash(string name, int cost, int level)
        {
            var go = B.Obj(name);
            // The dash's hit sphere is 0.4, wider than the 0.3 of thrown weapons. Berserk reuses
            // this builder at cost 0 for its temporary "claw dash".
            Hurts(go, 0.4f);
            // The dash moves 3 rows, stops on a hole or trap, and leaves the player unhurtable
            // while it lasts.
            return Use<DashAttackItem>(go, W.Special, cost, level, ("distance", 3), ("duration", 0.6f), ("cancelTypes", new[] { Cell.Type.Hole, Cell.Type.Trap }),
                ("particles", Fx("dust", go)), ("canBeHurt", false), ("descriptionKey", "skill_description_dash"), ("descriptionParameters", new[] { "3" }));
        }

        static Item Missiles()
        {
            var go = Go("missile");
            Hurts(go, 0.3f);
            go.AddComponent<AudioSource>();
            // The Shaker sits on the view child that Go created. Its curve runs linearly from a
            // shake of 0.1 at distance 0 to none at 1.
            var missile = B.Add<HomingProjectile>(go, ("startSpeed", 3f), ("maxSpeed", 10f), ("acceleration", 8f), ("startRotationSpeed", 0.1f), ("rotationAcceleration", 1f),
                ("rotationSmoothing", 4f), ("trail", Fx("trail", go)), ("hitParticles", Fx("hit", go)), ("fireSoundEffect", "fire missile fire"),
                ("shaker", go.transform.Find("view").gameObject.AddComponent<Shaker>()), ("shakeByDistanceCurve", AnimationCurve.Linear(0, 0.1f, 1, 0)));
            return Use<HomingMissilesItem>("missiles", W.Special, 500, 3, ("prefab", missile), ("cellTypes", foes), ("ticks", 3), ("autoTickCooldown", 0.3f),
                ("descriptionKey", "skill_description_homing_missiles"), ("descriptionParameters", new[] { "3" }));
        }

        // Hops onto the next foes in turn, then throws shurikens at the ones beyond.
        static Item Teleport()
        {
            var go = B.Obj("teleport");
            var shuriken = Spear("shuriken", 0, 0);
            // The teleport's shurikens are removed on landing, while the Monk's weapon shuriken
            // from Tree stays.
            shuriken.GetComponent<Projectile>().destroyOnComplete = true;
            // A coin in the path cancels the teleport; after the hops, 2 shurikens are thrown at
            // the foes beyond.
            return Use<TeleportAttackItem>(go, W.Special, 500, 3, ("cellTypes", foes), ("cancelTypes", new[] { Cell.Type.Coin }), ("particles", Fx("smoke", go)),
                ("ticks", 3), ("autoTickCooldown", 0.5f), ("throwShurikensOnComplete", 2), ("shurikenPrefab", shuriken), ("shurikenTargetTypes", foes.ToList()), ("canBeHurt", false),
                ("descriptionKey", "skill_description_teleport"), ("descriptionParameters", new[] { "3" }));
        }

        // Foes that walk into the sumo are thrown down the board at the ones beyond.
        static Item Grab()
        {
            var go = B.Obj("sumo throw");
            // A trigger collider at the default sphere radius catches the foes that walk into the
            // sumo.
            go.AddComponent<SphereCollider>().isTrigger = true;
            return Use<ThrowEnemiesItem>(go, W.Special, 400, 3, ("duration", 8f), ("projectileSpeed", 4f), ("throwTargetTypes", foes.ToList()), ("descriptionKey", "skill_description_throw_enemies"), ("descriptionParameters", new[] { "8" }));
        }

        // For a while the special is a cheap dash and the charge bar fills fast.
        static Item Berserk()
        {
            // For 6 seconds the player is scaled by 1.5 and the charge fill rate is set to 0.5,
            // with a tint overlay.
            return Use<BerserkItem>("berserk", W.Special, 500, 4, ("duration", 6f), ("temporarySpecial", Dash("claw dash", 0, 0)), ("temporaryChargeFillRate", 0.5f), ("scale", 1.5f),
                ("overlaySprite", B.Sprite("berserk tint")));
        }

        /// <summary>
        /// Each call builds a separate gremlin prefab, so Gremlins and GremlinBomb do not share
        /// one.
        /// </summary>
        static Gremlin Imp()
        {
            var go = Go("gremlin");
            Hurts(go, 0.3f);
            return B.Add<Gremlin>(go, ("animator", go.AddComponent<Animator>()), ("hitParticles", Fx("hit", go)));
        }
        static Item Gremlins() { return Use<GremlinsItem>("gremlins", W.Special, 500, 4, ("gremlinPrefab", Imp()), ("distance", 3), ("descriptionKey", "skill_description_gremlins"), ("descriptionParameters", new[] { "9" })); }
        static Item GremlinBomb()
        {
            var go = Go("gremlin bomb");
            Shot(go, new Vector3(0, 0, 3), 0.5f, "throw").destroyOnComplete = true;
            // The bomb flies 3 rows, then places gremlins 3 units left, 3 right and 6 ahead of
            // where it lands.
            return Use<GremlinThrowItem>(go, W.Weapon, 300, 2, ("gremlinPrefab", Imp()), ("gremlinDistances", new[] { new Vector3(-3, 0, 0), new Vector3(3, 0, 0), new Vector3(0, 0, 6) }),
                ("descriptionKey", "item_description_fireball_c"));
        }

        static Item Cub()
        {
            var cub = Go("panda cub");
            var view = cub.transform.Find("view").gameObject;
            // The idle and jump models both sit under the cub's view child, which also takes the
            // Animator.
            var p = B.Add<PandaCub>(cub, ("moveDuration", 0.3f), ("idleModel", B.Model("idle", view.transform)), ("jumpModel", B.Model("jump", view.transform)),
                ("animator", view.AddComponent<Animator>()), ("view", view.transform), ("collider", Hurts(cub, 0.3f)), ("cellTypes", foes.ToList()));
            // The item runs for 10 seconds and the cub for 8.
            return Use<PandaCubItem>("panda cub", W.Special, 0, 0, ("duration", 10f), ("pandaDuration", 8f), ("pandaCubPrefab", p), ("descriptionKey", "skill_description_panda_cub"), ("descriptionParameters", new[] { "8" }));
        }

        // What a landed weapon leaves: a pickup holding a charge or a heal potion.
        static Pickup Drop()
        {
            // Built on the interactable layer, which only collector-layer weapons collide with
            // (see Tree).
            var go = Go("weapon pickup", null, "interactable");
            B.Add<Killable>(go, ("killedSound", "sword grab"));
            B.Add<SphereCollider>(go, ("isTrigger", true), ("radius", 0.25f));
            var highlight = new Color(0, 1, 0, 0.5f);
            // The pickup holds two free buff prefabs: a potion adding one charge and a potion
            // healing 0.3 with a half-transparent green highlight.
            return B.Add<Pickup>(go, ("cellType", Cell.Type.Pickup), ("buffPrefabs", new Buff[] { Skill<ChargeAdjustPotion>("charge potion", 0, 0, ("charges", 1f), ("sound", "charge complete3")),
                Skill<HealPotion>("heal potion", 0, 0, ("amount", 0.3f), ("highlightColor", highlight), ("sound", "heart pop")) }));
        }
    }

    // Host only: writes what the player's items and buffs do to the log as [items] lines: each item used, and the run's
    // state when it changes (time scale, charges, coin value, special, controls, hurtable, scale, buffs with their
    // counts, items running).
    public class ItemLog : MonoBehaviour
    {
        Player player;
        /// <summary>
        /// The last state line written. A new line is logged only when the built string differs
        /// from it.
        /// </summary>
        string last;

        void Start()
        {
            player = GetComponent<Player>();
            // Without a lifebar the component disables itself, so LateUpdate never runs and
            // nothing is subscribed.
            if (player.lifebar == null) { enabled = false; return; }
            // Each use is logged with unscaled time to one decimal, the item name without
            // "(Clone)", and the player's cell index.
            player.onUseItem += i => Debug.Log("[items] " + Time.unscaledTime.ToString("0.0") + "s use " + i.name.Replace("(Clone)", "") + " at " + player.index);
        }

        void LateUpdate()
        {
            var view = player.GetComponentInChildren<PlayerView>(true);
            // The time scale is rounded to the nearest 0.5: 0.74 gives 1.48, which rounds to 1 and
            // yields "0.5", while 0.76 gives 1.52, which rounds to 2 and yields "1.0". The coin
            // value reads x2 only while the coin buff is active.
            string s = "time scale " + (Mathf.Round(Time.timeScale * 2) / 2).ToString("0.0") + ", charges " + player.chargeBar.charges + ", coin x" + (player.hasCoinBuff ? 2 : 1) +
                ", special " + player.inventory.specialSlot.itemPrefab.name + (player.canBeControlled ? "" : ", no controls") + (player.hasHealth.enabled ? "" : ", unhurtable") +
                ", size " + view.transform.localScale.x.ToString("0.0") + ", buffs [" + string.Join(", ", player.buffs.Select(b => b.name.Replace("(Clone)", "") + " x" + b.count)) +
                "], running [" + string.Join(", ", player.retainedItems.Select(i => i.name.Replace("(Clone)", ""))) + "]";
            // While the player is killed nothing is logged and last is left unchanged, so later
            // lines are compared against the last state logged before death.
            if (s != last && !player.hasHealth.killed) Debug.Log("[items] " + Time.unscaledTime.ToString("0.0") + "s " + (last = s));
        }
    }
}
