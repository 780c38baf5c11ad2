/*
 * Builds a fixed level from a script file. Awake reads the file named by the persistent
 * GlobalVariableScript and runs only the commands that follow the header numbered whichLevel. The
 * nested Rsc class parses one command per instance, recursively reading the commands that :rep,
 * :blk and command-form :let take in. exc() carries a command out, placing prefabs around the
 * lastLoad cursor or changing game rules. Named values and command bindings live in the static
 * BindingList, which Awake resets before reading.
 */
using UnityEngine;
using System;
using System.IO;

public class LevelGenerator : MonoBehaviour {

    public Color defaultFogColor;
    /// <summary>
    /// Player y below which the run ends; -30 unless a Death gamerule changes it.
    /// </summary>
    float  deathMark;
    float  startSpeed;
    float  baseGravity;
    /// <summary>
    /// Placement cursor shared by all '+' commands: the relative and absolute forms move it, the
    /// 'u' form only reads it.
    /// </summary>
    Vector3 lastLoad;

    public Transform groundBlock;
    public Transform deathBall;
    public Transform jumpPowerUp;
    public Transform endBlock;

    void Awake  () {
        lastLoad = new Vector3(0,0,0);
        string path = ((GlobalVariableScript) GameObject.Find("PersistantGameObject").GetComponent("GlobalVariableScript")).pathToLevels;
        int level2read = ((GlobalVariableScript) GameObject.Find("PersistantGameObject").GetComponent("GlobalVariableScript")).whichLevel;
        deathMark = -30f;
        baseGravity = -9.8f;
        startSpeed = 5f;
        Camera.main.backgroundColor = defaultFogColor;
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.ExponentialSquared;
        RenderSettings.fogColor = defaultFogColor;
        RenderSettings.fogDensity = .03f;
        
        // A static field outlives scene loads, so bindings from an earlier level are cleared
        // before parsing.
        Rsc.bindings = new Rsc.BindingList();
        try 
        {            
            // Despite its name, true means the chosen level's commands are being run. Every
            // top-level command, with any lines it nests, is parsed in full even when it is
            // skipped.
            bool doNotRead = false;
            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream){
                    Rsc reader = new Rsc(sr, this);

                    // Any '#' line, the end marker included, stops execution. The matching header
                    // switches it on only after the check, so the header itself is not run.
                    // Example: whichLevel 2 runs everything from header 2 up to the next '#' line.
                    if (reader.LevelBorder() > -1)
                        doNotRead = false;
                    if (doNotRead)
                        reader.exc();
                    if (reader.LevelBorder() == level2read)
                        doNotRead = true;
                }
            }
        }
        catch (Exception e)
        {
            // An exception anywhere stops reading the rest of the file. Objects already placed
            // stay in the scene.
            print("Bad file reading in Level Generator: "+e);
        }

    }

    void Update () {
        if (transform.localPosition.y < deathMark)
        {
            killPlayer();
        }
    }

    void OnTriggerEnter(Collider other) 
    {
        if(other.transform.gameObject.name == "FlyingDeathCube(Clone)")
        {
            killPlayer();
        }
        if(other.transform.gameObject.name == "JumpPowerUp(Clone)")
        {
            ((PlayerManager) GetComponent("PlayerManager")).giveExtraJump();
            Destroy(other.transform.gameObject);
        }

        // Reaching the end block opens the leaderboard scene instead of the menu.
        if(other.transform.gameObject.name == "EndBlock(Clone)")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("LeaderBoard");
        }


    }
    void killPlayer()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("MenuScene");
    }

    public float getStartSpeed (){
        return startSpeed;
    }
    public float getBaseGravity (){
        return baseGravity;
    }

    /// <summary>
    /// One parsed script command; codeBlock holds the nested commands owned by a :rep or :blk.
    /// </summary>
    class Rsc {

        /* Rsc commands:
         * "!...": Comment line, skipped, as are empty lines.
         * "#END_OF_FILE": End marker, also read at the end of the file. Any other line starting with '#' starts a level whose number begins at column 9.
         * ":rep N": Repeats the next command N times.
         * ":blk N": Groups the next N commands into one code block.
         * ":let "name" value": Binds a value to a name; without a value, the next command is bound instead.
         * ":exc "name"": Runs the command bound to name.
         * ":inc "name" M": Increases the value bound to name by M, or by 1 if M is omitted.
         * ">Gamerule ...": Sets Death, Speed, Gravity or Fog.Dens.
         * "+[edjf][ru]? x,y,z[,sx,sy,sz]": Places a ground block, death ball, jump power-up or end block.
         *   'r' moves the load point by x,y,z, 'u' offsets from it without moving it, otherwise the position is absolute.
         * Values are either raw numbers or quoted binding names, resolved by parseVal.
         */
    
        string command;
        Rsc[] codeBlock;
        LevelGenerator levGen;
        public static BindingList bindings;

        public Rsc (System.IO.StreamReader sr, LevelGenerator outer){
            levGen = outer;
            do {
                // At end of stream ReadLine gives null, which becomes the end marker, so Awake
                // sees a border and its loop stops. Leading spaces are trimmed, and blank and '!'
                // lines are skipped.
                command = sr.ReadLine() ?? "#END_OF_FILE";
                while (command.Length > 0 && command[0] == ' ')
                    command = command.Substring(1);
            } while (command.Length == 0 || command[0]=='!');
            if (command[0]==':'){
                // Keywords are the three letters after ':', and arguments start at index 5, after
                // one separating space.
                if (command.Substring(1,3).Equals("rep")){
                    codeBlock = new Rsc[1];
                    // The repeat count is kept as text and read at each exc, so a quoted binding
                    // supplies its value at run time.
                    codeBlock[0] = new Rsc(sr, levGen);
                } else if (command.Substring(1,3).Equals("blk")){
                    // The block size is resolved now, at parse time, because it decides how many
                    // following commands are read.
                    codeBlock = new Rsc[Convert.ToInt32(parseVal(command.Substring(5)))];
                    for (int i = 0; i < codeBlock.Length; i ++){
                        codeBlock[i] = new Rsc(sr, levGen);
                    }
                } else if (command.Substring(1,3).Equals("let")){
                    // Command bindings are stored while parsing, so their bodies exist before any
                    // :exc runs. Value bindings are left for exc.
                    Binding next = new Binding(command.Substring(5), sr,outer);
                    if (next.func) 
                        bindings.addToBindingList(next);
                }
            }
        }
        public int LevelBorder () {
            // The header number is parsed from index 9 on. The end marker counts as 0 and any
            // non-'#' command as -1.
            if (command[0] == '#')
                if (command.Equals("#END_OF_FILE"))
                    return 0;
                else
                    return Convert.ToInt32(command.Substring(9));
            else
                return -1;
        }

        public void exc () {
            if (command[0] == ':'){
                if (command.Substring(1,3).Equals("rep")){
                    // Counts down from the parsed count, so zero or a negative count runs nothing.
                    for (int i = Convert.ToInt32(parseVal(command.Substring(5))); i > 0; i --){
                        codeBlock[0].exc();
                    }
                } else if (command.Substring(1,3).Equals("blk")){
                    for (int i = 0; i < codeBlock.Length; i ++){
                        codeBlock[i].exc();
                    }
                } else if (command.Substring(1,3).Equals("let")){
                    // A value :let is evaluated again on every run, so one inside a :rep resets
                    // each pass. Command lets were stored at parse time and are ignored here.
                    Binding next = new Binding(command.Substring(5));
                    if (! next.func) 
                        bindings.addToBindingList(next);
                } else if (command.Substring(1,3).Equals("exc")) {
                    bindings.getRsc(command.Substring(5)).exc();
                } else if (command.Substring(1,3).Equals("inc")) {
                    // ':inc "n"' adds 1 and ':inc "n" 2.5' adds 2.5; the amount may itself be a
                    // quoted name.
                    string[] param = command.Substring(5).Split(' ');
                    if (param.Length == 1)
                        bindings.incVal(param[0],1f);
                    else
                        bindings.incVal(param[0],parseVal(param[1]));
                }
            } else if (command[0] == '>') {
                // Values sit at fixed indices, three characters past each keyword: "Death" and
                // "Speed" end at index 14 so the value starts at 18, Gravity's at 20, Fog.Dens's
                // at 21.
                if (command.Substring(1,8).Equals("Gamerule")) {
                    if (command.Substring(10,5).Equals("Death")) {
                        levGen.deathMark = parseVal(command.Substring(18));
                    } else if (command.Substring(10,5).Equals("Speed")) {
                        levGen.startSpeed = parseVal(command.Substring(18));
                    } else if (command.Substring(10,7).Equals("Gravity")) {
                        levGen.baseGravity = parseVal(command.Substring(20));
                    } else if (command.Substring(10,8).Equals("Fog.Dens")) {
                        // Fog density takes effect at once; the other rules set fields read by
                        // Update and the getters.
                        RenderSettings.fogDensity = parseVal(command.Substring(21));
                    }
                }
            } else if (command[0] == '+') {
                Transform obj = null;
                if (command[1] == 'e'){
                    obj = Instantiate(levGen.groundBlock);
                } else if (command[1] == 'd'){
                    obj = Instantiate(levGen.deathBall);
                } else if (command[1] == 'j'){
                    obj = Instantiate(levGen.jumpPowerUp);
                } else if (command[1] == 'f'){
                    obj = Instantiate(levGen.endBlock);
                } else 
                    print("Error, Null instantiation");

                string[] pos;
                // The third character picks the mode, and coordinates start at index 4 for 'r'/'u'
                // and at 3 otherwise. Example: "+er 0,0,5" moves the cursor 5 along z and puts a
                // ground block there.
                if (command[2] == 'r'){
                    pos = command.Substring(4).Split(',');
                    levGen.lastLoad.x += parseVal(pos[0]);
                    levGen.lastLoad.y += parseVal(pos[1]);
                    levGen.lastLoad.z += parseVal(pos[2]);
                    obj.localPosition = levGen.lastLoad;

                } else if (command[2] == 'u') {
                    pos = command.Substring(4).Split(',');
                    float x = levGen.lastLoad.x + parseVal(pos[0]);
                    float y = levGen.lastLoad.y + parseVal(pos[1]);
                    float z = levGen.lastLoad.z + parseVal(pos[2]);
                    obj.localPosition = new Vector3(x,y,z);

                } else {
                    pos = command.Substring(3).Split(',');
                    levGen.lastLoad.x = parseVal(pos[0]);
                    levGen.lastLoad.y = parseVal(pos[1]);
                    levGen.lastLoad.z = parseVal(pos[2]);
                    obj.localPosition = levGen.lastLoad;
                }

                // Six components also set the scale from the last three; with three, the prefab
                // keeps its own scale.
                if (pos.Length == 6) {
                    obj.localScale = new Vector3(parseVal(pos[3]),parseVal(pos[4]),parseVal(pos[5]));
                }
            } else 
                print("Error, ImproperSyntax");
        }

        public static float parseVal (string Substring){
            // Text starting with a quote must be a bound name exactly, quotes included; anything
            // else is parsed as a number.
            if (Substring[0] == '\"')
                return bindings.getVal(Substring);
            return (float)System.Convert.ToDouble(Substring);
        }

        public class Binding {
            public string name;
            public bool func;
            public Rsc command;
            public float value;

            public Binding(string line, System.IO.StreamReader sr, LevelGenerator outer) {
                // Copies from the opening quote up to the closing quote, so stored names keep both
                // quotes, matching what parseVal and :exc pass in.
                name = string.Empty + line[0];
                line = line.Substring(1);
                while (line[0] != '\"') { 
                    name += line[0];
                    line = line.Substring(1);
                }
                name += line[0];

                // After the loop, line starts at the closing quote, so more than 2 characters
                // means a value follows: '"x" 5' leaves '" 5'. A bare name takes the next command
                // as its body.
                if (line.Length > 2) {
                    func = false;
                } else {
                    command = new Rsc(sr,outer);
                    func = true;
                }
            }

            public Binding (string line) {
                name = string.Empty + line[0];
                line = line.Substring(1);
                while (line[0] != '\"') { 
                    name += line[0];
                    line = line.Substring(1);
                }
                name += line[0];

                if (line.Length > 2) {
                    // The value text starts two characters past the closing quote, after one
                    // separator.
                    value = Rsc.parseVal(line.Substring(2));
                    func = false;
                } else {
                    func = true;
                }
            }

            public void increment(float a){
                value += a;
            }
        }

        public class BindingList {
            private Binding node;
            private BindingList rest;

            public BindingList () {
                node = null;
                rest = null;
            }

            /// <summary>
            /// An existing name is replaced in place, so a repeated :let overwrites it; a new name
            /// is appended at the end.
            /// </summary>
            public void addToBindingList (Binding next){
                if (node == null){
                    node = next;
                } else if (node.name.Equals(next.name)) {
                    node = next;
                } else {
                    if (rest == null){
                        rest = new BindingList();
                        rest.addToBindingList(next);
                    } else
                        rest.addToBindingList(next);
                }
            }

            public Rsc getRsc (string name) {
                // Lookups recurse down the list comparing whole names. An unknown name reaches a
                // null rest and throws, which Awake's catch reports.
                if (node.name.Equals(name)) {
                    return node.command;
                } else {
                   return rest.getRsc(name);
                }
            }

            public float getVal (string name) {
                if (node.name.Equals(name)) {
                    return node.value;
                } else {
                    return rest.getVal(name);
                }
            }

            public void incVal (string name, float a) {
                if (node.name.Equals(name)) {
                    node.increment(a);
                } else {
                    rest.incVal(name, a);
                }
            }
        }
    }



}
