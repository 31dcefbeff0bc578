/*
 * Gives each MeshFilter under a clothing object its own convex MeshCollider built from that
 * filter's mesh, logging and skipping any filter that throws so the rest are still processed.
 */
using System;
using Landfall.TABS;
using UnityEngine;

namespace ClothCollider
{
    public static class UManager
    {
        //SET CLOTHES COLLIDERS
        public static void SetClothes(GameObject cloth, CharacterItem ci, DM.LandfallContentDatabase db)
        {
            MeshFilter[] meshes = cloth.GetComponentsInChildren<MeshFilter>();

            foreach (MeshFilter m in meshes)
            {
                try
                {
                    // Add generic collider
                    MeshCollider col = m.gameObject.AddComponent<MeshCollider>();
                    // Unity only lets convex mesh colliders touch other mesh colliders or sit
                    // under non-kinematic rigidbodies.
                    col.convex = true;
                    col.contactOffset = 0.01f;
                    col.sharedMesh = m.mesh;
                    col.cookingOptions = MeshColliderCookingOptions.CookForFasterSimulation |
                                        MeshColliderCookingOptions.EnableMeshCleaning;
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    Debug.Log("Failed adding collision to " + cloth.name);
                }
            }
        }
    }
}
