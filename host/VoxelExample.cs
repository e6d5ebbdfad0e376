using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    // The voxel set's example scene: a chunk manager with its pool, a terrain, a brush and the main camera.
    public static class VoxelExample
    {
        public static void Register()
        {
            SceneManager.RegisterScene(0, "voxel", () =>
            {
                GameObject camera, manager, terrain, brush, canvas;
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
                    canvas = Build.Canvas("canvas");
                    Build.Text("stats", canvas.transform).gameObject.AddComponent<VoxelStats>();
                }
                Engine.Awaken(camera, manager, terrain, brush, canvas);
            });
        }

        // A manager of 2x1x2 chunks of 16x4x16 cells. Its pool's chunk prefab carries the three views: the multi view
        // on the chunk itself (it meshes the chunks under it), the plain view with the brush's collider and the greedy
        // view on children.
        public static VoxelChunkManager Manager()
        {
            var material = new Material(Shader.Find("Standard")) { name = "voxels", mainTexture = Build.Texture("palette", 128) };
            var chunk = Build.Obj("chunk");
            Build.Add<VoxelChunk>(chunk);
            Build.Add<VoxelChunkViewMulti>(chunk, ("meshFilter", chunk));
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

        // Writes the chunk count and each view kind's vertex and triangle counts into its Text for `show`. The multi
        // view only meshes in Awake, so it is rebuilt here as an editor script would.
        class VoxelStats : MonoBehaviour
        {
            void LateUpdate()
            {
                var multis = FindObjectsOfType<VoxelChunkViewMulti>();
                foreach (var multi in multis) multi.GenerateMesh();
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
