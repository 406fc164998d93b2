/*
 * Builds each scene of the game in code when Engine.Load calls the matching builder. Every
 * GameObject registers itself with the engine in its constructor, and after the builder returns
 * Load wakes the objects that are active in the hierarchy. That wake is why scripts are wired here
 * only by setting their fields. Objects meant to start hidden are deactivated at creation, and so
 * are never woken until a script activates them. The small helpers at the end (New, Add, Point,
 * Objective, Car) create, parent, place and hide the objects that the builders assemble.
 */
using System.Collections.Generic;
using Invector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's four scenes in code, as their scene files would: the names and inspector links
/// that the scripts read, with objects inactive where the scripts activate them.
/// </summary>
public static class Scenes
{
    public static void BuildSplash()
    {
        New("Splash").AddComponent<StartNextScene>();
    }

    public static void BuildMain()
    {
        // The AudioSource goes on the menu's own object, and the loading bar is a child of a
        // dialog that starts inactive. The bar is therefore inactive in the hierarchy until the
        // dialog is shown.
        var menu = Add<MainMenu>("MainMenu");
        menu.gameObject.AddComponent<AudioSource>();
        menu.LoadingDailog = New("LoadingDialog", null, false).transform;
        menu.loadingSlider = Add<Slider>("LoadingBar", menu.LoadingDailog);
    }

    public static void BuildLevelSelection()
    {
        var selection = Add<LevelSelection>("LevelSelection");
        selection.gameObject.AddComponent<AudioSource>();
        selection.pannel1 = New("Panel1");
        selection.pannel2 = New("Panel2", null, false);
        // Eight level buttons: levels 1–4 go under the active Panel1 and levels 5–8 under the
        // inactive Panel2. For n = 5 this builds "Level6" under Panel2, with child 0 the label
        // "Level 6" and child 1 the inactive "Level6Unlocked".
        selection.buttons = new Transform[8];
        for (int n = 0; n < 8; n++)
        {
            var button = Add<Button>("Level" + (n + 1), (n < 4 ? selection.pannel1 : selection.pannel2).transform);
            // Every button starts locked.
            button.interactable = false;
            Add<Text>("Level" + (n + 1) + "Label", button.transform).text = "Level " + (n + 1);
            New("Level" + (n + 1) + "Unlocked", button.transform, false);
            selection.buttons[n] = button.transform;
        }
        selection.switchbutton = Add<Button>("Switch").transform;
        selection.switchbutton.localScale = new Vector3(1.4f, 1.4f, 1.4f);
        selection.LoadingDailog = New("LoadingDialog", null, false).transform;
        selection.loadingBar = Add<Slider>("LoadingBar", selection.LoadingDailog);
    }

    public static void BuildGamePlay()
    {
        // GameManager, Timer, UIManager1 and an AudioSource share the one "GameManager" object.
        // TimerText is a separate root object that only the timer links to.
        var holder = New("GameManager");
        var manager = holder.AddComponent<GameManager>();
        holder.AddComponent<Timer>().timerText = Add<Text>("TimerText");
        var ui = holder.AddComponent<UIManager1>();
        holder.AddComponent<AudioSource>();

        var player = New("Player");
        player.tag = "Player";
        player.AddComponent<Collider>();
        player.AddComponent<vThirdPersonController>();
        Add<ArrowLookAt>("PlayerArrow", player.transform);
        manager.player = player.transform;
        manager.mainCam = Add<RCC_Camera>("Camera").gameObject;

        // The instruction dialog starts hidden and carries its own AudioSource. Its children in
        // order are text (0), OK button (1) and story image (2). The same object is also linked as
        // the UI manager's instruction dialog.
        manager.initialInstruction = New("InstructionDialog", null, false);
        manager.initialInstruction.AddComponent<AudioSource>();
        manager.instructionText = Add<Text>("InstructionText", manager.initialInstruction.transform);
        Add<Button>("InstructionOk", manager.initialInstruction.transform);
        Add<Image>("StoryImage", manager.initialInstruction.transform);
        ui.instructionDailog = manager.initialInstruction.transform;

        // Player controls start shown and car controls hidden. The chase car is created inactive,
        // and its waypoints container active.
        manager.playerControlles = New("PlayerControls");
        manager.carControlles = New("CarControls", null, false);
        manager.chaseCar = Add<RCC_AICarController>("ChaseCar", null, false).gameObject;
        manager.chaseObject = Add<RCC_AIWaypointsContainer>("ChaseWaypoints").gameObject;
        var fader = Add<Fader>("Fader");
        // Fader.Update reads fadeImage every frame, so the Image must be linked before the first
        // frame runs. With no fade requested, fadeSpeed is 0 and the alpha stays where the Image
        // starts.
        fader.fadeImage = fader.gameObject.AddComponent<Image>();

        ui.pauseDailog = New("PauseDialog", null, false).transform;
        ui.gameLoseDailog = New("LoseDialog", null, false).transform;
        ui.gameWinDailog = New("WinDialog", null, false).transform;
        ui.nextButton = Add<Button>("Next", ui.gameWinDailog);
        ui.LoadingDailog = New("LoadingDialog", null, false).transform;
        ui.loadingSlider = Add<Slider>("LoadingBar", ui.LoadingDailog);
        ui.initialStory1 = New("Story1", null, false);
        ui.initialStory2 = New("Story2", null, false);
        // Clips are plain objects rather than GameObjects, so they never enter the scene's object
        // list. Only their names tell them apart.
        ui.gameWin = new AudioClip { name = "Win" };
        ui.gameLose = new AudioClip { name = "Lose" };
        ui.stopAudios = new[] { Add<AudioSource>("Music") };

        // Root for the eight levels, each built inactive beneath it.
        manager.levels = New("levels").transform;
        for (int n = 0; n < 8; n++)
            BuildLevel(n, manager);
    }

    /// <summary>Levels 5 to 8 repeat the layouts of levels 1 to 4 elsewhere on the map.</summary>
    static void BuildLevel(int n, GameManager manager)
    {
        // Each level sits 100 units further along x. Its time is 120 + 30 × (n mod 4), so n = 0,
        // 1, 2, 3 give 120, 150, 180 and 210 seconds, and n = 4 gives 120 again.
        var level = Add<LevelStats>("Level" + (n + 1), manager.levels, false);
        var at = level.transform;
        float x = n * 100;
        level.levelTime = 120 + 30 * (n % 4);
        level.levelStoryImage = new Sprite { name = "Story" + (n + 1) };
        level.playerPos = Point("PlayerStart", at, x, 0);
        level.playerCarPos = Point("CarStart", at, x + 5, 0);
        // The level's own car is created inactive with control enabled. It stands 5 units from the
        // player's start, at the same spot as CarEnter.
        level.initialVehicle = Car("Car", at, x, false).transform;
        var objectives = new List<GameObject>();
        // Each layout uses CarEnter. It comes first in the first three layouts and second in the
        // fourth, after TruckClimb.
        var carEnter = Objective<CarEnter>("CarEnter", at, x + 5, 0).gameObject;
        // n mod 4 picks the layout. For example, n = 6 builds the ramp layout at x = 600.
        switch (n % 4)
        {
            case 0:
                level.levelInstruction = "Get in the car and park it at the marked spot.";
                objectives.Add(carEnter);
                objectives.Add(Objective<ParkingScript>("Parking", at, x + 5, 50).gameObject);
                break;
            case 1:
                level.levelInstruction = "Drive to the dealer, then take down his guards.";
                var dropOff = Objective<ParkingScriptDealer>("DropOff", at, x + 50, 0);
                dropOff.playerNewPos = Point("DropPoint", at, x + 55, 0);
                dropOff.newStoryText = "The guards have seen you. Take them down.";
                // The Enemies group starts inactive, so both enemies stay unwoken until the
                // drop-off activates it. They are active themselves, only inactive through their
                // parent.
                var enemies = Point("Enemies", at, x + 60, 20);
                enemies.gameObject.SetActive(false);
                for (int e = 1; e <= 2; e++)
                {
                    var trigger = New("Enemy" + e, enemies).AddComponent<vOnDeadTrigger>();
                    trigger.gameObject.AddComponent<vCharacter>();
                    trigger.clip = new AudioClip { name = "Scream" };
                    trigger.OnDead = new UnityEvent();
                    // Listeners run in the order they were added: a death first advances the
                    // manager's sub-objective, then plays the scream. The lambda captures the
                    // trigger declared inside the loop, so each enemy plays its own clip.
                    trigger.OnDead.AddListener(manager.updateSubObjective);
                    trigger.OnDead.AddListener(() => manager.PlayAudioClip(trigger.clip));
                }
                objectives.AddRange(new[] { carEnter, dropOff.gameObject, enemies.gameObject });
                break;
            case 2:
                level.levelInstruction = "Drive up the ramp, then load the next car too.";
                objectives.Add(carEnter);
                // The two extra cars are parked: active in the scene with control off, at x + 10
                // and x + 15.
                var cars = new[] { Car("Car2", at, x + 10, true).transform, Car("Car3", at, x + 15, true).transform };
                var plank1 = New("Plank1", at);
                var plank2 = New("Plank2", at, false);
                // Both truck loads share the same planks and car array and stand at the same spot.
                // Their slots differ only in z: 5 for the first load and 10 for the second.
                for (int load = 1; load <= 2; load++)
                {
                    var onTruck = Objective<ParkingOnTruck>("TruckLoad" + load, at, x + 30, 0);
                    onTruck.parkOnTrcukPosition = Point("TruckSlot" + load, at, x + 30, load * 5);
                    onTruck.plank1 = plank1;
                    onTruck.plank2 = plank2;
                    onTruck.cars = cars;
                    objectives.Add(onTruck.gameObject);
                }
                break;
            default:
                level.levelInstruction = "Climb onto the truck in 18 seconds, then ram the police truck.";
                // For n = 3, the climb stands at (300, 0, 30) with the base at z = 35, and the
                // chase starts at x = 250. For n = 7 the same points shift to x = 700 and 650.
                var climb = Objective<TruckClimb>("TruckClimb", at, x, 30);
                climb.gameObject.AddComponent<BoxCollider>();
                climb.player = manager.player;
                climb.playerInBasePos = Point("Base", at, x, 35);
                climb.chasePosition = Point("ChaseStart", at, x - 50, 0);
                var collision = Objective<TruckCollision>("TruckCollision", at, x + 80, 0);
                // The police truck is a parked car, so it is active and uncontrolled. It is a
                // child of the collision objective and carries a kinematic Rigidbody.
                collision.policeTruck = Car("PoliceTruck", collision.transform, x + 80, true);
                collision.policeTruck.AddComponent<Rigidbody>().isKinematic = true;
                collision.player = manager.player;
                collision.chaseCar = manager.chaseCar;
                collision.chaseObject = manager.chaseObject;
                objectives.AddRange(new[] { climb.gameObject, carEnter, collision.gameObject });
                break;
        }
        // Array order is the order in which the objectives are listed for the level.
        level.levelObjectives = objectives.ToArray();
    }

    /// <summary>
    /// A car: tag "Player"; child 0 its arrow, child 1 where the driver gets out, child 2 its collider.
    /// A parked car stands in the scene out of control; a level's own car waits inactive for GameManager.
    /// </summary>
    static GameObject Car(string name, Transform parent, float x, bool parked)
    {
        var car = New(name, parent, parked);
        car.tag = "Player";
        // Only a level's own car, created unparked, starts controllable.
        car.AddComponent<RCC_CarControllerV3>().canControl = !parked;
        car.AddComponent<AudioSource>();
        car.AddComponent<CarSound>();
        // The arrow starts inactive. Point and the body collider are active children.
        Add<ArrowLookAt>(name + "Arrow", car.transform, false);
        Point(name + "Exit", car.transform, x, 3);
        Add<BoxCollider>(name + "Body", car.transform).gameObject.tag = "Player";
        return car;
    }

    /// <summary>
    /// Objectives start inactive, placed at ground level (y = 0) at x and z.
    /// </summary>
    static T Objective<T>(string name, Transform level, float x, float z) where T : Component, new()
    {
        var objective = Add<T>(name, level, false);
        objective.transform.position = new Vector3(x, 0, z);
        return objective;
    }

    static Transform Point(string name, Transform parent, float x, float z)
    {
        var point = New(name, parent).transform;
        point.position = new Vector3(x, 0, z);
        return point;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new() =>
        New(name, parent, active).AddComponent<T>();

    static GameObject New(string name, Transform parent = null, bool active = true)
    {
        // The constructor already adds the object to the current scene's list. That is why New can
        // only be used while a scene is being built or is running.
        var o = new GameObject(name);
        o.transform.parent = parent;
        // Deactivating right away means Engine.Load's wake pass skips this object and its
        // children. A later SetActive(true) wakes them.
        if (!active)
            o.SetActive(false);
        return o;
    }
}
