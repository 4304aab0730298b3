// The host's part of Unity: builds in code the one scene that the scripts need, then runs a frame for
// each command read from standard input (tap NAME, wait SECONDS) and prints the screen after it.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WindowsPowerFunctions;

/// <summary>
/// Main fills Engine.Objects, the one list that every later step searches by name, and it does so
/// in a fixed order. First, reflection over the three behaviours creates or reuses one object for
/// each public or [SerializeField] field typed GameObject or Component. Then the URLs, camera,
/// Debug_open box, parent links, dialogue text and listeners are set, and the objects are spread
/// along x. Only then does the first frame run Start, so Start sees a finished scene.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var canvas = new GameObject("Canvas");
        var main = canvas.AddComponent<script>();
        foreach (var behaviour in new MonoBehaviour[] { main, canvas.AddComponent<close_button>(), canvas.AddComponent<Example>() })
        {
            foreach (var field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var component = field.FieldType.IsSubclassOf(typeof(Component));
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && (component || field.FieldType == typeof(GameObject)))
                {
                    // Names are looked up before an object is created, so same-named fields in
                    // different behaviours share one object. A component field gets that object's
                    // first component of its type, added only when none is there.
                    var scene = Find(field.Name) ?? new GameObject(field.Name);
                    field.SetValue(behaviour, component ? scene.GetComponent(field.FieldType) ?? scene.AddComponent(field.FieldType) : scene);
                }
            }
        }
        // Two arguments are required; with fewer, this throws before any frame or screen.
        main.UrlRoom1 = args[0];
        main.UrlRoom2 = args[1];
        new GameObject("Main Camera").AddComponent<Camera>();
        // Debug_open must exist before the Parent call below, or Find gives null there and the
        // assignment throws. Its unit box is what a tap at its position hits.
        new GameObject("Debug_open").AddComponent<BoxCollider>();
        Parent("barre", "Debug_open");
        Parent("text_resultat_connection", "Text_result_internet", "Text_result_media", "Text_result_ports");
        Parent("cadre_speedconnection_download", "Text_download");
        Parent("cadre_speedconnection_upload", "Text_upload");
        Parent("ConfirmationDialogueParent", "YesButton", "NoButton", "warningText");
        Find("ConfirmationDialogueParent").SetActive(false);
        Find("warningText").GetComponent<Text>().text = "Do you really want to {0}?";
        OnClick("bouton_go_room_1", main.Open_room_1, main.desactivation_choix_rooms);
        OnClick("bouton_go_room_2", main.Open_room_2, main.desactivation_choix_rooms);
        OnClick("bouton_go_debug", main.Open_debug);
        OnClick("bouton_close_debug", main.Close_App);
        OnClick("bouton_test_connection", main.Test_connection);
        OnClick("bouton_test_speed", main.Test_speed);
        OnClick("bouton_reload_app", main.Reload_App);
        // A spacing of 10 keeps each unit box apart: a tap at object 3's point (30, 0) falls
        // within half a unit only of object 3.
        for (var i = 0; i < Engine.Objects.Count; i++)
        {
            Engine.Objects[i].transform.position = new Vector3(i * 10, 0, 0);
        }

        Engine.Frame();
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            var words = line.Split(' ', 2);
            if (words[0] == "tap")
            {
                var target = Find(words[1]);
                if (target == null)
                {
                    Console.WriteLine(words[1] + " is not in the scene");
                    continue;
                }
                // The touch lasts only this frame. The button's listeners run after it, and only
                // when the object is active up its parent chain; an exception is printed and the
                // loop goes on.
                Engine.Frame(new Touch { position = target.transform.position });
                var button = target.GetComponent<Button>();
                if (button != null && target.activeInHierarchy)
                {
                    Engine.Log(button.onClick.Invoke);
                }
            }
            else if (words[0] == "wait")
            {
                // Invariant culture makes "0.5" parse the same on any system. Frames run about
                // every 50 ms on the real clock, so "wait 4" gives near 80 frames, enough for a
                // WaitForSeconds to end.
                var end = DateTime.Now.AddSeconds(double.Parse(words[1], CultureInfo.InvariantCulture));
                while (DateTime.Now < end)
                {
                    Engine.Frame();
                    Thread.Sleep(50);
                }
            }
            else
            {
                Console.WriteLine("unknown command: " + line);
            }
            PrintScreen();
        }
    }

    private static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(o => o.name == name);
    }

    private static void Parent(string parent, params string[] children)
    {
        foreach (var child in children)
        {
            Find(child).transform.parent = Find(parent).transform;
        }
    }

    private static void OnClick(string name, params UnityAction[] calls)
    {
        var button = Find(name).AddComponent<Button>();
        foreach (var call in calls)
        {
            button.onClick.AddListener(call);
        }
    }

    private static void PrintScreen()
    {
        foreach (var shown in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var label = shown.GetComponent<Graphic>();
            var text = label is TMP_Text tmp ? tmp.text : (label as Text)?.text;
            Console.WriteLine(label == null ? "  " + shown.name : $"  {shown.name} \"{text}\" {label.color}");
        }
    }
}
