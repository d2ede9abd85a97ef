// The engine player's part: builds scene 1 (the menu) and scene 2 (the level) as the scenes hold them,
// with blank, named objects; runs their frames; and passes on the player's actions, one a line on
// standard input, printing after each a line of what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the scene being played: the objects built for it, the list that the screen line reads, and
/// the zone the car stands in. The build hook routes every scene load back into Menu or Level.
/// </summary>
public static class Game
{
    /// <summary>
    /// Every frame the host runs lasts 1/64 s. A wait of S seconds runs S/frame frames, truncated,
    /// so "wait 0.1" runs 6 frames (0.09375 s).
    /// </summary>
    public const float frame = 1f / 64;
    /// <summary>
    /// Objects made with shown set, in the order they were made, which is the order Screen names
    /// them in. It is cleared at each scene build, so it holds only the current scene's objects.
    /// </summary>
    static readonly List<GameObject> screen = new List<GameObject>();
    /// <summary>
    /// The park or drop zone the car last drove to, or null. While it is active, each Step tells it
    /// that the four wheels still stand in it. Driving to a ring or fail zone, or loading a scene,
    /// clears it.
    /// </summary>
    static GameObject parked;

    static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        // Reads until the end of input. Each line is trimmed, so leading or trailing spaces don't
        // change the action.
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Act(line.Trim()));
    }

    public static void Start()
    {
        // The hook runs inside Engine.Load, after the old objects are dropped and before Awake,
        // both for this first load and for every scene the scripts load later. It forgets the old
        // screen list and parked zone, and any scene number other than 1 builds the level.
        Engine.build = scene => { screen.Clear(); parked = null; if (scene == 1) Menu(); else Level(); };
        Engine.Load(1);
        // One frame runs so that the menu scripts' Start and first Update are done before the
        // first screen line is taken; Load only wakes them.
        Engine.Frame(frame);
    }

    /// <summary>
    /// A button's name, "level N", "wait S", or "ring", "fail", "park", "drop"; then the screen line.
    /// </summary>
    public static string Act(string line)
    {
        // Splits on single spaces, so "level 3" gives "level" and "3". The default case below
        // passes the whole trimmed line, so a button name is kept intact.
        var words = line.Split(' ');
        switch (words[0])
        {
            case "wait":
                // The seconds are parsed with the invariant culture, so a dot is the decimal sign,
                // then divided by 1/64 and truncated. "wait 4.9" gives 313.6, so 313 frames. A
                // wait adds no extra frame after these.
                for (int n = (int)(float.Parse(words[1], CultureInfo.InvariantCulture) / frame); n > 0; n--)
                    Step();
                return Screen();
            case "level":
                var menu = Object.FindObjectOfType<MenuManager>();
                int level = int.Parse(words[1]);
                // A level loads only as the player could press it: in the menu scene, with the
                // level list shown, and with button N interactable. Button N is child N-1 of the
                // list, so N must be 1 to 10. Otherwise the action just runs its frame.
                if (menu != null && menu.levelunlock.activeInHierarchy && menu.levelunlock.transform.GetChild(level - 1).GetComponent<Button>().interactable)
                    menu.levelselection(level);
                break;
            case "ring":
            case "fail":
            case "park":
            case "drop":
                Drive(words[0]);
                break;
            default:
                // Any other word is a button name. It goes to the menu's script in scene 1 and to
                // the level's script in any other scene.
                if (Engine.scene == 1)
                    Object.FindObjectOfType<MenuManager>().MainMenubtn(line);
                else
                    Object.FindObjectOfType<GameManager>().gamemanagerbtn(line);
                break;
        }
        // Every action except a wait runs one frame. If that frame loaded a scene, a second frame
        // runs so the new scene's scripts get Start and a first Update before the screen is read.
        if (Step())
            Step();
        return Screen();
    }

    /// <summary>
    /// One frame, after the physics' step: the wheels that stand in a zone tell it so.
    /// </summary>
    static bool Step()
    {
        // The stay messages go before the frame's Start and Update calls. A zone that has since
        // been hidden gets none.
        if (parked != null && parked.activeInHierarchy)
            Wheels(parked, "OnTriggerStay");
        return Engine.Frame(frame);
    }

    static void Wheels(GameObject zone, string message)
    {
        // The first active object tagged Player. Car gives each car exactly four children, the
        // wheels fr, fl, rr and rl in that order, so children 0 to 3 are the wheels.
        var car = GameObject.FindGameObjectWithTag("Player");
        for (int wheel = 0; wheel < 4; wheel++)
            zone.SendMessage(message, car.transform.GetChild(wheel).GetComponent<Collider>());
    }

    /// <summary>
    /// The car drives to the place, if it is free and the place is shown, and the physics' trigger
    /// messages follow: the car enters a ring or fail zone, its four wheels enter a zone and stay.
    /// </summary>
    static void Drive(string place)
    {
        var car = GameObject.FindGameObjectWithTag("Player");
        // Rings and the fail zone are found by tag, and the park and drop zones by name, only
        // among active objects. A hidden ring, or a drop zone not yet shown, gives null, and the
        // action does nothing.
        var target = place == "ring" ? GameObject.FindGameObjectWithTag("Ring")
            : place == "fail" ? GameObject.FindGameObjectWithTag("isfailed")
            : Engine.objects.FirstOrDefault(o => o.name == (place == "park" ? "parking" : "dropzone") && o.activeInHierarchy);
        // A car with all constraints set, as during an intro, does not move, and no trigger
        // message is sent.
        if (car == null || target == null || car.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll)
            return;
        // The car jumps onto the target's position; its rotation is left as it was.
        car.transform.position = target.transform.position;
        // Only park and drop zones are kept for the stay messages. A ring or fail drive clears
        // parked, so the wheels stop standing in the earlier zone.
        parked = place == "park" || place == "drop" ? target : null;
        // For a ring or fail zone, OnTriggerEnter goes to the car's scripts with the zone's
        // collider. For a park or drop zone, it goes to the zone's scripts once per wheel
        // collider.
        if (parked == null)
            car.SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
        else
            Wheels(parked, "OnTriggerEnter");
    }

    /// <summary>
    /// The scene, the shown panels and buttons, the texts; the music, sound and time; the car and the
    /// follow camera; the people's walk.
    /// </summary>
    public static string Screen()
    {
        // Builds a line such as "scene 1 | carselect car0 use0 | score 0": the shown objects by
        // name in making order, then one " | name text" for each active Text, then the flags, the
        // car and the people.
        var line = "scene " + Engine.scene + " |";
        foreach (var shown in screen.Where(o => o.activeInHierarchy))
            line += " " + shown.name + (shown.GetComponent<Button>()?.interactable == false ? "(locked)" : "");
        foreach (var text in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null))
            line += " | " + text.name + " " + text.text;
        // The first active AudioSource in object order. Both Menu and Level put it on the manager,
        // which is the first object they make.
        if (Object.FindObjectOfType<AudioSource>().mute)
            line += " | music muted";
        if (RCC_Settings.Instance.useSteeringWheelForSteering)
            line += " | steering wheel";
        if (AudioListener.pause)
            line += " | sound paused";
        // Any scale below 1 counts as stopped, so a pause scale such as 0.00001 shows here too.
        if (Time.timeScale < 1)
            line += " | time stopped";
        // Only active cars are found, so this names the car in use. The menu makes no car, so the
        // car part is left out there.
        var car = GameObject.FindGameObjectWithTag("Player");
        if (car != null)
            line += " | " + car.name + " at " + car.transform.position + " turned " + car.transform.rotation.eulerAngles.y
                + (car.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll ? " frozen" : " free")
                + " | follow camera " + (Object.FindObjectOfType<RCC_Camera>().enabled ? "on" : "off");
        // People are the objects with an Animation whose clip has been set, so they appear once a
        // script plays a clip on them.
        foreach (var person in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<Animation>()?.clip != null))
            line += " | " + person.name + " " + person.GetComponent<Animation>().clip + " at " + person.transform.position;
        return line;
    }

    /// <summary>
    /// Each object joins Engine.objects as it is made. Making order is therefore both the search
    /// order of the Find calls and the order of the screen line.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true, string tag = "Untagged", bool shown = false)
    {
        var made = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the root.
        made.transform.SetParent(parent?.transform);
        made.SetActive(active);
        if (shown)
            screen.Add(made);
        return made;
    }

    /// <summary>
    /// Makes the named objects in order under one parent, all with the same active state and all
    /// listed for the screen. Array index follows name order.
    /// </summary>
    static GameObject[] Shown(GameObject parent, bool active, params string[] names) =>
        names.Select(name => Make(name, parent, active, shown: true)).ToArray();

    static void Menu()
    {
        var manager = Make("menu", null);
        manager.AddComponent<AudioSource>();
        var menu = manager.AddComponent<MenuManager>();
        // Indexes are 0 main, 1 carselect, 2 levelselect, 3 quit, 4 loading, 5 sound, 6 credits,
        // all hidden at first. Panels 1, 5 and 2 are used below.
        menu.MainmenuPanels = Shown(null, false, "main", "carselect", "levelselect", "quit", "loading", "sound", "credits");
        var cars = menu.MainmenuPanels[1];
        menu.carselect = Shown(cars, true, "car0", "car1", "car2");
        menu.priceimage = Shown(cars, true, "price1000", "price2000");
        menu.buyusebtn0 = Shown(cars, true, "use0");
        menu.buyusebtn1 = Shown(cars, true, "use1", "buy1");
        menu.buyuse2 = Shown(cars, true, "use2", "buy2");
        menu.soundonoff = Shown(menu.MainmenuPanels[5], true, "soundOff", "soundOn");
        menu.musiconoff = Shown(menu.MainmenuPanels[5], true, "musicOff", "musicOn");
        // Of each icon pair, index 0 (the off icon) starts hidden and index 1 (the on icon) starts
        // shown.
        menu.soundonoff[0].SetActive(false);
        menu.musiconoff[0].SetActive(false);
        menu.winscore = Make("score", null).AddComponent<Text>();
        // The list object itself is not on the screen line; its ten buttons are.
        menu.levelunlock = Make("levels", menu.MainmenuPanels[2]);
        // Only level 1 starts interactable. Button N is made as child N-1, which Act's level check
        // relies on.
        for (int level = 1; level <= 10; level++)
            Make("level" + level, menu.levelunlock, shown: true).AddComponent<Button>().interactable = level == 1;
    }

    static void Level()
    {
        var manager = Make("game", null);
        manager.AddComponent<AudioSource>();
        var game = manager.AddComponent<GameManager>();
        // Indexes are 0 win, 1 fail, 2 pause, all hidden at first.
        game.GameManagerpanels = Shown(null, false, "win", "fail", "pause");
        game.timertext = Make("timer", null).AddComponent<Text>();
        game.winscores = Make("score", null).AddComponent<Text>();
        game.keystart = Make("key", null, false, shown: true);
        game.impact = new AudioClip { name = "impact" };
        game.camsw = Shown(null, false, "introcam1", "introcam2", "introcam3", "introcam4", "introcam5", "introcam6");
        game.camsss = Make("listener", null);
        game.camsss.AddComponent<AudioListener>().enabled = false;
        // Ten seconds values, one for each of the ten levels built below. Level 3's 90 s shows as
        // 01:30.
        game.LevelTime = new float[] { 120, 120, 90, 90, 120, 90, 90, 120, 90, 90 };
        var camera = Make("camera", null, tag: "MainCamera");
        camera.AddComponent<RCC_Camera>();
        camera.AddComponent<CameraAngles>();
        Make("start", null, tag: "start");
        Make("lerppos", null, tag: "lerppos").transform.position = new Vector3(0, 10, -10);
        // All three cars carry the Player tag but only car0 starts active, so the tag search finds
        // car0 until a script switches cars.
        game.playercars = new[] { Car("car0", true), Car("car1", false), Car("car2", false) };
        game.levelposition = Make("spawns", null);
        game.levels = Make("levels", null);
        for (int number = 1; number <= 10; number++)
        {
            // Spawn n stands at x = 100n, facing 10n degrees about y. Spawn 5 is (500, 0, 0)
            // turned 50.
            var spawn = Make("spawn" + number, game.levelposition).transform;
            spawn.position = new Vector3(number * 100, 0, 0);
            spawn.rotation = Quaternion.Euler(0, number * 10, 0);
            // Each level's objects sit under their own inactive holder. They stay hidden, and out
            // of reach of the tag and name searches, until that holder is turned on.
            var level = Make("level" + number, game.levels, false);
            // Rings 1 to 3 lie 10, 20 and 30 ahead of the spawn on z, each with a collider for the
            // trigger messages.
            for (int ring = 1; ring <= 3; ring++)
                Place(Make("ring" + ring, level, tag: "Ring", shown: true), spawn.position + new Vector3(0, 0, ring * 10)).AddComponent<Collider>();
            // The fail zone lies 20 to the side of the spawn on x; the parking zone lies 50 ahead
            // on z.
            Place(Make("failzone", level, tag: "isfailed"), spawn.position + new Vector3(20, 0, 0)).AddComponent<Collider>();
            var parking = Zone("parking", level, spawn.position + new Vector3(0, 0, 50));
            // Only level 2 gets the walk-in, the drop zone and the people.
            if (number != 2)
                continue;
            // Level 2 picks up passengers, then drops them off.
            parking.collid = Make("walkin", level, false, shown: true);
            // The drop zone is a second zone 100 ahead on z. It replaces parking's drop, which
            // Zone had set to the parking zone itself. It starts hidden, so a drop action finds
            // nothing until it is shown.
            parking.drop = Zone("dropzone", level, spawn.position + new Vector3(0, 0, 100)).gameObject;
            parking.drop.SetActive(false);
            // The three people stand 6 units from the parking place. At movetoward's 1.5 units a
            // second, that walk takes 4 s.
            Person("female", "female", level, parking.transform.position + new Vector3(6, 0, 0));
            Person("male1", "male", level, parking.transform.position + new Vector3(-6, 0, 0));
            Person("male2", "male", level, parking.transform.position + new Vector3(0, 0, 6));
        }
    }

    static GameObject Place(GameObject placed, Vector3 position)
    {
        placed.transform.position = position;
        return placed;
    }

    static GameObject Car(string name, bool active)
    {
        var car = Make(name, null, active, "Player");
        car.AddComponent<Rigidbody>();
        car.AddComponent<Collider>();
        car.AddComponent<cardetection>();
        // Each wheel is tagged with its own name and carries its own collider, which is what
        // Wheels sends to a zone.
        foreach (var wheel in new[] { "fr", "fl", "rr", "rl" })
            Make(wheel, car, tag: wheel).AddComponent<Collider>();
        return car;
    }

    static collion Zone(string name, GameObject level, Vector3 position)
    {
        // The zone is shown with a collider and a collion script. Its mark child (name plus
        // "mark") starts hidden, and its drop is the zone itself unless changed later.
        var zone = Place(Make(name, level, shown: true), position);
        zone.AddComponent<Collider>();
        var parking = zone.AddComponent<collion>();
        parking.iswin = Make(name + "mark", zone, false, shown: true);
        parking.drop = zone;
        return parking;
    }

    static void Person(string name, string tag, GameObject level, Vector3 position)
    {
        var person = Place(Make(name, level, tag: tag), position);
        person.AddComponent<Animation>();
        // movetoward starts disabled, so a person stands still until a script enables it. Its
        // Start, which finds the car, runs on the first frame after that.
        person.AddComponent<movetoward>().enabled = false;
    }
}
