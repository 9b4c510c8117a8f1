/*
 * Base class for the game tests. Tests drive the game through Start, Click and the find helpers,
 * and check what it printed through Output and Count. Private fields and methods are reached by
 * reflection through Get, Set and Call, which search base classes too. Tests must not run in
 * parallel, since the engine is reset through static calls and console output and environment
 * variables are shared by the whole process.
 */
global using HedgehogTeam.EasyTouch;
global using Qarth;
global using SydaTia.Game;
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
global using System.Reflection;
global using System.Text.RegularExpressions;
global using System;
global using UnityEngine.UI;
global using UnityEngine;
global using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests;

// Each test starts the engine afresh with an empty data folder and reads what the game prints.
public abstract class GameTest : IDisposable
{
    private readonly StringWriter m_Out = new StringWriter();
    private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // Setting GAME_NO_ADS to null removes it, so no earlier value carries into this test.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_Dir);
        Environment.SetEnvironmentVariable("GAME_NO_ADS", null);
        Console.SetOut(m_Out);
        Engine.Reset();
    }

    public void Dispose()
    {
        // The engine is reset before the folder is deleted recursively, along with any saves the
        // test wrote.
        Engine.Reset();
        if (Directory.Exists(m_Dir)) Directory.Delete(m_Dir, true);
    }

    protected const string NoAd = "[msg] No ad is ready, try again later";

    protected string Output => m_Out.ToString();

    /// <summary>
    /// The text is escaped, so brackets in messages such as "[ad] ..." match literally.
    /// </summary>
    protected int Count(string text) => Regex.Matches(Output, Regex.Escape(text)).Count;

    protected static GameData Data => DataClassHandler<GameData>.data;

    // The first scene's object, as the host makes it, and one frame.
    protected static void Start(bool organic = false)
    {
        // The organic flag is set before the first frame runs, so the game sees it from the start.
        new GameObject("GameplayMgr").AddComponent<GameplayMgr>().m_IsOrganic = organic;
        Engine.RunFrame();
    }

    protected static void Restart()
    {
        // Quitting before the reset lets the game save on quit, which the reload in Start then
        // reads.
        Engine.Quit();
        Engine.Reset();
        Start();
    }

    // A touch and a press of the first pressable button at PATH, then a frame.
    protected static void Click(string path)
    {
        // Only an active, enabled, interactable button is taken. First throws if the path has
        // none, which fails the test.
        var button = Engine.FindAll(path).Select(g => g.GetComponent<Button>()).First(b => b != null && b.isPressable);
        EasyTouch.Touch();
        button.Press();
        Engine.RunFrame();
    }

    protected static bool IsShown(string path) => GameObject.Find(path) != null;

    /// <summary>
    /// Open panels are found as children of UIMgr named after their UIID.
    /// </summary>
    protected static bool IsOpen(UIID id) => IsShown("UIMgr/" + id);

    protected static T Find<T>(string path) => GameObject.Find(path).GetComponent<T>();

    protected static string TextAt(string path) => Find<Text>(path).text;

    protected static T Panel<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    // The active tiles under the list parent, in order.
    protected static List<ListItemBase> Tiles(string parent)
    {
        var t = GameObject.Find(parent).transform;
        // Children are taken by index, so the list follows sibling order; inactive children are
        // skipped.
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf)
            .Select(c => c.GetComponent<ListItemBase>()).ToList();
    }

    protected static List<int> Ids(ItemContentDate content, ItemAreaType area)
    {
        return content.GetListItemContent(area).Select(i => i.ItemId).ToList();
    }

    private static FieldInfo Field(Type type, string name)
    {
        // The walk goes up through base classes because GetField with NonPublic does not return a
        // base class's private fields.
        for (; type != null; type = type.BaseType)
        {
            var f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        throw new MissingFieldException(name);
    }

    protected static T Get<T>(object o, string field) => (T)Field(o.GetType(), field).GetValue(o);

    protected static void Set(object o, string field, object value) => Field(o.GetType(), field).SetValue(o, value);

    protected static object Call(object o, string method, params object[] args)
    {
        try
        {
            // Reflection wraps a method's exception in TargetInvocationException, so the inner one
            // is thrown for the test to see the game's own error.
            return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(o, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    /// <summary>
    /// StampIn gives the timestamp that many seconds from now; StampIn(0) is the present, which
    /// ends a cooldown.
    /// </summary>
    protected static string StampIn(int seconds) => GameExtensions.GetTimeStampAfterSec(GameExtensions.GetTimeStamp(), seconds);
}
