/*
 * Scene-level controller that keeps registries of entities, objects and touch colliders keyed by
 * Unity instance ids. It sets up the camera, audio, scrolling object and trash, and forwards
 * pointer events to an input system. Awake builds the registries, measures the camera view, sorts
 * the camera tracks, finds the audio system and sets depth on tagged children. Start creates the
 * scrolling object if needed, creates the trash, releases all registered objects in sorted order
 * and creates the input system. Each frame it updates every object and the scrolling object, then
 * moves the camera to follow the scrolling object.
 */
using System;
using System.Collections.Generic;
using Core.Enitites;
using Library.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core.Systems
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class InteractiveSystem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public Camera Camera { get; private set; }
        [NonSerialized]
        public const float DRAG_Z_ORDER = -45;

        /// <summary>
        /// Remembers which entities have had Init run, so Init runs at most once per instance id,
        /// even after an entity is unregistered and registered again.
        /// </summary>
        private SortedDictionary<int, IEntity> initializedEntities;
        public SortedDictionary<int, IObject> iObjects;
        public SortedDictionary<int, IEntity> iEntities;
        public SortedDictionary<int, IObject> touchColliders;
        public IInputSystem iInputSystem;
        public Vector2 cameraSize;
        public Vector2 CameraPosition { get { return cameraPosition; } }

        // track configuration
        private bool cameraPanning = true;
        /// <summary>
        /// Heights of the camera tracks; Awake falls back to the camera's starting y and sorts them
        /// from lowest to highest.
        /// </summary>
        public float[] multilevelCameraTracks = new float[0];
        private Vector3 cameraPosition;
        public TrashSystem Trash { get; private set; }
        [field: SerializeField]
        public IAudioSystem Audio { get; private set; }
        public IEMainGround mainGround;

        public IOScrollingObject ScrollingListner { get { return scrollingListner; } }
        public IOScrollingObject scrollingListner;
        public IEPalette palette;

        [Header("IAP")]
        [SerializeField]
        private bool PaidScene;

        void Awake()
        {
            Camera = GetComponentInChildren<Camera>(true);
            // remove prefab camera camera
            AudioListener al = Camera.GetComponent<AudioListener>();
            if (al)
                Destroy(al);

            iObjects = new SortedDictionary<int, IObject>();
            iEntities = new SortedDictionary<int, IEntity>();
            touchColliders = new SortedDictionary<int, IObject>();
            initializedEntities = new SortedDictionary<int, IEntity>();
            // Full view size in world units: orthographicSize 5 at 1920x1080 gives 5*1920/1080 ≈
            // 8.89 by 5, then doubled to about 17.78 by 10.
            cameraSize.x = Camera.orthographicSize * Screen.width / Screen.height;
            cameraSize.y = Camera.orthographicSize;
            cameraSize *= 2;
            cameraPosition = Camera.transform.localPosition;
            // set a default camera track at current camera position if none are already set
            if(multilevelCameraTracks.Length < 1)
                multilevelCameraTracks = new float[1] { cameraPosition.y};
            // sort tracks in ascending order so multilevel tracks are from bottom to top
            Array.Sort(multilevelCameraTracks);
            // Audio must end up non-null here, because Init is called on it right after.
            if(Audio == null)
            {
                if (Camera.transform.FetchComponentInChild("AudioSystem", out IAudioSystem audioSystem))
                {
                    // A found audio system is moved under the camera at local z -50, so it travels
                    // with the camera.
                    audioSystem.transform.SetParent(Camera.transform);
                    audioSystem.transform.localPosition = new Vector3(0, 0, -50);
                }
                Audio = audioSystem;
            }
            Audio.Init(this);
            // Runs in Awake, so mainGround must already be assigned.
            SortOnInitialize();
        }

        protected virtual void Start()
        {
            // A scrolling object is only built when none was assigned, and it sits at local z 100.
            if (!scrollingListner)
            {
                scrollingListner = new GameObject("ScrollingObject").AddComponent<IOScrollingObject>();
                scrollingListner.transform.SetParent(transform);
                scrollingListner.LocalPosition = new Vector3(0f, 0f, 100f);
                scrollingListner.SetISystem();
                scrollingListner.Init();
                
            }
            Trash = new GameObject("Trash").AddComponent<TrashSystem>();
            Trash.transform.SetParent(transform);
            Trash.SetISystem();
            Trash.Init();

            StartIObjects();

            iInputSystem = new IInputSystem(this);

            if (palette)
                palette.gameObject.SetActive(true);

            cameraPanning = false;
        }

        /// <summary>
        /// With a scrolling object, panning is handed to it over the range from the camera's
        /// current x to 20 units right of it; the panning flag is set only when there is none.
        /// </summary>
        public void StartPanning()
        {
            if (scrollingListner)
            {
                var MaxPos = Camera.transform.position.x + 20;
                var minPos = Camera.transform.position.x;
                scrollingListner.StartPanning(MaxPos, minPos);
                return;
            }
            cameraPanning = true;
        }

        // called in Awake
        // run once after instantiate so not used with drag and drop from palette
        protected void SortOnInitialize()
        {
            mainGround.SetISystem();
            foreach (var t in GetChildTransforms(transform))
            {
                if (t.CompareTag("SortOnInitialize"))
                {
                    // Depth is measured from the collider bottom if there is a collider, else from
                    // the sprite bottom, else from the transform position, and mainGround turns
                    // that y into z.
                    var y = t.position.y;
                    var boxCollider = t.GetComponent<BoxCollider2D>();
                    var spriteRenderer = t.GetComponent<SpriteRenderer>();
                    if(boxCollider)
                        y = boxCollider.bounds.min.y;
                    else if (spriteRenderer)
                        y = spriteRenderer.bounds.min.y;
                    t.position = t.position.SetZ(mainGround.GetZOrder(y));
                }
            }
        }

        // returns the supplied transform and all its children
        // recursive method
        private IEnumerable<Transform> GetChildTransforms(Transform parentTransform)
        {
            // Depth-first walk that yields the root first, then each child's whole subtree in
            // order.
            yield return parentTransform;
            foreach (Transform t in parentTransform)
                foreach (var child in GetChildTransforms(t))
                    yield return child;
        }

        public void StartIObjects()
        {
            // Copying first lets OnReleased register or unregister objects without changing the
            // dictionary while it is being walked; the sort relies on IObject's own comparison.
            var list = new List<IObject>(iObjects.Values);
            list.Sort();
            foreach (var item in list)
                item.OnReleased();
        }

        public void RegisterIEntity(IEntity iEntity)
        {
            var instanceID = iEntity.GetInstanceID();
            // Duplicate registrations are ignored; Init happens before the entity is added and
            // before OnRegistered.
            if(!iEntities.ContainsKey(instanceID))
            {
                InitIEntity(iEntity, instanceID);
                iEntities.Add(instanceID, iEntity);
                iEntity.OnRegistered();
            }
        }

        public void UnRegisterIEntity(IEntity iEntity)
        {
            int instanceID = iEntity.GetInstanceID();
            // OnUnRegistered runs only for entities that were registered; initializedEntities
            // keeps the id.
            if (iEntities.ContainsKey(instanceID))
            {
                iEntities.Remove(instanceID);
                iEntity.OnUnRegistered();
            }
        }

        public void RegisterIObject(IObject iObject)
        {
            // Keyed by the object's touchable id, not by its own instance id; a duplicate id keeps
            // the first object.
            int instanceId = iObject.GetTouchableInstanceID();
            if(!iObjects.ContainsKey(instanceId))
                iObjects.Add(instanceId, iObject);
        }
        public void UnRegisterIObject(IObject iObject)
        {
            int instanceId = iObject.GetTouchableInstanceID();
            // Removing an id that is not present does nothing.
            iObjects.Remove(instanceId);
        }

        internal void RegisterTouchCollider(Collider2D touchCollider, IObject iObject)
        {
            int instanceId = touchCollider.GetInstanceID();
            // If a collider is registered twice, the first object stays mapped to it.
            if(!touchColliders.ContainsKey(instanceId))
                touchColliders.Add(instanceId, iObject);
        }

        internal void UnRegisterTouchCollider(Collider2D touchCollider, IObject @object)
        {
            touchColliders.Remove(touchCollider.GetInstanceID());
        }

        bool InitIEntity(IEntity iEntity, int instanceID = -999)
        {
            // -999 means no id was passed, so the entity's own id is used; the result is true only
            // when Init ran on this call.
            if (instanceID == -999)
                instanceID = iEntity.GetInstanceID();
            if(!initializedEntities.ContainsKey(instanceID))
            {
                iEntity.Init();
                initializedEntities.Add(instanceID, iEntity);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets this instance to use the supplied palette
        /// </summary>
        public void SetPalette(IEPalette palette)
        {
            InitIEntity(palette);
            // Parented to the camera so the palette moves with the view.
            palette.transform.SetParent(Camera.transform);
            this.palette = palette;
        }

        private void Update()
        {
            // The object dictionary is walked directly here, so IUpdate must not register or
            // unregister objects.
            foreach (var obj in iObjects.Values)
                obj.IUpdate();
            scrollingListner.IUpdate();
            UpdateCamera();
        }

        private void UpdateCamera()
        {
            // x always follows the scrolling object; y follows it plus the palette offset only
            // when a palette exists; z is fixed at -50.
            cameraPosition.x = scrollingListner.camPosition.x;
            if (palette)
                cameraPosition.y = scrollingListner.camPosition.y + palette.camOffset.y;
            cameraPosition.z = -50;
            // The transform is written only when the position actually changed.
            if (Camera.transform.localPosition != cameraPosition)
                Camera.transform.localPosition = cameraPosition;
        }
        
        #region Pointer Input
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            iInputSystem.OnPointerDown(eventData);
        }
        
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            iInputSystem.OnDrag(eventData);
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            iInputSystem.OnPointerUp(eventData);
        }
        #endregion

        /// <summary>
        /// returns ientity if one is registered by with given instanceId
        /// </summary>
        public IEntity GetIEntityByInstanceId(int instanceId)
        {
            // Returns null when no entity has that id.
            if (iEntities.ContainsKey(instanceId))
                return iEntities[instanceId];
            return null;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Forwarded only when the app pauses, not when it resumes.
            if (pauseStatus && iInputSystem != null)
                iInputSystem.OnApplicationPause();
        }

        // Gizmo Camera Track option
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.magenta;
            var collider = GetComponent<BoxCollider2D>();
            // Each track is drawn at its height, spanning the collider's horizontal bounds shifted
            // right by half the view width.
            float min = collider.bounds.min.x + cameraSize.x * .5f, max = collider.bounds.max.x + cameraSize.x * .5f;
            Vector3 start = new Vector3(), end = new Vector3();
            start.x = min;
            end.x = max;
            start.z = end.z = GetComponentInChildren<Camera>(true).transform.position.z;
            for(int i = 0; i < multilevelCameraTracks.Length; i++)
            {
                start.y = end.y = multilevelCameraTracks[i];
                Gizmos.DrawLine(start, end);
            }
        }
    }
}
