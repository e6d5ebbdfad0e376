/*
 * Merges every child VoxelChunk into one mesh for this object's MeshFilter and, if one is present,
 * its MeshCollider. GenerateMesh walks each chunk's cells, offset by the chunk's position.
 * GenerateCellMesh emits a quad for each side of a filled cell whose cell value for that side is
 * 0, unless that side is ignored. AddCellFace picks a palette tile from the field value
 * (horizontal) and from a neighbor or corner state (a vertical block plus one of four rotations).
 * UpdateMesh then pushes the three lists, which are reused between rebuilds, into the mesh.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class VoxelChunkViewMulti : MonoBehaviour
{
    public MeshFilter meshFilter;
    public bool markDynamic;
    public int paletteColors = 32;
    public int paletteDensity = 8;

    [Header("Ignore Faces")]
    public bool ignoreRight;
    public bool ignoreLeft;
    public bool ignoreUp;
    public bool ignoreDown;
    public bool ignoreForward;
    public bool ignoreBack;

    private VoxelChunk[] chunks;
    private Mesh mesh;
    private MeshCollider collider;
    private List<Vector3> vertices;
    private List<int> triangles;
    private List<Vector2> uvs;

    /// <summary>
    /// Palette size in texels: paletteColors tiles across and paletteRows tiles down, each
    /// paletteDensity texels square; the defaults give 256 by 56.
    /// </summary>
    private float paletteWidth;
    private float paletteHeight;
    private const int paletteRows = 7;

    void Awake()
    {
        // Children are gathered once here, and later GenerateMesh calls reuse this array.
        chunks = GetComponentsInChildren<VoxelChunk>();
        collider = GetComponent<MeshCollider>();
        GenerateMesh();
    }

    public void GenerateMesh()
    {
        paletteWidth = paletteColors * paletteDensity;
        paletteHeight = paletteRows * paletteDensity;

        // Lists are cleared instead of reallocated, so repeated rebuilds reuse their capacity.
        if (vertices == null)
            vertices = new List<Vector3>();
        else
            vertices.Clear();

        if (triangles == null)
            triangles = new List<int>();
        else
            triangles.Clear();

        if (uvs == null)
            uvs = new List<Vector2>();
        else
            uvs.Clear();

        for (int i = 0; i < chunks.Length; i++)
        {
            VoxelChunk chunk = chunks[i];

            // Cell positions add the chunk's world position, so all chunks share one coordinate
            // space in the merged mesh.
            Vector3 offset = chunk.transform.position;

            for (int x = 0; x < chunk.numCells.x; x++)
            {
                float xs = x * chunk.cellSize + offset.x;

                for (int z = 0; z < chunk.numCells.z; z++)
                {
                    float zs = z * chunk.cellSize + offset.z;

                    for (int y = 0; y < chunk.numCells.y; y++)
                    {
                        float ys = y * chunk.cellSize + offset.y;

                        GenerateCellMesh(chunk, new Index3(x, y, z), xs, ys, zs);
                    }
                }
            }
        }

        UpdateMesh(vertices, triangles, uvs);
    }

    void GenerateCellMesh(VoxelChunk chunk, Index3 index, float xs, float ys, float zs)
    {
        uint fieldValue = chunk[index];

        // A field value of 0 is empty and produces no faces.
        if (fieldValue <= 0)
            return;

        VoxelChunk.Cell cell = chunk.GetCell(index);

        // The eight corners of the cell's cube, each offset by cellSize along x, y or z from the
        // cell origin.
        Vector3 bl = new Vector3(xs, ys, zs);
        Vector3 fl = new Vector3(xs, ys, zs + chunk.cellSize);
        Vector3 fr = new Vector3(xs + chunk.cellSize, ys, zs + chunk.cellSize);
        Vector3 br = new Vector3(xs + chunk.cellSize, ys, zs);

        Vector3 tbl = new Vector3(xs, ys + chunk.cellSize, zs);
        Vector3 tfl = new Vector3(xs, ys + chunk.cellSize, zs + chunk.cellSize);
        Vector3 tfr = new Vector3(xs + chunk.cellSize, ys + chunk.cellSize, zs + chunk.cellSize);
        Vector3 tbr = new Vector3(xs + chunk.cellSize, ys + chunk.cellSize, zs);

        // Corner states are used only when a face's neighbor state is 0.
        VoxelChunk.CellCorners corners = chunk.GetCellCorners(index);

        // Left
        if (cell.left == 0 && !ignoreLeft)
        {
            // A face is drawn when cell.left is 0, and its tile comes from the neighbor cell's
            // leftState and the corner leftState; the other five sides follow the same pattern.
            VoxelChunk.Cell leftNeighbor = chunk.GetCell(index + new Index3(-1, 0, 0));
            AddCellFace(fl, tfl, bl, tbl, fieldValue, leftNeighbor.leftState, corners.leftState);
        }

        // Right
        if (cell.right == 0 && !ignoreRight)
        {
            VoxelChunk.Cell rightNeighbor = chunk.GetCell(index + new Index3(1, 0, 0));
            AddCellFace(br, tbr, fr, tfr, fieldValue, rightNeighbor.rightState, corners.rightState);
        }

        // Forward
        if (cell.forward == 0 && !ignoreForward)
        {
            VoxelChunk.Cell forwardNeighbor = chunk.GetCell(index + new Index3(0, 0, 1));
            AddCellFace(fr, tfr, fl, tfl, fieldValue, forwardNeighbor.forwardState, corners.forwardState);
        }

        // Back
        if (cell.back == 0 && !ignoreBack)
        {
            VoxelChunk.Cell backNeighbor = chunk.GetCell(index + new Index3(0, 0, -1));
            AddCellFace(bl, tbl, br, tbr, fieldValue, backNeighbor.backState, corners.backState);
        }

        // Up
        if (cell.up == 0 && !ignoreUp)
        {
            VoxelChunk.Cell upNeighbor = chunk.GetCell(index + new Index3(0, 1, 0));
            AddCellFace(tbl, tfl, tbr, tfr, fieldValue, upNeighbor.upState, corners.upState);
        }

        // Down
        if (cell.down == 0 && !ignoreDown)
        {
            VoxelChunk.Cell downNeighbor = chunk.GetCell(index + new Index3(0, -1, 0));
            AddCellFace(fl, bl, fr, br, fieldValue, downNeighbor.downState, corners.downState);
        }
    }

    private void AddCellFace(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, uint colorValue, uint colorState, uint cornerColorState)
    {
        // col picks the vertical palette block (0 to 6) and row one of four tile rotations; states
        // not matched below keep block 0 unrotated.
        int col = 0;
        int row = 0;

        // Read as four bits, the state maps as follows: one bit uses block 1, two adjacent bits
        // block 2, two opposite bits block 5, three bits block 3 and all four bits block 4. row
        // rotates the tile to match which bits are set.
        switch (colorState)
        {
            case 0:
                // With no neighbor state, a single-bit corner state uses block 6, rotated by that
                // bit; any other corner value leaves block 0.
                switch (cornerColorState)
                {
                    case 0:
                        break;
                    case 1:
                        col = 6;
                        break;
                    case 2:
                        col = 6;
                        row = 1;
                        break;
                    case 4:
                        col = 6;
                        row = 2;
                        break;
                    case 8:
                        col = 6;
                        row = 3;
                        break;
                }
                break;

            case 1:
                col = 1;
                break;

            case 2:
                col = 1;
                row = 1;
                break;

            case 3:
                col = 2;
                break;

            case 4:
                col = 1;
                row = 2;
                break;

            case 5:
                col = 5;
                break;

            case 6:
                col = 2;
                row = 1;
                break;

            case 7:
                col = 3;
                break;

            case 8:
                col = 1;
                row = 3;
                break;

            case 9:
                col = 2;
                row = 3;
                break;

            case 10:
                col = 5;
                row = 1;
                break;

            case 11:
                col = 3;
                row = 3;
                break;

            case 12:
                col = 2;
                row = 2;
                break;

            case 13:
                col = 3;
                row = 2;
                break;

            case 14:
                col = 3;
                row = 1;
                break;

            case 15:
                col = 4;
                break;
        }

        // Clamp to the number of palette colors
        if (colorValue > paletteColors)
            colorValue = (uint)paletteColors;

        // Field values start at 1: value 3 with density 8 starts at texel x 16, col 2 starts at y
        // 16, and the tile covers texels 16..23 on both axes.
        int startX = (int)((colorValue - 1) * paletteDensity);
        int startY = col * paletteDensity;

        // GetTexelUV returns texel centers, so the UVs stay inside the tile's edge texels.
        Vector2 minTexCoord = GetTexelUV(startX, startY);
        Vector2 maxTexCoord = GetTexelUV(startX + paletteDensity - 1, startY + paletteDensity - 1);

        // The base is one below the first new vertex, so +1..+4 address v1..v4, and the two
        // triangles are v1 v2 v3 and v3 v2 v4.
        int vertexIndex = vertices.Count - 1;

        vertices.AddMany(v1, v2, v3, v4);
        triangles.AddMany(vertexIndex + 1, vertexIndex + 2, vertexIndex + 3, vertexIndex + 3, vertexIndex + 2, vertexIndex + 4);

        // Each case assigns the tile's four corners to v1..v4 in a different order, turning the
        // tile in quarter steps.
        switch (row)
        {
            case 0:
                uvs.AddMany(minTexCoord, new Vector2(minTexCoord.x, maxTexCoord.y), new Vector2(maxTexCoord.x, minTexCoord.y), maxTexCoord);
                break;

            case 1:
                uvs.AddMany(new Vector2(minTexCoord.x, maxTexCoord.y), maxTexCoord, minTexCoord, new Vector2(maxTexCoord.x, minTexCoord.y));
                break;

            case 2:
                uvs.AddMany(maxTexCoord, new Vector2(maxTexCoord.x, minTexCoord.y), new Vector2(minTexCoord.x, maxTexCoord.y), minTexCoord);
                break;

            case 3:
                uvs.AddMany(new Vector2(maxTexCoord.x, minTexCoord.y), minTexCoord, maxTexCoord, new Vector2(minTexCoord.x, maxTexCoord.y));
                break;
        }

    }

    private void UpdateMesh(List<Vector3> vertices, List<int> triangles, List<Vector2> uvs = null)
    {
        // The shared mesh is reused if one exists, so the filter and the collider keep referencing
        // the same object.
        mesh = meshFilter.sharedMesh;

        if (mesh == null)
        {
            mesh = new Mesh();
            meshFilter.sharedMesh = mesh;
        }

        if (markDynamic)
        {
            mesh.MarkDynamic();
        }

        // The mesh is cleared before assigning so the new vertices are not checked against the
        // previous triangle indices.
        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        if (uvs != null)
            mesh.uv = uvs.ToArray();
        mesh.triangles = triangles.ToArray();

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        if (collider != null)
        {
            // Setting null first makes the collider pick up the changed mesh data.
            collider.sharedMesh = null;
            collider.sharedMesh = mesh;
        }
    }

    private Vector2 GetTexelUV(int x, int y)
    {
        // Adding 0.5 moves to the texel's center: texel 16 in a 256-wide palette maps to 16.5/256.
        return new Vector2((x + 0.5f) / paletteWidth, (y + 0.5f) / paletteHeight);
    }
}
