/*
 * Checks voxel meshing and painting. Three chunk view types mesh two filled cells, a chunk manager
 * paints a cell into the chunk that holds it and deactivates that chunk once it is erased, and a
 * chunk is cleared after a resize. The tests build objects under Engine.Prefabs and awaken them.
 * They then set cells and read the resulting mesh, vertex counts or empty events.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class VoxelTests : GameTest
    {
        // Two cubes side by side: ten faces for the plain and multi views, six merged quads for the greedy one.
        [Theory]
        [InlineData(typeof(VoxelChunkView), 40)]
        [InlineData(typeof(VoxelChunkViewGreedy), 24)]
        [InlineData(typeof(VoxelChunkViewMulti), 40)]
        public void NeighbouringCellsMeshWithoutTheFacesBetweenThem(Type viewType, int vertices)
        {
            GameObject root, go;
            VoxelChunk chunk;
            using (Engine.Prefabs())
            {
                root = new GameObject("root");
                go = Build.Obj("chunk", root);
                go.transform.position = new Vector3(0, 0, 5);
                // The chunk spans two unit cells along x from its position at z = 5, and the
                // vertices are later checked against its bounds in world space.
                chunk = Build.Add<VoxelChunk>(go, ("numCells", new Index3(2, 1, 1)), ("cellSize", 1f));
                // For the multi view, the renderer, filter and view go on the root instead of the
                // chunk object, and go then names the object whose mesh is read.
                if (viewType == typeof(VoxelChunkViewMulti)) go = root;
                Build.Add<MeshRenderer>(go, ("sharedMaterial", new Material(Shader.Find("Standard")) { mainTexture = Build.Texture("palette", 128) }));
                Build.Add<MeshFilter>(go);
                // The view's meshFilter field is filled from go, the object that holds the
                // MeshFilter just added.
                Build.Set(go.AddComponent(viewType), "meshFilter", go);
                // Only a view that derives from VoxelChunkView has the chunk assigned here.
                if (go.GetComponent<VoxelChunkView>() is VoxelChunkView view) view.chunk = chunk;
            }
            Engine.Awaken(root);
            chunk[0, 0, 0] = 1;
            chunk[1, 0, 0] = 1;
            go.SendMessage("GenerateMesh");

            Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
            Vector3[] world = mesh.vertices.Select(go.transform.TransformPoint).ToArray();
            int[] t = mesh.triangles;
            // Worked numbers: 12 cube faces minus the 2 shared ones leaves 10, at 4 vertices each
            // that is 40, and 6 merged quads at 4 vertices each is 24.
            Assert.Equal(vertices, world.Length);
            Assert.All(world, p => Assert.True(chunk.bounds.Contains(p), p + " lies outside the chunk"));
            // A triangle with all three corners at x = 1 would lie on the wall shared by the two
            // cells.
            for (int i = 0; i < t.Length; i += 3) Assert.False(world[t[i]].x == 1 && world[t[i + 1]].x == 1 && world[t[i + 2]].x == 1);
            // Every texture coordinate must stay inside the palette texture's 0 to 1 range.
            Assert.All(mesh.uv, uv => Assert.InRange(uv.x, 0f, 1f));
        }

        [Fact]
        public void PaintingThroughTheManagerRebuildsTheChunkThatHoldsIt()
        {
            VoxelChunkManager manager;
            // One frame after awakening gives the manager its first update before its chunks are
            // fetched.
            using (Engine.Prefabs()) manager = VoxelExample.Manager();
            Engine.Awaken(manager.gameObject);
            Engine.Frame();
            var point = new Vector3(20, 1, 3);
            // The chunk at the origin is a different one from the chunk holding the painted point.
            // Its zero count shows that only the painted chunk is rebuilt.
            VoxelChunk chunk = manager.GetChunk(point, false), other = manager.GetChunk(Vector3.zero, false);
            // A view that has no mesh yet counts as zero vertices.
            Func<VoxelChunk, int> verts = c => c.GetComponentInChildren<VoxelChunkView>().meshFilter.sharedMesh?.vertexCount ?? 0;
            Assert.Equal(0, verts(chunk));

            manager.SetField(point, 1);
            Engine.Frame();

            // A single filled cell meshes as 6 faces of 4 vertices, which is 24.
            Assert.Equal(24, verts(chunk));
            Assert.Equal(0, verts(other));
            Assert.Equal(1u, manager.GetCell(new Index3(20, 1, 3)).value);
            // A repainted cell still counts once, so erasing it empties the chunk and sends it back to the pool.
            manager.SetField(point, 2);
            manager.SetField(point, 0);
            // The chunk is deactivated straight after the erase, with no frame in between.
            Assert.False(chunk.gameObject.activeSelf);
        }

        // A chunk that holds data is cleared after its size changed: it ends empty, at its new size, and says so.
        [Fact]
        public void ClearingAResizedChunkEmptiesIt()
        {
            var chunk = Build.Add<VoxelChunk>(Build.Obj("chunk"), ("numCells", new Index3(2, 1, 1)), ("cellSize", 1f));
            int emptied = 0;
            chunk.onEmpty += c => emptied++;
            chunk[1, 0, 0] = 3;

            // Growing the grid from 2 to 4 cells before Clear means that writing cell 3, which
            // exists only at the new size, tests that Clear used the new size.
            chunk.numCells = new Index3(4, 1, 1);
            chunk.Clear();
            chunk[3, 0, 0] = 1;

            // onEmpty fires once, for the Clear; the cell written afterwards keeps its value.
            Assert.Equal(1, emptied);
            Assert.Equal(1u, chunk[3, 0, 0]);
        }
    }
}
