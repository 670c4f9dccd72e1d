/*
 * Queues objects with SendParcel and, on Switch, sets the target scene, moves each queued object
 * under it near the spawn point and then empties the queue. Init creates the list, so it must run
 * before SendParcel.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Systems;

namespace Core.Enitites
{
    public class IOSceneSwitch : IObject
    {
        public InteractiveSystem targetScene;
        public Transform spawnPoint;

        List<IObject> parcels;

        public override void Init()
        {
            isStatic = true;
            parcels = new List<IObject>();
        }

        public void SendParcel(IObject parcel)
        {
            parcels.Add(parcel);
        }

        public void Switch()
        {
            Stub.LogEvent("Switch Scene", new string[] { "Scene", targetScene.name });

            SceneManager.SetScene(targetScene);
            foreach (var parcel in parcels)
            {
                parcel.transform.SetParent(targetScene.transform);

                // Move the parcels to the scene
                Vector2 pos = spawnPoint.position;
                // The integer overload excludes the upper bound, so x shifts by -2, -1 or 0 whole
                // units, while y shifts by a float between -2 and 2.
                pos.x += Random.Range(-2, 1);
                pos.y += Random.Range(-2f, 2f);
                parcel.Position = pos;

                // GetComponentsInChildren includes the parcel itself, so every IEntity in its
                // hierarchy has SetISystem called again after the move.
                SetISystemRecursisvely(parcel);
                parcel.OnReleased();
            }

            parcels.Clear();
        }

        void SetISystemRecursisvely(IEntity iEntity)
        {
            foreach (IEntity child in iEntity.GetComponentsInChildren<IEntity>())
            {
                child.SetISystem();
            }
        }

    }
}
