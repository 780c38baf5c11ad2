// Does the Unity host's part for the game's scripts, and no more: it makes the PersistantGameObject, assembles each
// scene's objects in code as the scenes and the inspector do in Unity, runs the frames and reads the player's clicks,
// typing and keys from standard input, one command a line (see README).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    const float FrameTime = 1f / 60f;
    /// <summary>
    /// Set only by the Application.quitting handler below; Main's loop and Command both stop on it,
    /// and Start clears it so the game can be started again in the same process, as each test does.
    /// </summary>
    static bool quit;

    static Program()
    {
        // A static constructor runs once per process, so this handler is added once however many
        // times Start is called.
        Application.quitting += () => quit = true;
    }

    public static void Main()
    {
        Start();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
            Command(line);
    }

    public static void Start()
    {
        quit = false;
        // Made before any scene load and marked kept, so Load's clearing spares it; Load also
        // wakes every script not yet awake, so its GlobalVariableScript gets Awake together with
        // the menu's scripts.
        GameObject persistant = new GameObject("PersistantGameObject");
        persistant.AddComponent<GlobalVariableScript>();
        Object.DontDestroyOnLoad(persistant);
        SceneManager.Register("MenuScene", MenuScene);
        SceneManager.Register("GameScene", GameScene);
        SceneManager.Register("Levels", Levels);
        SceneManager.Register("LeaderBoard", LeaderBoard);
        // Outside a frame the load is immediate, so the menu exists when the following Frame runs
        // Start on its scripts.
        SceneManager.LoadScene("MenuScene");
        Frame();
        Show();
    }

    // Runs one command; false once the game has quit.
    public static bool Command(string line)
    {
        // "type Ada Lovelace" gives the word "type" and the rest "Ada Lovelace" with its space
        // kept; an empty line gives one empty word and is reported as unknown.
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : string.Empty;
        if (words[0] == "click")
        {
            Button button = GameObject.Find(rest)?.GetComponent<Button>();
            if (button == null)
                Console.WriteLine("no button " + rest);
            else
                button.onClick.Invoke();
        }
        else if (words[0] == "type")
        {
            // Only fields in the scene count, and each new object is appended to the scene's list,
            // so the most recently instantiated field is the one typed into.
            InputField field = Object.FindObjectsOfType<InputField>().LastOrDefault();
            if (field == null)
                Console.WriteLine("no input field is open");
            else
            {
                // The setter filters first, so onEndEdit receives the filtered text: "1a2" typed
                // into an IntegerNumber field arrives as "12".
                field.text = rest;
                field.onEndEdit.Invoke(field.text);
            }
        }
        else if (words[0] == "run")
        {
            string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // "run 300 W" gives 300 frames each holding W; since every frame holds the same keys,
            // GetKeyDown sees W on the first of them only, so a second press needs "run 1 W", "run
            // 1", "run 1 W".
            KeyCode[] keys = args.Skip(1).Select(Enum.Parse<KeyCode>).ToArray();
            for (int i = int.Parse(args[0]); i > 0; i--)
                Frame(keys);
        }
        else
            Console.WriteLine("unknown command: " + line);
        // Checked before the extra frame, so after a quit no frame runs and nothing is printed.
        if (quit)
            return false;
        // time goes on after a click or an edit, as in Unity
        if (words[0] != "run")
            Frame();
        Show();
        return true;
    }

    static void Frame(params KeyCode[] keys)
    {
        Input.Hold(keys);
        SceneManager.RunFrame(FrameTime);
    }

    static void Show()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name);
        foreach (Text text in Object.FindObjectsOfType<Text>())
            Console.WriteLine(text.gameObject.name + ": " + text.text);
        foreach (CharacterController player in Object.FindObjectsOfType<CharacterController>())
            Console.WriteLine("player: " + player.transform.localPosition);
    }

    /// <summary>
    /// Each builder only creates objects and fills the scripts' public fields; Load calls it after
    /// clearing the old scene, then wakes the new scripts, and their Start comes with the next
    /// frame.
    /// </summary>
    static void MenuScene()
    {
        new GameObject("Canvas");
        MenuGameManager menu = new GameObject("MenuGameManager").AddComponent<MenuGameManager>();
        menu.StartGameButton = Make<Button>("StartGameButton");
        menu.LevelModeButton = Make<Button>("LevelModeButton");
        menu.InstructionsButton = Make<Button>("InstructionsButton");
        menu.LeaderBoardButton = Make<Button>("LeaderBoardButton");
        menu.ChangeNameButton = Make<Button>("ChangeNameButton");
        menu.LeaveGameButton = Make<Button>("LeaveGameButton");
        menu.PlayerName = Make<Text>("PlayerName");
        // A prefab, so the type command cannot find it until a menu script instantiates it.
        menu.playerInputField = new GameObject("InputField", prefab: true).AddComponent<InputField>();
    }

    static void GameScene()
    {
        InfiniteLevelGenerator level = Player().AddComponent<InfiniteLevelGenerator>();
        level.currentScore = Make<Text>("CurrentScore");
        level.displayChallenge = Make<Text>("DisplayChallenge");
        level.groundBlock = Ground();
        // Marked as triggers, so the player's controller passes through these and sends
        // OnTriggerEnter instead of standing on them.
        level.deathBall = Prefab("FlyingDeathCube", true);
        level.jumpPowerUp = Prefab("JumpPowerUp", true);
    }

    static void Levels()
    {
        LevelGenerator level = Player().AddComponent<LevelGenerator>();
        level.groundBlock = Ground();
        level.deathBall = Prefab("FlyingDeathCube", true);
        level.jumpPowerUp = Prefab("JumpPowerUp", true);
        level.endBlock = Prefab("EndBlock", true);
    }

    static void LeaderBoard()
    {
        LeaderBoardManager board = new GameObject("LeaderBoardManager").AddComponent<LeaderBoardManager>();
        board.ReturnButton = Make<Button>("ReturnButton");
        board.DisplayLeaderboard = Make<Text>("DisplayLeaderboard");
    }

    // A camera and the player at (0,0,0), with its controller and a PlayerManager showing its jumps.
    static GameObject Player()
    {
        Make<Camera>("Main Camera");
        GameObject player = new GameObject("Player");
        player.AddComponent<CharacterController>();
        player.AddComponent<PlayerManager>().jumpText = Make<Text>("JumpText");
        return player;
    }

    static T Make<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    // A blank placeholder kept out of the scene, named as the scripts expect less "(Clone)".
    static Transform Prefab(string name, bool isTrigger)
    {
        GameObject prefab = new GameObject(name, prefab: true);
        prefab.AddComponent<Collider>().isTrigger = isTrigger;
        return prefab.transform;
    }

    // Blocks 5 apart join.
    static Transform Ground()
    {
        Transform ground = Prefab("Ground", false);
        // One high, so a block centred at y -1.5 has its top face at -1, where the 2-high player
        // stands with its centre at 0.
        ground.localScale = new Vector3(4f, 1f, 5f);
        return ground;
    }
}
