/*
 * Builds the game's three scenes in code and hands each builder to Engine.RegisterScene under its
 * index. Every object comes from a small ladder of helpers: Go makes a named child at a local
 * position, Entity adds a body box collider on layer 8 and the requested component, Obj adds a
 * Touch child with a same-sized collider on layer 9, and Area makes a play area with its bounds,
 * camera, audio library and floor. The level builders then link objects to one another through
 * public fields, Engine.SetField and button listeners, and list their play areas on a
 * Core.SceneManager.
 */
using System.Collections.Generic;
using Airport2;
using Core;
using Core.Enitites;
using Core.Enitites.Character_2;
using Core.Systems;
using Library.Extensions;
using PretendPlay.Airport2;
using PretendPlay.MonsterHouse;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The game's three scenes, built in code as the editor would have saved them: 0 the menu,
    /// 1 the free level (airport and kitchen), 2 the paid level (laundry) behind the purchase lock.
    /// Objects are centred on their position; areas span x from -8.9 to their right edge, with the
    /// floor band from y -5 to -1.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Index 0 is the scene Host.Main loads first; the menu's LevelSelect objects carry 1 and 2
        /// as their sceneIndex.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(0, Menu);
            Engine.RegisterScene(1, FreeLevel);
            Engine.RegisterScene(2, PaidLevel);
        }

        static void Menu()
        {
            // The manager sits at the scene root; its buttons, loading image and timer banner are
            // children of it, reached through its fields.
            var manager = Go("GameManager", null).AddComponent<GameManager>();
            manager.audioSource = manager.gameObject.AddComponent<AudioSource>();
            // A 60-second clip at 44100 Hz is 2,646,000 mono samples, as built by Clip.
            manager.audioSource.clip = Clip("menu music", 60);
            manager.audioSource.loop = true;
            manager.backButton = Go("BackButton", manager.transform);
            // The listener calls manager.Back directly, so a click command on BackButton reaches
            // it.
            manager.backButton.AddComponent<Button>().onClick.AddListener(manager.Back);
            Label("BackText", manager.backButton.transform, "Back");
            var rate = Go("RateButton", manager.transform);
            rate.AddComponent<Button>().onClick.AddListener(manager.RateUs);
            Label("RateText", rate.transform, "Rate Us");
            manager.loadingImage = Go("LoadingImage", manager.transform);
            manager.loadingImage.AddComponent<Image>();
            Label("LoadingText", manager.loadingImage.transform, "Loading...");
            manager.TimeBG = Go("TimeBG", manager.transform);
            Label("TimeText", manager.TimeBG.transform, "Unlocked for 20 minutes");
            // The timer banner starts hidden; its TimeText child is still created under it with
            // its text.
            manager.TimeBG.SetActive(false);

            // The menu area spans x -8.9 to 10.
            var menu = Area("Menu", null, 10);
            Obj<LevelSelect>("Level1", menu, -3, -3, 2, 2).sceneIndex = 1;
            var paid = Obj<LevelSelect>("Level2", menu, 3, -3, 2, 2);
            paid.sceneIndex = 2;
            // z -0.1 puts the lock in front of its level card, toward the area's camera at z -50.
            paid.lockIndicator = Go("Lock", paid.transform, 0, 0, -0.1f);
        }

        static void FreeLevel()
        {
            // Both play areas hang under this manager and are listed in iSystems as airport, then
            // kitchen.
            var manager = Go("SceneManager", null).AddComponent<Core.SceneManager>();
            manager.backgroundMusic = Clip("level music", 60);
            // Right edges 30 and 25: the airport spans x -8.9 to 30 and the kitchen -8.9 to 25, so
            // the doors at x 25 and 23 sit near each area's right end.
            var airport = Area("Airport", manager.transform, 30);
            var kitchen = Area("Kitchen", manager.transform, 25);
            manager.iSystems = new[] { airport, kitchen };
            var palette = Palette(manager.transform);
            // The listener reads isShowing at each press, so the one button both opens and closes
            // the palette.
            Go("PaletteButton", manager.transform).AddComponent<Button>().onClick.AddListener(() => palette.TogglePalette(!palette.isShowing));

            var car = Obj<IOCar>("Car", airport, -6, -4.2f, 3, 1.2f);
            // Wheels sit 1 unit either side of the car's centre and 0.6 below it, in the car's
            // local space, each a circle of radius 0.4 on the default layer.
            foreach (var x in new[] { -1f, 1f })
                Go("Wheel", car.transform, x, -0.6f).AddComponent<CircleCollider2D>().radius = 0.4f;
            Obj<AP2_IOSimple>("Suitcase", airport, -2, -4, 1, 1).pickSound = "pick";
            States(Obj<AP2_IOBag>("Bag", airport, 1, -4, 1.2f, 1), "BagClosed", "BagOpen");
            var trolley = Obj<IOTrolley>("Trolley", airport, 5, -4.2f, 3, 1);
            // The limits are siblings of the trolley under the airport, at x 3 and 10, so they do
            // not move with it.
            trolley.leftLimit = Go("LeftLimit", airport.transform, 3, -4).transform;
            trolley.rightLimit = Go("RightLimit", airport.transform, 10, -4).transform;
            Obj<IOBasket>("Basket", airport, 12, -4, 2, 1);
            Entity<IEBoundaries>("Boundary", airport, 15, -3, 0.5f, 4);
            // Position is set after Obj, so the shelf keeps x -4 and y 1.5 but moves to z 10.
            Obj<IEAirplaneShelf>("Shelf", airport, -4, 1.5f, 3, 0.4f).Position = new Vector3(-4, 1.5f, 10);
            var towel = Obj<PretendPlay.Airport2.IOTowel>("Towel", airport, 18, -4.5f, 1, 0.5f);
            Towel(towel);
            Entity<IEntity>("Rack", airport, 21, -3, 1, 2).id = 8;
            var tv = Obj<PretendPlay.Airport2.IOTV>("AirportTV", airport, 4, 2, 2.5f, 1.5f);
            tv.isStatic = true;
            States(tv, "News", "Cartoon", "Off");
            var daynight = Obj<IODayNightSwitch>("DayNight", airport, 8, 2, 1, 1);
            daynight.isStatic = true;
            States(daynight, "Day", "Night");
            Engine.SetField(daynight, "stars", Go("Stars", daynight.transform).AddComponent<Stars>());
            Obj<IOShelf>("WallShelf", airport, 12, 1.5f, 3, 0.4f).isStatic = true;

            var table = Entity<IETableTop>("Table", kitchen, 3, -2.5f, 4, 1.5f);
            table.tag = "SortOnInitialize";
            Obj<IOSimple>("Rug", kitchen, 16, -4.8f, 3, 0.2f).id = 9;
            var oven = Obj<IOOven>("Oven", kitchen, 8, -3, 3, 3);
            oven.isStatic = true;
            oven.tag = "SortOnInitialize";
            // OvenClosed starts active and OvenAjar and OvenOpen hidden; the returned array goes
            // to oven.states.
            oven.states = States(oven, "OvenClosed", "OvenAjar", "OvenOpen");
            oven.stillObject = Go("OvenStill", oven.transform);
            oven.animObject = Go("OvenAnim", oven.transform);
            // The animated child carries a 3-second clip and starts hidden, so only OvenStill
            // shows at start.
            oven.animObject.AddComponent<Animator>().clips = new[] { Anim("Fryingmachine", 3) };
            oven.animObject.SetActive(false);
            oven.holdPoint = new Vector3(0, -0.5f, -0.5f);
            oven.openColliderSize = new Vector2(3, 3.5f);
            // The plate prefab is built with no parent at the origin and passed through
            // Engine.Asset; only its GameObject is kept.
            oven.platePrefab = Engine.Asset(Plate(null, 0, 0)).gameObject;
            Food("Egg", kitchen.transform, -4, -4);
            // The sausage is a child of the plate, 0.3 above its centre, so the plate at (2, -1.8)
            // puts it at (2, -1.5) in kitchen space.
            Food("Sausage", Plate(kitchen, 2, -1.8f).transform, 0, 0.3f);
            Character(kitchen);
            // The sleep point is an offset from the bed's centre, (0, 0.8), which
            // CharacterBehaviour adds to the bed's world position.
            Entity<IEGround>("Bed", kitchen, -6.5f, -3, 3, 1).gameObject.AddComponent<SleepPoint>().sleepPoint = new Vector2(0, 0.8f);
            var chair = Entity<IEGround>("Chair", kitchen, 12, -3, 1.5f, 1).gameObject.AddComponent<RestPoint>();
            chair.restPoint = new Vector2(0, 1.2f);
            chair.rotationInDegrees = 10;
            var kitchenTv = Obj<Core.Enitites.IOTV>("TV", kitchen, 0, 2, 3, 2);
            kitchenTv.isStatic = true;
            // z 50 puts this TV far behind the objects at z 0 but still in front of the floor at z
            // 95.
            kitchenTv.Position = new Vector3(0, 2, 50);
            States(kitchenTv, "TVOff", "TVOn");
            var remote = Obj<IOTVRemote>("Remote", kitchen, 4, -1.6f, 0.8f, 0.4f);
            remote.pickSound = "remote";
            // Links the remote to this kitchen TV, not to the airport's IOTV.
            Engine.SetField(remote, "tv", kitchenTv);
            var door = Obj<IODoor>("Door", kitchen, 20, -1, 2, 4);
            door.isStatic = true;
            States(door, "DoorClosed", "DoorOpen");
            door.OpenColliderOffset = new Vector2(-1, 0);
            door.openSize = new Vector2(0.5f, 4);

            // Each door targets the other area, and each spawn point is made inside its target
            // area at local (0, -3), inside the floor band.
            Switch("DoorToKitchen", airport, 25, kitchen, Go("KitchenSpawn", kitchen.transform, 0, -3).transform);
            Switch("DoorToAirport", kitchen, 23, airport, Go("AirportSpawn", airport.transform, 0, -3).transform);
        }

        static void PaidLevel()
        {
            var manager = Go("SceneManager", null).AddComponent<Core.SceneManager>();
            var laundry = Area("Laundry", manager.transform, 15);
            manager.iSystems = new[] { laundry };
            Palette(manager.transform);
            var machine = Obj<IOWM>("WashingMachine", laundry, 2, -3, 3, 3);
            machine.isStatic = true;
            machine.states = States(machine, "WMClosed", "WMOpen");
            machine.stillObject = Go("WMStill", machine.transform);
            machine.animObject = Go("WMAnim", machine.transform);
            machine.animObject.AddComponent<Animator>().clips = new[] { Anim("washinMachineAnim", 4) };
            machine.animObject.SetActive(false);
            machine.openColliderSize = new Vector2(3, 3.5f);
            // The towel is a child of the washing machine, placed at its centre.
            var towel = Obj<PretendPlay.Airport2.IOTowel>("Towel", machine, 0, 0, 1, 0.5f);
            towel.isStatic = true;
            Towel(towel);
            Obj<IOSimple>("Sock", laundry, -4, -4, 0.6f, 0.6f);
            Obj<IOSimple>("Shirt", laundry, 8, -4, 1.2f, 1);

            var purchase = Go("PurchaseManager", null).AddComponent<PurchaseManager>();
            purchase.iSystem = laundry;
            var canvas = Go("LockCanvas", purchase.transform);
            canvas.AddComponent<Canvas>();
            purchase.lockPanel = Go("LockPanel", canvas.transform);
            Go("LockButton", purchase.lockPanel.transform).AddComponent<Button>().onClick.AddListener(purchase.LockButton);
            var reward = Go("RewardButton", purchase.lockPanel.transform);
            reward.AddComponent<Button>().onClick.AddListener(purchase.RewardAd);
            // These labels are created with empty text.
            purchase.Reward_desc = Label("RewardDesc", purchase.lockPanel.transform, "");
            purchase.Reward_btn = Label("RewardBtnText", reward.transform, "");
            purchase.AdNotReadyPanel = Go("AdNotReadyPanel", canvas.transform);
            purchase.AdNotReady = Label("AdNotReadyText", purchase.AdNotReadyPanel.transform, "");
            purchase.AdNotReady_ok = Label("AdNotReadyOk", purchase.AdNotReadyPanel.transform, "");
            // The OK button sits on the AdNotReadyOk label's own object and calls AdNotFound; the
            // whole panel starts hidden.
            purchase.AdNotReady_ok.gameObject.AddComponent<Button>().onClick.AddListener(purchase.AdNotFound);
            purchase.AdNotReadyPanel.SetActive(false);
        }

        static InteractiveSystem Area(string name, Transform parent, float right)
        {
            var go = Go(name, parent);
            var bounds = go.AddComponent<BoxCollider2D>();
            // The collider spans x -8.9 to right and y -6 to 6: for right 30, size 38.9 by 12 with
            // offset 10.55 gives 10.55 ± 19.45, that is -8.9 to 30.
            bounds.size = new Vector2(right + 8.9f, 12);
            bounds.offset = new Vector2((right - 8.9f) / 2, 0);
            // Each area has its own camera, 50 units toward negative z from the area's origin.
            var camera = Go("Camera", go.transform, 0, 0, -50).AddComponent<Camera>();
            var audio = Go("AudioSystem", camera.transform).AddComponent<IAudioSystem>();
            audio.library = new List<IAudioClip>();
            // Every area gets the same three one-second sounds, keyed pick, eating and remote, the
            // keys the pickSound values in the levels use.
            foreach (var key in new[] { "pick", "eating", "remote" })
                audio.library.Add(new IAudioClip { key = key, clip = Clip(key, 1) });
            var area = go.AddComponent<InteractiveSystem>();
            // The floor covers the full area width and the band y -5 to -1: for right 30 it is
            // centred at x 10.55 with width 38.9.
            area.mainGround = Entity<IEMainGround>("Floor", area, (right - 8.9f) / 2, -3, right + 8.9f, 4);
            // z 95 is above every other z set in these scenes, so the floor lies furthest from the
            // camera.
            area.mainGround.Position = area.mainGround.Position.SetZ(95);
            return area;
        }

        static IEPalette Palette(Transform parent)
        {
            var palette = Go("Palette", parent).AddComponent<IEPalette>();
            Go("PaletteDrawer", palette.transform);
            return palette;
        }

        static void Towel(PretendPlay.Airport2.IOTowel towel)
        {
            // Two child shapes, open 2 by 1 and closed 1 by 0.5, both left active.
            towel.open = Go("TowelOpen", towel.transform);
            towel.open.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
            towel.close = Go("TowelClosed", towel.transform);
            towel.close.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.5f);
        }

        static IOPlateSimple Plate(Component parent, float x, float y)
        {
            // Any Component can be the parent, and null builds the plate at the scene root.
            return Obj<IOPlateSimple>("Plate", parent, x, y, 1.2f, 0.2f);
        }

        static void Food(string name, Transform parent, float x, float y)
        {
            var food = Obj<IOEatableAdvanced>(name, parent, x, y, 0.6f, 0.6f);
            // Raw stays shown and Cooked starts hidden.
            food.raw = Go("Raw", food.transform);
            food.cooked = Go("Cooked", food.transform);
            food.cooked.SetActive(false);
        }

        static void Character(InteractiveSystem area)
        {
            // Placed at (-2, -3) with a 1.5 by 3 body, the same size as its Stand pose.
            var character = Obj<CharacterBehaviour>("Character", area, -2, -3, 1.5f, 3);
            character.id = 100;
            character.animator = character.gameObject.AddComponent<Animator>();
            // One CharacterState child per pose, each with its own collider; these GameObject
            // names are the keys CharacterBehaviour.Init stores the states under.
            var sizes = new Dictionary<string, Vector2> { { "Stand", new Vector2(1.5f, 3) }, { "Sit", new Vector2(1.5f, 2) }, { "Sleep", new Vector2(3, 1) } };
            foreach (var pose in sizes)
            {
                var state = Go(pose.Key, character.transform).AddComponent<CharacterState>();
                var shape = state.gameObject.AddComponent<BoxCollider2D>();
                shape.size = pose.Value;
                Engine.SetField(state, "touchCollider", shape);
            }
            // Entity puts the mouth at local (0, 1, 0); the next line moves it to z -0.1, toward
            // the camera.
            var mouth = Entity<CharacterMouth>("Mouth", character, 0, 1, 0.5f, 0.3f);
            mouth.transform.localPosition = new Vector3(0, 1, -0.1f);
            Engine.SetField(mouth, "eatingAnimation", Go("EatingAnim", mouth.transform));
        }

        static void Switch(string name, InteractiveSystem area, float x, InteractiveSystem target, Transform spawnPoint)
        {
            var door = Obj<IOSceneSwitch>(name, area, x, -2, 1, 1);
            door.targetScene = target;
            door.spawnPoint = spawnPoint;
            // The button calls door.Switch, so a click command on the door's name triggers it.
            door.gameObject.AddComponent<Button>().onClick.AddListener(door.Switch);
        }

        static GameObject[] States(IOSimpleTap tap, params string[] names)
        {
            // The cast to Component picks the other overload; without it this call would bind to
            // itself again and never return. The array is also kept in tap.States.
            return tap.States = States((Component)tap, names);
        }

        static GameObject[] States(Component owner, params string[] names)
        {
            var states = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                states[i] = Go(names[i], owner.transform);
                // Only the first name starts active: States(tv, "News", "Cartoon", "Off") leaves
                // News shown and the other two hidden.
                states[i].SetActive(i == 0);
            }
            return states;
        }

        /// <summary>
        /// An entity: its body collider on the interactable layer (8).
        /// </summary>
        static T Entity<T>(string name, Component parent, float x, float y, float width, float height) where T : Component
        {
            // A null parent is allowed and leaves the object at the scene root, as the plate
            // prefab uses.
            var go = Go(name, parent ? parent.transform : null, x, y);
            go.layer = 8;
            // The box is centred on the object, so width and height are its full extent.
            go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// An object: its body as an entity's, and its touch area on a child on the touchable
        /// layer (9).
        /// </summary>
        static T Obj<T>(string name, Component parent, float x, float y, float width, float height) where T : IObject
        {
            var obj = Entity<T>(name, parent, x, y, width, height);
            var touch = Go("Touch", obj.transform);
            touch.layer = 9;
            // The touch box matches the body size and sits at the object's centre, so the two
            // overlap exactly.
            touch.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            return obj;
        }

        static GameObject Go(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            // false keeps the local values, and the next line sets the position relative to the
            // parent, so x, y and z are in parent space.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        static Text Label(string name, Transform parent, string text)
        {
            var label = Go(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static AudioClip Clip(string name, float seconds)
        {
            // One channel at 44100 Hz, not streamed: one second gives 44100 samples, and any
            // fractional sample count is truncated.
            return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        }

        static AnimationClip Anim(string name, float seconds)
        {
            // Only a name and a length are set; the clip carries no curves.
            return new AnimationClip { name = name, length = seconds };
        }
    }
}
