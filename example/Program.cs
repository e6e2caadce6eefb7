// The start: runs one job of the project in a scene built by Scenes and prints what it computed.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

public static class Program
{
    /// <summary>
    /// Printed whenever Main catches a parse error; the verbs and their argument lists are
    /// separated by bars.
    /// </summary>
    private const string Usage = "usage: dozer <km/h> <gear P|R|N|D> <blade height m> <blade roll degrees> <ripper height m>"
        + " | truck <payload kg> <load kg>... [instructor] | crane <LeftJoyVertical> <RightJoyVertical> <RightJoyHorizontal> <frames> [cargo kg]"
        + " | forklift <pallet impact m/s>... | wheel <settings.json> | size <layer>";

    /// <summary>
    /// Returns 0 after the chosen job has printed its results, or 1 with the usage text when the
    /// arguments cannot be read; exceptions of other types propagate.
    /// </summary>
    public static int Main(string[] args)
    {
        // Makes the F2, F3 and vector output use a dot for decimals on any machine; Number passes
        // the invariant culture on its own.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Run(args);
            return 0;
        }
        catch (Exception e) when (e is FormatException or ArgumentException or IndexOutOfRangeException)
        {
            Console.WriteLine(Usage);
            return 1;
        }
    }

    private static void Run(string[] args)
    {
        // An empty argument list throws IndexOutOfRangeException here, which Main turns into the
        // usage text.
        switch (args[0])
        {
            case "dozer":
                Check(args.Length == 6);
                // Enum.Parse is case-sensitive here, so the gear must be written P, R, N or D; a
                // letter that names no gear throws ArgumentException.
                var (blade, ripper) = Scenes.Dozer(Number(args[1]), Enum.Parse<GearboxAutomaticGear>(args[2]), Number(args[3]), Number(args[4]), Number(args[5]));
                PrintEmitters("blade", blade.stones, blade.stonesSmoke, blade.ambiental);
                PrintEmitters("ripper", ripper.stones, ripper.stonesSmoke, ripper.ambiental);
                break;
            case "truck":
                // A trailing instructor flag is kept out of the loads: for truck 20000 5000 10000
                // instructor, Take keeps 5 - 3 = 2 values, 5000 and 10000.
                var instructor = args[^1] == "instructor";
                var loads = args.Skip(2).Take(args.Length - (instructor ? 3 : 2)).Select(Number).ToArray();
                Check(loads.Length > 0);
                var (cargo, retarder, vehicle) = Scenes.Truck(Number(args[1]), instructor);
                foreach (var load in loads)
                {
                    // Setting Load raises OnLoadChanged before the line below reads the results;
                    // the fill level is load over payload, so 5000 / 20000 prints 0.25, and a zero
                    // payload gives infinity or NaN.
                    cargo.Load = load;
                    Console.WriteLine($"load {load} kg: fill level {cargo.FillLevel():F2}, retarder max torque {retarder.MaxTorque:F0}, peak torque {retarder.PeakTorque:F0}, "
                        + $"wheel friction {string.Join(" ", vehicle.tireFrictionMultiplier.Select(f => f.ToString("F3")))}");
                }
                break;
            case "crane":
                Check(args.Length == 5 || args.Length == 6);
                // Frames must be an integer; without a sixth argument the cargo mass is 0 and no
                // cargo is attached.
                RunCrane(Number(args[1]), Number(args[2]), Number(args[3]), int.Parse(args[4]), args.Length == 6 ? Number(args[5]) : 0);
                break;
            case "forklift":
                var speeds = args.Skip(1).Select(Number).ToArray();
                Check(speeds.Length > 0);
                var (forks, pallet, ground, box) = Scenes.Forklift();
                // The handlers are attached first, so every event raised by the collisions below
                // is printed.
                Scenes.Log(forks, Console.WriteLine);
                // The forks take the pallet, the pallet then hits the ground once per speed, the
                // forks meet the box, and finally the pallet leaves the forks.
                Scenes.Enter(forks, pallet);
                foreach (var speed in speeds)
                {
                    Scenes.Enter(pallet, ground, speed);
                }
                Scenes.Enter(forks, box);
                Scenes.Exit(forks, pallet);
                break;
            case "wheel":
                Check(args.Length == 2);
                var input = new GameObject("Wheel").AddComponent<VPWheelDeviceInput>();
                SimucubeFileSettingsUtils.LoadFromJSON(args[1], input);
                // DeclaredOnly limits the listing to public instance fields declared on the input
                // type itself, leaving out inherited ones.
                foreach (var field in input.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    Console.WriteLine($"{field.Name} = {field.GetValue(input)}");
                }
                break;
            case "size":
                Check(args.Length == 2);
                Scenes.Size(args[1]);
                break;
            default:
                throw new FormatException();
        }
    }

    /// <summary>
    /// Holds the sticks for the given frames, optionally attaches cargo, releases the sticks for
    /// about one second, then releases the cargo, printing the crane after each phase.
    /// </summary>
    private static void RunCrane(float leftJoyVertical, float rightJoyVertical, float rightJoyHorizontal, int frames, float cargoMass)
    {
        var crane = Scenes.Crane();
        Input.axes["LeftJoyVertical"] = leftJoyVertical;
        Input.axes["RightJoyVertical"] = rightJoyVertical;
        Input.axes["RightJoyHorizontal"] = rightJoyHorizontal;
        Scenes.Frames(crane.gameObject, frames);
        PrintCrane($"after {frames} frames", crane);
        if (cargoMass > 0)
        {
            var cargo = new GameObject("Cargo").AddComponent<Rigidbody>();
            cargo.mass = cargoMass;
            crane.CargoAdded(cargo);
            Console.WriteLine($"cargo added: hook angular drag {crane.hook.angularDrag}, hook point {crane.hook_point_Rotation.angularDrag}");
        }
        // With the dictionary empty, every axis reads 0, so the following frames show the crane
        // with the sticks let go.
        Input.axes.Clear();
        Scenes.Frames(crane.gameObject, (int)(1 / Scenes.FrameTime));
        PrintCrane("1 s after letting go", crane);
        if (cargoMass > 0)
        {
            crane.CargoReleased();
            Console.WriteLine($"cargo released: hook angular drag {crane.hook.angularDrag}, hook point {crane.hook_point_Rotation.angularDrag}");
        }
    }

    /// <summary>
    /// Prints the elbow's pitch, the body's yaw, each beam's local z and the cable distance, which
    /// is read by reflection.
    /// </summary>
    private static void PrintCrane(string when, CraneController crane)
    {
        var descriptor = crane.craneDescriptor;
        Console.WriteLine($"{when}: elbow {descriptor.Elbow.localEulerAngles.x:F2}, body {descriptor.Body.localEulerAngles.y:F2}, "
            + $"beams z {string.Join(" ", descriptor.Beams.Select(b => b.localPosition.z.ToString("F2")))}, cable {Scenes.CableDistance(crane):F2}");
    }

    /// <summary>
    /// Shows whether each emitter is emitting after the frame, and where the stones shape ended up.
    /// </summary>
    private static void PrintEmitters(string part, ParticleSystem stones, ParticleSystem smoke, ParticleSystem ambient) =>
        Console.WriteLine($"{part}: stones {stones.isEmitting}, smoke {smoke.isEmitting}, ambient {ambient.isEmitting}, "
            + $"stones shape position {stones.shape.position} scale {stones.shape.scale}");

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// Throws FormatException on a wrong argument count so that Main prints the usage text.
    /// </summary>
    private static void Check(bool countIsRight)
    {
        if (!countIsRight)
        {
            throw new FormatException();
        }
    }
}
