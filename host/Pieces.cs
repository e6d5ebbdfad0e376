/*
 * Builds the board's piece prefabs in code and logs what those pieces do at run time. Small
 * helpers such as Go, At, Box, Sound, Clip, Loop and Voxels create objects and components through
 * Build. The factory helpers Piece, Foe, Slope, Gate, Shot and Ground are layered on top of them.
 * Pieces() wires the shared pieces, the enemies of each environment and the transition rows into
 * four GameBoardView.Environment entries. ScenePieces reads pieces back from the view's first
 * environment, so it must run only after the view holds its environments. PieceLog finds the
 * board, player and view in Start, then each LateUpdate compares root objects, voxel bursts and
 * playing audio with what it saw before and logs every change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using B = Host.Build;

namespace Host
{
    // The board's pieces: a piece prefab for every cell type, and one environment per environmentType of the levels
    // (0 forest, 1 castle, 2 cemetery, 3 desert), each with its rows, its slope piece and its transitions in and out.
    public static partial class MainScene
    {
        /// <summary>
        /// Creates a named object through Build under an optional parent. A null layer leaves the
        /// layer as Build set it. Passing active false gives an object that starts disabled, as the
        /// castle exit's open door and the timed trap's shut block do.
        /// </summary>
        static GameObject Go(string name, Transform parent = null, string layer = null, bool active = true)
        {
            var go = B.Obj(name, parent);
            if (layer != null) go.layer = LayerMask.NameToLayer(layer);
            go.SetActive(active);
            return go;
        }
        /// <summary>
        /// Sets the local position and returns the same object, so calls can nest, as in
        /// At(Go("torch", parent), -2.5f, 1, 0).
        /// </summary>
        static GameObject At(GameObject go, float x, float y, float z) { go.transform.localPosition = new Vector3(x, y, z); return go; }
        /// <summary>
        /// Every box made here is a trigger; the sand cube instead adds a plain BoxCollider
        /// directly, which is not a trigger.
        /// </summary>
        static BoxCollider Box(GameObject go, float x, float y, float z) { var c = go.AddComponent<BoxCollider>(); c.isTrigger = true; c.size = new Vector3(x, y, z); return c; }
        static ParticleSystem Particles(string name, Transform parent) { return Go(name, parent).AddComponent<ParticleSystem>(); }
        /// <summary>
        /// playOnAwake is off, so the clip sounds only when something plays the source.
        /// </summary>
        static AudioSource Sound(GameObject go, string clip) { var s = go.AddComponent<AudioSource>(); s.clip = B.Sound(clip); s.playOnAwake = false; return s; }
        /// <summary>
        /// A key child with amount 1, hung under the owner; the castle gate, the cemetery gate and
        /// the bat swarm each get one.
        /// </summary>
        static Key Key(Component owner) { return B.Add<Key>(Go("key", owner.transform), ("amount", 1)); }
        /// <summary>
        /// Builds an Animation holding one clip with its (time, function name) events and makes
        /// that clip the default, so a plain Play() runs it.
        /// </summary>
        static Animation Clip(GameObject go, string name, float length, params (float, string)[] events)
        {
            var anim = B.Animation(go, B.Clip(name, length, events));
            anim.clip = anim.GetClip(name);
            return anim;
        }
        /// <summary>
        /// A one-second clip that wraps and starts by itself; Foe uses it for each enemy's idle.
        /// </summary>
        static Animation Loop(GameObject go, string name, params (float, string)[] events)
        {
            var anim = Clip(go, name, 1f, events);
            anim.wrapMode = WrapMode.Loop;
            anim.playAutomatically = true;
            return anim;
        }

        // Voxel bursts: a dying piece releases them toward its killer's direction, coloured from the palette (or from the
        // given texture); they emit only their voxels, which fall and slow under their particle forces.
        static VoxelParticles Voxels(string name, Transform parent, Texture2D texture = null)
        {
            var go = Go(name, parent);
            var ps = go.AddComponent<ParticleSystem>();
            // With playOnAwake off and emission disabled, the system spawns nothing by itself; any
            // particle comes from the VoxelParticles component, and each lives 1.5 s.
            var main = ps.main;
            main.playOnAwake = false;
            main.duration = 1f;
            main.startLifetime = 1.5f;
            var emission = ps.emission;
            emission.enabled = false;
            // A gravity force of -9.8 on Y and a drag of 1 are added to the same object and listed
            // together in the forces array.
            B.Add<ParticleForces>(go, ("forces", new ParticleForces.ParticleForce[] { B.Add<ParticleForceGravity>(go, ("accelerationY", -9.8f)), B.Add<ParticleForceDrag>(go, ("drag", 1f)) }));
            // Each burst has two voxels, one at the origin with colour 1 and one 0.2 above it with
            // colour 2. The speed range runs from 1 to 2.
            return B.Add<VoxelParticles>(go, ("particles", ps), ("minVelocity", 1f), ("maxVelocity", 2f), ("texture", texture),
                ("voxelParticles", new List<VoxelParticles.VoxelParticle> { new VoxelParticles.VoxelParticle { color = 1 }, new VoxelParticles.VoxelParticle { position = Vector3.up * 0.2f, color = 2 } }));
        }
        // A moving piece's blob shadow, drawn by the singletons' BlobShadowRenderer where the piece stands.
        static BlobShadow Shadow(GameObject go) { return B.Add<BlobShadow>(Go("shadow", go.transform), ("dynamicPosition", true), ("size", 0.8f)); }

        // A piece on its layer with a "view" model.
        static T Piece<T>(string name, Cell.Type type, string layer, params (string, object)[] fields) where T : Piece
        {
            // Each piece gets a child named "view", which Foe, Slope, the coin and the empty
            // target later fetch with transform.Find("view").
            var go = Go(name, null, layer);
            B.Model("view", go.transform);
            var p = B.Add<T>(go, fields);
            // cellType is written after the fields, so it overrides any cellType passed among
            // them.
            p.cellType = type;
            return p;
        }
        // An enemy of a kind (its Killable category, which kill challenges count); its idle clip starts at a random point.
        static T Foe<T>(string name, Cell.Type type, int health, string kind, params (string, object)[] fields) where T : Enemy
        {
            // The defaults of vision range 3 and turn rate 5 go in first. The caller's fields are
            // set afterwards and override them, so the thrower ends with vision 4 and the hexer
            // with 2.
            var e = Piece<T>(name, type, "enemy", ("visionRange", 3), ("turnRate", 5f));
            foreach (var f in fields) B.Set(e, f.Item1, f.Item2);
            var view = e.transform.Find("view").gameObject;
            Loop(view, "idle");
            view.AddComponent<AnimationRandomStart>();
            Shadow(e.gameObject);
            // Health is 1 for every foe except the shield enemy, which has 2. The categories array
            // holds the single kind string, e.g. "skeleton" for each castle foe.
            B.Add<HasHealth>(e.gameObject, ("maxHealth", health), ("killedParticles", Voxels("death particles", e.transform)), ("categories", new[] { kind }));
            // Each enemy is worth 5 points, against 2 for the gravestone and 10 for a whisp.
            B.Add<Points>(e.gameObject, ("points", 5));
            Trigger(e.gameObject, 0.25f);
            return e;
        }
        static T Slope<T>(string name) where T : MoveEffectorSlope
        {
            // Slopes sit on the interactable layer, and the effector's view field is pointed at
            // the piece's "view" child.
            var s = Piece<T>(name, Cell.Type.Slope, "interactable");
            s.view = s.transform.Find("view");
            Trigger(s.gameObject, 0.3f);
            return s;
        }
        // A gate across a transition row, broken by the player's hop.
        static T Gate<T>(string name) where T : HasHealthPiece
        {
            // Gates carry Cell.Type.Enemy but are used only inside Transition rows. Their 3 by 0.5
            // box spans all three cells of the row, from x -1.5 to 1.5.
            var g = Piece<T>(name, Cell.Type.Enemy, "enemy");
            Box(g.gameObject, 3, 1, 0.5f);
            B.Add<HasHealth>(g.gameObject, ("destroyAfterTime", -1f));
            return g;
        }
        static Projectile Shot(string name, string layer)
        {
            // The layer is chosen by the caller: "enemy" for the thrower's rock and "weapon" for
            // the grave's friendly ghost. Each shot applies a health effect of -1, lasts 0.8 s and
            // has destroyOnComplete set.
            var go = Go(name, null, layer);
            B.Model("view", go.transform);
            B.Add<HealthEffector>(go, ("healthEffect", -1));
            Trigger(go, 0.2f);
            B.Add<TrailRenderer>(Go("trail", go.transform), ("sharedMaterial", B.Material("trail")));
            return B.Add<Projectile>(go, ("duration", 0.8f), ("destroyOnComplete", true));
        }
        static Item FrogItem(string name, Item.Type type)
        {
            // Both frog items use a moveAmount of Index2(0, 1). The special costs 2 charges and
            // the weapon none. Each item uses the same sprite for its enabled and disabled icon.
            return B.Add<PlayerMoveItem>(Go(name), ("type", type), ("moveAmount", new Index2(0, 1)), ("icon", B.Sprite(name)), ("iconDisabled", B.Sprite(name)),
                ("chargeCost", type == Item.Type.Special ? 2 : 0), ("useSound", "whip"));
        }

        // A ground row of three cells with a move effector past each edge that wraps a hop off the board to the other side.
        static GroundRow Ground(Transform parent, float z)
        {
            // The cells sit at local x -1, 0 and 1 (x - 1 for x = 0..2). The two edge effectors
            // sit at -2 and 2, one step beyond each outer cell.
            var ground = At(Go("ground", parent), 0, 0, z);
            var cells = new SpriteRenderer[3];
            for (int x = 0; x < 3; x++)
                cells[x] = B.Add<SpriteRenderer>(At(Go("cell " + x, ground.transform), x - 1, 0, 0), ("sprite", B.Sprite("ground")), ("sharedMaterial", B.Material("ground")));
            foreach (int x in new[] { -2, 2 })
            {
                var edge = At(Go("edge", ground.transform, "interactable"), x, 0, 0);
                B.Add<MoveEffectorOB>(edge);
                Trigger(edge, 0.3f);
            }
            return B.Add<GroundRow>(ground, ("cells", cells));
        }
        static TransitionRow Transition(string name, params Component[] pieces)
        {
            var row = Go(name);
            // A transition row has one ground row at z -0.5. Pieces are re-parented under it with
            // worldPositionStays false, so each keeps its local position relative to that ground,
            // and a piece at its own origin lands on the middle cell.
            var ground = Ground(row.transform, -0.5f);
            foreach (var p in pieces) p.transform.SetParent(ground.transform, false);
            return B.Add<TransitionRow>(row, ("groundRows", new[] { ground }));
        }

        /// <summary>
        /// Builds the four environments in order. The shared piece objects are made once and appear
        /// in the list of every environment.
        /// </summary>
        static List<GameBoardView.Environment> Pieces()
        {
            // The project's collision matrix: the player never touches the Default layer (a rhythm trap's resting spikes,
            // bats) nor the environment layer (decor, a used shop entrance), and decor never touches Default.
            int environment = LayerMask.NameToLayer("environment");
            // These calls change the global physics settings, so they affect every object on those
            // layers for the rest of the run, not only the pieces made here.
            Physics.IgnoreLayerCollision(Layers.PLAYER, Layers.DEFAULT);
            Physics.IgnoreLayerCollision(Layers.PLAYER, environment);
            Physics.IgnoreLayerCollision(Layers.DEFAULT, environment);

            // The plain environment row has ground rows at z -0.5 and 0.5. The same row object
            // serves the forest, the cemetery and the desert; only the castle gets a row of its
            // own.
            var row = Go("environment row");
            var envRow = B.Add<EnvironmentRow>(row, ("groundRow1", Ground(row.transform, -0.5f)), ("groundRow2", Ground(row.transform, 0.5f)), ("flippable", false));
            // The castle's row: a torch on its mirrorable wall, whose light flickers; a mirrored row takes the torch's flame out
            // from under the mirror.
            var castle = Go("castle row");
            var mirrorable = Go("walls", castle.transform);
            // The torch stands at x -2.5, outside the cells (-1 to 1) and the edge effectors (±2).
            // Its flame is its only child here, which PieceLog's Fx checks through the torch's
            // child count.
            var torch = At(Go("torch", mirrorable.transform), -2.5f, 1, 0);
            torch.AddComponent<Light>();
            B.Add<FlickerLight>(torch, ("intensity", 0.6f), ("frequency", 2f));
            Particles("flame", torch.transform);
            var castleRow = B.Add<CastleEnvironmentRow>(castle, ("groundRow1", Ground(castle.transform, -0.5f)), ("groundRow2", Ground(castle.transform, 0.5f)),
                ("mirrorable", mirrorable.transform), ("flippable", false));

            // The coin starts with its plain view shown; the buffed view is a second model kept
            // inactive. The amounts are 1 plain and 2 buffed, and the Currency min and max are
            // both 1.
            var coin = Piece<Coin>("coin", Cell.Type.Coin, "interactable");
            var buffedView = B.Model("buffed view", coin.transform);
            buffedView.SetActive(false);
            B.Set(coin, "view", coin.transform.Find("view").gameObject);
            B.Set(coin, "buffedView", buffedView);
            B.Set(coin, "currency", B.Add<Currency>(coin.gameObject, ("amountMin", 1), ("amountMax", 1)));
            B.Set(coin, "amount", 1);
            B.Set(coin, "amountBuffed", 2);
            B.Add<Killable>(coin.gameObject, ("destroyAfterTime", 0f));
            Trigger(coin.gameObject, 0.25f);

            // The poison cloud and the target indicator each carry a one-second Lifetime. The
            // cloud's Animator becomes the poison's animationPrefab, and the indicator becomes the
            // thrower's targetIndicatorPrefab.
            var cloud = Go("poison cloud");
            B.Add<Lifetime>(cloud, ("seconds", 1f));
            var cloudAnimator = cloud.AddComponent<Animator>();
            var indicator = Go("target indicator");
            B.Add<Lifetime>(indicator, ("seconds", 1f));
            B.Add<SpriteRenderer>(Go("sprite", indicator.transform), ("sprite", B.Sprite("indicator")), ("sharedMaterial", B.Material("indicator")));
            var rock = Shot("rock", "enemy");

            // The hexer's bolt: its touch hexes the player into a frog for a while.
            var frog = Go("frog view");
            // A local helper that adds a named model under the frog view, so all frog models share
            // that parent.
            GameObject M(string n) { return B.Model(n, frog.transform); }
            var frogDeath = M("death");
            // The frog's death model gets a ColorFlashMesh bound to its own MeshFilter.
            B.Add<ColorFlashMesh>(frogDeath, ("meshFilter", frogDeath.GetComponent<MeshFilter>()));
            var frogView = B.Add<PlayerView>(frog, ("standModels", new[] { M("stand") }), ("jumpModels", new[] { M("jump") }), ("standAttackModels", new[] { M("attack") }),
                ("deathModel", frogDeath), ("deathParticles", Voxels("death particles", frog.transform)), ("deathSound", "death"), ("specialSound", "special"));
            // The hex has autoDecrement on with autoDecrementTime 5, against 3 for the poison and
            // 8 for the coin buff. It holds the frog view, two frog items and a new, empty
            // animator controller named "frog".
            var hex = B.Add<HexDebuff>(Go("hex"), ("hexViewPrefab", frogView), ("jumpSound", "bubble pop"), ("weaponItemPrefab", FrogItem("frog hop", Item.Type.Weapon)),
                ("specialItemPrefab", FrogItem("frog leap", Item.Type.Special)), ("animatorController", new RuntimeAnimatorController { name = "frog" }),
                ("autoDecrement", true), ("autoDecrementTime", 5f), ("_icon", B.Sprite("hex")));
            var bolt = Go("hex lightning", null, "enemy");
            // The bolt's 0.5 s Lifetime is added disabled, so it does nothing until it is enabled;
            // HexerLightning receives it as its lifetime field.
            var boltLife = B.Add<Lifetime>(bolt, ("seconds", 0.5f));
            boltLife.enabled = false;
            // The noise curve is the constant 1 from time 0 to 1.
            B.Add<HexerLightning>(bolt, ("castSound", "fire missile fire"), ("particles", Particles("bolt", bolt.transform)), ("collider", Box(bolt, 0.3f, 1, 1)),
                ("noiseCurve", AnimationCurve.Linear(0, 1, 1, 1)), ("lifetime", boltLife), ("hexPrefab", hex));

            // An environment's enemies, of the kind its kill challenges name (Challenges.cs): forest bandits, castle skeletons,
            // cemetery zombies, desert lizardmen and cavemen (a cell picks one of its type's pieces at random).
            List<Piece> Foes(params string[] kinds)
            {
                // The first kind names the category of each special foe. In the desert, the
                // poisoner, thrower, hexer and shield enemy therefore all count as "lizardman"
                // kills, and only the plain caveman counts as "caveman".
                string kind = kinds[0];
                // One plain Enemy per kind, each named after its kind and counted as that kind,
                // with Cell.Type.Enemy and 1 health.
                var foes = new List<Piece>(System.Array.ConvertAll(kinds, k => Foe<Enemy>(k, Cell.Type.Enemy, 1, k)));
                // Killing it releases the poison it carries onto the player's lifebar.
                var poison = B.Add<LifebarPoison>(Go("poison"), ("animationPrefab", cloudAnimator), ("autoDecrement", true), ("autoDecrementTime", 3f), ("_icon", B.Sprite("poison")));
                // The poison buff is built disabled and then parented under the poisoner. Foes
                // runs once per environment, so each poisoner owns its own copy.
                poison.enabled = false;
                var poisoner = Foe<Enemy>("poison enemy", Cell.Type.DebuffEnemy, 1, kind, ("buff", poison));
                poison.transform.SetParent(poisoner.transform, false);
                // Throws a rock at the cell the player hops into when it lies 2 to 4 rows below in its lane.
                var thrower = Foe<ThrowerEnemy>("thrower", Cell.Type.ProjectileEnemy, 1, kind, ("visionRange", 4), ("throwSound", "whip loud"), ("projectilePrefab", rock),
                    ("targetIndicatorPrefab", indicator), ("indicatorFrom", Color.red), ("indicatorTo", Color.clear), ("startPosition", Vector3.up));
                // Casts the bolt back toward the player.
                var caster = Foe<CasterEnemy>("hexer", Cell.Type.HexerEnemy, 1, kind, ("visionRange", 2), ("attackCooldown", 3f), ("spellPrefab", bolt.GetComponent<HexerLightning>()));
                // The cast position sits 0.5 above the hexer's origin.
                B.Set(caster, "castPosition", At(Go("cast position", caster.transform), 0, 0.5f, 0).transform);
                // The one-second cast clip pauses turning at 0.1 s, calls Cast at 0.5 s and
                // resumes turning at 0.9 s.
                Clip(caster.gameObject, "cast", 1f, (0.1f, "PauseTurning"), (0.5f, "Cast"), (0.9f, "UnpauseTurning"));
                // Two hits: the first is bounced back by the shield's wall, which then drops; the second kills.
                var shield = Foe<ShieldEnemy>("shield enemy", Cell.Type.ShieldEnemy, 2, kind, ("shieldHitSound", "shield hit"));
                // The wall effector is added to the shield enemy's own object and stored as its
                // moveEffector.
                B.Set(shield, "moveEffector", shield.gameObject.AddComponent<MoveEffectorWall>());
                B.Set(shield, "healthParticles", new[] { null, Voxels("shield particles", shield.transform) });
                // The list order is the plain kinds first, then the poisoner, thrower, hexer and
                // shield enemy; Env later appends the shared pieces and the slope.
                foes.AddRange(new Piece[] { poisoner, thrower, caster, shield });
                return foes;
            }

            // Breaking the gravestone (a "gravestone" kill) frees a ghost that chases the player once it leaves the grave; the
            // stone bursts in its texture's greys.
            var grave = Piece<ChaserTrap>("grave", Cell.Type.ChaserTrap, null);
            // The gravestone child is on the enemy layer, while the grave keeps the layer Build
            // gave it. The stone's Killable points back at the grave through its piece field.
            var stone = Go("gravestone", grave.transform, "enemy");
            var greys = B.Texture("stone", 16);
            // The stone's burst uses a "stone" texture of size 16 with two pixels of its first row
            // overwritten, one grey and one white dimmed to 0.3.
            greys.SetPixel(7, 0, Color.gray);
            greys.SetPixel(15, 0, Color.white * 0.3f);
            B.Add<Killable>(stone, ("killedSound", "hit"), ("killedParticles", Voxels("stone particles", stone.transform, greys)), ("piece", grave), ("categories", new[] { "gravestone" }));
            B.Add<Points>(stone, ("points", 2));
            Trigger(stone, 0.25f);
            // The ghost is a separate root prefab: it applies -1 health, lives 6 s and chases at
            // speed 1.2 with turn speed 3. wanderOnHealthEffect is on, with wander speed and
            // wander turn speed of 1.
            var ghost = Go("ghost", null, "enemy");
            B.Model("view", ghost.transform);
            Shadow(ghost);
            Trigger(ghost, 0.25f);
            B.Add<Lifetime>(ghost, ("seconds", 6f));
            B.Add<HealthEffector>(ghost, ("healthEffect", -1));
            B.Add<Chaser>(ghost, ("speed", 1.2f), ("turnSpeed", 3f), ("deathParticles", Voxels("death particles", ghost.transform)), ("startSound", "bubble pop"),
                ("wanderOnHealthEffect", true), ("wanderSpeed", 1f), ("wanderTurnSpeed", 1f));
            B.Set(grave, "ghostPrefab", ghost.GetComponent<Chaser>());
            // The grave holds two ghost prefabs: the chasing one, and a friendly one built as a
            // Shot on the weapon layer.
            B.Set(grave, "friendlyGhostPrefab", Shot("friendly ghost", "weapon"));
            B.Set(grave, "gravestone", stone.GetComponent<Killable>());

            // The StuckDebuff prefab is built inline and passed in as the sticky trap's debuff
            // field.
            var sticky = Piece<StickyTrap>("sticky trap", Cell.Type.StickyTrap, "interactable", ("debuff", B.Add<StuckDebuff>(Go("stuck"), ("stuckJumpSound", "stuck jump"), ("_icon", B.Sprite("stuck")))));
            Trigger(sticky.gameObject, 0.3f);

            // Walls close in three ticks once something steps in; the shut block then crushes what stays and stops what flies in.
            // The walls are one model, the right one turned round to face the left, so one increment moves both inward.
            var timed = Piece<Piece>("timed trap", Cell.Type.Trap, "interactable");
            var tg = timed.gameObject;
            // The trap and its shut block both get 0.8 by 0.8 trigger boxes. The shut block starts
            // inactive on the enemy layer, applies -1 health and is Unbreakable.
            Box(tg, 0.8f, 1, 0.8f);
            var shut = Go("shut", tg.transform, "enemy", false);
            Box(shut, 0.8f, 1, 0.8f);
            B.Add<HealthEffector>(shut, ("healthEffect", -1));
            shut.AddComponent<Unbreakable>();
            // The walls start at x -0.45 and 0.45, and the right one is turned 180° about Y.
            var wallRight = At(B.Model("wall right", tg.transform), 0.45f, 0, 0).transform;
            wallRight.localRotation = Quaternion.Euler(0, 180, 0);
            // tickTimes holds three times, 1.5, 1 and 0.5, under a duration of 2. The TimedTrap is
            // added disabled, so it does not update until something enables it.
            B.Add<TimedTrap>(tg, ("duration", 2f), ("tickTimes", new[] { 1.5f, 1f, 0.5f }), ("blinkObjects", new[] { Go("light", tg.transform) }),
                ("wallLeft", At(B.Model("wall left", tg.transform), -0.45f, 0, 0).transform), ("wallRight", wallRight), ("increment", 0.1f), ("triggeredX", 0.15f),
                ("tickSound", "click"), ("shutSound", "hit"), ("shutPiece", shut)).enabled = false;

            // Its spikes go to the enemy layer on the beats its cell marks.
            var rhythm = Piece<Piece>("rhythm trap", Cell.Type.RhythmTrap, null);
            // The spikes are a child with their own trigger and a -1 health effect, passed to
            // RhythmTrap as its collider. The on and off models are both children of the trap.
            var spikes = Go("spikes", rhythm.transform);
            Trigger(spikes, 0.3f);
            B.Add<HealthEffector>(spikes, ("healthEffect", -1));
            // onBeats alternates over eight entries, so entries 0, 2, 4 and 6 are true.
            B.Add<RhythmTrap>(rhythm.gameObject, ("onBeats", new[] { true, false, true, false, true, false, true, false }), ("onView", B.Model("on", rhythm.transform)),
                ("offView", B.Model("off", rhythm.transform)), ("collider", spikes));

            // The hole is marked noGround, applies -1 health and gets a mixer group named "hole".
            var hole = Piece<Piece>("hole", Cell.Type.Hole, "enemy", ("noGround", true));
            B.Add<Hole>(hole.gameObject, ("mixerGroup", new AudioMixerGroup { name = "hole" }));
            B.Add<HealthEffector>(hole.gameObject, ("healthEffect", -1));
            Trigger(hole.gameObject, 0.25f);

            // The coin buff prefab has a view with a sparkle burst under it and autoDecrementTime
            // 8. The pickup lists it as its only buff prefab.
            var coinBuff = Go("coin buff");
            var buffView = B.Model("view", coinBuff.transform);
            Voxels("sparkle", buffView.transform);
            B.Add<BigCoinBuff>(coinBuff, ("view", buffView), ("sound", "coins"), ("autoDecrement", true), ("autoDecrementTime", 8f), ("_icon", B.Sprite("coin buff")));
            var pickup = Piece<Pickup>("pickup", Cell.Type.Pickup, "interactable", ("buffPrefabs", new[] { coinBuff.GetComponent<BigCoinBuff>() }));
            B.Add<Killable>(pickup.gameObject, ("killedSound", "sword grab"));
            Trigger(pickup.gameObject, 0.25f);

            // The health pickup's effect is +1, the only positive HealthEffector in this file.
            var heal = Piece<HealthPickup>("health", Cell.Type.Heal, "interactable");
            B.Add<Killable>(heal.gameObject, ("killedSound", "heart pop"));
            B.Add<HealthEffector>(heal.gameObject, ("healthEffect", 1));
            Trigger(heal.gameObject, 0.25f);

            var chest = Piece<Piece>("chest", Cell.Type.Chest, "interactable");
            // The chest's Killable is created inline with destroyAfterTime 1, against 0 for the
            // coin, and passed in as the chest's killable field.
            B.Add<Chest>(chest.gameObject, ("killable", B.Add<Killable>(chest.gameObject, ("killedSound", "chest open"), ("destroyAfterTime", 1f))), ("glitter", Particles("glitter", chest.transform)));
            Trigger(chest.gameObject, 0.25f);

            var target = Piece<Piece>("empty target", Cell.Type.EmptyTarget, null);
            B.Add<EmptyTarget>(target.gameObject, ("view", target.transform.Find("view").gameObject));

            // Env copies these ten pieces into the list of every environment; the objects are
            // shared across environments, but the list is not.
            var pieces = new List<Piece> { coin, grave, sticky, timed, rhythm, hole, pickup, heal, chest, target };

            // Transitions. Forest: a refill across the way out, and a gremlin that runs down the lanes; the wooden gate in.
            var gremlin = Go("gremlin");
            B.Model("view", gremlin.transform);
            B.Add<Gremlin>(gremlin, ("distance", new Vector3(0, 0, -6)), ("hitParticles", Particles("hit", gremlin.transform)), ("animator", gremlin.AddComponent<Animator>()));
            // The forest exit row holds a checkpoint and a gremlin hole whose prefab is the
            // gremlin. The checkpoint then gets a box spanning the row.
            var forestOut = Transition("forest exit", Piece<LifebarRateResetter>("checkpoint", Cell.Type.Enemy, "interactable"), Piece<TransitionPiece>("gremlin hole", Cell.Type.Enemy, null, ("prefab", gremlin)));
            Box(forestOut.GetComponentInChildren<LifebarRateResetter>().gameObject, 3, 1, 0.5f);
            var forestGate = Gate<ForestEntrance>("forest entrance");
            // missBreaksCombo is turned off only for the forest gate.
            forestGate.missBreaksCombo = false;

            var castleGate = Gate<CastleEntrance>("castle entrance");
            // The castle and cemetery gates both open through a one-second "gate_open" clip on
            // their view, and both carry a key. The castle gate also gets its own sound.
            B.Set(castleGate, "openAnimation", Clip(castleGate.transform.Find("view").gameObject, "gate_open", 1f));
            B.Set(castleGate, "key", Key(castleGate));
            B.Set(castleGate, "sound", Sound(castleGate.gameObject, "castle gate"));
            var castleExit = Gate<CastleExit>("castle exit");
            B.Set(castleExit, "sound", Sound(castleExit.gameObject, "castle door"));
            // The castle exit swaps its view for an "open door" object that starts inactive.
            B.Set(castleExit, "turnOffObjects", new[] { castleExit.transform.Find("view").gameObject });
            B.Set(castleExit, "turnOnObjects", new[] { Go("open door", castleExit.transform, null, false) });

            var cemeteryGate = Gate<CemeteryEntrance>("cemetery entrance");
            B.Set(cemeteryGate, "openAnimation", Clip(cemeteryGate.transform.Find("view").gameObject, "gate_open", 1f));
            B.Set(cemeteryGate, "key", Key(cemeteryGate));
            // Out of the cemetery: a bat swarm flies across the row into the wall on the far side.
            var bat = Go("bat");
            var body = B.Model("body", bat.transform);
            Trigger(bat, 0.2f);
            bat.AddComponent<DestroyedByUnbreakable>();
            B.Add<Bat>(bat, ("speed", 4f), ("minDelay", 0.1f), ("maxDelay", 0.3f), ("meshFilter", body.GetComponent<MeshFilter>()), ("batUp", new Mesh { name = "bat up" }),
                ("batDown", new Mesh { name = "bat down" }), ("shaker", body.AddComponent<Shaker>()));
            var swarm = Piece<BatSwarmTrigger>("bat swarm", Cell.Type.Enemy, "interactable", ("numBats", 3), ("cooldown", 0.3f), ("curve", AnimationCurve.Linear(0, 0, 1, 1)), ("batPrefab", bat.GetComponent<Bat>()));
            Box(swarm.gameObject, 3, 1, 0.5f);
            // The nest at x -3, turned 90° about Y, faces along +X toward the wall at x 4. Both
            // lie outside the row's cells and edges.
            var nest = At(Go("nest", swarm.transform), -3, 1, 0);
            nest.transform.localRotation = Quaternion.Euler(0, 90, 0);
            B.Set(swarm, "emitLocations", new[] { nest.transform });
            B.Set(swarm, "key", Key(swarm));
            // The wall's box is 1 by 2 by 1 and Unbreakable, and each bat carries
            // DestroyedByUnbreakable.
            Box(At(Go("wall", swarm.transform), 4, 1, 0), 1, 2, 1).gameObject.AddComponent<Unbreakable>();

            // Into the desert: the rope bridge falls once crossed, leaving a hole; a spout beside it spits sand that sinks at once.
            var desertGate = Piece<DesertEntrance>("desert entrance", Cell.Type.Enemy, "interactable");
            // The desert entrance's box spans the row. Its bridge child holds a "fallen bridge"
            // that starts inactive, applies -1 health and carries a Hole.
            Box(desertGate.gameObject, 3, 1, 0.5f);
            var bridge = Go("bridge", desertGate.transform);
            var fallen = Go("fallen bridge", bridge.transform, "enemy", false);
            Box(fallen, 3, 1, 0.5f);
            B.Add<HealthEffector>(fallen, ("healthEffect", -1));
            B.Add<Hole>(fallen, ("mixerGroup", new AudioMixerGroup { name = "hole" }));
            B.Add<DesertEntranceAnimationEvents>(bridge, ("hole", fallen), ("ropeStretchSound", Sound(bridge, "rope stretch")));
            // The collapse clip lasts 1.5 s with events at 0, 0.6 and 1.2 s. Unity delivers those
            // events to components on the Animation's object, which is why
            // DesertEntranceAnimationEvents is added to the bridge itself.
            B.Set(desertGate, "bridge", Clip(bridge, "bridge_collapse", 1.5f, (0f, "OnAnimationStart"), (0.6f, "OnPlankFall"), (1.2f, "OnBridgeCollapse")));
            // The sand prefab is a root on the environment layer with a non-trigger BoxCollider.
            // Under the layer settings above, the player and Default ignore it, and the sink is on
            // the same layer.
            var sand = Go("sand", null, "environment");
            sand.AddComponent<BoxCollider>();
            var spout = At(Go("sand spout", desertGate.transform), -2.6f, 0, 0);
            Box(spout, 0.4f, 0.4f, 0.4f);
            // The spout gets the sand transform as its CubePrefab and an Interval of 2.
            B.Add<CubeSpawner>(spout, ("CubePrefab", sand.transform), ("Interval", 2f));
            Box(Go("sink", spout.transform, "environment"), 1, 1, 1).gameObject.AddComponent<CubeKiller>();
            // Out of the desert: a panda cub joins the player for a while.
            var cub = Go("panda cub", null, "interactable");
            var cubView = Go("view", cub.transform);
            B.Add<PandaCub>(cub, ("moveDuration", 0.3f), ("idleModel", B.Model("idle", cubView.transform)), ("jumpModel", B.Model("jump", cubView.transform)),
                ("animator", cubView.AddComponent<Animator>()), ("view", cubView.transform), ("collider", Trigger(cub, 0.3f)));

            // The castle's slope is a wall effector with Direction.Z, unlike the slope pieces of
            // the other three environments.
            var wall = Slope<MoveEffectorWall>("wall");
            wall.direction = MoveEffectorWall.Direction.Z;
            // Env changes the list it receives: the shared pieces and then the slope are appended,
            // so each environment's list ends with the ten shared pieces and its slope. rows holds
            // only the given row, and sun and ambient intensity are always 1.
            GameBoardView.Environment Env(string name, List<Piece> foes, Piece slope, TransitionRow inRow, TransitionRow outRow, Color fog, float reverb, EnvironmentRow envRow)
            {
                foes.AddRange(pieces);
                foes.Add(slope);
                return new GameBoardView.Environment { name = name, rows = new[] { envRow }, pieces = foes, transitionIn = inRow, transitionOut = outRow,
                    fogColor = fog, sunIntensity = 1f, ambientIntensity = 1f, reverb = reverb };
            }
            // The list order fixes the indices: forest 0, castle 1, cemetery 2, desert 3. Reverb
            // runs 0.2, 0.8, 0.5 and 0, and the desert's slope entry is the shop entrance.
            return new List<GameBoardView.Environment> {
                Env("forest", Foes("bandit"), Slope<MoveEffectorSlope>("slope"), Transition("forest entry", forestGate), forestOut, Color.gray, 0.2f, envRow),
                Env("castle", Foes("skeleton"), wall, Transition("castle entry", castleGate), Transition("castle way out", castleExit), Color.black, 0.8f, castleRow),
                Env("cemetery", Foes("zombie"), Slope<MoveEffectorSlope>("slope"), Transition("cemetery entry", cemeteryGate), Transition("cemetery exit", swarm), Color.blue, 0.5f, envRow),
                Env("desert", Foes("lizardman", "caveman"), Slope<ShopEntrance>("shop entrance"), Transition("desert entry", desertGate),
                    Transition("desert exit", Piece<TransitionPiece>("cub den", Cell.Type.Enemy, null, ("prefab", cub))), Color.yellow, 0f, envRow) };
        }

        // The scene's own piece objects: the reverb, the piece spawner, the destroyer behind the camera, the portal
        // destinations, the piece log and the whisp generator (its scene is set by the caller).
        static WhispGenerator ScenePieces(System.Func<string, string, GameObject> root, GameBoardView view, Transform rig, Transform destinations, Portal portal)
        {
            // The same Common.mixer goes to both the reverb and the piece log.
            var mixer = Common.mixer;
            B.Add<EnvironmentReverb>(root("reverb", null), ("boardView", view), ("mixer", mixer));
            // Of returns the first piece of a cell type in the view's first environment, or null
            // if there is none. If environments is empty, indexing [0] throws, so the view must be
            // filled before this runs.
            Piece Of(Cell.Type t) { return view.environments[0].pieces.Find(p => p.cellType == t); }
            // The spawner gets the first Enemy and the first ProjectileEnemy as its enemies, along
            // with the rhythm trap, timed trap, heal and coin pieces.
            B.Add<PieceSpawner>(root("piece spawner", null), ("enemies", new[] { Of(Cell.Type.Enemy), Of(Cell.Type.ProjectileEnemy) }), ("trap", Of(Cell.Type.RhythmTrap)),
                ("timedTrap", Of(Cell.Type.Trap)), ("health", Of(Cell.Type.Heal)), ("currency", Of(Cell.Type.Coin)));
            // The destroyer is a 7 by 4 by 1 trigger box at z -6 under the camera rig.
            Box(At(Go("destroyer", rig), 0, 0, -6), 7, 4, 1).gameObject.AddComponent<Destroyer>();
            // Tap a destination to select it, then "use portal" to go on from its level.
            string[] names = { "castle", "cemetery", "desert" };
            // With i from 0 to 2, the castle gets difficulty 1 and cost 50, the cemetery 2 and
            // 100, and the desert 3 and 150.
            for (int i = 0; i < 3; i++)
            {
                var b = B.Button(names[i], destinations);
                var cost = B.Text("cost", b.transform);
                B.Add<TransformPulser>(cost.gameObject, ("amount", 1.3f), ("duration", 0.3f));
                var d = B.Add<PortalDestination>(b.gameObject, ("difficulty", i + 1), ("cost", 50 * (i + 1)), ("name", names[i]), ("costText", cost),
                    ("background", b.GetComponent<Image>()), ("highlight", B.Image("highlight", b.transform)), ("highlightColor", Color.green));
                // AddObjectPersistentListener comes from UnityEditor, so this code needs the
                // editor. It stores a persistent listener on the button that calls portal.Select
                // with this destination.
                UnityEditor.Events.UnityEventTools.AddObjectPersistentListener(b.onClick, new UnityEngine.Events.UnityAction<PortalDestination>(portal.Select), d);
            }
            B.Button("use portal", destinations, portal, "Use", "Go");
            B.Add<PieceLog>(root("piece log", null), ("mixer", mixer));
            // Whisps rise on empty target cells ahead and hop away from the player until caught or gone.
            var whisp = Piece<Whisp>("whisp", Cell.Type.EmptyTarget, "interactable", ("moveDuration", 0.3f), ("runTriggerDistance", 3), ("moveWaitCurve", AnimationCurve.Linear(0, 0.4f, 1, 0.8f)));
            // Its trail is a ribbon drawn through the trail's particles, left behind in the world as it hops.
            var trail = Particles("trail", whisp.transform);
            var trailMain = trail.main;
            // World simulation leaves emitted particles where they were as the whisp moves, and a
            // start speed of 0 keeps them there. At most 30 particles live 0.5 s each, and the
            // ParticleLineRenderer joins them into a strip 0.2 thick.
            trailMain.simulationSpace = ParticleSystemSimulationSpace.World;
            trailMain.startSpeed = 0f;
            trailMain.startLifetime = 0.5f;
            trailMain.maxParticles = 30;
            trail.gameObject.AddComponent<ParticleLineRenderer>().thickness = 0.2f;
            trail.GetComponent<MeshRenderer>().sharedMaterial = B.Material("whisp trail");
            B.Set(whisp, "trailParticles", trail);
            B.Set(whisp, "deathParticles", Particles("sparks", whisp.transform));
            Shadow(whisp.gameObject);
            // The whisp's 6 s Lifetime is added disabled.
            B.Add<Lifetime>(whisp.gameObject, ("seconds", 6f)).enabled = false;
            B.Add<Killable>(whisp.gameObject, ("killedSound", "bubble pop"), ("categories", new[] { "whisp" }));
            B.Add<Points>(whisp.gameObject, ("points", 10));
            Trigger(whisp.gameObject, 0.3f);
            // The generator has a 0.1 chance per move, looks 6 rows ahead and starts only on
            // EmptyTarget cells.
            return B.Add<WhispGenerator>(root("whisps", null), ("probabilityPerMove", 0.1f), ("rowsAhead", 6), ("whispPrefab", whisp), ("startCellTypes", new List<Cell.Type> { Cell.Type.EmptyTarget }));
        }
    }

    // Host only: writes what the pieces do to the log as [pieces] lines: objects that appear or go at the root (a voxel
    // burst with its voxels, again 1 s on), sounds (not the player's steps and whips, heart beats after the first, or music),
    // kills with their kind, buffs, the player's moves (life, reverb, pieces on the board, the placed effects) and its death.
    public class PieceLog : MonoBehaviour
    {
        /// <summary>
        /// The log reads the "reverb volume" value from this mixer on each player move.
        /// </summary>
        public AudioMixer mixer;
        GameBoard board;
        Player player;
        /// <summary>
        /// The name and last seen position of each root, kept so that a root destroyed between
        /// frames can still be logged with its cell.
        /// </summary>
        readonly Dictionary<Transform, (string name, Vector3 at)> roots = new Dictionary<Transform, (string, Vector3)>();
        /// <summary>
        /// The clip each source was last logged with, so one playback is logged once.
        /// </summary>
        readonly Dictionary<AudioSource, AudioClip> playing = new Dictionary<AudioSource, AudioClip>();
        /// <summary>
        /// The time each voxel burst root was first seen, used for its one-second follow-up line.
        /// </summary>
        readonly Dictionary<VoxelParticles, float> bursts = new Dictionary<VoxelParticles, float>();
        /// <summary>
        /// Set by the first "heart beat" log line; later heart beats are skipped.
        /// </summary>
        bool beat;

        static void Log(string s) { Debug.Log("[pieces] " + s); }
        string Cell(Vector3 p) { return board.GetPositionCell(p).ToString(); }
        /// <summary>
        /// Copies the live particles and reports their count, whether a texture or the palette
        /// colours them, and the first particle's start colour and velocity. With zero particles it
        /// reports "(no voxels)".
        /// </summary>
        static string Burst(VoxelParticles v)
        {
            var p = new ParticleSystem.Particle[v.particles.particleCount];
            v.particles.GetParticles(p);
            return p.Length == 0 ? " (no voxels)" : " (" + p.Length + " voxels, " + (v.texture ? "texture " : "palette ") + (Color)p[0].startColor + ", first moving " + p[0].velocity + ")";
        }
        // Blob shadows drawn, the enemies' idle clips (each from a random point), the castle torches' lights, the whisps' trail ribbons.
        static string Fx()
        {
            // The null-conditional makes a missing shadow list count as 0. Only the first four
            // idle clips and the first three torches are shown. A torch with a negative lossy X
            // scale is reported as mirrored, and one with no children as having lost its flame.
            return "fx: " + (BlobShadowRenderer.instance.shadows?.Count ?? 0) + " blob shadows; idle clips at " +
                string.Join(" ", FindObjectsOfType<AnimationRandomStart>().Take(4).Select(a => (a.GetComponent<Animation>()["idle"].normalizedTime % 1).ToString("0.00"))) +
                "; torches " + string.Join(", ", FindObjectsOfType<FlickerLight>().Take(3).Select(f => f.GetComponent<Light>().intensity.ToString("0.00") +
                    (f.transform.lossyScale.x < 0 ? " mirrored" : "") + (f.transform.childCount == 0 ? " (flame moved to the row)" : ""))) +
                "; whisp trails " + string.Join(", ", FindObjectsOfType<ParticleLineRenderer>().Select(r => Ribbon(r.GetComponent<MeshFilter>().sharedMesh.triangles) + " triangles through " + r.particleSystem.particleCount + " particles"));
        }
        /// <summary>
        /// Counts triangles whose first two indices differ. For the indices {0,1,2, 3,3,4} there
        /// are two triangles, and only the first is counted, giving 1.
        /// </summary>
        static int Ribbon(int[] t) { return Enumerable.Range(0, t.Length / 3).Count(k => t[3 * k] != t[3 * k + 1]); }

        void Start()
        {
            board = FindObjectOfType<GameBoard>();
            // global:: is needed because, inside namespace Host, the name MainScene would resolve
            // to this static class.
            player = FindObjectOfType<global::MainScene>().player;
            Transform pieces = FindObjectOfType<GameBoardView>().transform;
            // onAnyKilled is a static event, so the handler must be removed in OnDestroy or the
            // event keeps calling this component after it is destroyed.
            Killable.onAnyKilled += Killed;
            // The pieces count is the number of direct children of the GameBoardView transform.
            player.onMoveEnd += () => { mixer.GetFloat("reverb volume", out float reverb); Log("player at " + player.index + " life " + player.lifebar.progress.ToString("0.00") + " reverb " + reverb.ToString("0") + " pieces " + pieces.childCount); Log(Fx()); };
            player.onBuffAdded += b => Log("buff " + b.name);
            player.hasHealth.onKilled += e => Log("player killed by " + (e != null ? e.name : "its lifebar"));
            // Roots that exist at Start are recorded without logging, so the first LateUpdate
            // reports only objects that appear later.
            foreach (var t in FindObjectsOfType<Transform>()) if (t.parent == null) roots[t] = (t.name, t.position);
        }

        void OnDestroy() { Killable.onAnyKilled -= Killed; }

        void Killed(Killable k, HealthEffector e)
        {
            // The categories field is read by name and cast to string[]. An empty array leaves out
            // the "(a ...)" part, and a null effector leaves out "by".
            var kinds = (string[])B.Get(k, "categories");
            Log(k.name + " killed at " + Cell(k.transform.position) + (e != null ? " by " + e.name : "") + (kinds.Length > 0 ? " (a " + string.Join(", ", kinds) + ")" : ""));
        }

        void LateUpdate()
        {
            // The loop runs over a copy because entries are removed during it. A destroyed
            // transform compares equal to null under Unity's rules and is logged with its last
            // cell. A root that gained a parent is dropped silently, and the others get their
            // position refreshed.
            foreach (var r in new List<KeyValuePair<Transform, (string name, Vector3 at)>>(roots))
                if (r.Key == null || r.Key.parent != null) { if (r.Key == null) Log("- " + r.Value.name + " at " + Cell(r.Value.at)); roots.Remove(r.Key); }
                else roots[r.Key] = (r.Key.name, r.Key.position);
            // Any root not yet known is new this frame and is logged with "+"; a voxel burst also
            // starts its one-second timer here.
            foreach (var t in FindObjectsOfType<Transform>())
                if (t.parent == null && !roots.ContainsKey(t))
                {
                    roots[t] = (t.name, t.position);
                    var v = t.GetComponent<VoxelParticles>();
                    if (v) bursts[v] = Time.time;
                    Log("+ " + t.name + (v ? Burst(v) : "") + " at " + Cell(t.position));
                }
            // ToList takes a copy for the same reason. A burst is logged again once 1 s has passed
            // since it was first seen, then forgotten; a destroyed burst is forgotten without a
            // line.
            foreach (var b in bursts.ToList())
                if (!b.Key || Time.time - b.Value >= 1f) { if (b.Key) Log(b.Key.name + " 1 s on" + Burst(b.Key)); bursts.Remove(b.Key); }
            foreach (var a in FindObjectsOfType<AudioSource>())
            {
                // A source that stopped or has no clip is dropped, so a later replay is logged
                // again.
                if (!a.isPlaying || a.clip == null) { playing.Remove(a); continue; }
                // Unchanged playback was already logged, so it is skipped; a new clip on the same
                // source is logged.
                if (playing.TryGetValue(a, out AudioClip c) && c == a.clip) continue;
                playing[a] = a.clip;
                string n = a.clip.name;
                // Steps and whips count as the player's own only when the source is within 0.5 of
                // the player.
                bool mine = player != null && (player.transform.position - a.transform.position).magnitude < 0.5f && (n == "step" || n == "whip");
                // When the first heart beat arrives, the assignment inside the condition sets beat
                // and returns true, so that beat is logged; after that, !beat is false and every
                // later heart beat is skipped.
                if (!mine && !n.StartsWith("music") && (n != "heart beat" || !beat && (beat = true))) Log("sound " + n + " at " + Cell(a.transform.position));
            }
        }
    }
}
