/*
 * Gives each BatchedMesh a pooled MeshBatcher that shares its material and has vertex room. New
 * meshes try only the most recently taken batcher; otherwise a fresh one is taken from the pool
 * and appended. Removal searches every active batcher and returns a batcher to the pool once it
 * empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshBatcherManager : PrefabPool<MeshBatcher>
{
    List<MeshBatcher> activeBatchers;

    public static MeshBatcherManager instance {
        get; private set;
    }

    MeshBatcher lastBatcher {
        get {
            return activeBatchers.Count == 0 ? null : activeBatchers[activeBatchers.Count - 1];
        }
    }

    protected override void Awake()
    {
        base.Awake();

        activeBatchers = new List<MeshBatcher>();

        instance = this;
    }
	
	void OnDestroy () {
        instance = null;
	}

    public void AddMesh(BatchedMesh mesh)
    {
        MeshBatcher batcher = lastBatcher;
        // Any material change opens a new batcher, even if an older active batcher uses the same
        // material.
        if(batcher == null || !batcher.HasRoom(mesh) || batcher.material != mesh.material) {

            // there is no room for the new mesh or the batcher's material does not match
            batcher = Take(true);
            batcher.transform.parent = transform;
            batcher.material = mesh.material;

            activeBatchers.Add(batcher);
        }

        batcher.gameObject.SetActive(true);
        batcher.AddMesh(mesh);
    }

    public void RemoveMesh(BatchedMesh mesh)
    {
        for(int i = 0; i < activeBatchers.Count; ++i) {

            MeshBatcher batcher = activeBatchers[i];
            if(batcher.ContainsMesh(mesh)) {
                batcher.RemoveMesh(mesh);

                if(batcher.isEmpty) {
                    // The material is cleared before release; AddMesh sets it again when the
                    // batcher is reused.
                    batcher.material = null;
                    Release(batcher);
                    activeBatchers.RemoveAt(i);
                }

                // The search stops at the first batcher holding the mesh, which also avoids
                // walking indices shifted by RemoveAt.
                break;
            }
        }
    }
}
