using UnityEngine;
using System;
using System.IO;

using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class LeaderBoardManager : MonoBehaviour {
	public Button ReturnButton;
	public Text DisplayLeaderboard;
	// Use this for initialization
	void Start () {
		string path = ((GlobalVariableScript) GameObject.Find("PersistantGameObject").GetComponent("GlobalVariableScript")).pathToLeaderBoard;
		ReturnButton.GetComponent<Button>().onClick.AddListener(() =>{ReturnToMenu();});
        try{
            string toPrint = string.Empty;
            using (StreamReader sr = new StreamReader(path)){
                string line;
                // Read and display lines from the file until the end of
                // the file is reached.
                while ((line = sr.ReadLine()) != null)
                {
                    toPrint = toPrint + line;
                    toPrint = toPrint + "\n";
                }
            }
            DisplayLeaderboard.text = toPrint;
        } catch (Exception e) {
            print("Bad file reading in Leaderboard: "+e);
        }
	}
	void ReturnToMenu ()
    {
        SceneManager.LoadScene("MenuScene");
    }

	// Update is called once per frame
	void Update ()
    {
	}
}
