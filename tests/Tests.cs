using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;

// The engine's statics (frame time, input axes, console) are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DozerTests
{
    [Fact]
    public void LevelBladeAndRipperInTheGroundEmitAtFullWidth()
    {
        var (blade, ripper) = Scenes.Dozer(5, GearboxAutomaticGear.D, -0.1f, 0, -0.5f);

        Assert.True(blade.stones.isEmitting && blade.stonesSmoke.isEmitting && blade.ambiental.isEmitting);
        Assert.Equal("(0.00, 0.20, 0.50) (4.00, 1.00, 1.00)", $"{blade.stones.shape.position} {blade.stones.shape.scale}");
        Assert.True(ripper.stones.isEmitting);
        Assert.Equal(0.5f, ripper.stones.shape.position.y, 3);
    }

    [Fact]
    public void TiltedBladeNarrowsAndRaisesTheStonesAndTheRipperEmitterStaysInItsRange()
    {
        var (blade, ripper) = Scenes.Dozer(5, GearboxAutomaticGear.D, 0, 10, -3);

        Assert.Equal("(0.50, 0.34, 0.50) (2.00, 1.00, 1.00)", $"{blade.stones.shape.position} {blade.stones.shape.scale}");
        Assert.Equal(1f, ripper.stones.shape.position.y, 3);
    }

    [Theory]
    [InlineData(5, GearboxAutomaticGear.N, 0)]
    [InlineData(0, GearboxAutomaticGear.D, 0)]
    [InlineData(5, GearboxAutomaticGear.D, 1)]
    public void NoParticlesOutOfGearStandingOrAboveGround(float speed, GearboxAutomaticGear gear, float height)
    {
        var (blade, ripper) = Scenes.Dozer(speed, gear, height, 0, height);

        Assert.False(blade.stones.isEmitting || blade.ambiental.isEmitting || ripper.stones.isEmitting);
    }
}

public class TruckTests
{
    [Fact]
    public void HalfLoadScalesRetarderAndGrip()
    {
        var (cargo, retarder, vehicle) = Scenes.Truck(20000, false);

        cargo.Load = 10000;

        Assert.Equal(2700, retarder.MaxTorque, 1);
        Assert.Equal(4050, retarder.PeakTorque, 1);
        Assert.All(vehicle.tireFrictionMultiplier, f => Assert.Equal(0.825f, f, 3));
    }

    [Theory]
    [InlineData(20000, true)]
    [InlineData(0, false)]
    public void InstructorModeAndEmptyPayloadLeaveTheTruckAsItIs(float payload, bool instructor)
    {
        var (cargo, retarder, vehicle) = Scenes.Truck(payload, instructor);

        cargo.Load = 10000;

        Assert.Equal(3000, retarder.MaxTorque);
        Assert.All(vehicle.tireFrictionMultiplier, f => Assert.Equal(1, f));
    }
}

public class CraneTests
{
    private static CraneController Hold(float leftJoyVertical, float rightJoyVertical, float rightJoyHorizontal, int frames)
    {
        var crane = Scenes.Crane();
        Input.axes["LeftJoyVertical"] = leftJoyVertical;
        Input.axes["RightJoyVertical"] = rightJoyVertical;
        Input.axes["RightJoyHorizontal"] = rightJoyHorizontal;
        Scenes.Frames(crane.gameObject, frames);
        return crane;
    }

    [Fact]
    public void JoysticksTurnElbowAndBodyPerSecondAndTheBodyEasesOutOverOneSecond()
    {
        var crane = Hold(-1, 0, 1, 60);
        Assert.Equal(355.1f, crane.craneDescriptor.Elbow.localEulerAngles.x, 2);
        Assert.Equal(12f, crane.craneDescriptor.Body.localEulerAngles.y, 2);

        Input.axes.Clear();
        Scenes.Frames(crane.gameObject, 120);
        Assert.Equal(355.1f, crane.craneDescriptor.Elbow.localEulerAngles.x, 2);
        Assert.Equal(17.9f, crane.craneDescriptor.Body.localEulerAngles.y, 1);

        crane.CargoAdded(new GameObject("Cargo").AddComponent<Rigidbody>());
        Assert.Equal(1.5f, crane.hook.angularDrag);
        crane.CargoReleased();
        Assert.Equal(0.5f, crane.hook.angularDrag);
    }

    [Fact]
    public void ElbowStopsAtItsLimits()
    {
        // At rest (0.1) the elbow is past maxElbowPosition (340), so it only moves towards 270.
        var crane = Hold(1, 0, 0, 60);
        Assert.Equal(0.1f, crane.craneDescriptor.Elbow.localEulerAngles.x, 2);

        Input.axes["LeftJoyVertical"] = -1;
        Scenes.Frames(crane.gameObject, 1200);
        Assert.InRange(crane.craneDescriptor.Elbow.localEulerAngles.x, 269.9f, 270f);

        Input.axes["LeftJoyVertical"] = 1;
        Scenes.Frames(crane.gameObject, 1200);
        Assert.InRange(crane.craneDescriptor.Elbow.localEulerAngles.x, 340f, 340.1f);
    }

    [Fact]
    public void ExtendedBeamHandsOverToTheNextAndLengthensTheCable()
    {
        var crane = Hold(0, 1, 0, 15);

        Assert.Equal("9.40 11.80 12.00 12.00", string.Join(" ", crane.craneDescriptor.Beams.Select(b => b.localPosition.z.ToString("F2"))));
        Assert.Equal(15.4f, Scenes.CableDistance(crane), 2);
    }
}

public class ForkliftTests
{
    private readonly List<string> events = new List<string>();
    private readonly (ForkPalletController forks, Collider pallet, Collider ground, Collider box) scene = Scenes.Forklift();

    public ForkliftTests()
    {
        Scenes.Log(scene.forks, events.Add);
    }

    [Fact]
    public void HardLandingDamagesTheLoadAndSoftLandingStopsIt()
    {
        Scenes.Enter(scene.forks, scene.pallet);
        Scenes.Enter(scene.pallet, scene.ground, 5);
        Scenes.Enter(scene.pallet, scene.ground, 1);
        Scenes.Enter(scene.forks, scene.box);
        Scenes.Exit(scene.forks, scene.pallet);

        Assert.Equal(new[] { "OnPalletIn Pallet", "OnDamagedLoad", "OnStopMovement Ground (0.00, 0.00, 0.00)", "OnDamagedLoad", "OnPalletOut" }, events);
    }

    [Fact]
    public void TouchingThePalletTwiceReportsOneHit()
    {
        Scenes.Enter(scene.forks, scene.pallet);
        Scenes.Enter(scene.forks, scene.pallet);
        Scenes.Enter(scene.pallet, scene.ground, 5);

        Assert.Single(events, "OnDamagedLoad");
    }

    [Fact]
    public void PalletThatLeftAfterAnotherContactIsNoLongerReported()
    {
        Scenes.Enter(scene.forks, scene.pallet);
        Scenes.Enter(scene.forks, scene.box);
        Scenes.Exit(scene.forks, scene.pallet);
        Scenes.Enter(scene.pallet, scene.ground, 1);

        Assert.DoesNotContain(events, e => e.StartsWith("OnStopMovement"));
    }

    [Fact]
    public void TaggedObjectDamagesOnlyUnderATaggedParent()
    {
        scene.box.transform.SetParent(null, true);
        Scenes.Enter(scene.forks, scene.box);

        Assert.Empty(events);
    }
}

public class WheelTests
{
    private readonly VPWheelDeviceInput input = new GameObject("Wheel").AddComponent<VPWheelDeviceInput>();

    [Fact]
    public void SettingsFileSetsTheDeviceInput()
    {
        SimucubeFileSettingsUtils.LoadFromJSON(Path.Combine(AppContext.BaseDirectory, "wheel-settings.json"), input);

        Assert.Equal(900, input.configuredWheelRange);
        Assert.True(input.enableRumble);
        Assert.Equal(2000, input.force);
        Assert.Equal(1000, input.springSaturationFactor);
    }

    [Fact]
    public void PartialFileZeroesOmittedFieldsAndMissingFileThrows()
    {
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "settings.json");
        input.forceIntensity = 1;

        Assert.Throws<FileNotFoundException>(() => SimucubeFileSettingsUtils.LoadFromJSON(file, input));
        File.WriteAllText(file, "{\"force\": 5}");
        SimucubeFileSettingsUtils.LoadFromJSON(file, input);

        Assert.Equal(0, input.forceIntensity);
        Assert.Equal(5, input.force);
    }
}

public class SizeTests
{
    [Fact]
    public void GizmosShowTheBoundsOfTheLayerOnly()
    {
        var (console, output) = (Console.Out, new StringWriter());
        Console.SetOut(output);

        Scenes.Size("Body");

        Console.SetOut(console);
        Assert.Contains("sphere RGBA(0.000, 0.000, 1.000, 1.000) at (14.00, 2.00, 5.00)", output.ToString());
        Assert.Contains("cube RGBA(0.000, 0.000, 1.000, 1.000) at (10.00, 2.00, 5.00) size (2.50, 2.50, 8.00)", output.ToString());
    }
}
