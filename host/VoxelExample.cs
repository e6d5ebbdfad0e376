using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    // The voxel set's example scene: a chunk manager with its pool, a terrain, a brush, saved chunks under a multi view
    // and the main camera.
    public static class VoxelExample
    {
        public static void Register()
        {
            SceneManager.RegisterScene(0, "voxel", () =>
            {
                GameObject camera, manager, terrain, brush, saved, canvas;
                using (Engine.Prefabs())
                {
                    camera = Build.Obj("Main Camera", (Transform)null, "MainCamera");
                    camera.AddComponent<Camera>();
                    camera.transform.position = new Vector3(16, 20, -10);
                    camera.transform.LookAt(new Vector3(16, 0, 14));
                    manager = Manager().gameObject;
                    terrain = Build.Obj("terrain");
                    Build.Add<VoxelTerrain>(terrain, ("voxelManager", manager), ("minValue", 1u), ("maxValue", 4u),
                        ("valueWeighting", AnimationCurve.Linear(0, 0, 1, 1)), ("noiseScale", 0.15f));
                    brush = Build.Obj("brush");
                    Build.Add<VoxelBrush>(brush, ("voxelManager", manager));
                    saved = Saved();
                    canvas = Build.Canvas("canvas");
                    Build.Text("stats", canvas.transform).gameObject.AddComponent<VoxelStats>();
                }
                Engine.Awaken(camera, manager, terrain, brush, saved, canvas);
            });
        }

        static Material Palette() { return new Material(Shader.Find("Standard")) { name = "voxels", mainTexture = Build.Texture("palette", 128) }; }

        // A manager of 2x1x2 chunks of 16x4x16 cells. Its pool's chunk prefab carries the plain view with the brush's
        // collider and the greedy view on children.
        public static VoxelChunkManager Manager()
        {
            var material = Palette();
            var chunk = Build.Obj("chunk");
            Build.Add<VoxelChunk>(chunk);
            var plain = Build.Obj("plain", chunk);
            plain.AddComponent<MeshCollider>();
            Build.Add<VoxelChunkView>(plain, ("chunk", chunk), ("meshFilter", plain));
            var greedy = Build.Obj("greedy", chunk);
            Build.Add<VoxelChunkViewGreedy>(greedy, ("chunk", chunk), ("meshFilter", greedy));
            foreach (var r in chunk.GetComponentsInChildren<MeshRenderer>()) r.sharedMaterial = material;

            var go = Build.Obj("voxel manager");
            var pool = Build.Add<VoxelChunkPool>(go, ("prefabs", new[] { chunk }));
            return Build.Add<VoxelChunkManager>(go, ("numChunkCells", new Index3(16, 4, 16)), ("cellSize", 1f),
                ("container", Build.Obj("chunks", go).transform), ("chunkPool", pool),
                ("removeEmptyChunks", true), ("removeOutOfBoundsChunks", true), ("fillBoundsWithChunks", true));
        }

        // Two 8x2x8 chunks saved in the scene beside the manager's, their cells as the scene holds them (a floor with
        // every other column two high), under the multi view that meshes them when it wakes.
        static GameObject Saved()
        {
            var go = Build.Obj("saved chunks");
            VoxelChunk left = null;
            for (int i = 0; i < 2; i++)
            {
                var chunk = Build.Add<VoxelChunk>(Build.Obj("saved chunk " + i, go), ("numCells", new Index3(8, 2, 8)), ("cellSize", 1f));
                chunk.transform.position = new Vector3(-16 + 8 * i, 0, 0);
                for (int x = 0; x < 8; x++) for (int z = 0; z < 8; z++) for (int y = 0; y <= (x + z) % 2; y++) chunk[x, y, z] = (uint)(1 + y);
                if (left != null) { left.neighborRight = chunk; chunk.neighborLeft = left; }
                left = chunk;
            }
            Build.Add<VoxelChunkViewMulti>(go, ("meshFilter", go)).GetComponent<MeshRenderer>().sharedMaterial = Palette();
            return go;
        }

        // Writes the chunk count and each view kind's vertex and triangle counts into its Text for `show`.
        class VoxelStats : MonoBehaviour
        {
            void LateUpdate()
            {
                var multis = FindObjectsOfType<VoxelChunkViewMulti>();
                var views = FindObjectsOfType<VoxelChunkView>();
                GetComponent<Text>().text = "chunks " + FindObjectsOfType<VoxelChunk>().Length + " (" + FindObjectOfType<VoxelChunkPool>().count + " in pool)"
                    + Count("plain", views.Where(v => !(v is VoxelChunkViewGreedy))) + Count("greedy", views.OfType<VoxelChunkViewGreedy>()) + Count("multi", multis);
            }

            static string Count(string kind, IEnumerable<Component> views)
            {
                var meshes = views.Select(v => v.GetComponent<MeshFilter>().sharedMesh).Where(m => m != null).ToList();
                return " | " + kind + " " + meshes.Sum(m => m.vertexCount) + " verts " + meshes.Sum(m => m.triangles.Length / 3) + " tris";
            }
        }
    }
}
