// The example host: stands in for the engine's scene, player loop, input devices and physics. It
// builds the scene the scripts look up by name, runs their Awake and Start, then takes one command a
// line: the player's buttons and input actions, the car's velocity and ground contact, trigger
// contacts, physics frames, and a look at what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Soapbox;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

public static class Host
{
    static readonly string[] sWheelNames = { "front_left", "front_right", "rear_left", "rear_right" };
    static readonly List<GameObject> sTriggersInside = new List<GameObject>();
    static GameObject sRacecar;

    public static void Main()
    {
        LoadScene();
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            Run(line);
        }
    }

    /// <summary>
    /// Destroys the scene loaded before, builds the game's scene, and sends Awake, then Start, to
    /// every active object.
    /// </summary>
    public static void LoadScene()
    {
        foreach (GameObject gameObject in Object.FindObjectsOfType<GameObject>(true))
        {
            Object.Destroy(gameObject);
        }
        sTriggersInside.Clear();
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Time.deltaTime = Time.fixedDeltaTime = 0.02f;
        Time.timeScale = 1f;

        sRacecar = Make("racecar", null);
        sRacecar.tag = "racecar";
        sRacecar.AddComponent<Rigidbody>();
        sRacecar.AddComponent<PlayerInput>();
        sRacecar.AddComponent<Collider>();
        Racecar racecar = sRacecar.AddComponent<Racecar>();
        Make("center_of_mass", sRacecar).transform.localPosition = new Vector3(0f, 0.3f, 0f);
        GameObject helmet = Make("driver_helmet_mesh", sRacecar);
        helmet.transform.localPosition = new Vector3(0f, 1f, -0.2f);
        WheelCollider[] wheelColliders = new WheelCollider[4];
        GameObject[] wheelMeshes = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            Vector3 wheelPosition = new Vector3(i % 2 == 0 ? -0.6f : 0.6f, 0.3f, i < 2 ? 0.9f : -0.9f);
            GameObject wheel = Make("wheel_" + sWheelNames[i], sRacecar);
            wheel.transform.localPosition = wheelPosition;
            wheelColliders[i] = wheel.AddComponent<WheelCollider>();
            wheelColliders[i].isGrounded = true;
            GameObject smoke = Make("smoke_" + sWheelNames[i], wheel);
            smoke.AddComponent<ParticleSystem>();
            smoke.AddComponent<WheelSmoke>();
            wheelMeshes[i] = Make("wheel_" + sWheelNames[i] + "_mesh", sRacecar);
        }
        Set(racecar, "WheelColliders", wheelColliders);
        Set(racecar, "WheelObjects", wheelMeshes);
        Set(racecar, "StatsTextObjects", new[] { Make("stats_text_1", null).AddComponent<TextMeshProUGUI>(), Make("stats_text_2", null).AddComponent<TextMeshProUGUI>() });
        Set(racecar, "CheckpointObject", Make("zone_banner", null));

        Make("dummy_racecar", null).AddComponent<Rigidbody>().inertiaTensor = new Vector3(0.8f, 1f, 0.4f);
        GameObject ghost = Make("ghost_racecar", null);
        GhostRacecar ghostRacecar = ghost.AddComponent<GhostRacecar>();
        Set(ghostRacecar, "TrackedObjects", new[] { sRacecar, helmet });
        Set(ghostRacecar, "GhostObjects", new[] { Make("ghost_racecar_mesh", ghost), Make("ghost_helmet_mesh", ghost) });

        GameObject camera = Make("Main Camera", Make("camera_rig", null));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Set(camera.AddComponent<ChaseCamera>(), "Target", sRacecar);

        ResetManager resetManager = Make("reset_manager", null).AddComponent<ResetManager>();
        Set(resetManager, "TitleScreen", Make("title_screen", null));
        Set(resetManager, "ResetNotification", Make("reset_prompt", null));
        AudioManager audioManager = Make("audio_manager", null).AddComponent<AudioManager>();
        foreach (string set in new[] { "DriverStart", "DriverFail", "DriverJump", "DriverVroom" })
        {
            Set(audioManager, set, new[] { new AudioClip { name = set + "_1" }, new AudioClip { name = set + "_2" } });
        }

        foreach (string name in new[] { "checkpoint_1", "checkpoint_2", "checkpoint_3", "JumpZone", "CameraZone" })
        {
            Make(name, null).AddComponent<Collider>();
        }
        GameObject.Find("JumpZone").AddComponent<JumpZone>();
        GameObject.Find("CameraZone").AddComponent<CameraZone>();

        SendToAll("Awake");
        SendToAll("Start");
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "play":
                ResetManager.instance.OnPlayGame();
                break;
            case "steer":
                sRacecar.SendMessage("OnSteering", new InputValue(float.Parse(words[1])));
                break;
            case "brake":
                sRacecar.SendMessage("OnBrake", new InputValue(float.Parse(words[1])));
                break;
            case "reset":
                sRacecar.SendMessage("OnReset", new InputValue(1f));
                break;
            case "velocity":
                sRacecar.GetComponent<Rigidbody>().velocity = new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
                break;
            case "ground":
                foreach (WheelCollider wheel in sRacecar.transform.GetComponentsInChildren<WheelCollider>())
                {
                    wheel.isGrounded = words[1] == "on";
                }
                break;
            case "enter":
                sTriggersInside.Add(GameObject.Find(words[1]));
                Touch("OnTriggerEnter", sTriggersInside.Last());
                break;
            case "exit":
                GameObject trigger = GameObject.Find(words[1]);
                sTriggersInside.Remove(trigger);
                Touch("OnTriggerExit", trigger);
                break;
            case "step":
                for (int frame = int.Parse(words[1]); frame > 0; frame--)
                {
                    Step();
                }
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// One frame: FixedUpdate, the physics step (bodies move by their velocity, triggers the car is
    /// inside get OnTriggerStay), then Update.
    /// </summary>
    static void Step()
    {
        SendToAll("FixedUpdate");
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
        {
            body.transform.position += body.velocity * Time.fixedDeltaTime;
        }
        foreach (GameObject trigger in sTriggersInside)
        {
            Touch("OnTriggerStay", trigger);
        }
        SendToAll("Update");
    }

    static void Show()
    {
        Rigidbody body = sRacecar.GetComponent<Rigidbody>();
        ChaseCamera camera = GameObject.Find("Main Camera").GetComponent<ChaseCamera>();
        GameObject ghost = GameObject.Find("ghost_racecar_mesh");
        Console.WriteLine("playing: " + YesNo(ResetManager.IsPlayingGame()));
        Console.WriteLine("title: " + Shown("title_screen") + "; reset prompt: " + Shown("reset_prompt"));
        Console.WriteLine("stats: " + GameObject.Find("stats_text_1").GetComponent<TextMeshProUGUI>().text + "; checkpoint banner: " + Shown("zone_banner"));
        Console.WriteLine("car: position " + sRacecar.transform.position + ", velocity " + body.velocity + ", kinematic: " + YesNo(body.isKinematic));
        foreach (string wheel in sWheelNames)
        {
            WheelCollider collider = GameObject.Find("wheel_" + wheel).GetComponent<WheelCollider>();
            ParticleSystem smoke = GameObject.Find("smoke_" + wheel).GetComponent<ParticleSystem>();
            Console.WriteLine($"wheel {wheel}: steer {collider.steerAngle:F1}, brake torque {collider.brakeTorque:F0}, smoke {(smoke.isPlaying && smoke.emission.enabled ? "on" : "off")}");
        }
        foreach (string wheel in sWheelNames.Take(2))
        {
            Vector3 forward = GameObject.Find("wheel_" + wheel + "_mesh").transform.forward;
            Console.WriteLine($"wheel mesh {wheel}: heading {MathF.Atan2(forward.x, forward.z) / Mathf.Deg2Rad:F1}");
        }
        Console.WriteLine("camera: position " + camera.transform.position + ", loop: " + YesNo(camera.IsInLoop()) + ", shake " + camera.transform.parent.localPosition);
        Console.WriteLine("ghost: " + (ghost == null ? "hidden" : "shown at " + ghost.transform.position));
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    /// <summary>
    /// Sets a serialized field, the way the scene loader does.
    /// </summary>
    static void Set(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }

    static void SendToAll(string message)
    {
        foreach (GameObject gameObject in Object.FindObjectsOfType<GameObject>())
        {
            gameObject.SendMessage(message);
        }
    }

    /// <summary>
    /// The car and a trigger touch: each gets the message with the other's collider.
    /// </summary>
    static void Touch(string message, GameObject trigger)
    {
        sRacecar.SendMessage(message, trigger.GetComponent<Collider>());
        trigger.SendMessage(message, sRacecar.GetComponent<Collider>());
    }

    static string YesNo(bool value) => value ? "yes" : "no";
    static string Shown(string name) => GameObject.Find(name) == null ? "hidden" : "shown";
}
