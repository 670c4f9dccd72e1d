/*
 * Drives the play area through the shared test host and checks its results. Most tests enter an
 * area, look objects up by name with Find, and send input through Drag, Tap, Host.Click or direct
 * handler calls. They then assert on parenting, positions, z order, states and log lines. The name
 * of an object's parent shows which holder accepted a drop. The last test checks the vector
 * extensions alone.
 */
using Airport2;
using Core;
using Core.Enitites;
using Core.Systems;
using Example;
using Library.Extensions;
using PretendPlay.Airport2;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Tests
{
    public class PlayAreaTests : GameTest
    {
        [Fact]
        public void AreaStartsWithItsSystemsAndSettledObjects()
        {
            Enter(1);
            var area = Host.Area;
            // The x size is the height 10 scaled by a 1920 by 1080 aspect, so 10 * 1920 / 1080 ≈
            // 17.778, checked to three places.
            Assert.Equal(10 * 1920f / 1080, area.cameraSize.x, 3);
            Assert.Equal(area.Camera.transform, area.Audio.transform.parent);
            Assert.True(area.Trash && area.ScrollingListner);
            Assert.IsType<IInputSystem>(area.iInputSystem);
            var suitcase = Find<IObject>("Suitcase");
            Assert.Equal(area.mainGround.transform, suitcase.transform.parent);
            // An object's z comes from its bottom edge through the ground's GetZOrder. The check
            // runs on the settled start state, before any input.
            Assert.Equal(area.mainGround.GetZOrder(suitcase.Bottom), suitcase.Position.z, 3);
            // Clicking the door switches to the kitchen, where the same z rule holds for the table
            // and the sausage starts on the plate.
            Host.Click("DoorToKitchen");
            var table = Find<IEntity>("Table");
            Assert.Equal(Host.Area.mainGround.GetZOrder(table.Bottom), table.Position.z, 3);
            Assert.Equal("Plate", Find<IObject>("Sausage").transform.parent.name);
        }

        [Fact]
        public void ReleaseFilterDecidesWhoTakesADroppedObject()
        {
            Enter(1);
            var suitcase = Find<IObject>("Suitcase");
            // Drags from the suitcase's world point (-2,-4) up to (-4,1.5). The shelf accepts it
            // and snaps its bottom to the shelf's bottom.
            Drag(-2, -4, -4, 1.5f);
            Assert.Equal("Shelf", suitcase.transform.parent.name);
            Assert.Equal(Find<IObject>("Shelf").Bottom, suitcase.Bottom, 3);
            // Dropped back low, the suitcase returns to the floor, whose bottom sits at -1.
            Drag(-4, 1.8f, 0, 4);
            Assert.Equal("Floor", suitcase.transform.parent.name);
            Assert.Equal(-1, suitcase.Bottom, 3);
            // The same drop onto the shelf is refused for the basket, which stays on the floor.
            Drag(12, -4, -4, 1.5f);
            Assert.Equal("Floor", Find<IObject>("Basket").transform.parent.name);
        }

        [Fact]
        public void BoundaryPushesAnObjectOutOfItsBand()
        {
            Enter(1);
            Drag(-2, -4, 15, -4);
            var suitcase = Find<IObject>("Suitcase");
            var boundary = Find<IEntity>("Boundary");
            // The suitcase was dragged across the boundary. It must end fully on one side of the
            // boundary's span, not overlapping it.
            Assert.True(suitcase.Right < boundary.Left || suitcase.Left > boundary.Right);
            Assert.Equal("Floor", suitcase.transform.parent.name);
        }

        [Fact]
        public void TableTopRefusesRugsAndTelevisionDropsThingsToItsBottom()
        {
            EnterKitchen();
            var table = Find<IEntity>("Table");
            // The table top refuses the rug, so it falls to the floor. The egg dropped there is
            // accepted and its bottom snaps to the table top.
            Drag(16, -4.8f, 3, -2);
            Assert.Equal("Floor", Find<IObject>("Rug").transform.parent.name);
            var egg = Find<IObject>("Egg");
            Drag(-4, -4, 3.2f, -2.6f);
            Assert.Equal(table.transform, egg.transform.parent);
            Assert.Equal(table.Top, egg.Bottom, 3);
            var tv = Find<Core.Enitites.IOTV>("TV");
            // Dropped on the TV, the egg lands at the TV's bottom, with z one less than the TV's.
            Drag(3.2f, -1.45f, 0, 2.5f);
            Assert.Equal(tv.Bottom, egg.Bottom, 3);
            Assert.Equal(tv.Position.z - 1, egg.Position.z, 3);
        }

        [Fact]
        public void DayNightSwitchStepsOnlyWhileItCanBeTapped()
        {
            Enter(1);
            var daynight = Find<IODayNightSwitch>("DayNight");
            Tap(8, 2);
            daynight.CanTap = false;
            // The first tap stepped the switch to state 1. With CanTap false, this tap is ignored
            // and the state stays at 1.
            Tap(8, 2);
            Assert.Equal(1, daynight.currentState);
        }

        [Fact]
        public void BagStepsOnTapsUntilItIsOnTheShelf()
        {
            Enter(1);
            var bag = Find<AP2_IOBag>("Bag");
            // Taps toggle the bag 0 → 1 → 0. Once on the shelf it is in state 1, and a tap no
            // longer changes it.
            Tap(1, -4);
            Assert.Equal(1, bag.currentState);
            Tap(1, -4);
            Assert.Equal(0, bag.currentState);
            Drag(1, -4, -4, 1.5f);
            Assert.Equal("Shelf", bag.transform.parent.name);
            Assert.Equal(1, bag.currentState);
            Tap(bag.Position.x, bag.Position.y);
            Assert.Equal(1, bag.currentState);
        }

        [Fact]
        public void DoorSwapsItsTouchColliderAndRemoteStepsTheTelevision()
        {
            EnterKitchen();
            var door = Find<IODoor>("Door");
            // The cast keeps a reference to the door's touch collider, which is then checked after
            // each tap.
            var touch = (BoxCollider2D)door.TouchCollider;
            // Opening (state 1) narrows the touch area to size (0.5,4) at offset (-1,0). Closing
            // at x 19 brings the size back to (2,4).
            Tap(20, -1);
            Assert.Equal(1, door.currentState);
            Assert.Equal(new Vector2(-1, 0), touch.offset);
            Assert.Equal(new Vector2(0.5f, 4), touch.size);
            Tap(19, -1);
            Assert.Equal(0, door.currentState);
            Assert.Equal(new Vector2(2, 4), touch.size);
            var remote = Find<IObject>("Remote");
            // Tapping the remote steps the TV to state 1 and logs its sound. The remote stays
            // parented to the table.
            Tap(remote.Position.x, remote.Position.y);
            Assert.Equal(1, Find<Core.Enitites.IOTV>("TV").currentState);
            Assert.True(Logged("[sound] remote"));
            Assert.Equal("Table", remote.transform.parent.name);
        }

        [Fact]
        public void PauseLetsGoOfTheDraggedObject()
        {
            Enter(1);
            var area = Host.Area;
            var suitcase = Find<IObject>("Suitcase");
            // The press goes straight to the area's pointer-down handler, not through Drag, so the
            // object is still held when the pause comes. The world point is turned into a screen
            // position first.
            var press = new PointerEventData(null) { position = area.Camera.WorldToScreenPoint(suitcase.Position) };
            ((IPointerDownHandler)area).OnPointerDown(press);
            // Holding lifts the object to the drag z order.
            Assert.Equal(InteractiveSystem.DRAG_Z_ORDER, suitcase.Position.z);
            // Pausing releases the hold: the pointer id goes back to EMPTY and the object returns
            // to the floor.
            Engine.Pause(true);
            Assert.Equal(IObject.EMPTY, suitcase.draggingPointerId);
            Assert.Equal("Floor", suitcase.transform.parent.name);
        }

        [Fact]
        public void CarMovesAlongXAndTurnsItsWheels()
        {
            Enter(1);
            var car = Find<IOCar>("Car");
            float y = car.Position.y;
            Drag(-6, -4.2f, -3, -2);
            Assert.Equal(-3, car.Position.x, 2);
            Assert.Equal(y, car.Position.y, 3);
            // 3 units over a radius of 0.4 is 7.5 radians, clockwise.
            float angle = car.wheels[0].transform.localEulerAngles.z;
            // The expression wraps angle + 7.5 rad into [-180, 180). Adding 540 keeps the left
            // operand of the last % positive, since C# % keeps the sign of negative values. For
            // example, angle 290.28 gives 290.28 + 429.72 = 720, then 0 + 540 = 540, 540 % 360 =
            // 180, and 180 - 180 = 0.
            Assert.Equal(0, ((angle + 7.5f * Mathf.Rad2Deg) % 360 + 540) % 360 - 180, 0);
        }

        [Fact]
        public void TrolleyMovesWithinItsLimitsAndCarriesWhatIsPutOnIt()
        {
            Enter(1);
            var trolley = Find<IOTrolley>("Trolley");
            var start = trolley.Position;
            Drag(5, -4.2f, 20, -1);
            // Dragging toward x 20 stops at the limit 10, and y and z stay as they started.
            Assert.Equal(10, trolley.Position.x, 3);
            Assert.Equal(start.y, trolley.Position.y, 3);
            Assert.Equal(start.z, trolley.Position.z, 3);
            var suitcase = Find<IObject>("Suitcase");
            // Accepting the suitcase parents it to the trolley and sets its bottom at
            // trolley.Bottom + localBottom. Its z offset lands between localZ - 0.2 and localZ.
            Assert.True(trolley.OnHandleInteractee(suitcase));
            Assert.Equal(trolley.transform, suitcase.transform.parent);
            Assert.Equal(trolley.Bottom + trolley.localBottom, suitcase.Bottom, 3);
            Assert.InRange(suitcase.Position.z - trolley.Position.z, trolley.localZ - 0.2f, trolley.localZ);
            float gap = suitcase.Position.x - trolley.Position.x;
            // Dragging from 9 to 5 moves the trolley by -4, from 10 to 6. The carried suitcase
            // keeps the same x gap.
            Drag(9, -4.2f, 5, -4.2f);
            Assert.Equal(6, trolley.Position.x, 2);
            Assert.Equal(gap, suitcase.Position.x - trolley.Position.x, 3);
        }

        [Fact]
        public void TowelOpensWhenPickedAndClosesUnlessPutOnItsRack()
        {
            Enter(1);
            var towel = Find<PretendPlay.Airport2.IOTowel>("Towel");
            var rack = Find<IEntity>("Rack");
            towel.OnPointerDown(towel.Position, 0);
            Assert.True(towel.open.activeSelf);
            // The rack handoff leaves the towel open.
            towel.OnHandleInteractor(rack);
            Assert.True(towel.open.activeSelf);
            // With the rack's id changed to 100, the rack is refused: the call returns false and
            // the towel stays open.
            rack.id = 100;
            Assert.False(towel.OnHandleInteractor(rack));
            Assert.True(towel.open.activeSelf);
            // The ground accepts the towel, which closes and shrinks its main collider to (1,0.5).
            Assert.True(towel.OnHandleInteractor(Host.Area.mainGround));
            Assert.True(towel.close.activeSelf && !towel.open.activeSelf);
            Assert.Equal(new Vector2(1, 0.5f), towel.MainCollider.size);
        }

        [Fact]
        public void DragOnTheBackgroundScrollsWithinTheArea()
        {
            Enter(1);
            var camera = Host.Area.Camera.transform;
            // -8.9 + 10 * 960 / 1080 ≈ -0.011, the lowest camera x the scroll allows.
            float leftmost = -8.9f + 10 * 960f / 1080;
            // A drag of -10 on the background moves the camera to x 10. A drag of +16 then stops
            // at leftmost.
            Drag(0, 4, -10, 4);
            Assert.Equal(10, camera.position.x, 2);
            Drag(-8, 4, 8, 4);
            Assert.Equal(leftmost, camera.position.x, 2);
            // The pan reaches leftmost + 20 within the 360 steps and then comes back to leftmost.
            Host.Area.StartPanning();
            float farthest = leftmost;
            for (int frame = 0; frame < 360; frame++)
            {
                Engine.Step();
                farthest = Mathf.Max(farthest, camera.position.x);
            }
            Assert.Equal(leftmost + 20, farthest, 2);
            Assert.Equal(leftmost, camera.position.x, 2);
        }

        [Fact]
        public void LockedInputOnlyScrolls()
        {
            // In area 2 a drag starting on the shirt leaves it exactly where it was.
            Enter(2);
            var shirt = Find<IObject>("Shirt");
            var start = shirt.Position;
            Drag(8, -4, 0, -4);
            Assert.Equal(start, shirt.Position);
        }

        [Fact]
        public void DoorButtonSwitchesAreaAndSendsParcels()
        {
            Enter(1);
            var airport = Host.Area;
            var suitcase = Find<IObject>("Suitcase");
            // The parcel is handed over before the switch. It must then belong to the kitchen
            // alone, lie between x -2.01 and 0.01, and sit on the kitchen ground.
            Find<IOSceneSwitch>("DoorToKitchen").SendParcel(suitcase);
            // Execute takes the command as separate words, the same as Click but through the
            // command path.
            Host.Execute("click DoorToKitchen".Split(' '));
            var kitchen = Host.Area;
            Assert.Equal("Kitchen", kitchen.name);
            Assert.False(airport.gameObject.activeSelf);
            // Sound is off just after the switch and back on after 0.5 seconds of engine time.
            Assert.False(Core.SceneManager.soundEnabled);
            Assert.True(Logged("[flurry] Switch Scene Scene=Kitchen"));
            Assert.Same(kitchen, suitcase.GetISystem());
            Assert.Contains(suitcase, kitchen.iObjects.Values);
            Assert.DoesNotContain(suitcase, airport.iObjects.Values);
            Assert.InRange(suitcase.Position.x, -2.01f, 0.01f);
            Assert.Equal(kitchen.mainGround.transform, suitcase.transform.parent);
            Engine.Run(0.5f);
            Assert.True(Core.SceneManager.soundEnabled);
        }

        [Fact]
        public void PaletteShowsShiftsTheViewAndFollowsTheArea()
        {
            Enter(1);
            var palette = Find<IEPalette>("Palette");
            var drawer = palette.transform.GetChild(0).gameObject;
            Assert.False(drawer.activeSelf);
            // Scrolling first moves the camera away from x 0 before the palette opens. Opening it
            // shifts the camera's local y to -2.
            Drag(0, 4, -10, 4);
            Host.Click("PaletteButton");
            Assert.True(palette.isShowing && drawer.activeSelf);
            Assert.Equal(-2, Host.Area.Camera.transform.localPosition.y, 3);
            // After the switch the palette is hidden and re-parented to the new area's camera at
            // local zero.
            Host.Click("DoorToKitchen");
            Assert.False(palette.isShowing || drawer.activeSelf);
            Assert.Same(Host.Area, palette.GetISystem());
            Assert.Equal(Host.Area.Camera.transform, palette.transform.parent);
            // Unity's == compares vectors within a small tolerance.
            Assert.True(Vector3.zero == palette.transform.localPosition);
        }

        [Fact]
        public void LibraryClipsAreSilentForTwoSecondsAndMusicLoops()
        {
            Enter(1);
            // Entering starts the looping level music. The pick clip starts at volume 0.
            Assert.True(Logged("[sound] SceneManager plays level music (loop)"));
            var audio = Host.Area.Audio;
            Assert.Equal(0, audio.GetIAudioClip("pick").volume);
            // After 1.1 seconds more of engine time, pick plays at volume 1.
            Engine.Run(1.1f);
            audio.PlayOneShot("pick");
            Assert.Equal("[sound] pick at volume 1", log[log.Count - 1]);
        }

        [Fact]
        public void VectorExtensionsGiveTheDocumentedResults()
        {
            // Rotating (1,0) about the origin by 90 gives (0,1), so the angle is in degrees and
            // turns counterclockwise.
            var turned = new Vector2(1, 0).Rotate(Vector2.zero, 90);
            Assert.Equal(0, turned.x, 4);
            Assert.Equal(1, turned.y, 4);
            // (2,1,5) is (1,0) from (1,1), so 180 degrees turns it to (-1,0), at (0,1). The z of 5
            // comes back as 0.
            Assert.True(new Vector3(0, 1, 0) == new Vector3(2, 1, 5).Rotate2D(new Vector2(1, 1), 180));
            EasingFunction.Function linear = (start, end, value) => start + (end - start) * value;
            // A value of 1.5 is held to the end point: linear easing would give (3,6), yet the
            // result is (2,4).
            Assert.Equal(new Vector2(2, 4), Vector2Extension.Lerp(Vector2.zero, new Vector2(2, 4), 1.5f, linear));
        }
    }
}
