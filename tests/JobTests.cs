/*
 * Each test starts the program, drives it with the commands a player would type and checks the
 * scene name, shown texts, the player's position or LeaderBoard.txt in the temporary directory.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// One short test for each job of the game.
public class JobTests : GameTest
{
    [Fact]
    public void StartShowsTheDefaultNameAndMakesTheLeaderBoard()
    {
        Start();
        Assert.Equal("MenuScene", Scene);
        Assert.Equal("Default Name", Text("PlayerName"));
        // Only LevelFile.rsc is copied into the directory, so this file was written by the game
        // during Start.
        Assert.Equal(new[] { "0:Default Name" }, LeaderBoardLines);
    }

    [Fact]
    public void ChangeNameShowsItAddsItAndTakesBackAStoredHighScore()
    {
        System.IO.File.WriteAllLines("LeaderBoard.txt", new[] { "42:Bob", "0:Default Name" });
        Start("click ChangeNameButton", "type Ada");
        Assert.Equal("Ada", Text("PlayerName"));
        Assert.Equal(new[] { "42:Bob", "0:Default Name", "0:Ada" }, LeaderBoardLines);

        Do("click ChangeNameButton", "type Bob");
        Assert.Equal("Bob", Text("PlayerName"));
        // Taking a name already in the file brings back its stored score of 42 and adds no line,
        // so three lines remain.
        Assert.Equal(42, Global.highScore);
        Assert.Equal(3, LeaderBoardLines.Length);
    }

    [Fact]
    public void EndlessRunCountsTheScoreKeepsTheHighScoreAndEndsInTheMenu()
    {
        Start("click StartGameButton");
        Assert.Equal("GameScene", Scene);

        Do("run 300");
        // The score shown is expected to equal the player's z rounded to a whole number after 300
        // frames, five seconds.
        int score = Convert.ToInt32(PlayerAt.z);
        Assert.True(score > 20);
        Assert.Equal("SCORE: " + score + "\nHIGH SCORE: " + score, Text("CurrentScore"));
        Assert.Equal(new[] { score + ":Default Name" }, LeaderBoardLines);

        // Up to sixty seconds, one second per command, stopping once the scene changes; the run
        // must end by itself.
        for (int second = 0; second < 60 && Scene == "GameScene"; second++)
            Do("run 60");
        Assert.Equal("MenuScene", Scene);
    }

    [Fact]
    public void PlayerJumpsMovesSidewaysAndFallsFaster()
    {
        Start("click LevelModeButton", "type 1");
        Assert.Equal("JUMPS: 3", Text("JumpText"));
        Do("run 1 W");
        Assert.Equal("JUMPS: 2", Text("JumpText"));
        Assert.True(PlayerAt.y > 0);
        // The previous frame held W, not UpArrow, so this is a fresh press and jumps again.
        Do("run 1 UpArrow");
        Assert.Equal("JUMPS: 1", Text("JumpText"));

        Do("run 10 A");
        float x = PlayerAt.x;
        Assert.True(x < 0);
        Do("run 30 D");
        Assert.True(PlayerAt.x > x);

        // still rising after the jumps, unless S is held
        Do("run 40 S");
        float y = PlayerAt.y;
        Do("run 5 S");
        Assert.True(PlayerAt.y < y);
    }

    [Fact]
    public void LevelModeBuildsTheChosenLevelAndItsEndOpensTheLeaderBoard()
    {
        Start("click LevelModeButton", "type 1");
        Assert.Equal("Levels", Scene);
        Assert.Equal(Enumerable.Range(0, 16).Select(i => new Vector3(0, -1.5f, 5 * i)), Placed("Ground(Clone)"));
        Assert.Equal(new[] { new Vector3(0, 0, 45) }, Placed("JumpPowerUp(Clone)"));
        Assert.Equal(new[] { new Vector3(3, 1, 40) }, Placed("FlyingDeathCube(Clone)"));
        Assert.Equal(new[] { new Vector3(0, 0, 75) }, Placed("EndBlock(Clone)"));

        // 900 frames of 1/60 second are fifteen seconds.
        Do("run 900");
        Assert.Equal("LeaderBoard", Scene);
    }

    [Fact]
    public void LeaderBoardListsTheFileAndReturnsToTheMenu()
    {
        System.IO.File.WriteAllLines("LeaderBoard.txt", new[] { "7:Bob", "0:Default Name" });
        Start("click LeaderBoardButton");
        Assert.Equal("LeaderBoard", Scene);
        Assert.Equal("7:Bob\n0:Default Name\n", Text("DisplayLeaderboard"));

        Do("click ReturnButton");
        Assert.Equal("MenuScene", Scene);
    }

    [Fact]
    public void LeaveGameEndsTheProgram()
    {
        Start();
        // Command returns false once the game has quit.
        Assert.False(Do("click LeaveGameButton"));
    }
}
