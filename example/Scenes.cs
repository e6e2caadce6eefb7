// The engine's part: builds the objects a scene would hold, with the values an inspector would hold,
// injects the services and sends the messages Unity sends.
using System;
using System.Linq;
using System.Reflection;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Sensor;
using VehiclePhysics;
using Zenject;

public static class Scenes
{
    /// <summary>
    /// Sixty frames per second; Frames sets Time.deltaTime to this value before each run.
    /// </summary>
    public const float FrameTime = 1 / 60f;

    static Scenes()
    {
        // After Default at index 0, NameToLayer gives Body 1 and Wheels 2, and -1 for any name not
        // added here.
        LayerMask.layers.AddRange(new[] { "Body", "Wheels" });
    }

    /// <summary>
    /// A dozer moving at the given speed and gear, with its blade edge and ripper tip at the given
    /// heights above the terrain, after one frame.
    /// </summary>
    public static (BladeParticlesFXDescriptor blade, RipperParticlesFXDescriptor ripper) Dozer(
        float speedKmh, GearboxAutomaticGear gear, float bladeHeight, float bladeRoll, float ripperHeight)
    {
        // The terrain sits at the world origin, so world height 0 stands for ground level in the
        // contact tests below.
        var terrain = new GameObject("Terrain").AddComponent<AGXCollisionWithTerrain>();
        var dozer = new GameObject("Dozer");
        dozer.AddComponent<VehicleComponentContainer>();
        dozer.AddComponent<VehicleBase>();
        // Converts km/h to m/s: 36 km/h gives a forward velocity of 10 m/s, which the sensor reads
        // back as 36.
        dozer.AddComponent<Rigidbody>().velocity = Vector3.forward * (speedKmh / 3.6f);
        dozer.AddComponent<Gearbox>().automaticGear = gear;
        var sensor = dozer.AddComponent<SensorControllerComponent>();

        // The blade carries the Bucket tag, which the terrain adds to its list on contact, and it
        // sits 3 m ahead of the dozer.
        var blade = Part("Blade", "Bucket", dozer, new Vector3(0, bladeHeight, 3));
        // Rolling about z lowers one corner by 2 sin(roll): at height 0.1 and roll 10, that corner
        // ends near 0.1 - 0.35 = -0.25, so the blade counts as touching.
        blade.transform.localEulerAngles = new Vector3(0, 0, bladeRoll);
        var bladeFX = blade.AddComponent<BladeParticlesFXDescriptor>();
        (bladeFX.stones, bladeFX.stonesSmoke, bladeFX.ambiental) = Emitters(blade, new Vector3(0, 0, 0.5f), new Vector3(4, 1, 1));
        bladeFX.groundLevelReference = terrain.transform;
        bladeFX.leftCornerTransform = Child("LeftCorner", blade.transform, new Vector3(-2, 0, 0));
        bladeFX.rightCornerTransform = Child("RightCorner", blade.transform, new Vector3(2, 0, 0));
        (bladeFX.minRelativeHeight, bladeFX.maxRelativeHeight, bladeFX.minShapeY, bladeFX.maxShapeY) = (-0.5f, 0.5f, 0, 0.5f);
        (bladeFX.minTilt, bladeFX.minScaleX, bladeFX.scaleReductionFactor, bladeFX.tiltHeightFactor) = (0.05f, 1, 5, 0.5f);
        (bladeFX.minOffsetX, bladeFX.maxOffsetX, bladeFX.offsetFactor) = (0.5f, 1.5f, 5);
        Serialize(dozer.AddComponent<BladeParticlesFXComponent>(), terrain, sensor, bladeFX);

        // The ripper carries the Ripper tag and sits 3 m behind the dozer.
        var ripper = Part("Ripper", "Ripper", dozer, new Vector3(0, ripperHeight, -3));
        var ripperFX = ripper.AddComponent<RipperParticlesFXDescriptor>();
        (ripperFX.stones, ripperFX.stonesSmoke, ripperFX.ambiental) = Emitters(ripper, new Vector3(0, 0, -0.3f), new Vector3(1, 1, 1));
        ripperFX.referenceObject = terrain.transform;
        // The deeper the tip, the higher the emitter sits on it, so that it stays at ground level.
        (ripperFX.minRelativeHeight, ripperFX.maxRelativeHeight, ripperFX.minShapePositionY, ripperFX.maxShapePositionY) = (-1, 0, 1, 0);
        Serialize(dozer.AddComponent<RipperParticlesFXComponent>(), terrain, sensor, ripperFX);

        // Start on the container gathers every component under the dozer and runs
        // InjectDependencies, Init and InitWithDependencies on each of them in turn.
        Play(dozer);
        // A part touches the terrain when its lowest point is at or below the ground.
        if (Math.Min(bladeFX.leftCornerTransform.position.y, bladeFX.rightCornerTransform.position.y) <= 0)
        {
            // Contacts are sent after Start, so the terrain's tag list is already filled when the
            // frame runs.
            Enter(terrain, blade.GetComponent<Collider>());
        }
        if (ripper.transform.position.y <= 0)
        {
            Enter(terrain, ripper.GetComponent<Collider>());
        }
        // One Update frame runs the container's OnUpdate on each component before the descriptors
        // are returned.
        Frames(dozer, 1);
        return (bladeFX, ripperFX);
    }

    /// <summary>
    /// A dump truck in a vehicle service, injected and made ready.
    /// </summary>
    public static (CargoManager cargo, Retarder retarder, VehicleBase vehicle) Truck(float payload, bool instructor)
    {
        var truck = new GameObject("DumpTruck");
        // The dynamics is a child of the truck, and the cargo is on the truck, outside it.
        var dynamics = Child("Dynamics", truck.transform, Vector3.zero).gameObject.AddComponent<VehicleComponentContainer>();
        var cargo = truck.AddComponent<CargoManager>();
        cargo.Payload = payload;
        // Nonzero torques give the retarder settings, so HasSettings is true.
        var retarder = dynamics.gameObject.AddComponent<Retarder>();
        (retarder.MaxTorque, retarder.PeakTorque) = (3000, 4500);
        var vehicle = dynamics.gameObject.AddComponent<VehicleBase>();
        // One friction multiplier per wheel, all starting at 1.
        vehicle.tireFrictionMultiplier = new float[] { 1, 1, 1, 1 };
        truck.AddComponent<CargoAndRetarder>();

        // Injection and Start happen before SetMainVehicle, so any ready callback subscribed
        // during Start waits, and fires once when the main vehicle is set.
        var vehicles = new VehicleService();
        Inject(truck, vehicles, new SimulatorModes(instructor));
        Play(truck);
        vehicles.SetMainVehicle(new Vehicle { Dynamics = dynamics, Model3D = truck });
        return (cargo, retarder, vehicle);
    }

    /// <summary>
    /// A crane as the main vehicle: body, elbow, four beams and the hook.
    /// </summary>
    public static CraneController Crane()
    {
        var crane = new GameObject("Crane");
        // The container comes first, so the joystick moves the crane before the cable is measured.
        var dynamics = crane.AddComponent<VehicleComponentContainer>();
        var controller = crane.AddComponent<CraneController>();
        crane.AddComponent<CraneJoystickInput>();
        var descriptor = crane.AddComponent<CraneDescriptor>();
        descriptor.MainRB = crane.AddComponent<Rigidbody>();
        descriptor.Body = Child("Body", crane.transform, Vector3.zero);
        // The elbow sits 2 m above the body; the four beams are siblings under it, each 12 m out
        // along z.
        descriptor.Elbow = Child("Elbow", descriptor.Body, new Vector3(0, 2, 0));
        descriptor.Beams = Enumerable.Range(1, 4).Select(i => Child("Beam" + i, descriptor.Elbow, new Vector3(0, 0, 12))).ToArray();
        // The hook hangs 20 m ahead of the crane root, with its rotation point 1 m above it.
        controller.hook = Child("Hook", crane.transform, new Vector3(0, 0, 20)).gameObject.AddComponent<Rigidbody>();
        controller.hook_point_Rotation = Child("HookPoint", crane.transform, new Vector3(0, 1, 20)).gameObject.AddComponent<Rigidbody>();
        // These private tuning fields of the controller are set by name; a misspelled name makes
        // Set fail.
        Set(controller, "defaultAngularDragHook", 0.5f);
        Set(controller, "defaultAngularDragHookRotation", 1f);
        Set(controller, "minLength", 10f);
        Set(controller, "maxLength", 30f);
        Set(controller, "minBeamPosition", 12f);

        // Unlike the truck, the main vehicle is set before Inject and Play, so a ready callback
        // subscribed during Start runs at once.
        var vehicles = new VehicleService();
        vehicles.SetMainVehicle(new Vehicle { Dynamics = dynamics, Model3D = crane });
        Inject(crane, vehicles);
        Play(crane);
        return controller;
    }

    /// <summary>
    /// Reads the controller's private totalDistance; the cast requires the field to hold a float.
    /// </summary>
    public static float CableDistance(CraneController crane) =>
        (float)crane.GetType().GetField("totalDistance", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(crane);

    /// <summary>
    /// Forks, a pallet, the ground, and a box on a shelf.
    /// </summary>
    public static (ForkPalletController forks, Collider pallet, Collider ground, Collider box) Forklift()
    {
        // The forks get a service with no main vehicle, so any ready callback they subscribe stays
        // pending.
        var forks = Part("Forks", "Untagged", null, Vector3.zero).AddComponent<ForkPalletController>();
        Inject(forks.gameObject, new VehicleService());
        var pallet = Part("Pallet", "Untagged", null, Vector3.zero);
        pallet.AddComponent<PalletController>();
        var ground = Part("Ground", "Untagged", null, Vector3.zero);
        // Ground and Furniture are the tags PalletController reacts to; the box on the shelf is
        // tagged Box instead.
        ground.AddComponent<MultiTag>().tags.Add(Tags.Ground);
        var shelf = new GameObject("Shelf");
        shelf.AddComponent<MultiTag>().tags.Add(Tags.Furniture);
        var box = Part("Box", "Untagged", shelf, new Vector3(0, 1, 0));
        box.AddComponent<MultiTag>().tags.Add(Tags.Box);
        return (forks, pallet.GetComponent<Collider>(), ground.GetComponent<Collider>(), box.GetComponent<Collider>());
    }

    /// <summary>
    /// Attaches a printing handler to each of the four events of the forks.
    /// </summary>
    public static void Log(ForkPalletController forks, Action<string> log)
    {
        forks.OnPalletIn += pallet => log($"OnPalletIn {pallet.name}");
        forks.OnPalletOut += () => log("OnPalletOut");
        forks.OnStopMovement += (item, normal) => log($"OnStopMovement {item.name} {normal}");
        forks.OnDamagedLoad += () => log("OnDamagedLoad");
    }

    /// <summary>
    /// A vehicle with box colliders on the Body and Wheels layers, enabled, then its gizmos drawn.
    /// </summary>
    public static void Size(string layer)
    {
        var vehicle = new GameObject("Vehicle");
        vehicle.transform.position = new Vector3(10, 0, 5);
        // Yawed 90 degrees, so the vehicle's local z runs along world x.
        vehicle.transform.localEulerAngles = new Vector3(0, 90, 0);
        vehicle.AddComponent<VehicleBase>();
        vehicle.AddComponent<VehicleSizeTest>().layer = layer;
        // The main body spans local y 0.75 to 2.25 and z -4 to 4, and the cab spans y 2.25 to 3.25
        // and z 2 to 4, so the Body layer measures 2.5 by 2.5 by 8, centred at local y 2.
        Box(vehicle, "Body", new Vector3(0, 1.5f, 0), new Vector3(2.5f, 1.5f, 8));
        Box(vehicle, "Body", new Vector3(0, 2.75f, 3), new Vector3(2.5f, 1, 2));
        foreach (var (x, z) in new[] { (-1.5f, -3f), (1.5f, -3f), (-1.5f, 3f), (1.5f, 3f) })
        {
            // The four wheel boxes together span local x -1.75 to 1.75, y 0 to 1 and z -3.5 to
            // 3.5.
            Box(vehicle, "Wheels", new Vector3(x, 0.5f, z), new Vector3(0.5f, 1, 1));
        }
        Play(vehicle);
        vehicle.BroadcastMessage("OnDrawGizmos");
    }

    /// <summary>
    /// Sends Update to every object under the root count times; a count of 0 or less sends nothing.
    /// </summary>
    public static void Frames(GameObject root, int count)
    {
        Time.deltaTime = FrameTime;
        for (var i = 0; i < count; i++)
        {
            root.BroadcastMessage("Update");
        }
    }

    /// <summary>
    /// Sends OnCollisionEnter to the receiver, the other collider meeting it at the given speed.
    /// </summary>
    public static void Enter(Component receiver, Collider other, float speed = 0) =>
        receiver.gameObject.SendMessage("OnCollisionEnter", new Collision(other, Vector3.up * speed, new ContactPoint { normal = Vector3.up }));

    public static void Exit(Component receiver, Collider other) =>
        receiver.gameObject.SendMessage("OnCollisionExit", new Collision(other, Vector3.zero));

    /// <summary>
    /// OnEnable reaches the whole hierarchy before Start, matching the order Unity uses for objects
    /// that start together.
    /// </summary>
    private static void Play(GameObject root)
    {
        root.BroadcastMessage("OnEnable");
        root.BroadcastMessage("Start");
    }

    /// <summary>
    /// Each call builds a new container holding the given services, then injects the components
    /// under the root; modes stays null when it is not given.
    /// </summary>
    private static void Inject(GameObject root, IVehicleService vehicles, ISimulatorModes modes = null)
    {
        var container = new DiContainer();
        container.BindInstance(vehicles);
        container.BindInstance(modes);
        container.InjectGameObject(root);
    }

    /// <summary>
    /// worldPositionStays false keeps the local position relative to the parent rather than to the
    /// world.
    /// </summary>
    private static Transform Child(string name, Transform parent, Vector3 localPosition)
    {
        var child = new GameObject(name).transform;
        child.SetParent(parent, false);
        child.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// Each part gets a BoxCollider so that it can serve as the Collider in collision messages; a
    /// null parent leaves it at the scene root.
    /// </summary>
    private static GameObject Part(string name, string tag, GameObject parent, Vector3 localPosition)
    {
        var part = new GameObject(name) { tag = tag };
        part.transform.SetParent(parent?.transform, false);
        part.transform.localPosition = localPosition;
        part.AddComponent<BoxCollider>();
        return part;
    }

    /// <summary>
    /// The collider stays at the child's origin and is offset through its center; the layer index
    /// comes from the names the static constructor added.
    /// </summary>
    private static void Box(GameObject vehicle, string layer, Vector3 center, Vector3 size)
    {
        var box = Part(layer, "Untagged", vehicle, Vector3.zero).GetComponent<BoxCollider>();
        box.gameObject.layer = LayerMask.NameToLayer(layer);
        (box.center, box.size) = (center, size);
    }

    /// <summary>
    /// Only the stones emitter gets a shape position and scale; smoke and ambient are created bare.
    /// </summary>
    private static (ParticleSystem, ParticleSystem, ParticleSystem) Emitters(GameObject part, Vector3 stonesPosition, Vector3 stonesScale)
    {
        var stones = Child("Stones", part.transform, Vector3.zero).gameObject.AddComponent<ParticleSystem>();
        var shape = stones.shape;
        (shape.position, shape.scale) = (stonesPosition, stonesScale);
        return (stones, Child("Smoke", part.transform, Vector3.zero).gameObject.AddComponent<ParticleSystem>(),
            Child("Ambient", part.transform, Vector3.zero).gameObject.AddComponent<ParticleSystem>());
    }

    // Sets the private serialized fields that an inspector would hold.
    private static void Serialize(BaseVehicleComponent component, AGXCollisionWithTerrain terrain, SensorControllerComponent sensor, object descriptor)
    {
        Set(component, "collisionWithTerrain", terrain);
        Set(component, "sensorControllerComponent", sensor);
        Set(component, "descriptor", descriptor);
    }

    /// <summary>
    /// GetField finds private instance fields on the runtime type only; a wrong name, or a field
    /// declared on a base class, yields null and SetValue throws.
    /// </summary>
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
