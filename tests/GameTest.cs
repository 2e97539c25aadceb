using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh: a new engine, its own PlayerPrefs file (preset in key/value pairs), the menu
// scene from the host; then the host's commands. A script exception (logged by the engine or host) or a command the
// host refuses (written to output) fails the test.
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    readonly StringWriter errors = new StringWriter();
    string prefsFile;

    protected void Start(params object[] prefs)
    {
        Engine.Reset();
        // The game's own static flags, off as in a program just started.
        GameManager.gameRunning = Onboarding.running = false;
        Screen.width = 1920;
        Screen.height = 1080;
        if (prefsFile != null) File.Delete(prefsFile);
        PlayerPrefs.path = prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
        Console.SetOut(TextWriter.Null);
        Console.SetError(errors);
        GameHost.Setup();
    }

    // Level n started from its card (selected at start through LevelIndex), tutorial done, then the 2 s in which
    // Ball.KeepStatic holds the balls.
    protected void Play(int level, params object[] prefs)
    {
        Start(new object[] { "TutorialDone", 1, "ReachedLevel", Math.Max(1, level - 1), "LevelIndex", level - 1 }.Concat(prefs).ToArray());
        Run("click Card" + level, "wait 2");
    }

    protected void Run(params string[] commands)
    {
        foreach (string c in commands) GameHost.Execute(c, output);
    }

    protected void Shoot(float wait = 4) => Run("press PowerSlider 99 453", "move 99 320", "release", "wait " + wait);

    protected static GameObject Obj(string name)
        => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy) ?? Engine.objects.First(g => g.name == name);

    protected static GameObject Obj(string name, string under)
        => Obj(under).GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    protected static T Find<T>(string name) where T : Component => Obj(name).GetComponent<T>();

    protected static string Text(string name) => Find<TextMeshProUGUI>(name).text;

    protected static string Text(string name, string under) => Obj(name, under).GetComponent<TextMeshProUGUI>().text;

    protected static string Sprite(string name) => (Find<Image>(name)?.sprite ?? Find<SpriteRenderer>(name).sprite)?.name;

    protected static bool Shown(string name, string key = "Visible") => Find<Animator>(name).GetBool(key);

    protected static int Pref(string key, int otherwise = 0) => PlayerPrefs.GetInt(key, otherwise);

    protected static void Near(float expected, float actual, float within = 0.02f) => Assert.InRange(actual, expected - within, expected + within);

    protected static void Near(Vector3 expected, Vector3 actual, float within = 0.02f)
        => Assert.True((expected - actual).magnitude <= within, "expected " + expected + ", got " + actual);

    protected static void At(string name, float x, float y) => Near(new Vector3(x, y, 0), Obj(name).transform.position);

    protected static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

    public void Dispose()
    {
        File.Delete(prefsFile);
        Assert.True(errors.ToString() + output == "", errors.ToString() + output);
    }
}
