using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

// holds all action of the menu scene
public class MenuGameManager : MonoBehaviour
{
    public Button StartGameButton;
    public Button LevelModeButton;
    public Button InstructionsButton;
    public Button LeaderBoardButton;
    public Button ChangeNameButton;
    public Button LeaveGameButton;

    public Text PlayerName;

    public InputField playerInputField;

    bool awaitingPlayerInput;

    private void Start()
    {
        /// The start of the menu game manager sets up all the on clicks for the buttons and playerName.

        StartGameButton.GetComponent<Button>().onClick.AddListener(() => StartGameClicked());
        LevelModeButton.GetComponent<Button>().onClick.AddListener(() => LevelModeClicked());
        InstructionsButton.GetComponent<Button>().onClick.AddListener(() => InstructionsClicked());
        LeaderBoardButton.GetComponent<Button>().onClick.AddListener(() => LeaderBoardClicked());
        ChangeNameButton.GetComponent<Button>().onClick.AddListener(() => ChangeNameClicked());
        LeaveGameButton.GetComponent<Button>().onClick.AddListener(() => LeaveGameClicked());

        // Bring the playerName
        PlayerName.text = GameObject.Find("PersistantGameObject").GetComponent<GlobalVariableScript>().playerName;

        awaitingPlayerInput = false;
    }

    private void Update()
    {
    }

    // when the start button is clicked
    private void StartGameClicked()
    {
        if (!awaitingPlayerInput)
        {
            SceneManager.LoadScene("GameScene");
        }
    }

    // when the level mode button is clicked
    private void LevelModeClicked()
    {
        if (!awaitingPlayerInput)
        {
            InputField playerChosenLevel = Instantiate(playerInputField);        
            playerChosenLevel.transform.SetParent(GameObject.Find("Canvas").GetComponent<Transform>());
            playerChosenLevel.transform.localPosition = new Vector3(0f,0f,0f); // Setting position to the middle
            playerChosenLevel.transform.localScale = new Vector3(2f,2f,2f); // Setting scale so it is bigger
            playerChosenLevel.contentType = InputField.ContentType.IntegerNumber; // Setting it to only take in int
            playerChosenLevel.onEndEdit.AddListener(
                delegate{if (int.TryParse(playerChosenLevel.text, out int level)) whenCloseLevelInput(level);
                         else SceneManager.LoadScene("MenuScene");}); // no number: back to the menu

             awaitingPlayerInput = true;
        }
        
    }

    private void whenCloseLevelInput(int input) // Modifies what level to go
    {

        GameObject.Find("PersistantGameObject").
        GetComponent<GlobalVariableScript>().whichLevel = input;
        
        SceneManager.LoadScene("Levels");
    }

    // when the instructions button is clicked
    private void InstructionsClicked()
    {
        if (!awaitingPlayerInput)
        {
        }
    }
    // when the leader board button is clicked
    private void LeaderBoardClicked()
    {
        if (!awaitingPlayerInput)
        {
          SceneManager.LoadScene("LeaderBoard");
        }
    }

    // when the change name button is clicked
    private void ChangeNameClicked()
    {
      if (awaitingPlayerInput) return;
      InputField playerChosenName = Instantiate(playerInputField);        
      playerChosenName.transform.SetParent(GameObject.Find("Canvas").GetComponent<Transform>());
      playerChosenName.transform.localPosition = new Vector3(0f,0f,0f); // Setting position to the middle
      playerChosenName.transform.localScale = new Vector3(2f,2f,2f); // Setting scale so it is bigger
      playerChosenName.onEndEdit.AddListener( // Needs a string to be inputted
          delegate{whenCloseNameInput(input: playerChosenName.text);});

      GameObject.Find("PersistantGameObject").
      GetComponent<GlobalVariableScript>().highScore = 0; // Resets highscore

      awaitingPlayerInput = true;
    }

    private void whenCloseNameInput(string input) // When the input is being changed
    {

        GameObject.Find("PersistantGameObject").
        GetComponent<GlobalVariableScript>().
        changeName(newName: input); // Passing a way to set the name
        SceneManager.LoadScene("MenuScene");
    }
    

    // when the leave game button button is clicked
    private void LeaveGameClicked()
    {
        Application.Quit();
    }
}
