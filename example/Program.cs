// The start: does the part of Unity and its scene in a console. It builds the objects that the scripts
// look up and wire, plays the frames in real time and takes typed clicks.
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Scene.Build();
Console.WriteLine("Type a card's number to click it, next or retry to press that button, or nothing to look again.");
var clock = Stopwatch.StartNew();
Console.Write(Scene.Screen());
for (string line; (line = Console.ReadLine()) != null; Console.Write(Scene.Screen())) {
    for (var s = clock.Elapsed.TotalSeconds; s > 0; s -= 0.02) {
        Engine.Frame((float)Math.Min(s, 0.02));
    }
    clock.Restart();
    Scene.Press(line.Trim());
}

/// <summary>What the scene holds: the camera with GameController, and the canvas with its children.</summary>
public static class Scene {
    public static GameController gc;
    static GameObject time, next, retry, panel, com;

    static GameObject Make(string name, GameObject parent) {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent?.transform);
        return obj;
    }

    public static void Build() {
        Engine.Clear();
        gc = Make("Main Camera", null).AddComponent<GameController>();
        var canvas = Make("Canvas", null);
        time = Make("time", canvas);
        time.AddComponent<Text>();
        var tc = time.AddComponent<TimeController>();
        Make("Card", canvas);
        next = Make("next", canvas);
        retry = Make("retry", canvas);
        panel = Make("game over", canvas);
        com = Make("completion", canvas);
        panel.SetActive(false);
        com.SetActive(false);
        // The card prefab is kept under a hidden object, so that it is not itself in play.
        var prefabs = Make("prefabs", null);
        prefabs.SetActive(false);
        gc.go = Make("card", prefabs);
        gc.sps = Enumerable.Range(0, 7).Select(i => new Sprite { name = i == 0 ? "back" : "face" + i }).ToArray();
        gc.go.AddComponent<Image>().sprite = gc.sps[0];
        gc.go.AddComponent<CardFlip>();
        gc.canvas = canvas.transform;
        gc.panel = tc.gameover = panel;
        gc.retry = tc.retry = retry;
        gc.com = com;
        tc.gc = gc;
        Engine.Frame(0);
    }

    /// <summary>Clicks a card by its number, or presses next or retry where shown; the panel covers the cards.</summary>
    public static void Press(string line) {
        if (int.TryParse(line, out var n) && !panel.activeSelf) {
            GameObject.Find("card_" + n)?.GetComponent<CardFlip>().Flip();
        }
        if (line == "next" && next.activeSelf || line == "retry" && retry.activeSelf) {
            gc.StartGame();
        }
        Engine.Frame(0);
    }

    public static string Screen() {
        var rows = gc.canvas.Find("Card").GetComponentsInChildren<CardFlip>()
            .Select(c => (c, at: c.GetComponent<RectTransform>().anchoredPosition))
            .GroupBy(c => c.at.y).OrderByDescending(row => row.Key)
            .Select(row => string.Join("  ", row.OrderBy(c => c.at.x).Select(c => c.c.card + ":" + c.c.GetComponent<Image>().sprite.name)));
        var shown = new[] { next, panel, retry, com }.Where(o => o.activeSelf).Select(o => o.name);
        return string.Join("\n", rows.Append(time.activeSelf ? "time " + time.GetComponent<Text>().text : "")
            .Append("shown: " + string.Join(", ", shown))) + "\n> ";
    }
}
