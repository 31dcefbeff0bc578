/*
 * Waits for the game's services to come up, applies every Harmony patch in this assembly, then
 * walks all loaded GameObjects and gives each prop item with a mesh renderer to
 * UManager.SetClothes so it gets colliders.
 */
using System.Collections;
using BepInEx;
using HarmonyLib;
using Landfall.TABS;
using UnityEngine;

namespace ClothCollider
{
    [BepInPlugin("BepInEx.ClothCollider", "ClothCollider", "1.0.1")]
    internal class Loader : BaseUnityPlugin
    {
        private void Awake()
        {
            // The coroutine is started by name, so this string must match the Call method.
            this.StartCoroutine("Call");
        }

        private IEnumerator Call()
        {
            yield return new WaitUntil(() => FindObjectOfType<ServiceLocator>() != null);
            // Both waits hold setup back until the game has created its services, before the
            // content database is read.
            yield return new WaitUntil(() => ServiceLocator.GetService<ISaveLoaderService>() != null);
            DM.LandfallContentDatabase db = DM.ContentDatabase.Instance().LandfallContentDatabase;
            //PATCHES
            new Harmony("ClothCollider").PatchAll();

            // Add colliders for existing clothes objects
            GameObject[] allObjects = Resources.FindObjectsOfTypeAll<GameObject>();
            for (int i = 0; i < allObjects.Length; i++)
            {
                // if cloth
                if (allObjects[i].GetComponent<PropItem>() && allObjects[i].GetComponentInChildren<MeshRenderer>())
                {
                    // The CharacterItem lookup may be null; SetClothes uses neither it nor the
                    // database.
                    UManager.SetClothes(allObjects[i], allObjects[i].GetComponent<CharacterItem>(), db);
                }
            }

            //LOADED
            Debug.Log("Loaded ClothCollider Mod Successfully!");
            yield break;
        }
    }
}
