/*
 * Gives each game test its own temporary working directory with a fresh LevelFile.rsc, captures
 * the console, and offers helpers that drive Program and read the scene. The constructor sets up
 * directory and output and drops the kept object an earlier test left; Dispose restores both and
 * deletes the directory. A test calls Start before Do, as Do needs the scene Program.Start loads.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as example/ joins it, in a temporary working directory holding a copy of LevelFile.rsc.
public abstract class GameTest : IDisposable
{
    readonly string home = Directory.GetCurrentDirectory();
    readonly string dir = Directory.CreateTempSubdirectory().FullName;
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        File.Copy(Path.Combine(AppContext.BaseDirectory, "LevelFile.rsc"), Path.Combine(dir, "LevelFile.rsc"));
        Directory.SetCurrentDirectory(dir);
        Console.SetOut(output);
        // The object list is static and the persistent object survives every load, so without this
        // Find would return the earlier test's copy.
        GameObject earlier = GameObject.Find("PersistantGameObject");
        if (earlier != null)
            Object.Destroy(earlier);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.SetCurrentDirectory(home);
        Directory.Delete(dir, true);
    }

    protected string Output => output.ToString();
    protected static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Single throws unless exactly one player exists, so this works only in the game and level
    /// scenes.
    /// </summary>
    protected static Vector3 PlayerAt => Object.FindObjectsOfType<CharacterController>().Single().transform.localPosition;
    protected static GlobalVariableScript Global => GameObject.Find("PersistantGameObject").GetComponent<GlobalVariableScript>();
    protected static string[] LeaderBoardLines => File.ReadAllLines("LeaderBoard.txt");

    protected static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    protected static Vector3[] Placed(string name) =>
        Object.FindObjectsOfType<Collider>().Where(c => c.gameObject.name == name).Select(c => c.transform.localPosition).ToArray();

    // Runs the example's commands; false once the game has quit.
    protected static bool Do(params string[] commands) => commands.Select(Program.Command).ToArray().Last();

    protected static void Start(params string[] commands)
    {
        Program.Start();
        if (commands.Length > 0)
            Do(commands);
    }
}
