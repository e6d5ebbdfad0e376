/*
 * Builds the "components" demo scene. Register ties scene index 0 to Make, and Make creates the
 * objects inside one Engine.Prefabs() scope, gathering the parentless ones in roots and handing
 * them all to Engine.Awaken at the end. Each component gets a Text line through Line, whose state
 * delegate ComponentsReadout re-evaluates in LateUpdate every frame. Timed actions are chained
 * onto the readout's update through At, and setup that needs the awakened scene goes onto its
 * start. The helpers write into the static roots and readout fields, which Make sets before using
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    // The "components" example: one plain object per component that no scene root names, with only what it needs
    // beside it, and a readout Text per component showing its work (run with `dotnet run --project host -- components`).
    public static class ComponentsExample
    {
        /// <summary>
        /// Parentless objects made during Make. Awaken receives each hierarchy once, through its
        /// root.
        /// </summary>
        static List<GameObject> roots;
        /// <summary>
        /// Must be set before any Line or At call, since both write into it.
        /// </summary>
        static ComponentsReadout readout;

        public static void Register() { SceneManager.RegisterScene(0, "components", Make); }

        /// <summary>
        /// x and y are local to parent, or world coordinates when parent is null; z is 0. Only
        /// parentless objects are recorded in roots.
        /// </summary>
        static GameObject O(string name, float x, float y, Transform parent = null)
        {
            var go = Build.Obj(name, parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            if (parent == null) roots.Add(go);
            return go;
        }
        /// <summary>
        /// Unlike O, places the model in world space and records it as a root.
        /// </summary>
        static GameObject Model(string name, float x, float y) { var go = Build.Model(name, null); go.transform.position = new Vector3(x, y, 0); roots.Add(go); return go; }
        /// <summary>
        /// Lines are parented to the readout canvas in call order, so they appear in the order Make
        /// declares them.
        /// </summary>
        static void Line(string name, Func<string> state) { readout.lines.Add((Build.Text(name, readout.transform), state)); }
        /// <summary>
        /// A one-shot timer. The action runs on the first readout update where Time.time has
        /// reached time, and the done flag stops it repeating. With 1/60 s frames, At(1, …) fires
        /// on the first frame at or past 1 s.
        /// </summary>
        static void At(float time, Action action) { bool done = false; readout.update += () => { if (!done && Time.time >= time) { done = true; action(); } }; }
        /// <summary>
        /// Gives up to two decimals with trailing zeros dropped, in the current culture. 2.50
        /// prints "2.5", 3 prints "3" and 1.256 prints "1.26".
        /// </summary>
        static string F(float f) { return f.ToString("0.##"); }
        static Gradient G(Color a, Color b)
        {
            // Two colour keys blend a into b across 0 to 1, with alpha held at 1 throughout.
            var g = new Gradient();
            g.SetKeys(new[] { new GradientColorKey(a, 0), new GradientColorKey(b, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
            return g;
        }
        /// <summary>
        /// Copies the live particles into an array sized to the current count, so a readout works
        /// on one snapshot.
        /// </summary>
        static ParticleSystem.Particle[] Parts(ParticleSystem ps) { var p = new ParticleSystem.Particle[ps.particleCount]; ps.GetParticles(p); return p; }
        /// <summary>
        /// Returns 0 for an empty system, because LINQ's Average throws on an empty sequence.
        /// </summary>
        static float Avg(ParticleSystem ps, Func<ParticleSystem.Particle, float> f) { var p = Parts(ps); return p.Length == 0 ? 0 : p.Average(f); }
        static ParticleSystem PS(string name, Transform parent = null) { return O(name, 0, 0, parent).AddComponent<ParticleSystem>(); }
        // A particle system whose ParticleForces applies one force, and that force's readout.
        static T Force<T>(string name, Func<ParticleSystem, string> state, params (string, object)[] fields) where T : ParticleForces.ParticleForce
        {
            var ps = PS(name);
            // The force carries its named fields. ParticleForces on the same object then gets a
            // one-element forces array holding just that force.
            var force = Build.Add<T>(ps.gameObject, fields);
            Build.Add<ParticleForces>(ps.gameObject, ("forces", new ParticleForces.ParticleForce[] { force }));
            // The delegate closes over ps, so each evaluation reads the system as it is that
            // frame.
            Line(name, () => state(ps));
            return force;
        }
        static Mesh Quad()
        {
            // The vertices form a unit square in the xy plane. Triangles 0-2-1 and 2-3-1 split it
            // along the diagonal from vertex 1 to vertex 2.
            return new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) }, triangles = new[] { 0, 2, 1, 2, 3, 1 } };
        }

        static void Make()
        {
            // A fresh list on each call, so a second Make doesn't pass the earlier scene's roots
            // to Awaken.
            roots = new List<GameObject>();
            GameObject readoutGo;
            // The readout canvas comes from Build.Canvas rather than O, so it joins roots only
            // after this scope closes. Other canvases below are added by hand as they are made.
            using (Engine.Prefabs())
            {
                // Tagged MainCamera and set back at z -10 from the z = 0 plane where the objects
                // sit.
                var cam = O("Main Camera", 0, 0);
                cam.tag = "MainCamera";
                cam.transform.position = new Vector3(0, 0, -10);
                cam.AddComponent<Camera>();
                var defaultStepper = O("default stepper", 0, 0);
                defaultStepper.tag = "default stepper";
                defaultStepper.AddComponent<Stepper>();
                readoutGo = Build.Canvas("Readout");
                readout = readoutGo.AddComponent<ComponentsReadout>();
                var mover = O("mover", 13, 0).transform;
                // The mover circles (10, 0) at radius 3. At time 0 it sits at (13, 0), where it
                // was placed. TransformsLineRenderer, ParallaxUv, LookAt and LookAt2d all track
                // it.
                readout.update += () => mover.position = new Vector3(10 + 3 * Mathf.Cos(Time.time), 3 * Mathf.Sin(Time.time), 0);

                // Particle forces: each system emits 10 a second at speed 5 along +z, for 5 s.
                Force<ParticleForceGravity>("ParticleForceGravity", ps => $"{ps.particleCount} particles, mean y velocity {F(Avg(ps, p => p.velocity.y))} (pulled by -5/s²)", ("accelerationY", -5f));
                Force<ParticleForceDrag>("ParticleForceDrag", ps => $"mean speed {F(Avg(ps, p => p.velocity.magnitude))} (emitted at 5, drag 1)", ("drag", 1f));
                // DefaultIfEmpty makes Max return 0 instead of throwing when no particle is alive.
                // The next line relies on the same guard.
                Force<ParticleForceKillDistance>("ParticleForceKillDistance", ps => $"{ps.particleCount} particles, farthest {F(Parts(ps).Select(p => p.position.magnitude).DefaultIfEmpty().Max())} from the origin (kill distance 4)", ("destroyDistance", 4f));
                Force<ParticleForceLimitAxis>("ParticleForceLimitAxis", ps => $"largest |z| {F(Parts(ps).Select(p => Mathf.Abs(p.position.z)).DefaultIfEmpty().Max())}, spread in x {F(Parts(ps).Select(p => Mathf.Abs(p.position.x)).DefaultIfEmpty().Max())} (z pinned)", ("local", true));
                var spin = Force<ParticleForceSpin>("ParticleForceSpin", ps => $"{ps.particleCount} particles at rotation {F(Avg(ps, p => p.rotation))}° (angular velocity 90°/s)");
                // rateOverTime 0 stops steady emission, so the only particles are the five emitted
                // in the readout's Start, each at angular velocity 90. Setting the rate through a
                // local copy works because the module writes through to its system.
                var spinEmission = spin.GetComponent<ParticleSystem>().emission;
                spinEmission.rateOverTime = 0f;
                readout.start += () => spin.GetComponent<ParticleSystem>().Emit(new ParticleSystem.EmitParams { angularVelocity = 90 }, 5);
                var towardTarget = O("toward target", 0, 3);
                // Moved to (0, 3, 3) after creation. Particles emitted at the origin therefore
                // start √(3² + 3²) ≈ 4.24 from it, the 4.2 the readout names.
                towardTarget.transform.position = new Vector3(0, 3, 3);
                Force<ParticleForceToward>("ParticleForceToward", ps => $"mean distance to the target {F(Avg(ps, p => (p.position - towardTarget.transform.position).magnitude))} (emitted 4.2 away)", ("target", towardTarget.transform), ("force", 20f), ("damping", 3f), ("local", true));
                var sphere = O("collider sphere", 0, 0);
                sphere.transform.position = new Vector3(0, 0, 3);
                sphere.transform.localScale = Vector3.one * 2;
                // A local counter that the collision handler increments and the readout line
                // reads.
                int hits = 0;
                var collider = Force<ParticleColliderSphere>("ParticleColliderSphere", ps => $"{hits} particles hit the sphere (radius 2 at z 3) and died, {ps.particleCount} alive", ("target", sphere.transform));
                // Attached in the readout's Start, once the scene has been awakened, rather than
                // while it is being built.
                readout.start += () => collider.onParticleCollision += (c, p) => hits++;
                // Atan2(x, y) measures the heading from +y toward +x. A particle moving along (1,
                // 1) reads 45°, and one moving along +x reads 90°.
                Force<ParticleFaceDirection>("ParticleFaceDirection", ps => ps.particleCount == 0 ? "no particles" : $"first particle turned {F(Parts(ps)[0].rotation)}°, its xy heading {F(Mathf.Atan2(Parts(ps)[0].velocity.x, Parts(ps)[0].velocity.y) * Mathf.Rad2Deg)}°");

                // Particle helpers.
                var ribbon = PS("ParticleLineRenderer");
                var ribbonMain = ribbon.main;
                ribbonMain.maxParticles = 50;
                ribbon.gameObject.AddComponent<MeshFilter>();
                ribbon.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Build.Material();
                ribbon.gameObject.AddComponent<ParticleLineRenderer>();
                Line("ParticleLineRenderer", () => $"ribbon mesh {ribbon.GetComponent<MeshFilter>().sharedMesh.vertexCount} vertices through {ribbon.particleCount} particles, {ribbon.GetComponent<MeshFilter>().sharedMesh.triangles.Length / 3} triangles");
                // The slow stepper runs at time scale 0.5 and is given the ParticleStepper in
                // Start. The line puts the system's time beside Time.time for comparison.
                var slow = O("slow stepper", 0, 0).AddComponent<Stepper>();
                slow.timeScale = 0.5f;
                var stepped = PS("ParticleStepper");
                var stepper = stepped.gameObject.AddComponent<ParticleStepper>();
                readout.start += () => slow.Add(stepper);
                Line("ParticleStepper", () => $"system time {F(stepped.time)} s at {F(Time.time)} s (stepped by a stepper at time scale 0.5)");
                var stop = PS("ParticleStopMotion");
                // FPS 4 means 1/4 = 0.25 s between the jumps the readout mentions.
                Build.Add<ParticleStopMotion>(stop.gameObject, ("FPS", 4f));
                Line("ParticleStopMotion", () => $"system time {F(stop.time)} s at {F(Time.time)} s, {stop.particleCount} particles (advanced in 0.25 s jumps)");
                var cleared = PS("ParticleClearOnDisable");
                cleared.gameObject.AddComponent<ParticleClearOnDisable>();
                int before = 0, after = 0;
                // All four steps run in one frame. before and after bracket the disable exactly,
                // and the line's third number then tracks the re-enabled system.
                At(1, () => { before = cleared.particleCount; cleared.gameObject.SetActive(false); after = cleared.particleCount; cleared.gameObject.SetActive(true); });
                Line("ParticleClearOnDisable", () => $"{before} particles before disabling at 1 s, {after} after, {cleared.particleCount} now");

                // Line renderers.
                var better = O("BetterLineRenderer", -10, 0);
                better.AddComponent<MeshFilter>();
                // shapeX stays at 0 while shapeY eases from 0 to 2, and alpha fades from 1 at the
                // start to 0 at the end.
                Build.Add<BetterLineRenderer>(better, ("shapeX", AnimationCurve.Linear(0, 0, 1, 0)), ("shapeY", AnimationCurve.EaseInOut(0, 0, 1, 2)), ("alpha", AnimationCurve.Linear(0, 1, 1, 0)),
                    ("startColor", Color.red), ("endColor", Color.yellow), ("thickness", 0.5f), ("alignToCamera", true));
                Line("BetterLineRenderer", () => { var m = better.GetComponent<MeshFilter>().sharedMesh; return $"ribbon mesh {m.vertexCount} vertices, {m.triangles.Length / 3} triangles, ends at {m.vertices.Last().ToString("F2")}"; });
                var custom = O("CustomLineRenderer", -10, 5);
                custom.AddComponent<MeshFilter>();
                custom.AddComponent<MeshRenderer>().sharedMaterial = Build.Material();
                Build.Add<CustomLineRenderer>(custom, ("closeLoop", true), ("width", 0.2f));
                // i % 2 and integer i / 2 place the four children at local (0,0), (1,0), (0,1) and
                // (1,1); i = 3 lands at (1, 1).
                for (int i = 0; i < 4; i++) O("point " + i, i % 2, i / 2, custom.transform);
                Line("CustomLineRenderer", () => { var m = custom.GetComponent<MeshFilter>().sharedMesh; return $"mesh {m.vertexCount} vertices, {m.triangles.Length / 3} triangles through {custom.transform.childCount} points (a closed loop, one quad a segment)"; });
                var pair = O("TransformsLineRenderer", 10, 0);
                pair.AddComponent<LineRenderer>().sharedMaterial = Build.Material();
                // The list holds the object itself and the mover, so the readout's positions 0 and
                // 1 belong to those two transforms.
                var pairLine = Build.Add<TransformsLineRenderer>(pair, ("gameObjects", new List<Transform> { pair.transform, mover }));
                Line("TransformsLineRenderer", () => { var l = pair.GetComponent<LineRenderer>(); return $"{l.positionCount} points: {l.GetPosition(0).ToString("F2")} to the mover at {l.GetPosition(1).ToString("F2")}"; });
                var bolt = O("Lightning", -10, -5);
                bolt.AddComponent<LineRenderer>().sharedMaterial = Build.Material();
                // Lightning is handed this TransformsLineRenderer as its line. The readout counts
                // that renderer's gameObjects as the bolt's points and measures their y offsets.
                var boltLine = bolt.AddComponent<TransformsLineRenderer>();
                var lightning = Build.Add<Lightning>(bolt, ("lineRenderer", boltLine), ("startColor", Color.white), ("endColor", Color.cyan), ("length", 8f), ("density", 2f),
                    ("noiseAmount", 1.5f), ("noiseFrequency", 0.2f), ("fadeTime", 1f));
                // Strikes again at 1.5 s through Generate.
                At(1.5f, () => lightning.Generate());
                Line("Lightning", () => $"{boltLine.gameObjects.Count} points, widest bend {F(boltLine.gameObjects.Max(t => Mathf.Abs(t.localPosition.y)))}, alpha {F(bolt.GetComponent<LineRenderer>().startColor.a)} (struck at 0 s and 1.5 s, fades in 1 s)");
                var multi = O("LineRendererMulti", -10, -10);
                multi.AddComponent<MeshFilter>();
                multi.AddComponent<MeshRenderer>().sharedMaterial = Build.Material();
                Build.Add<LineRendererMulti>(multi, ("lineRenderers", new List<TransformsLineRenderer> { pairLine, boltLine }), ("width", 0.2f), ("maxSegments", 20));
                // Each quad takes six indices. Slots whose first two indices are equal are
                // degenerate and aren't counted, so 20 slots with 8 in use read "8 quads".
                Line("LineRendererMulti", () => { var t = multi.GetComponent<MeshFilter>().sharedMesh.triangles; return $"{Enumerable.Range(0, t.Length / 6).Count(i => t[i * 6] != t[i * 6 + 1])} quads ({multi.GetComponent<MeshFilter>().sharedMesh.vertexCount} vertex slots) over the TransformsLineRenderer and the Lightning"; });

                // Mesh batching: A and B share a material; both are disabled at 1 s and A is enabled again at 1.5 s.
                var batcherPrefab = Build.Obj("MeshBatcher");
                batcherPrefab.AddComponent<MeshFilter>();
                Build.Add<MeshBatcher>(batcherPrefab, ("renderer", batcherPrefab.AddComponent<MeshRenderer>()));
                var manager = Build.Add<MeshBatcherManager>(O("MeshBatcherManager", 0, -10), ("prefabs", new List<MeshBatcher> { batcherPrefab.GetComponent<MeshBatcher>() }));
                var shared = Build.Material("batched");
                // Each BatchedMesh gets its own Quad mesh but the same shared material, at x 0 and
                // 2 on row -10.
                var batched = new[] { "A", "B" }.Select((n, i) => { var go = Model("BatchedMesh " + n, i * 2, -10); go.GetComponent<MeshFilter>().sharedMesh = Quad(); go.GetComponent<MeshRenderer>().sharedMaterial = shared; return go.AddComponent<BatchedMesh>(); }).ToArray();
                At(1, () => { foreach (var b in batched) b.gameObject.SetActive(false); });
                At(1.5f, () => batched[0].gameObject.SetActive(true));
                // activeBatchers is read by name through Build.Get and cast to a list, so renaming
                // that field breaks this line at run time.
                Line("MeshBatcherManager", () => $"{((List<MeshBatcher>)Build.Get(manager, "activeBatchers")).Count} active batcher(s), {manager.count} pooled");
                Line("MeshBatcher", () => string.Join("; ", manager.GetComponentsInChildren<MeshBatcher>().Select(b => $"{b.vertCount} vertices combined, material {(b.material == null ? "none" : b.material.name)}")));
                Line("BatchedMesh", () => string.Join(", ", batched.Select(b => $"{b.name} {(b.isActiveAndEnabled ? "batched" : "off")}, own renderer {(b.GetComponent<MeshRenderer>().enabled ? "on" : "off")}")));

                // Lights and surfaces.
                var day = O("DayCycle", 20, 0);
                // Sun and moon are children of DayCycle, so any rotation of the parent, shown by
                // the line's "turned", carries both lights.
                var sun = O("sun", 0, 0, day.transform).AddComponent<Light>();
                var moon = O("moon", 0, 0, day.transform).AddComponent<Light>();
                var cycle = Build.Add<DayCycle>(day, ("speed", 0.25f), ("updateInterval", 0f), ("cycleSpeed", AnimationCurve.Constant(0, 1, 1)), ("sun", sun), ("moon", moon),
                    ("sunColor", G(new Color(1, 0.5f, 0.2f), Color.white)), ("moonColor", G(new Color(0.1f, 0.1f, 0.3f), new Color(0.6f, 0.7f, 1f))), ("fogColor", G(Color.white, Color.black)),
                    ("ambientColor", G(Color.white, Color.blue)), ("sunIntensity", AnimationCurve.Linear(0, 0, 1, 1)), ("moonIntensity", AnimationCurve.Linear(0, 0, 1, 0.5f)),
                    ("ambientIntensity", AnimationCurve.Linear(0, 1, 1, 0.3f)), ("skyboxDay", Build.Material("day sky")), ("skyboxNight", Build.Material("night sky")));
                Line("DayCycle", () => $"cycle {F(cycle.cycle)} ({(cycle.daytime ? "day" : "night")}), sun {(sun.enabled ? "on" : "off")} {sun.color.ToString("F2")} x{F(sun.intensity)}, moon {(moon.enabled ? "on" : "off")} {moon.color.ToString("F2")} x{F(moon.intensity)}, sky {RenderSettings.skybox.name}, fog {RenderSettings.fogColor.ToString("F2")}, turned {F(day.transform.eulerAngles.z)}°");
                var flicker = O("FlickerLight", 20, 5);
                flicker.AddComponent<Light>().intensity = 1;
                Build.Add<FlickerLight>(flicker, ("intensity", 1f), ("frequency", 3f));
                Line("FlickerLight", () => $"intensity {F(flicker.GetComponent<Light>().intensity)} (base 1, swings ±0.5)");
                var uv = Model("UvAnimator", 20, -5);
                // Targets the model's own shared material, the same one the readout reads the
                // offset from.
                Build.Add<UvAnimator>(uv, ("material", uv.GetComponent<Renderer>().sharedMaterial), ("secondsPerIncrement", 0.5f));
                Line("UvAnimator", () => $"texture offset {uv.GetComponent<Renderer>().sharedMaterial.mainTextureOffset.ToString("F2")} (+0.1 each 0.5 s)");
                var parallax = Model("ParallaxUv", 20, -10);
                Build.Add<ParallaxUv>(parallax, ("relativeTo", mover));
                Line("ParallaxUv", () => $"texture offset {parallax.GetComponent<Renderer>().material.mainTextureOffset.ToString("F2")} for the mover at {mover.position.ToString("F2")} (-0.1 per unit it moved)");
                var plane = Model("GradientPlane", 20, -15);
                // Three stops: red at 0, green at 0.5 and blue at 1. SetColor(1, Color.yellow) at
                // 1 s targets index 1, the green stop.
                var gradient = Build.Add<GradientPlane>(plane, ("dynamicColors", true), ("colorStops", new[] { new GradientPlane.ColorStop(Color.red, 0), new GradientPlane.ColorStop(Color.green, 0.5f), new GradientPlane.ColorStop(Color.blue, 1) }));
                At(1, () => gradient.SetColor(1, Color.yellow));
                Line("GradientPlane", () => { var m = plane.GetComponent<MeshFilter>().sharedMesh; return $"{m.vertexCount} vertices, {m.triangles.Length / 3} triangles, middle colour {m.colors[2].ToString("F1")} (set yellow at 1 s)"; });

                // Followers and clamps.
                var ccd = O("SimpleCCD", 30, 0);
                // The joint sits 1 unit right of the root and end 1 unit right of the joint, so
                // the chain runs from (30, 0) to (32, 0). The target at (30.5, 1.5) is about 1.58
                // from the root, within the chain's length of 2.
                var end = O("end", 1, 0, O("joint", 1, 0, ccd.transform).transform);
                var ccdTarget = O("ccd target", 30.5f, 1.5f);
                Build.Add<SimpleCCD>(ccd, ("target", ccdTarget.transform), ("endTransform", end.transform));
                Line("SimpleCCD", () => $"chain end at {end.transform.position.ToString("F2")}, {F(Vector3.Distance(end.transform.position, ccdTarget.transform.position))} from its target at {ccdTarget.transform.position.ToString("F2")}");
                var limited = O("LimitRotation", 30, -5);
                Build.Add<LimitRotation>(limited, ("limitZ", true), ("max", new Vector3(0, 0, 45)));
                // Turned 90°/s every update. After 1 s the raw turn would be 90°, twice the 45°
                // max given to LimitRotation.
                readout.update += () => limited.transform.Rotate(0, 0, 90 * Time.deltaTime);
                Line("LimitRotation", () => $"z {F(limited.transform.localEulerAngles.z)}° (turned 90°/s, limited to 0..45)");
                var flipper = O("TransformFlipper", 30, -10);
                var label = flipper.AddComponent<Text>();
                label.text = "watched text";
                // The same Text is what TextChangeWatcher watches and what At changes at 0.5 s.
                flipper.AddComponent<TextChangeWatcher>();
                Build.Add<TransformFlipper>(flipper, ("toRotation", new Vector3(0, 180, 0)), ("duration", 0.5f));
                At(0.5f, () => label.text = "changed text");
                Line("TransformFlipper", () => $"y {F(flipper.transform.localEulerAngles.y)}° (flips to 180 over 0.5 s when its text changes at 0.5 s)");
                var look = O("LookAt", 10, 0);
                Build.Add<LookAt>(look, ("target", mover), ("forwardVector", Vector3.forward));
                Line("LookAt", () => $"forward {look.transform.forward.ToString("F2")}, toward the mover {(mover.position - look.transform.position).normalized.ToString("F2")}");
                var look2d = O("LookAt2d", 10, 0);
                Build.Add<LookAt2d>(look2d, ("target", mover));
                // LookAt2d sits at (10, 0), so Atan2(y, x - 10) gives the mover's angle around it.
                // At time 0 the mover is at (13, 0) and this reads 0°.
                Line("LookAt2d", () => $"euler {look2d.transform.eulerAngles.ToString("F1")} (kept upright) for the mover at {F(Mathf.Atan2(mover.position.y, mover.position.x - 10) * Mathf.Rad2Deg)}°");
                var follow = O("FollowMouse", 0, 0);
                follow.AddComponent<FollowMouse>();
                Line("FollowMouse", () => $"at {follow.transform.position.ToString("F2")} under the mouse at {Input.mousePosition.ToString("F0")}");
                var cam2d = O("Camera2D", 0, 0);
                cam2d.AddComponent<Camera>();
                cam2d.AddComponent<Camera2D>();
                Line("Camera2D", () => "its camera sorts by " + cam2d.GetComponent<Camera>().transparencySortMode);
                // positionCurve rises linearly from 0 to 4, so Evaluate(0.5) reads 2.
                var camTarget = Build.Add<CameraTarget>(O("CameraTarget", 0, 5), ("followOffset", 2f), ("positionCurve", AnimationCurve.Linear(0, 0, 1, 4)));
                Line("CameraTarget", () => $"followOffset {F(camTarget.followOffset)}, positionCurve(0.5) {F(camTarget.positionCurve.Evaluate(0.5f))} (data the camera reads)");
                var clamp = O("ClampPosition", 10, -5);
                // Only xMax 3 and yMin 0 are set. The object starts at (10, -5), outside both
                // bounds.
                Build.Add<ClampPosition>(clamp, ("xMax", 3f), ("yMin", 0f));
                Line("ClampPosition", () => $"at {clamp.transform.position.ToString("F2")} (placed at (10, -5, 0), held to x ≤ 3, y ≥ 0)");
                var fast = O("ClampVelocity", 0, 0);
                fast.AddComponent<Rigidbody>();
                Build.Add<ClampVelocity>(fast, ("maxVelocity", 3f));
                // Set in Start. (10, 10, 0) has magnitude √200 ≈ 14.14, the value the line quotes.
                readout.start += () => fast.GetComponent<Rigidbody>().velocity = new Vector3(10, 10, 0);
                Line("ClampVelocity", () => $"speed {F(fast.GetComponent<Rigidbody>().velocity.magnitude)} (set to 14.14, max 3)");
                var fast2d = O("ClampVelocity2d", 0, 0);
                fast2d.AddComponent<Rigidbody2D>();
                Build.Add<ClampVelocity2d>(fast2d, ("maxVelocity", 3f));
                readout.start += () => fast2d.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -8);
                Line("ClampVelocity2d", () => $"velocity {fast2d.GetComponent<Rigidbody2D>().velocity.ToString("F2")} (set to (0, -8), max 3)");
                // A child of its base at (0, -15), so its localPosition is its offset from the
                // base.
                var stick = O("JoystickPosition", 0, 0, O("joystick base", 0, -15).transform);
                stick.AddComponent<JoystickPosition>();
                Line("JoystickPosition", () => $"at {stick.transform.localPosition.ToString("F2")} from its base for axes ({F(Input.GetAxis("Horizontal"))}, {F(Input.GetAxis("Vertical"))}) (moves past a 0.32 tilt)");

                // Ray checks, each along its own row.
                LayerMask all = ~0;
                var ray = Build.Add<RayCheck>(O("RayCheck", 0, -20), ("distance", 5f), ("layerMask", all));
                // A unit box 3 units along x in the same row as the RayCheck, for it to find
                // within its distance of 5.
                O("wall", 3, -20).AddComponent<BoxCollider>();
                Line("RayCheck", () => ray.Check(out RaycastHit hit) ? $"hits {hit.collider.name} {F(hit.distance)} ahead" : "no hit");
                var ray2d = Build.Add<RayCheck2d>(O("RayCheck2d", 0, -22), ("distance", 5f), ("layerMask", all));
                O("wall 2d", 3, -22).AddComponent<BoxCollider2D>();
                Line("RayCheck2d", () => { int n = ray2d.Check(); return $"{n} hit(s){(n > 0 ? $", first {ray2d.firstHit.collider.name} {F(ray2d.firstHit.distance)} ahead" : "")}"; });
                var circle = Build.Add<CircleCheck2d>(O("CircleCheck2d", 0, -24), ("radius", 0.5f), ("distance", 5f), ("layerMask", all));
                // The post spans y -23.6 to -23.2. The radius-0.5 circle on row -24 covers y -24.5
                // to -23.5 and so overlaps it by 0.1, while a ray along y = -24 passes 0.4 below
                // it.
                O("post 2d", 3, -23.4f).AddComponent<BoxCollider2D>().size = new Vector2(1, 0.4f);
                Line("CircleCheck2d", () => { int n = circle.Check(); return $"{n} hit(s){(n > 0 ? $", first {circle.firstHit.collider.name} {F(circle.firstHit.distance)} ahead" : "")} (a bare ray along its row misses it)"; });

                // Triggers: the visitor, a body without gravity, sweeps x from -2 to 6 and back, 4 units a second, through
                // each zone and past the solid ColliderList (touching it from 0.75 s to 1 s and from 3 s to 3.25 s).
                var visitor = O("visitor", -2, -30);
                visitor.AddComponent<SphereCollider>().radius = 0.25f;
                visitor.AddComponent<Rigidbody>().useGravity = false;
                // PingPong(4t, 8) - 2 moves x from -2 at t = 0 to 6 at t = 2 and back to -2 at t =
                // 4. With radius 0.25, the visitor overlaps the 1.5-unit CollisionEvents box at x
                // 0 while x is between -1 and 1, from 0.25 s to 0.75 s on the way out.
                readout.update += () => visitor.transform.position = new Vector3(Mathf.PingPong(4 * Time.time, 8) - 2, -30, 0);
                // Each zone is a trigger cube of the given size, centred at x on row -30.
                Func<string, float, float, GameObject> zone = (name, x, size) => { var z = O(name, x, -30); var b = z.AddComponent<BoxCollider>(); b.isTrigger = true; b.size = Vector3.one * size; return z; };
                var events = zone("CollisionEvents", 0, 1.5f).AddComponent<CollisionEvents>();
                int enters = 0, stays = 0, exits = 0;
                // Handlers are assigned rather than added, replacing anything the component held.
                // Each counter is a local that the line reads.
                readout.start += () => { events.onTriggerEnter = c => enters++; events.onTriggerStay = c => stays++; events.onTriggerExit = c => exits++; };
                Line("CollisionEvents", () => $"trigger enter {enters}, stay {stays}, exit {exits}");
                var provider = zone("TriggerEventProvider", 3, 1.5f).AddComponent<TriggerEventProvider>();
                var seen = new List<string>();
                readout.start += () => { provider.onTriggerEnter = c => seen.Add("enter " + c.name); provider.onTriggerExit = c => seen.Add("exit " + c.name); };
                Line("TriggerEventProvider", () => "forwarded: " + string.Join(", ", seen));
                // The TriggerList box spans x 5 to 7, and the visitor's centre turns back at 6.
                var list = zone("TriggerList", 6, 2).AddComponent<TriggerList>();
                Line("TriggerList", () => $"{list.count} inside: {string.Join(", ", list.current.Select(c => c.name))}");
                var solid = O("ColliderList", 1.5f, -30);
                // A solid half-unit box, so the visitor touches it instead of entering a zone.
                solid.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
                var colliders = solid.AddComponent<ColliderList>();
                Line("ColliderList", () => $"{colliders.count} colliders touching: {string.Join(", ", colliders.current.Select(c => c.name))}");

                // Watchers, animation and small game parts.
                var watched = O("watched light", 0, 0).AddComponent<Light>();
                var active = Build.Add<ActiveStateProvider>(O("ActiveStateProvider", 0, 0), ("behaviour", watched));
                int ons = 0, offs = 0;
                readout.start += () => { active.onActivate += () => ons++; active.onDeactivate += () => offs++; };
                // Flips the light on every 30th frame by Time.frameCount, so the timing follows
                // frames, not seconds.
                readout.update += () => { if (Time.frameCount % 30 == 0) watched.enabled = !watched.enabled; };
                Line("ActiveStateProvider", () => $"watched light {(watched.enabled ? "on" : "off")}: {ons} activations, {offs} deactivations (toggled each 0.5 s)");
                var animated = O("AnimationRandomStart", 0, 0);
                // A two-second clip named idle becomes the default and loops. normalizedTime % 1
                // keeps only the position within the current loop.
                var anim = Build.Animation(animated, Build.Clip("idle", 2));
                anim.clip = anim["idle"].clip;
                anim.playAutomatically = true;
                anim.wrapMode = WrapMode.Loop;
                animated.AddComponent<AnimationRandomStart>();
                Line("AnimationRandomStart", () => $"clip idle {(anim.isPlaying ? "playing" : "stopped")} at {F(anim["idle"].normalizedTime % 1)} of its length (random start)");
                var animator = O("AnimatorParameterSetter", 0, 0).AddComponent<Animator>();
                var setter = Build.Add<AnimatorParameterSetter>(animator.gameObject, ("parameter", "open"));
                // SetBool(true) runs in Start, and the line reads the animator's "open" bool back.
                readout.start += () => setter.SetBool(true);
                Line("AnimatorParameterSetter", () => $"animator bool open = {animator.GetBool("open")} (set through SetBool(true))");
                var scaled = O("RandomScale", 0, 0);
                Build.Add<RandomScale>(scaled, ("minScale", Vector3.one * 0.5f), ("maxScale", Vector3.one * 2));
                Line("RandomScale", () => $"scale {scaled.transform.localScale.ToString("F2")} (0.5 to 2)");
                // Max health 3. The tick Image is sized 20×20 under the frame canvas, and the bar
                // is given three colours: red, yellow and green.
                var health = Build.Add<HasHealth>(O("health", 0, 0), ("maxHealth", 3));
                var frame = Build.Canvas("health frame");
                roots.Add(frame);
                var tick = Build.Image("tick", frame.transform);
                tick.rectTransform.sizeDelta = new Vector2(20, 20);
                var bar = O("HealthBar", 0, 0, frame.transform);
                Build.Add<HealthBar>(bar, ("hasHealth", health), ("tick", tick), ("colors", new[] { Color.red, Color.yellow, Color.green }));
                At(1, () => health.EffectHealth(-1));
                // Lists every Image under the frame, including the tick passed to the bar.
                Line("HealthBar", () => $"health {health.health}/3: {string.Join(", ", frame.GetComponentsInChildren<Image>().Select(i => $"tick at {F(i.rectTransform.anchoredPosition.x)} {i.color.ToString("F1")}"))} (hit at 1 s)");
                var combo = O("ComboTracker2", 0, 0).AddComponent<ComboTracker2>();
                // Three Ticks in Start. The line's text counts the combo as reaching 4.
                readout.start += () => { combo.Tick(); combo.Tick(); combo.Tick(); };
                Line("ComboTracker2", () => $"combo {combo.amount} ({F(combo.amountNormalized)}) (ticked to 4 at the start, loses 1 a second)");
                var gfx = Build.Image("GfxButton", null);
                roots.Add(gfx.gameObject);
                // Each sprite's name is set to match, so gfx.sprite.name in the readout tells
                // which icon is current.
                Build.Add<GfxButton>(gfx.gameObject, ("image", gfx), ("icons", new[] { "low", "medium", "high" }.Select(n => { var s = Build.Sprite("gfx " + n); s.name = "gfx " + n; return s; }).ToArray()));
                Line("GfxButton", () => $"icon {gfx.sprite.name} for graphics level {SettingsPanel.GetGFXLevel()}");
                var scroller = Build.Canvas("ScrollRectAnimator");
                roots.Add(scroller);
                // The scroller's first child, a 300×100 RectTransform, which GetChild(0) then
                // hands to the ScrollRect as its content.
                Build.Obj("content", scroller.transform).AddComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
                var scroll = Build.Add<ScrollRect>(scroller, ("content", scroller.transform.GetChild(0)));
                var scrollAnimator = Build.Add<ScrollRectAnimator>(scroller, ("scroll", scroll));
                readout.start += () => scrollAnimator.ScrollToEndX();
                Line("ScrollRectAnimator", () => $"horizontal position {F(scroll.horizontalNormalizedPosition)} (scrolling from 0.5 to the end over 1 s)");
                var container = O("ItemContainer", 0, 0);
                // The item slot sits on the same object as its container, with cooldown 1.
                Build.Add<ItemContainer>(container, ("itemSlot", Build.Add<ItemSlot>(container, ("cooldown", 1f))));
                Line("ItemContainer", () => $"holds its item slot, ready {container.GetComponent<ItemContainer>().itemSlot.canBeUsed}");
                var row = O("BoardRow", 40, 0);
                // Cells at local x -1, 0 and 1 under a row at x 40, so the readout's world x
                // values are 39, 40 and 41.
                Build.Add<BoardRow>(row, ("cells", new[] { -1, 0, 1 }.Select(x => O("cell " + x, x, 0, row.transform).transform).ToArray()));
                Line("BoardRow", () => "cells at x " + string.Join(", ", row.GetComponent<BoardRow>().cells.Select(c => F(c.position.x))));
                O("TutorialBoardSection", 40, 5).AddComponent<TutorialBoardSection>();
                Line("TutorialBoardSection", () => "placed (its Start and Update are empty)");
                var castle = O("CastleEnvironmentRow", 40, -5);
                // The sparks sit under the "mirrorable" child that the row is given. Initialize
                // runs in Start with the row's own position and null.
                var sparks = PS("sparks", O("mirrorable", 0, 0, castle.transform).transform);
                var castleRow = Build.Add<CastleEnvironmentRow>(castle, ("mirrorable", castle.transform.GetChild(0)), ("flippable", false));
                readout.start += () => castleRow.Initialize(new Vector3(40, -5, 0), null);
                Line("CastleEnvironmentRow", () => $"row {(castle.transform.GetChild(0).localScale.x < 0 ? "mirrored, its sparks moved under the row" : "not mirrored, its sparks stay under mirrorable")}: sparks parent {sparks.transform.parent.name}, scale {sparks.transform.localScale.ToString("F0")}");
                var runner = O("player", 60, 0);
                runner.tag = "Player";
                runner.AddComponent<HasHealth>();
                var runnerCollider = runner.AddComponent<SphereCollider>();
                runnerCollider.isTrigger = true;
                Build.Add<Player>(runner, ("collider", runnerCollider));
                var forward = O("FastFoward", 60, 0).AddComponent<FastFoward>();
                // Speed 4 is set in Start and dropped to 0 at 1 s.
                readout.start += () => forward.speed = 4;
                At(1, () => forward.speed = 0);
                Line("FastFoward", () => $"speed {F(forward.speed)}: player at z {F(runner.transform.position.z)}, its collider {(runnerCollider.enabled ? "on" : "off")} (speed 4 until 1 s, then 0)");
                O("QuitOnEscape", 0, 0).AddComponent<QuitOnEscape>();
                Line("QuitOnEscape", () => $"quit requested {Engine.quitRequested} (`key Escape` quits)");
                // FpsHud and DebugText are parentless Texts made outside O, so each is added to
                // roots by hand.
                var fps = Build.Text("FpsHud", null).gameObject;
                fps.AddComponent<FpsHud>();
                roots.Add(fps);
                var debug = Build.Text("DebugText", null);
                debug.gameObject.AddComponent<DebugText>();
                roots.Add(debug.gameObject);
                // Written in Start, after the scene has been awakened.
                readout.start += () => DebugText.instance.text = "written through DebugText.instance";
                var log = Build.Canvas("RuntimeLog");
                roots.Add(log);
                // The log canvas and its Text template both start inactive, and RuntimeLog is
                // given both.
                var logCanvas = Build.Obj("log canvas", log.transform);
                var template = Build.Text("template", logCanvas.transform);
                template.gameObject.SetActive(false);
                logCanvas.SetActive(false);
                Build.Add<RuntimeLog>(log, ("logInfo", true), ("logWarnings", true), ("logErrors", true), ("warningColor", Color.yellow), ("errorColor", Color.red), ("canvas", logCanvas), ("template", template));
                readout.start += () => Debug.Log("RuntimeLog copies each new log line onto the screen");
                var wheel = O("ExampleWheelController", 50, 0);
                wheel.AddComponent<Rigidbody>();
                var motion = Model("wheel motion vectors", 50, 0).GetComponent<Renderer>();
                // The material is fetched from MaterialFactory by shader name. The readout reads
                // its _MotionAmount float.
                motion.sharedMaterial = new MaterialFactory().Get("Hidden/Post FX/Motion Vectors");
                Build.Add<ExampleWheelController>(wheel, ("acceleration", 10f), ("motionVectorRenderer", motion));
                // One UpArrow press in Start is the wheel's only input.
                readout.start += () => Input.PressKey(KeyCode.UpArrow);
                Line("ExampleWheelController", () => $"spin {F(wheel.GetComponent<Rigidbody>().angularVelocity.x)} rad/s after one UpArrow press, {motion.material.name} _MotionAmount {F(motion.material.GetFloat("_MotionAmount"))}");
            }
            // The readout canvas joins roots last, after the whole scene is built.
            roots.Add(readoutGo);
            Engine.Awaken(roots.ToArray());
        }
    }

    // Host side: plays the scripted parts (start, update) and writes each component's state into its Text every frame.
    public class ComponentsReadout : MonoBehaviour
    {
        /// <summary>
        /// Each entry pairs a Text under the readout canvas with the delegate that produces its
        /// line.
        /// </summary>
        public readonly List<(Text text, Func<string> state)> lines = new List<(Text, Func<string>)>();
        /// <summary>
        /// Both start as no-op delegates, so calling them never hits null. Make chains onto them
        /// with +=.
        /// </summary>
        public Action start = () => { }, update = () => { };
        void Start() { start(); }
        void Update() { update(); }
        /// <summary>
        /// LateUpdate runs after every Update of the frame, so each line shows state after that
        /// frame's updates.
        /// </summary>
        void LateUpdate() { foreach (var (text, state) in lines) text.text = state(); }
    }
}
