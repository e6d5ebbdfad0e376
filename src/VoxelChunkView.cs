/*
 * Turns a VoxelChunk's cells into a Unity mesh with palette-texture UVs and keeps that mesh
 * current. While enabled, the component listens to the chunk's onChange, marks itself dirty, and
 * rebuilds in the next Update or on re-enable. The base class walks every cell and emits one quad
 * per exposed side through GenerateCellMesh and AddCellFace. AddCellFace picks a tile from the
 * neighbour and corner states and appends to shared vertex, triangle and UV lists. UpdateMesh then
 * copies those lists into the MeshFilter's mesh and the optional MeshCollider.
 * VoxelChunkViewGreedy overrides GenerateMesh to merge equal adjacent faces into larger
 * rectangles, but still sends every quad through AddCellFace and UpdateMesh.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class VoxelChunkView : MonoBehaviour
{
    /// <summary>
    /// Each side has its own bit, so several sides can be combined in ignoreFaces; the default
    /// ignoreFaces of 0 suppresses no side.
    /// </summary>
    [System.Flags]
    public enum Face {
        Nothing = (1 << 0),
        Right = (1 << 1),
        Left = (1 << 2),
        Top = (1 << 3),
        Bottom = (1 << 4),
		Back = (1 << 5),
        Front = (1 << 6),
    }
    
    /// <summary>
    /// Must be assigned before the component is enabled, since OnEnable subscribes to its onChange.
    /// </summary>
    public VoxelChunk chunk;
    public MeshFilter meshFilter;
    /// <summary>
    /// When set, UpdateMesh calls MarkDynamic on the mesh before each upload.
    /// </summary>
    public bool markDynamic = false;

	/// <summary>
	/// Fill value passed to chunk.GetCell, so it decides the states read for neighbours that fall
	/// outside the chunk.
	/// </summary>
	public uint outOfBoundsFill = 0;
	[EnumFlag ("Ignore Faces")]
    public VoxelChunkView.Face ignoreFaces = 0;

	/// <summary>
	/// Read only by VoxelChunkViewGreedy.getVoxelFace, which drops lighting states for materials
	/// whose palette colour is darker than this.
	/// </summary>
	public float ambientOcclusionCutoff = 0;
    
    // This is here to keep old technology working with updates.
    public bool legacy = false;

    Mesh mesh;
    MeshCollider collider;

    /// <summary>
    /// These three lists are emptied by Clear at the start of each build and grow by four vertices,
    /// four UVs and six indices per face.
    /// </summary>
    protected List<Vector3> vertices;
    protected List<int> triangles;
    protected List<Vector2> uvs;

    protected bool chunkChanged = false;

    /// <summary>
    /// Pixel size of one square tile: colour values select blocks along the texture's width, and
    /// tile numbers select blocks along its height.
    /// </summary>
    public int paletteDensity = 8;
    protected int paletteColors;

    private Texture _texture;
    protected Texture texture {
        get {
            if(_texture == null) {
                _texture = GetComponent<MeshRenderer>().sharedMaterial.mainTexture;
                // paletteColors is set on first access to texture, so AddCellFace reads texture
                // before it clamps to paletteColors.
                paletteColors = texture.width / paletteDensity;
                Debug.Log("colors: "+paletteColors);
            }
            return _texture;
        }
    }

    /// <summary>
    /// May leave collider null when there is no MeshCollider; UpdateMesh checks for that.
    /// </summary>
    void Awake() {
        collider = GetComponent<MeshCollider>();
    }

    void OnEnable() {
        chunk.onChange += MarkChunkChanged;

        // A change flagged while disabled is not heard, but one flagged before disabling is still
        // pending here and is rebuilt at once.
        if(chunkChanged) { GenerateMesh(); }
    }

    void OnDisable() {
        chunk.onChange -= MarkChunkChanged;
    }

    void Update() {
        if(chunkChanged) { GenerateMesh(); }
    }

    void MarkChunkChanged() {
        chunkChanged = true;
    }

    protected void Clear() {
        // Reuses the lists across builds, so a rebuild doesn't reallocate them once they exist.
        if(vertices == null) { vertices = new List<Vector3>(); }
        else { vertices.Clear(); }

        if(triangles == null) { triangles = new List<int>(); }
        else { triangles.Clear(); }

        if(uvs == null) { uvs = new List<Vector2>(); }
        else { uvs.Clear(); }
    }

    public virtual void GenerateMesh() {
        if(legacy) Debug.Log("VoxelChunkView generating mesh in legacy mode");

        Clear();

        // Visits cells x, then z, then y; the order only affects the order of faces in the
        // buffers.
        for(int x = 0; x < chunk.numCells.x; x++) {
            float xs = x * chunk.cellSize;

            for(int z = 0; z < chunk.numCells.z; z++) {
                float zs = z * chunk.cellSize;

                for(int y = 0; y < chunk.numCells.y; y++) {
                    float ys = y * chunk.cellSize;

                    GenerateCellMesh(new Index3(x, y, z), xs, ys, zs);
                }
            }
        }

        UpdateMesh();
    }

    protected void GenerateCellMesh(Index3 index, float xs, float ys, float zs) {
        uint cellValue = chunk[index];
        // cellValue is unsigned, so this only matches 0: cells holding 0 produce no geometry.
        if(cellValue <= 0) { return; }

        VoxelChunk.Cell cell = chunk.GetCell(index, outOfBoundsFill);

        // v0 to v3 form the bottom ring at ys, and v4 to v7 sit directly above them at ys +
        // cellSize; each face takes four of these corners.
        Vector3 v0 = new Vector3(xs, ys, zs);
        Vector3 v1 = new Vector3(xs, ys, zs + chunk.cellSize);
        Vector3 v2 = new Vector3(xs + chunk.cellSize, ys, zs + chunk.cellSize);
        Vector3 v3 = new Vector3(xs + chunk.cellSize, ys, zs);
        Vector3 v4 = new Vector3(xs, ys + chunk.cellSize, zs);
        Vector3 v5 = new Vector3(xs, ys + chunk.cellSize, zs + chunk.cellSize);
        Vector3 v6 = new Vector3(xs + chunk.cellSize, ys + chunk.cellSize, zs + chunk.cellSize);
        Vector3 v7 = new Vector3(xs + chunk.cellSize, ys + chunk.cellSize, zs);

        VoxelChunk.CellCorners corners = chunk.GetCellCorners(index);

        // A side gets a quad only when the cell's field for that side reads 0 and its bit is clear
        // in ignoreFaces. The colour state comes from the neighbour on that side and the corner
        // state from GetCellCorners.
        if(cell.left == 0 && (ignoreFaces & Face.Left) != Face.Left) {
            VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(-1, 0, 0), outOfBoundsFill);

            AddCellFace(v1, v5, v0, v4, cellValue, neighbor.leftState, corners.leftState);
        }
        
        if(cell.right == 0 && (ignoreFaces & Face.Right) != Face.Right) {
            VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(1, 0, 0), outOfBoundsFill);

            AddCellFace(v3, v7, v2, v6, cellValue, neighbor.rightState, corners.rightState);
        }

        if(cell.forward == 0 && (ignoreFaces & Face.Front) != Face.Front) {
            VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(0, 0, 1), outOfBoundsFill);

            AddCellFace(v2, v6, v1, v5, cellValue, neighbor.forwardState, corners.forwardState);
        }

        if(cell.back == 0 && (ignoreFaces & Face.Back) != Face.Back) {
            VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(0, 0, -1), outOfBoundsFill);

            AddCellFace(v0, v4, v3, v7, cellValue, neighbor.backState, corners.backState);
        }

        if(cell.up == 0 && (ignoreFaces & Face.Top) != Face.Top) {
            VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(0, 1, 0), outOfBoundsFill);

            AddCellFace(v4, v5, v7, v6, cellValue, neighbor.upState, corners.upState);
        }
        
        if(cell.down == 0 && (ignoreFaces & Face.Bottom) != Face.Bottom) {
            VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(0, -1, 0), outOfBoundsFill);

            AddCellFace(v1, v0, v2, v3, cellValue, neighbor.downState, corners.downState);
        }
    }

    protected void AddCellFace(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, uint colorValue, uint colorState, uint cornerColorState) {
        // textureX chooses the tile block along the texture's height, and textureY chooses one of
        // four corner orientations for it; both stay 0 for unmatched states, which gives the plain
        // tile.
        int textureX = 0;
        int textureY = 0;

        if(legacy) {
            switch(colorState) {
                // note: I coded colorState as a bitfield, where 1 represents top right,
                // 2 represents top left, 4 represents bottom left, 8 represents bottom 
                // right. unfortunately that's not ideal for lighting (lighting would need
                // more options for how to connect the faces), so rather than change the
                // colorState convention I've just translated all the numbers into
                // 0 for no lighting, 1 for up right down left, 2 for up left down right,
                // 3 for up down, 4 for all, 5 for up left down, 6 for up right, 7 for
                // left right
                case 0: switch(cornerColorState) {
                    case 0: break;
                    case 1: textureX = 6; break;
                    case 2: textureX = 6; textureY = 1; break;
                    case 4: textureX = 6; textureY = 2; break;
                    case 8: textureX = 6; textureY = 3; break;
                } break;
                case 1: textureX = 1; break;
                case 2: textureX = 1; textureY = 1; break;
                case 3: textureX = 2; break;
                case 4: textureX = 1; textureY = 2; break;
                case 5: textureX = 5; break; //up left down
                case 6: textureX = 2; textureY = 1; break;
                case 7: textureX = 3; break;
                case 8: textureX = 1; textureY = 3; break;
                case 9: textureX = 2; textureY = 3; break;
                case 10: textureX = 5; textureY = 1; break;
                case 11: textureX = 3; textureY = 3; break;
                case 12: textureX = 2; textureY = 2; break;
                case 13: textureX = 3; textureY = 2; break;
                case 14: textureX = 3; textureY = 1; break;
                case 15: textureX = 4; break; //all
            }
        } else {
            // Adds corner-aware variants. Cases 1, 2, 4 and 8 test two corner bits to move to
            // blocks 7, 8 or 9. Cases 3, 6, 9 and 12 test one bit to move to block 10. For
            // example, colorState 1 with cornerColorState 6 sets bits 2 and 4, which gives
            // textureX 9 and textureY 0.
            switch(colorState) {
                case 0: switch(cornerColorState) {
                    case 0: break;
                    case 1: textureX = 6; break; //edge c/s 3
                    case 2: textureX = 6; textureY = 1; break; //edge s 5
                    case 3: textureX = 11; break; //corner 2/3
                    case 4: textureX = 6; textureY = 2; break; //edge c/s 9
                    case 5: textureX = 13; break; //corner 1/3
                    case 6: textureX = 11; textureY = 1; break; //corner 2
                    case 7: textureX = 12; break; //concave 3
                    case 8: textureX = 6; textureY = 3; break; //edge c/s 3
                    case 9: textureX = 11; textureY = 3; break; //corner 2/3
                    case 10: textureX = 13; textureY = 1; break; //corner 1/3
                    case 11: textureX = 12; textureY = 3; break; //concave 3
                    case 12: textureX = 11; textureY = 2; break; //corner 2
                    case 13: textureX = 12; textureY = 2; break; //concave 2
                    case 14: textureX = 12; textureY = 1; break; //concave 1
                    case 15: textureX = 14; break; //hollow
                } break;
                case 1: 
                textureX = 1;
                // C# switch sections share one scope, so edgeAdd and lightToChange declared here
                // are reused in later cases, each of which assigns them before reading.
                bool lightToChange = ((cornerColorState & 2) == 2); //handle "side 1"
                bool edgeAdd = ((cornerColorState & 4) == 4);
                if(lightToChange && edgeAdd) { textureX = 9; }
                else if(lightToChange) { textureX = 7; }
                else if(edgeAdd) { textureX = 8; }
                break;
                case 2: 
                textureX = 1; textureY = 1;
                edgeAdd = ((cornerColorState & 4) == 4); //handle "side 2"
                bool lightToChange2 = ((cornerColorState & 8) == 8);
                if(edgeAdd && lightToChange2) { textureX = 9; }
                else if(edgeAdd) { textureX = 7; }
                else if(lightToChange2) { textureX = 8; }
                break;
                case 3: textureX = 2; //up down edge case or not
                edgeAdd = ((cornerColorState & 4) == 4);
                if(edgeAdd) { textureX = 10; }
                break;
                case 4: textureX = 1; textureY = 2; 
                lightToChange2 = ((cornerColorState & 8) == 8); //handle "side 4" (first edge counterclockwise at 0,0)
                lightToChange = ((cornerColorState & 1) == 1);
                if(lightToChange2 && lightToChange) { textureX = 9; }
                else if(lightToChange2) { textureX = 7; }
                else if(lightToChange) { textureX = 8; }
                break;
                case 5: textureX = 5; break; //up left down
                case 6: textureX = 2; textureY = 1; 
                lightToChange2 = ((cornerColorState & 8) == 8);
                if(lightToChange2) { textureX = 10; }
                break;
                case 7: textureX = 3; break;
                case 8: textureX = 1; textureY = 3;
                bool edgeAdd2 = ((cornerColorState & 1) == 1);
                lightToChange = ((cornerColorState & 2) == 2);
                if(edgeAdd2 && lightToChange) { textureX = 9; }
                else if(edgeAdd2) { textureX = 7; }
                else if(lightToChange) { textureX = 8; }
                break;
                case 9: textureX = 2; textureY = 3; 
                lightToChange = ((cornerColorState & 2) == 2);
                if(lightToChange) { textureX = 10; }
                break;
                case 10: textureX = 5; textureY = 1; break;
                case 11: textureX = 3; textureY = 3; break;
                case 12: textureX = 2; textureY = 2;
                edgeAdd2 = ((cornerColorState & 1) == 1);
                if(edgeAdd2) { textureX = 10; }
                break;
                case 13: textureX = 3; textureY = 2; break;
                case 14: textureX = 3; textureY = 1; break;
                case 15: textureX = 4; break;
            }
        }
        // Reading texture first also sets paletteColors. Example: a 128-pixel-wide texture with
        // density 8 gives 16 colours, so colorValue 20 becomes 16 and starts at pixel 120.
        if(texture != null && colorValue > paletteColors) colorValue = (uint)paletteColors;
        // Colour values start at 1, so value 1 maps to pixel 0. Example: colorValue 3 and textureX
        // 2 at density 8 put the tile's origin at pixel (16, 16).
        int textureOffsetX = ((int)colorValue - 1) * paletteDensity;
        int textureOffsetY = textureX * paletteDensity;

        // tr and br are the centres of the tile's first and last texels, so the UVs stay inside
        // the block; in the example above they cover pixels 16 to 23 on both axes.
        Vector2 tr = GetTexelUV(textureOffsetX, textureOffsetY);
        Vector2 br = GetTexelUV(textureOffsetX + paletteDensity - 1, textureOffsetY + paletteDensity - 1);

        // Starting one below Count makes offset + 1 the index of the first new vertex, so the two
        // triangles are (0,1,2) and (2,1,3) among the new vertices and share the edge v2 to v3.
        int offset = vertices.Count - 1;

        vertices.AddMany(v1, v2, v3, v4);
        triangles.AddMany(offset + 1, offset + 2, offset + 3, offset + 3, offset + 2, offset + 4);

        // Only values 0 to 3 are ever assigned to textureY, so every face appends exactly four UVs
        // and uvs stays aligned with vertices.
        switch(textureY) {
            case 0:
                uvs.AddMany(tr, new Vector2(tr.x, br.y), new Vector2(br.x, tr.y), br);
                break;
            case 1:
                uvs.AddMany(new Vector2(tr.x, br.y), br, tr, new Vector2(br.x, tr.y));
                break;
            case 2:
                uvs.AddMany(br, new Vector2(br.x, tr.y), new Vector2(tr.x, br.y), tr);
                break;
            case 3:
                uvs.AddMany(new Vector2(br.x, tr.y), tr, br, new Vector2(tr.x, br.y));
                break;
        }
    }

    protected void UpdateMesh() {
        Debug.Log("update mesh, verts: "+vertices.Count+", tris: "+triangles.Count/3);
        // Reuses the filter's shared mesh when there is one and otherwise creates and assigns a
        // new one.
        mesh = meshFilter.sharedMesh;
        if(mesh == null) {
            mesh = new Mesh();
            meshFilter.sharedMesh = mesh;
        }

        if(markDynamic) { mesh.MarkDynamic(); }

        // Clearing first, and assigning triangles after vertices, keeps the old index list from
        // pointing past the end of a smaller vertex array.
        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        if(uvs != null) { mesh.uv = uvs.ToArray(); }
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        // Assigning null before the mesh makes the collider rebuild its shape from the new
        // geometry.
        if(collider != null) {
            collider.sharedMesh = null;
            collider.sharedMesh = mesh;
        }

        // Clearing the flag stops Update from rebuilding again until onChange fires.
        chunkChanged = false;
    }

    Vector2 GetTexelUV(int x, int y) {
        // Adds half a texel so each UV lands on a texel centre, not on an edge shared with the
        // next tile.
        return new Vector2((x + 0.5f) / texture.width, (y + 0.5f) / texture.height);
    }
}

public class VoxelChunkViewGreedy : VoxelChunkView
{
    public VoxelChunkViewGreedy() { }

    /// <summary>
    /// One entry of the greedy mask: type holds the cell value, side the direction, and the two
    /// states are later passed to AddCellFace.
    /// </summary>
    class VoxelFace {
        public int type;
        public uint colorState;
        public uint cornerState;
        public VoxelChunkView.Face side;
        
        public bool Equals(VoxelFace face) {
            bool b;
            // Faces merge only with the same type. Same nonzero colorState: they merge whatever
            // their corner states, so a merged quad uses the first face's corner state. Both
            // colorState 0: they merge only if both corner states are 0. Different colorState:
            // they never merge.
            if(colorState == face.colorState && (colorState != 0 || cornerState == 0)) {
                b = (face.colorState == 0 && face.cornerState != 0);
            } else {
                b = true;
            }
            return face.type == type && !b;
        }
    }

    // This is debug! It is still horribly slow since VoxelFace summons on every call
    VoxelFace getVoxelFace(int x, int y, int z, VoxelChunkView.Face side)
    {
        // Builds the face of one cell on one side, or returns null; every call allocates, and the
        // mask sweep calls it up to twice per cell per slice.
        uint type = 0;
        uint colorState = 0;
        uint cornerState = 0;
        Index3 index = new Index3(x, y, z);
        // Always fills with 0 for the cell itself; the greedy sweep only passes coordinates inside
        // the chunk.
        VoxelChunk.Cell cell = chunk.GetCell(index, 0);
        int MaterialIndexRemembered = (int)cell.value - 1;

        // Samples the bottom-left pixel of the cell's colour block. The texture must be a readable
        // Texture2D, or the cast or GetPixel throws.
        Color col = ((Texture2D)texture).GetPixel(MaterialIndexRemembered * paletteDensity, 0);

        VoxelChunk.CellCorners corners = chunk.GetCellCorners(index);

        switch(side) {
            case VoxelChunkView.Face.Back:
                if(cell.back == 0) {
                    type = cell.value;
                    VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(0, 0, -1), outOfBoundsFill);
                    colorState = neighbor.backState;
                    cornerState = corners.backState;
                }
            break;
            case VoxelChunkView.Face.Front:
                if(cell.forward == 0) {
                    type = cell.value;
                    VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(0, 0, 1), outOfBoundsFill);
                    colorState = neighbor.forwardState;
                    cornerState = corners.forwardState;
                }
            break;
            case VoxelChunkView.Face.Right:
                if(cell.right == 0) {
                    type = cell.value;
                    VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(1, 0, 0), outOfBoundsFill);
                    colorState = neighbor.rightState;
                    cornerState = corners.rightState;
                }
            break;
            case VoxelChunkView.Face.Left:
                if(cell.left == 0) {
                    type = cell.value;
                    VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(-1, 0, 0), outOfBoundsFill);
                    colorState = neighbor.leftState;
                    cornerState = corners.leftState;
                }
            break;
            case VoxelChunkView.Face.Top:
                if(cell.up == 0) {
                    type = cell.value;
                    VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(0, 1, 0), outOfBoundsFill);
                    colorState = neighbor.upState;
                    cornerState = corners.upState;
                }
            break;
            case VoxelChunkView.Face.Bottom:
                if(cell.down == 0) {
                    type = cell.value;
                    VoxelChunk.Cell neighbor = chunk.GetCell(index + new Index3(0, -1, 0), outOfBoundsFill);
                    colorState = neighbor.downState;
                    cornerState = corners.downState;
                } 
            break;
        }

        // Null means the cell is empty or that side's field isn't 0, leaving a gap in the mask.
        if(type == 0)
            return null;

        VoxelFace face = new VoxelFace();
        face.type = (int)type;
        face.side = side;

        // Dark materials lose both states, which makes AddCellFace use the plain tile (textureX 0,
        // textureY 0) and lets such faces merge freely.
        bool lightIgnore = (col.Brightness() < ambientOcclusionCutoff);

        face.colorState = lightIgnore ? 0 : colorState;
        face.cornerState = lightIgnore ? 0 : cornerState;

        return face;
    }

    void MakeQuad(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, VoxelFace face)
    {
        // The face type is the cell value, so it doubles as AddCellFace's colour value.
        AddCellFace(v1, v2, v3, v4, (uint)face.type, face.colorState, face.cornerState);
    }

    void Quad(Vector3 bottomLeft, Vector3 topLeft, Vector3 topRight, Vector3 bottomRight, VoxelFace face)
    {
        // Names follow GenerateMesh's corner order (origin, +u, +u+v, +v). Each side reorders
        // them, which sets the winding of AddCellFace's two triangles. Faces whose bit is in
        // ignoreFaces emit nothing.
        if(face.side == VoxelChunkView.Face.Left && (ignoreFaces & VoxelChunkView.Face.Left) != VoxelChunkView.Face.Left)
        {
            MakeQuad(bottomRight, topRight, bottomLeft, topLeft, face);          
        } else if(face.side == VoxelChunkView.Face.Right && (ignoreFaces & VoxelChunkView.Face.Right) != VoxelChunkView.Face.Right)
        {
            MakeQuad(bottomLeft, topLeft, bottomRight, topRight, face);          
        } else if(face.side == VoxelChunkView.Face.Front && (ignoreFaces & VoxelChunkView.Face.Front) != VoxelChunkView.Face.Front)
        {
            MakeQuad(topLeft, topRight, bottomLeft, bottomRight, face);          
        } else if(face.side == VoxelChunkView.Face.Back && (ignoreFaces & VoxelChunkView.Face.Back) != VoxelChunkView.Face.Back)
        {
            MakeQuad(bottomLeft, bottomRight, topLeft, topRight, face);          
        } else if(face.side == VoxelChunkView.Face.Top && (ignoreFaces & VoxelChunkView.Face.Top) != VoxelChunkView.Face.Top)
        {
            MakeQuad(bottomLeft, topLeft, bottomRight, topRight, face);          
        } else if(face.side == VoxelChunkView.Face.Bottom && (ignoreFaces & VoxelChunkView.Face.Bottom) != VoxelChunkView.Face.Bottom)
        {
            MakeQuad(topLeft, bottomLeft, topRight, bottomRight, face);          
        }
    }

    /// <summary>
    /// Greedy version: for each axis and each of the two facing directions, it sweeps planes
    /// through the chunk. At each plane it fills a 2D mask of visible faces, then covers the mask
    /// with the largest rectangles of equal faces and emits one quad per rectangle. The quad's UVs
    /// span a single tile, so the tile stretches over the whole rectangle rather than repeating.
    /// </summary>
    public override void GenerateMesh() {
        if(legacy) Debug.Log("VoxelChunkView generating mesh in legacy mode");

        Clear();

        int i, j, k, l, w, h, u, v, n;

        VoxelChunkView.Face normalSide = (VoxelChunkView.Face.Bottom);

        int[] x = new int[] { 0, 0, 0 };
        int[] q = new int[] { 0, 0, 0 };

        int[] du = new int[] { 0, 0, 0 };
        int[] dv = new int[] { 0, 0, 0 };

        int[] chunkSize = new int[]{ chunk.numCells.x, chunk.numCells.y, chunk.numCells.z };

        bool backFace = true, b = false;

        // Runs exactly twice. First pass: b false and backFace true. Then backFace becomes true &&
        // false, which is false, and b becomes true. Second pass: backFace false. Then b becomes
        // false, so b equals backFace and the loop stops.
        for(b = false, backFace = true; b != backFace; backFace = backFace && b, b = !b)
        {
            for(int d = 0; d < 3; d++)
            {
                // u and v are the two axes inside the plane. d 0 gives y and z, d 1 gives z and x,
                // d 2 gives x and y.
                u = (d + 1) % 3;
                v = (d + 2) % 3;

                x[0] = 0; x[1] = 0; x[2] = 0;
                q[0] = 0; q[1] = 0; q[2] = 0;
                // q is the unit step along d, used to reach the cell on the far side of the plane.
                q[d] = 1;

                // Row-major over the plane: index = x[v] * chunkSize[u] + x[u], with u varying
                // fastest.
                VoxelChunkViewGreedy.VoxelFace[] mask = new VoxelChunkViewGreedy.VoxelFace[chunkSize[v] * chunkSize[u]];

                // The first pass uses the negative sides (Left, Bottom, Back) and the second the
                // positive ones.
                if(d == 0) normalSide = backFace ? VoxelChunkView.Face.Left : VoxelChunkView.Face.Right;
                else if(d == 1) normalSide = backFace ? VoxelChunkView.Face.Bottom : VoxelChunkView.Face.Top; 
                else if(d == 2) normalSide = backFace ? VoxelChunkView.Face.Back : VoxelChunkView.Face.Front;

                // Starts at -1 so the plane before the first layer is also visited; A is skipped
                // there, and B is skipped at the last layer, keeping every lookup inside the
                // chunk.
                for(x[d] = -1; x[d] < chunkSize[d];)
                {
                    n = 0;
                    for(x[v] = 0; x[v] < chunkSize[v]; x[v]++)
                    {
                        for(x[u] = 0; x[u] < chunkSize[u]; x[u]++)
                        {
                            VoxelChunkViewGreedy.VoxelFace voxelFaceA = (x[d] >= 0) ? getVoxelFace(x[0], x[1], x[2], normalSide) : null;
                            VoxelChunkViewGreedy.VoxelFace voxelFaceB = (x[d] < chunkSize[d] - 1) ? getVoxelFace(x[0] + q[0], x[1] + q[1], x[2] + q[2], normalSide) : null;

                            // Matching faces on both sides cancel. Otherwise the first pass keeps
                            // B's face and the second keeps A's, since those are the faces lying
                            // on the shared plane.
                            mask[n++] = (voxelFaceA != null && voxelFaceB != null && voxelFaceA.Equals(voxelFaceB)) 
                                         ? null 
                                         : (backFace ? voxelFaceB : voxelFaceA);
                        }
                    }

                    // After this increment x[d] is the plane between A and B, which is where the
                    // quads below are placed.
                    x[d]++;

                    n = 0;

                    for(j = 0; j < chunkSize[v]; j++)
                    {
                        for(i = 0; i < chunkSize[u];)
                        {
                            VoxelFace voxelFace = mask[n];
                            // The width loop extends right while the next mask entries equal this
                            // face, stopping at the row's end.
                            if(voxelFace != null)
                            {
                                //Compute width
                                for(w = 1; i + w < chunkSize[u] && mask[n + w] != null && mask[n + w].Equals(voxelFace); w++) { };
                                // Height grows one row at a time while all w entries in the next
                                // row match. For example, with w 3, if row 2 matches and row 3
                                // differs at any entry, h ends at 2.
                                bool done = false;

                                //Compute height
                                for(h = 1; j + h < chunkSize[v]; h++)
                                {
                                    for(k = 0; k < w; k++)
                                    {

                                        VoxelChunkViewGreedy.VoxelFace em = mask[n + k + h * chunkSize[u]];
                                        if(em == null || !em.Equals(mask[n]))
                                        {
                                            done = true;
                                            break;
                                        }
                                    }

                                    if(done)
                                    {
                                        break;
                                    }
                                }   

                                // Reuses x as the rectangle's origin inside the plane; x[d] still
                                // holds the plane.
                                x[u] = i; x[v] = j;

                                du[0] = 0; du[1] = 0; du[2] = 0;
                                du[u] = w;

                                dv[0] = 0; dv[1] = 0; dv[2] = 0;
                                dv[v] = h;

                                // Corners in cell units, scaled by cellSize into the chunk's local
                                // space, with cell (0,0,0) at the origin.
                                Vector3 verts1 = new Vector3(x[0], x[1], x[2]) * chunk.cellSize;
                                Vector3 verts2 = new Vector3(x[0] + du[0], x[1] + du[1], x[2] + du[2]) * chunk.cellSize;
                                Vector3 verts3 = new Vector3(x[0] + du[0] + dv[0], x[1] + du[1] + dv[1], x[2] + du[2] + dv[2]) * chunk.cellSize;
                                Vector3 verts4 = new Vector3(x[0] + dv[0], x[1] + dv[1], x[2] + dv[2]) * chunk.cellSize;
                                Quad(verts1, verts2, verts3, verts4, voxelFace);

                                // Clearing the covered entries keeps later scans from emitting
                                // them again.
                                for(l = 0; l < h; l++)
                                {
                                    for(k = 0; k < w; k++)
                                    {
                                        mask[n + k + l * chunkSize[u]] = null;
                                    }
                                }

                                // Skips past the rectangle; the rows below it are already nulled,
                                // so they are skipped when reached.
                                i += w;
                                n += w;
                            } else
                            {
                                i++;
                                n++;
                            }
                        }
                    }

                }
            }
        }

        // Shares the base upload, so greedy output ends up in the same mesh and collider.
        UpdateMesh();
    }


}
