using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    // The character prefabs, one Player per Character value: health, trigger collider,
    // inventory with its skill tree (host/Items.cs), a PlayerView child with models and icon, and the "trail" child.
    public static class Characters
    {
        // In Character order: name, unlock cost (the Hero is the first, free unlock), gender.
        static readonly (string name, int cost, Player.Gender gender)[] data = {
            ("Hero", 0, Player.Gender.Male), ("Amazon", 500, Player.Gender.Female), ("Wizard", 750, Player.Gender.Male),
            ("Monk", 1000, Player.Gender.Male), ("Sumo", 1250, Player.Gender.Male), ("Werewolf", 1500, Player.Gender.Male),
            ("Panda", 2000, Player.Gender.None) };

        static readonly Dictionary<Character, Player> prefabs = new Dictionary<Character, Player>();
        static PlayerTrail trail;

        public static int Cost(Character c) { return data[(int)c].cost; }

        public static Player Prefab(Character c)
        {
            if (!prefabs.TryGetValue(c, out Player p) || !p) prefabs[c] = p = Make(c);
            return p;
        }

        public static PlayerTrail Trail
        {
            get
            {
                if (trail) return trail;
                using (Engine.Prefabs())
                {
                    var go = Build.Obj("player trail");
                    return trail = Build.Add<PlayerTrail>(go, ("particles", go.AddComponent<ParticleSystem>()), ("trailRenderer", go.AddComponent<BetterTrailRenderer>()));
                }
            }
        }

        static Player Make(Character c)
        {
            var d = data[(int)c];
            using (Engine.Prefabs())
            {
                var go = Build.Obj(d.name, (Transform)null, "Player");
                // The project's collision matrix: players never touch each other (character select moves them side by side).
                go.layer = Layers.PLAYER;
                Physics.IgnoreLayerCollision(Layers.PLAYER, Layers.PLAYER);
                Build.Add<HasHealth>(go, ("maxHealth", 1));
                Build.Add<HealthEffector>(go, ("healthEffect", -1));
                var tree = Items.Tree(go, c);
                var player = Build.Add<Player>(go, ("duration", 0.4f), ("_type", c), ("_characterName", d.name), ("_gender", d.gender),
                    ("deathSound", "death"), ("specialSound", "special"),
                    ("collider", Build.Add<SphereCollider>(go, ("isTrigger", true), ("radius", 0.4f))),
                    ("comboTracker", Build.Add<ComboTracker>(go, ("maxTicks", 5))),
                    ("inventory", Build.Add<Inventory>(go, ("_weaponSlot", Build.Obj("weapon slot", go).AddComponent<ItemSlot>()),
                        ("_specialSlot", Build.Obj("special slot", go).AddComponent<ItemSlot>()), ("_skillTree", tree))));
                View(go, player, d.name);
                // The trail follows the view (a hex swaps the view it follows).
                var trail = Build.Obj("trail", go);
                Build.Add<FollowMulti>(trail, ("targets", new List<Transform> { go.transform.Find("view") }));
                Build.Add<PlayerTrailGenerator>(trail, ("player", player), ("trailPrefab", Trail), ("gradient", new Gradient()));
                // The specials' screen tint (RetainedItem.overlaySprite) and the host's item log.
                Build.Image("special overlay", go.transform).gameObject.AddComponent<SpecialOverlay>();
                go.AddComponent<ItemLog>();
                return player;
            }
        }

        // The view: a stand model showing, the other poses hidden, the death model and particles, and beside it the
        // icon (shown instead of the view for a locked character) with its flip clips.
        static void View(GameObject go, Player player, string name)
        {
            var view = Build.Obj("view", go);
            GameObject M(string n, bool on = false) { var m = Build.Model(n, view.transform); m.SetActive(on); return m; }
            var death = M("death");
            Build.Add<ColorFlashMesh>(death, ("meshFilter", death.GetComponent<MeshFilter>()));
            var particles = Build.Obj("death particles", view);
            particles.SetActive(false);
            var icon = Build.Obj("icon", go);
            icon.SetActive(false);
            Build.Animation(icon, Build.Clip("flip_2d_left", 0.5f), Build.Clip("flip_2d_right", 0.5f));
            var sprite = Build.Add<SpriteRenderer>(Build.Obj("sprite", icon), ("sprite", Build.Sprite(name)), ("sharedMaterial", Build.Material("icon")));
            Build.Add<PlayerView>(view, ("player", player), ("animator", view.AddComponent<Animator>()),
                ("standModels", new[] { M("stand", true) }), ("jumpModels", new[] { M("jump") }), ("standAttackModels", new[] { M("attack") }),
                ("deathModel", death), ("deathParticles", Build.Add<VoxelParticles>(particles, ("particles", particles.AddComponent<ParticleSystem>()))),
                ("_uiColors", new[] { Color.red, Color.yellow, Color.cyan }), ("icon", sprite), ("_smallIcon", sprite.sprite), ("_mediumIcon", sprite.sprite),
                ("deathSound", "death"), ("specialSound", "special"));
        }
    }
}
