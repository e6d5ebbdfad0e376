/*
 * Exercises components that work on their own. Each test builds plain objects inside
 * Engine.Prefabs, sets their fields through Build.Add, and wakes them with Engine.Awaken. It then
 * steps simulated time with Engine.Run or Engine.Frame and asserts on the transforms, meshes,
 * particles, counters or callbacks that result. The local helpers build a particle system driven
 * by one force, read its live particles, and place named objects. The last two tests use
 * GameTest's DefaultStepper and StartRun instead of hand-built objects.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The components that no scene root names, on plain objects.
    public class ComponentTests : GameTest
    {
        /// <summary>
        /// Names the object after the force type and gives it a ParticleSystem plus a
        /// ParticleForces whose forces array holds a single T. The T is built first, inside the
        /// array expression, with the given field values, so the array is complete when
        /// ParticleForces receives it.
        /// </summary>
        static ParticleSystem Forced<T>(params (string, object)[] fields) where T : ParticleForces.ParticleForce
        {
            var go = Build.Obj(typeof(T).Name);
            var ps = go.AddComponent<ParticleSystem>();
            Build.Add<ParticleForces>(go, ("forces", new ParticleForces.ParticleForce[] { Build.Add<T>(go, fields) }));
            return ps;
        }
        /// <summary>
        /// Sizes the buffer to the current particleCount before GetParticles fills it, so the array
        /// is a snapshot of the particles alive at that moment.
        /// </summary>
        static ParticleSystem.Particle[] Parts(ParticleSystem ps) { var p = new ParticleSystem.Particle[ps.particleCount]; ps.GetParticles(p); return p; }
        /// <summary>
        /// Always puts z at 0; a caller that needs another z sets position again afterwards.
        /// </summary>
        static GameObject At(string name, float x, float y) { var go = Build.Obj(name); go.transform.position = new Vector3(x, y, 0); return go; }

        [Fact]
        public void ParticleForcesPushTheirParticles()
        {
            ParticleSystem gravity, kill, flat, hit, stop;
            var sphere = At("sphere", 0, 0);
            // The collision sphere is moved to z 3 and scaled by 2, set after At because At zeroes
            // z.
            sphere.transform.position = new Vector3(0, 0, 3);
            sphere.transform.localScale = Vector3.one * 2;
            using (Engine.Prefabs())
            {
                gravity = Forced<ParticleForceGravity>(("accelerationY", -5f));
                kill = Forced<ParticleForceKillDistance>(("destroyDistance", 4f));
                flat = Forced<ParticleForceLimitAxis>(("local", true));
                hit = Forced<ParticleColliderSphere>(("target", sphere.transform));
                stop = Build.Obj("stop motion").AddComponent<ParticleSystem>();
                Build.Add<ParticleStopMotion>(stop.gameObject, ("FPS", 4f));
            }
            // Awaken follows the Prefabs block, so each component wakes with its fields already
            // set. The collision handler is hooked only after waking.
            Engine.Awaken(gravity.gameObject, kill.gameObject, flat.gameObject, hit.gameObject, stop.gameObject);
            int hits = 0;
            hit.GetComponent<ParticleColliderSphere>().onParticleCollision += (c, p) => hits++;

            Engine.Run(2f);

            // Particles are emitted throughout the two seconds, so their ages differ. Under an
            // acceleration of -5, the mean y velocity stays short of the -10 a two-second-old
            // particle would reach, and the range -8 to -3 allows for that spread.
            Assert.InRange(Parts(gravity).Average(p => p.velocity.y), -8f, -3f);
            // destroyDistance is 4, and the bound of 4.2 leaves a small margin.
            Assert.All(Parts(kill), p => Assert.True(p.position.magnitude < 4.2f));
            Assert.All(Parts(flat), p => Assert.Equal(0f, p.position.z));
            // The range bounds how often particles reach the sphere at z 3 during the two seconds.
            Assert.InRange(hits, 5, 20);
            // With FPS set to 4, the system's time still follows the two simulated seconds, within
            // half a second either way.
            Assert.InRange(stop.time, 1.5f, 2.5f);
        }

        [Fact]
        public void LineRenderersBuildMeshesThroughTheirPoints()
        {
            GameObject cam, pair, multi, better, custom;
            Transform b;
            using (Engine.Prefabs())
            {
                cam = At("camera", 0, 0);
                cam.tag = "MainCamera";
                // The camera sits 10 units back on z and is tagged MainCamera so Camera.main finds
                // it.
                cam.transform.position = new Vector3(0, 0, -10);
                cam.AddComponent<Camera>();
                pair = At("pair", 0, 0);
                b = At("b", 2, 1).transform;
                pair.AddComponent<LineRenderer>();
                Build.Add<TransformsLineRenderer>(pair, ("gameObjects", new List<Transform> { pair.transform, b }));
                multi = At("multi", 0, 0);
                multi.AddComponent<MeshFilter>();
                Build.Add<LineRendererMulti>(multi, ("lineRenderers", new[] { pair }), ("width", 0.2f), ("maxSegments", 4));
                better = At("better", 0, 0);
                better.AddComponent<MeshFilter>();
                Build.Add<BetterLineRenderer>(better, ("shapeX", AnimationCurve.Linear(0, 0, 1, 0)), ("shapeY", AnimationCurve.Linear(0, 0, 1, 2)), ("alpha", AnimationCurve.Linear(0, 1, 1, 1)));
                custom = At("custom", 0, 0);
                Build.Add<CustomLineRenderer>(custom, ("width", 0.2f));
                Build.Obj("start", custom);
                Build.Obj("end", custom).transform.position = new Vector3(2, 0, 0);
            }
            Engine.Awaken(cam, pair, b.gameObject, multi, better, custom);
            // b moves only after waking, so the first assertion shows the line reading b's
            // position during the run, not just at setup.
            b.position = new Vector3(3, 0, 0);

            Engine.Run(0.1f);

            Assert.Equal(b.position, pair.GetComponent<LineRenderer>().GetPosition(1));
            Mesh quads = multi.GetComponent<MeshFilter>().sharedMesh, ribbon = better.GetComponent<MeshFilter>().sharedMesh;
            // 16 vertices are maxSegments 4 times four corners per segment, although the pair's
            // line has only two points.
            Assert.Equal(16, quads.vertexCount);
            // The first six indices are the two triangles of one quad over corners 0 to 3.
            Assert.Equal(new[] { 0, 3, 1, 2, 3, 0, 0 }, quads.triangles.Take(7));
            // A width of 0.2 puts corner 1 half a width, 0.1, from b at (3,0,0).
            Assert.InRange(Vector3.Distance(quads.vertices[1], b.position), 0.09f, 0.11f);
            // 22 vertices are 11 pairs. The last pair belongs to curve time 1, where shapeY
            // reaches 2 and shapeX stays 0.
            Assert.Equal(22, ribbon.vertexCount);
            Assert.InRange(Vector3.Distance((ribbon.vertices[20] + ribbon.vertices[21]) / 2, new Vector3(0, 2, 10)), 0f, 0.01f);
            Mesh line = custom.GetComponent<MeshFilter>().sharedMesh;
            // Exactly six indices make one quad, from start at the origin to end at (2,0,0).
            Assert.Equal(new[] { 0, 3, 1, 2, 3, 0 }, line.triangles);
            // Corner 1 sits 0.1, half of width 0.2, below the end point.
            Assert.InRange(Vector3.Distance(line.vertices[1], new Vector3(2, -0.1f, 0)), 0f, 0.001f);
        }

        [Fact]
        public void FollowersAndClampsHoldTheirObjects()
        {
            GameObject clamp, body, look, turned, target, ccd, end, reach, limited;
            using (Engine.Prefabs())
            {
                clamp = At("clamp", 10, -5);
                // The object starts at (10,-5). xMax 3 and yMin 0 pull it to the (3,0,0) asserted
                // below.
                Build.Add<ClampPosition>(clamp, ("xMax", 3f), ("yMin", 0f));
                body = At("body", 0, 0);
                body.AddComponent<Rigidbody>();
                // The velocity set after waking, (10,10,0), has a magnitude of about 14.14. The
                // clamp cuts it to 3 while keeping nothing else asserted.
                Build.Add<ClampVelocity>(body, ("maxVelocity", 3f));
                target = At("target", 3, 4);
                look = At("look", 0, 0);
                // The target at (3,4,0) is 5 from the origin, so the facing direction is
                // (0.6,0.8,0).
                Build.Add<LookAt>(look, ("target", target.transform), ("forwardVector", Vector3.forward));
                turned = Build.Obj("turned look", At("turned parent", 0, 0));
                // The parent is rotated by (30,60,0), yet the child must still face the target in
                // world space.
                turned.transform.parent.eulerAngles = new Vector3(30, 60, 0);
                Build.Add<LookAt>(turned, ("target", target.transform), ("forwardVector", Vector3.forward));
                ccd = At("ccd", 0, 0);
                end = Build.Obj("end", Build.Obj("joint", ccd));
                // Chain: ccd at the origin, joint at (1,0,0), end at (2,0,0).
                end.transform.parent.localPosition = end.transform.localPosition = Vector3.right;
                // The reach point is about 1.58 from the origin, inside the chain's full length of
                // 2, so the end can land on it within 0.01.
                reach = At("reach", 0.5f, 1.5f);
                Build.Add<SimpleCCD>(ccd, ("target", reach.transform), ("endTransform", end.transform));
                limited = At("limited", 0, 0);
                limited.transform.localEulerAngles = new Vector3(0, 0, 90);
                // The local z angle starts at 90, and the limit brings it down to max z 45.
                Build.Add<LimitRotation>(limited, ("limitZ", true), ("max", new Vector3(0, 0, 45)));
            }
            Engine.Awaken(clamp, body, target, look, turned.transform.parent.gameObject, ccd, reach, limited);
            body.GetComponent<Rigidbody>().velocity = new Vector3(10, 10, 0);

            Engine.Run(0.1f);

            Assert.Equal(new Vector3(3, 0, 0), clamp.transform.position);
            Assert.Equal(3f, body.GetComponent<Rigidbody>().velocity.magnitude, 3);
            Assert.InRange(Vector3.Distance(look.transform.forward, new Vector3(0.6f, 0.8f, 0)), 0f, 0.001f);
            Assert.InRange(Vector3.Distance(turned.transform.forward, new Vector3(0.6f, 0.8f, 0)), 0f, 0.001f);
            Assert.InRange(Vector3.Distance(end.transform.position, new Vector3(0.5f, 1.5f, 0)), 0f, 0.01f);
            Assert.Equal(45f, limited.transform.localEulerAngles.z, 3);
        }

        [Fact]
        public void TriggerAndRayChecksSeeWhatIsThere()
        {
            GameObject zone, visitor, solid, ray, wall, ray2d, circle, post;
            // ~0 sets every bit, so the checks see all layers.
            LayerMask all = ~0;
            using (Engine.Prefabs())
            {
                zone = At("zone", 0, -10);
                // The zone's unit trigger box spans x -0.5 to 0.5. The visitor, with radius 0.25,
                // starts at x 5, outside it.
                zone.AddComponent<BoxCollider>().isTrigger = true;
                zone.AddComponent<TriggerList>();
                zone.AddComponent<TriggerEventProvider>();
                visitor = At("visitor", 5, -10);
                visitor.AddComponent<SphereCollider>().radius = 0.25f;
                visitor.AddComponent<Rigidbody>();
                solid = At("solid", 2, -10);
                // The half-size box spans x 1.75 to 2.25, clear of the zone.
                solid.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
                solid.AddComponent<ColliderList>();
                ray = At("ray", 0, 0);
                Build.Add<RayCheck>(ray, ("distance", 5f), ("layerMask", all));
                wall = At("wall", 3, 0);
                wall.AddComponent<BoxCollider>();
                ray2d = At("ray2d", 0, 4);
                Build.Add<RayCheck2d>(ray2d, ("distance", 5f), ("layerMask", all));
                circle = At("circle", 0, 4);
                Build.Add<CircleCheck2d>(circle, ("radius", 0.5f), ("distance", 5f), ("layerMask", all));
                post = At("post", 3, 4.6f);
                post.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.4f);
            }
            Engine.Awaken(zone, visitor, solid, ray, wall, ray2d, circle, post);
            var list = zone.GetComponent<TriggerList>();
            var seen = new List<string>();
            zone.GetComponent<TriggerEventProvider>().onTriggerEnter = c => seen.Add("enter " + c.name);
            zone.GetComponent<TriggerEventProvider>().onTriggerExit = c => seen.Add("exit " + c.name);

            // Moving the visitor to the zone's centre makes the enter callback fire.
            visitor.transform.position = new Vector3(0, -10, 0);
            Engine.Run(0.1f);
            Assert.Equal(1, list.count);
            Assert.True(list.HasTrigger(visitor.GetComponent<Collider>()));
            // A solid collider touched by a non-kinematic body hears the collision, and its end.
            visitor.transform.position = new Vector3(2, -10, 0);
            Engine.Run(0.1f);
            Assert.Equal(1, solid.GetComponent<ColliderList>().count);
            // Back at x 5, the visitor touches neither the zone nor the solid, so both counts fall
            // to 0.
            visitor.transform.position = new Vector3(5, -10, 0);
            Engine.Run(0.1f);

            Assert.Equal(0, list.count);
            Assert.Equal(0, solid.GetComponent<ColliderList>().count);
            // Moving from the zone to x 2 already left the zone, so exactly one enter and one exit
            // are logged.
            Assert.Equal(new[] { "enter visitor", "exit visitor" }, seen);
            Assert.True(ray.GetComponent<RayCheck>().Check(out RaycastHit hit));
            // The wall is a default unit box centred at x 3, so its near face is at x 2.5, the
            // distance asserted.
            Assert.Equal(2.5f, hit.distance, 3);
            // The post's box spans y 4.4 to 4.8. A thin ray at y 4 misses it, while a circle of
            // radius 0.5 reaches up to y 4.5 and hits it.
            Assert.Equal(0, ray2d.GetComponent<RayCheck2d>().Check());
            Assert.Equal(1, circle.GetComponent<CircleCheck2d>().Check());
            Assert.Equal("post", circle.GetComponent<CircleCheck2d>().firstHit.collider.name);
        }

        [Fact]
        public void ReleasedBatcherLeavesTheActiveList()
        {
            MeshBatcherManager manager;
            GameObject quad;
            using (Engine.Prefabs())
            {
                var prefab = Build.Obj("batcher");
                prefab.AddComponent<MeshFilter>();
                Build.Add<MeshBatcher>(prefab, ("renderer", prefab.AddComponent<MeshRenderer>()));
                manager = Build.Add<MeshBatcherManager>(Build.Obj("manager"), ("prefabs", new[] { prefab }));
                quad = Build.Model("quad", null);
                // A single triangle gives the quad 3 vertices.
                quad.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[3], triangles = new[] { 0, 1, 2 } };
                quad.AddComponent<BatchedMesh>();
            }
            Engine.Awaken(manager.gameObject, quad);

            // Three disable and enable cycles run before any frame. The assertions require one
            // active batcher, holding the quad's 3 vertices once, not once per enable.
            for (int i = 0; i < 3; i++) { quad.SetActive(false); quad.SetActive(true); }
            Engine.Run(0.05f);

            Assert.Single((List<MeshBatcher>)Build.Get(manager, "activeBatchers"));
            Assert.Equal(3, manager.GetComponentInChildren<MeshBatcher>().vertCount);
        }

        // A caller that waits on a completion callback hears it, even when its weaker shake gives way to a stronger one,
        // or when its text is the next line that the previous text's callback chains.
        [Fact]
        public void CompletionCallbacksReachTheirCallers()
        {
            // The Shaker and TextAnimator made below are driven by this default stepper.
            DefaultStepper();
            var shaker = new GameObject("shaker").AddComponent<Shaker>();
            var typed = new GameObject("typed").AddComponent<UnityEngine.UI.Text>();
            var typer = Build.Add<TextAnimator>(typed.gameObject, ("text", typed));
            int shaken = 0, lines = 0;

            shaker.ShakeDown(1f, 5f);
            // This weaker shake follows a stronger one. Its completion callback must still run,
            // and run once.
            shaker.ShakeDown(0.5f, 1f, null, () => shaken++);
            // The first line's callback sets the second line. Only the second line's callback
            // counts.
            typer.SetText("Hello.", () => typer.SetText("Bye.", () => lines++));
            Engine.Run(1f);

            Assert.Equal(1, shaken);
            Assert.Equal("Bye.", typed.text);
            Assert.Equal(1, lines);
        }

        // In a run, the lifebar heart's beat events reach the lifebar through its HeartAnimationTrigger: the heartbeat
        // sounds once the life runs low, and not before.
        [Fact]
        public void HeartBeatsThroughItsTriggerOnceTheLifeRunsLow()
        {
            StartRun();
            var lifebar = Object.FindObjectOfType<Lifebar>();
            var heartBeat = lifebar.GetComponent<AudioSource>();
            // Reports whether the heartbeat source was playing in any of the next 60 frames, not
            // just the last one.
            bool Beats() { bool played = false; for (int i = 0; i < 60; i++) { Engine.Frame(); played |= heartBeat.isPlaying; } return played; }
            Assert.False(Beats());
            // Removing 0.8 of the life brings it low enough for the heartbeat.
            lifebar.AddAmount(-0.8f);
            Assert.True(Beats());
        }
    }
}
