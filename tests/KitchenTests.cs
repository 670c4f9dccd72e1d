/*
 * Drives the first level's kitchen and the second level through the GameTest helpers, using taps,
 * drags and clicks at world points, and checks the objects' states, parents, collider sizes and
 * the sound and animation lines in the log. Each test enters a level through the menu tiles, and
 * in the kitchen tests Host.Click("DoorToKitchen") also runs. The tests then act on the fixed
 * points where they expect each object to be. Timed steps such as cooking, washing and the eating
 * animation are awaited with Engine.Run for slightly more than their length.
 */
using Core.Enitites;
using Core.Enitites.Character_2;
using EasyMobile;
using Example;
using PretendPlay.MonsterHouse;
using UnityEngine;

namespace Game.Tests
{
    public class KitchenTests : GameTest
    {
        [Fact]
        public void OvenCooksRawFoodAndServesItOnANewPlate()
        {
            EnterKitchen();
            var oven = Find<IOOven>("Oven");
            var egg = Find<IOEatableAdvanced>("Egg");
            // Two taps at (8,-3), the point the test treats as the oven, are expected to leave
            // state 2. The drag from (-4,-4), where it picks up the egg, then puts the egg in and
            // gives state 0.
            Tap(8, -3);
            Tap(8, -3);
            Assert.Equal(2, oven.currentState);
            Drag(-4, -4, 8, -3);
            Assert.Equal(oven.transform, egg.transform.parent);
            // Uses Vector3's == operator instead of Assert.Equal's default equality.
            Assert.True(oven.holdPoint == egg.transform.localPosition);
            Assert.Equal(0, oven.currentState);
            Assert.True(Logged("[anim] OvenAnim plays Fryingmachine"));
            // A tap during cooking is expected to leave state 0 unchanged.
            Tap(8, -3);
            Assert.Equal(0, oven.currentState);
            // After 3.1 seconds the egg is expected to be cooked and sit on a newly spawned plate
            // at the oven's hold point. That plate must be registered with the current area.
            Engine.Run(3.1f);
            Assert.True(egg.Prepared);
            Assert.Equal(1, oven.currentState);
            var plate = egg.transform.parent.GetComponent<IOPlateSimple>();
            Assert.True(plate.isSpawned);
            Assert.Equal(oven.transform, plate.transform.parent);
            Assert.True(oven.holdPoint == plate.transform.localPosition);
            Assert.Same(Host.Area, plate.GetISystem());
        }

        [Fact]
        public void PlateOfRawFoodGivesItsFoodToTheOvenOneItemAtATime()
        {
            EnterKitchen();
            var oven = Find<IOOven>("Oven");
            var plate = Find<IOPlateSimple>("Plate");
            // The sausage is taken from the plate first, since the plate itself is expected to be
            // gone after the drag.
            var sausage = plate.Child;
            Tap(8, -3);
            Tap(8, -3);
            Drag(1.5f, -1.7f, 8, -3);
            Assert.Equal(oven.transform, sausage.transform.parent);
            Assert.True(plate == null);
            Assert.True(Logged("[anim] OvenAnim plays Fryingmachine"));
            // With food already inside, the oven must refuse the egg.
            Assert.False(oven.OnHandleInteractee(Find<IObject>("Egg")));
        }

        [Fact]
        public void WashingMachineWashesTheTowelInsideWhenClosed()
        {
            // The second level is paid, so the first product is bought first to let the taps reach
            // the machine.
            InAppPurchasing.CompletePurchaseForTest(EM_Settings.InAppPurchasing.Products[0]);
            Enter(2);
            var machine = Find<IOWM>("WashingMachine");
            // The first tap gives state 1 with no wash animation. The second starts
            // washinMachineAnim and holds state 0 until about 4 seconds pass.
            Tap(3, -2);
            Assert.Equal(1, machine.currentState);
            Assert.False(Logged("washinMachineAnim"));
            Tap(3, -2);
            Assert.True(Logged("[anim] WMAnim plays washinMachineAnim"));
            Assert.Equal(0, machine.currentState);
            Engine.Run(4.1f);
            Assert.Equal(1, machine.currentState);
        }

        [Fact]
        public void CharacterEatsFoodAndRefusesOtherThings()
        {
            EnterKitchen();
            var area = Host.Area;
            var egg = Find<IObject>("Egg");
            var mouth = Find<CharacterMouth>("Mouth");
            var eating = mouth.transform.Find("EatingAnim").gameObject;
            // Dropping the egg at (-2,-2), the point the test expects the mouth at, must play the
            // eating sound and destroy the egg. It must also remove the egg from both of the
            // area's registries.
            Drag(-4, -4, -2, -2);
            Assert.True(Logged("[sound] eating"));
            Assert.True(egg == null);
            Assert.DoesNotContain(egg, area.iEntities.Values);
            Assert.DoesNotContain(egg, area.iObjects.Values);
            Assert.True(eating.activeSelf);
            // The eating animation object is expected to switch itself off within 1.1 seconds.
            Engine.Run(1.1f);
            Assert.False(eating.activeSelf);
            Assert.False(mouth.OnHandleInteractee(Find<IObject>("Rug")));
        }

        [Fact]
        public void CharacterStandsSleepsAndSits()
        {
            EnterKitchen();
            var character = Find<CharacterBehaviour>("Character");
            // The cast assumes a box collider. Its size tracks the pose: 1.5 by 3 standing, 3 by 1
            // on the bed, 1.5 by 2 sitting.
            var touch = (BoxCollider2D)character.TouchCollider;
            Assert.True(Logged("[anim] Character trigger idle"));
            Assert.Equal(new Vector2(1.5f, 3), touch.size);
            Drag(-2, -3, -6.5f, -2);
            Assert.Equal("Bed", character.transform.parent.name);
            // The character snaps to (-6.5,-2.2) rather than the drop point (-6.5,-2).
            Assert.True(new Vector2(-6.5f, -2.2f) == (Vector2)character.Position);
            Assert.Equal(new Vector2(3, 1), touch.size);
            Drag(-6.5f, -2.2f, 12, -2);
            Assert.Equal("Chair", character.transform.parent.name);
            // On the chair it ends at (12,-1.8) instead of (12,-2), tilted 10 degrees. The 3 is
            // the number of decimal places compared.
            Assert.True(new Vector2(12, -1.8f) == (Vector2)character.Position);
            Assert.Equal(10, character.transform.localEulerAngles.z, 3);
            Assert.True(Logged("[anim] Character trigger sit"));
            Assert.Equal(new Vector2(1.5f, 2), touch.size);
            // Dropping it back at (-2,-3) puts it on the floor, upright, with the standing
            // collider size.
            Drag(12, -1.8f, -2, -3);
            Assert.Equal("Floor", character.transform.parent.name);
            Assert.Equal(0, character.transform.localEulerAngles.z, 3);
            Assert.Equal(new Vector2(1.5f, 3), touch.size);
        }
    }
}
