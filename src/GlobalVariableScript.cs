/*
 * Keeps player-wide state (name, current high score, level choice, file paths) on an object that
 * survives scene loads, and stores the leaderboard as a text file of "score:name" lines. Awake
 * creates that file with one zero entry if it is missing. changeName then loads a known name's
 * score or appends a new zero entry. updateHighscore rewrites the whole file with the player's new
 * score put in order.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class GlobalVariableScript : MonoBehaviour {

    /// <summary>
    /// Used with a Split count of 2, so a name that itself contains ':' stays whole in the second
    /// part.
    /// </summary>
    char[] splitChar;
    public int highScore;
    public string playerName;
    public string pathToLeaderBoard;
    public string pathToLevels;
    public int whichLevel;

    void Awake () {
        splitChar = new char[1];
        splitChar[0] = ':';
        highScore = 0;
        playerName = "Default Name";
        pathToLevels = "LevelFile.rsc";
        whichLevel = 1;
        // Keeps this object alive across scene changes, so the fields set here stay readable
        // later.
        DontDestroyOnLoad(this);
        pathToLeaderBoard = "LeaderBoard.txt";
        if (File.Exists (pathToLeaderBoard) == false) {
            using (StreamWriter sw = new StreamWriter(pathToLeaderBoard))
            {
                sw.WriteLine("0:"+playerName);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void changeName(string newName)
    {
        bool change = false;
        int lineCounter = 0;
        using (StreamReader sr = new StreamReader(pathToLeaderBoard)){
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                lineCounter += 1;

                string[] entry = line.Split(splitChar,2);
                // Every line is checked with no early exit, so if a name appears twice the last
                // matching line's score wins.
                if (entry[1].Equals(newName))
                {
                    change = true;
                    highScore = System.Convert.ToInt32(entry[0]);
                    playerName = newName;
                }
            }
        }

        if (!change)
        {
            using (StreamWriter sw = new StreamWriter(pathToLeaderBoard, true))
            {
                sw.WriteLine("0:"+newName);
            }
            highScore = 0;
            playerName = newName;
        }

    }

    public void changeHighscore(int newHigh){
        highScore = newHigh;
    }

    public void updateHighscore(int newHigh){
        highScore = newHigh;
        ArrayList entryList = new ArrayList();
        using (StreamReader sr = new StreamReader(pathToLeaderBoard)){
            string line;
            bool needsInsert = true;

            while ((line = sr.ReadLine()) != null)
            {
                string[] entry = line.Split(splitChar,2);
                // The new entry goes before the first line scoring below newHigh, or at the end if
                // none does. Example: "50:A","20:B" with playerName B and newHigh 30 becomes
                // "50:A","30:B": 50 is kept, 30:B is inserted before 20:B, and 20:B is dropped by
                // the name check below.
                if (System.Convert.ToInt32(entry[0])<newHigh){
                    if (needsInsert){
                        needsInsert = false;
                        entryList.Add(highScore + ":" + playerName);
                    }
                }
                // Every older line for this player is dropped whatever its score, so the player
                // ends with exactly one line.
                if (! entry[1].Equals(playerName)){
                    entryList.Add(line);
                }
            }
            if (needsInsert){
                entryList.Add(highScore + ":" + playerName);
            }
        }
        // Opening without append truncates the file, so it ends up holding only the rebuilt list.
        using (StreamWriter sw = new StreamWriter(pathToLeaderBoard))
        {
            foreach (object entryLine in entryList){
                sw.WriteLine(entryLine);
            }
        }
    }
}
