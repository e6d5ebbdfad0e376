/*
 * Merges many BatchedMesh components into one dynamic mesh on this object's MeshFilter, so they
 * draw with a single shared material. Adding or removing a member marks the batch dirty.
 * LateUpdate then rebuilds the combined mesh at most once per frame from each member's mesh and
 * world matrix. HasRoom lets the manager cap the vertex total per batcher.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
public class MeshBatcher: MonoBehaviour
{
    [SerializeField]
    int maxVerts = 10000;

    [SerializeField]
    Renderer renderer;

    List<BatchedMesh> meshes;
    Mesh mesh;

    bool dirty;

    public Material material {
        get {
            return renderer.sharedMaterial;
        }
        set {
            renderer.sharedMaterial = value;
        }
    }

    public bool isEmpty {
        get {
            // meshes stays null until the first AddMesh, and this and ContainsMesh read it
            // directly.
            return meshes.Count == 0;
        }
    }

    public int vertCount {
        get {
            return mesh.vertexCount;
        }
    }

    void Awake () {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        
        mesh = new Mesh();
        mesh.MarkDynamic();
        // The generated mesh is hidden and not saved with the scene.
        mesh.hideFlags = HideFlags.HideAndDontSave;
        meshFilter.sharedMesh = mesh;
    }

    void OnDisable()
    {
        // The member list is kept, but the mesh stays empty until the next add or remove marks it
        // dirty.
        mesh.Clear();
    }
	
	void LateUpdate () {
		if(dirty) {
            Redraw();
        }
	}

    public bool ContainsMesh(BatchedMesh mesh)
    {
        return meshes.Contains(mesh);
    }

    public bool HasRoom(BatchedMesh mesh)
    {
        // The check is strict: 9,000 plus 1,000 is not below 10,000, so there is no room.
        // vertCount reflects the last Redraw, not pending adds.
        return mesh.meshFilter.sharedMesh.vertexCount + vertCount < maxVerts;
    }

    public void AddMesh(BatchedMesh mesh)
    {
        if(meshes == null) {
            meshes = new List<BatchedMesh>();
        }

        meshes.Add(mesh);

        dirty = true;
    }

    public void RemoveMesh(BatchedMesh mesh)
    {
        meshes.Remove(mesh);

        dirty = true;
    }


    private void Redraw()
    {
        if(meshes == null) {
            return;
        }

        var combines = new CombineInstance[meshes.Count];

        for(int i = 0; i < combines.Length; ++i) {
            combines[i].mesh = meshes[i].meshFilter.sharedMesh;
            // World matrices are baked in, so a member that moves is not updated until the batch
            // is next dirtied.
            combines[i].transform = meshes[i].meshFilter.transform.localToWorldMatrix;
        }

        mesh.CombineMeshes(combines);

        dirty = false;
    }
}
