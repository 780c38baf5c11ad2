/*
 * Checks the level reader's commands and errors, the leaderboard's ordering, jumps and touches,
 * and the challenge card, each through the same commands and helpers as the job tests. Level files
 * and leaderboards are written into the temporary directory before Start so the game reads them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and error paths that the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void LevelReaderRunsEachCommandOfTheChosenLevelOnly()
    {
        // Levels 1 and 3 hold commands too, and the expected positions below contain none of their
        // 9s or 7s, showing that only level 2 is read.
        File.WriteAllLines("LevelFile.rsc", new[] {
            "#LEVEL - 1", "+e 9,9,9", "",
            "#LEVEL - 2", "! a comment", ">Gamerule Death = -5", ">Gamerule Speed = 7", ">Gamerule Gravity = -20",
            ">Gamerule Fog.Dens = .5", ":let \"z\" 10", ":let \"pair\"", ":blk 2", "+jr 0,0,\"z\"", "+du 1,2,3",
            ":rep 2", "  :exc \"pair\"", ":inc \"z\"", ":inc \"z\" 2", "+f 5,2,3,4,5,6", "+er 0,0,\"z\"",
            "#LEVEL - 3", "+d 7,7,7",
            "#END_OF_FILE", "! empty lines and a last comment are skipped" });
        Start("click LevelModeButton", "type 2");
        Assert.DoesNotContain("Bad file reading", Output);
        Assert.Equal(new[] { new Vector3(0, 0, 10), new Vector3(0, 0, 20) }, Placed("JumpPowerUp(Clone)"));
        Assert.Equal(new[] { new Vector3(1, 2, 13), new Vector3(1, 2, 23) }, Placed("FlyingDeathCube(Clone)"));
        Assert.Equal(new[] { new Vector3(5, 2, 3) }, Placed("EndBlock(Clone)"));
        // The only EndBlock carries a scale of (4,5,6), so its six-number command set a scale as
        // well as a position.
        Assert.Equal(new Vector3(4, 5, 6), GameObject.Find("EndBlock(Clone)").transform.localScale);
        Assert.Equal(new[] { new Vector3(5, 2, 16) }, Placed("Ground(Clone)"));

        LevelGenerator level = Object.FindObjectsOfType<LevelGenerator>().Single();
        // The gamerules are seen through the generator's getters; the fog density was written as
        // ".5".
        Assert.Equal(7f, level.getStartSpeed());
        Assert.Equal(-20f, level.getBaseGravity());
        Assert.Equal(.5f, RenderSettings.fogDensity);
        // with nothing under the start the player falls: below -5 within a second, long before the default -30
        Do("run 60");
        Assert.Equal("MenuScene", Scene);
    }

    [Fact]
    public void LevelNumberThatTheFileLacksPlacesNothingAndThePlayerFallsToTheMenu()
    {
        // Level 9 is absent, so nothing is placed and the player falls with nothing under it.
        Start("click LevelModeButton", "type 9");
        Assert.Empty(Placed("Ground(Clone)"));
        Do("run 200");
        Assert.Equal("MenuScene", Scene);
    }

    [Fact]
    public void LevelReaderCatchesAndPrintsANameNeverBound()
    {
        // The unbound name is printed as an error and the scene still loads.
        File.WriteAllLines("LevelFile.rsc", new[] { "#LEVEL - 1", "+e 0,0,\"never\"", "#END_OF_FILE" });
        Start("click LevelModeButton", "type 1");
        Assert.Equal("Levels", Scene);
        Assert.Contains("Bad file reading in Level Generator", Output);
    }

    [Fact]
    public void UpdateHighscoreKeepsTheLinesInDescendingOrderAndReplacesThePlayersLine()
    {
        File.WriteAllLines("LeaderBoard.txt", new[] { "50:Bob", "20:Ada", "5:Cy" });
        Start("click ChangeNameButton", "type Ada");
        // 30 beats Ada's 20, so her line is replaced in place; 60 then moves her line to the top.
        Global.updateHighscore(30);
        Assert.Equal(new[] { "50:Bob", "30:Ada", "5:Cy" }, LeaderBoardLines);
        Global.updateHighscore(60);
        Assert.Equal(new[] { "60:Ada", "50:Bob", "5:Cy" }, LeaderBoardLines);
    }

    [Fact]
    public void JumpsRunOutInTheAirComeBackOnLandingAndPowerUpsAndDeathCubesActOnTouch()
    {
        // a power-up standing tall across the way, a death cube further on
        File.WriteAllLines("LevelFile.rsc", new[] { "#LEVEL - 1", "+e 0,-1.5,0,4,1,200", "+j 0,0,3,4,100,1", "+d 0,0,70", "#END_OF_FILE" });
        Start("click LevelModeButton", "type 1");
        // Pressed and released frames alternate, giving four fresh presses; the fourth finds no
        // jump left and the count stays at 0.
        Do("run 1 W", "run 1", "run 1 W", "run 1", "run 1 W", "run 1", "run 1 W");
        Assert.Equal("JUMPS: 0", Text("JumpText"));

        // The tall power-up at z 3 is touched within these frames, gives one jump back and is
        // removed.
        Do("run 30");
        Assert.Equal("JUMPS: 1", Text("JumpText"));
        Assert.Empty(Placed("JumpPowerUp(Clone)"));

        Do("run 400");
        // Landed exactly on the ground's top at -1, the player's centre sits at 0 and all three
        // jumps come back.
        Assert.Equal(0f, PlayerAt.y);
        Assert.Equal("JUMPS: 3", Text("JumpText"));

        // The death cube at z 70 is reached and sends the player to the menu.
        Do("run 320");
        Assert.Equal("MenuScene", Scene);
    }

    [Fact]
    public void ChallengeCardListsTheUpcomingChallengeAfterFourteenSeconds()
    {
        string[] names = { "DEATH CUBE WALL", "SHIFTING EARTH", "SLIDING EARTH", "DEEP FOG", "INFINITE MOMENTUM",
                           "SEPARATING EARTH", "MINEFIELD", "HIGH GRAVITY", "SHRUNK EARTH", "SKY WORLD" };
        // 800 frames are about 13.3 seconds, before the card names a challenge; 50 more reach
        // about 14.2.
        Start("click StartGameButton", "run 800");
        Assert.EndsWith("UPCOMING CHALLENGES:", Text("DisplayChallenge"));
        Do("run 50");
        Assert.Equal("GameScene", Scene);
        // The challenge name follows the heading, a newline and two spaces.
        string upcoming = Text("DisplayChallenge").Split("UPCOMING CHALLENGES:\n  ")[1];
        Assert.Contains(upcoming, names);
    }
}
