/*
 * Plays the game end to end through Host: each test makes a Host, which builds the game scene and
 * runs Awake and Start, issues commands through Do, and checks the strings Look returns for named
 * objects. Do runs one frame for every command except wait, which runs fifty frames a second, so
 * most expected numbers are counts of 0.02 s frames. Search and Ready chain the contact, E key,
 * part and C key commands that searching and collecting need. SetSlots writes the three high-score
 * entries straight into the file-backed PlayerPrefs, which outlast a test, so score tests set all
 * three before playing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test plays the game through the example's own scene, commands and frame loop, on a freshly
/// built scene, and reads what the player would see. The scripts keep static state, so the tests of
/// this one class run one at a time.
/// </summary>
public class GameTests
{
    [Fact]
    public void StartShowsTheIntroHintUntilC()
    {
        // The constructor runs no frame, so the intro hint is read as Start left it.
        Host host = new Host();
        Assert.StartsWith("You fell into the Haunted Sewer!", host.Look("hintText"));
        Assert.StartsWith("hidden", host.Look("gameWinPanel"));
        Assert.StartsWith("hidden", host.Look("pauseMenuPanel"));
        host.Do("key c");
        Assert.Equal("", host.Look("hintText"));
    }

    static void Search(Host host, int spot)
    {
        // Each command is one frame, and the player parts before C closes the note.
        host.Do("touch player SearchableLocation" + spot);
        host.Do("key e");
        host.Do("part player SearchableLocation" + spot);
        host.Do("key c");
    }

    /// <summary>A fresh game with the key and the full code found.</summary>
    static Host Ready()
    {
        Host host = new Host();
        // The key comes first, so each found digit also lands in the combo line.
        host.Do("touch player sewer_key");
        for (int spot = 0; spot < 3; spot++)
        {
            Search(host, spot);
        }
        return host;
    }

    [Fact]
    public void TimerGrowsAndStandsStillWhilePaused()
    {
        Host host = new Host();
        // Fifty frames of 0.02 s make the one second shown.
        host.Do("wait 1");
        Assert.Equal("Time: 1", host.Look("timerText"));
        host.Do("key escape");
        host.Do("wait 1");
        Assert.Equal("Time: 1", host.Look("timerText"));
    }

    [Fact]
    public void PauseStopsTheGhostUntilResumed()
    {
        Host host = new Host();
        host.Do("key escape");
        Assert.StartsWith("shown", host.Look("pauseMenuPanel"));
        // The ghost missing from Changes means it did not move during the paused second.
        Assert.DoesNotContain("ghost", host.Do("wait 1"));
        host.Do("click pause");
        Assert.StartsWith("hidden", host.Look("pauseMenuPanel"));
        Assert.Contains("ghost", host.Do("wait 1"));
    }

    [Fact]
    public void PlayerMovesThreeUnitsASecond()
    {
        Host host = new Host();
        host.Do("move 1 0");
        host.Do("wait 1");
        // Fifty-one frames ran, yet 3 units are expected, so the move command's own frame adds no
        // distance.
        Assert.Equal("shown at (3, 0, 0)", host.Look("player"));
    }

    [Fact]
    public void SearchingShowsTheNoteAndCountsTheItem()
    {
        Host host = new Host();
        host.Do("touch player SearchableLocation0");
        Assert.Equal("Press E to search", host.Look("hintText"));
        Assert.Contains("searchedIcon(Clone) left", host.Do("key e"));
        Assert.Equal("A soggy note: the first number is 4.\nThe rest lie deeper in the sewer.\n\nPress C to close", host.Look("noteText"));
        Assert.Equal("combo: 1\n", host.Look("inventoryText"));
        host.Do("part player SearchableLocation0");
        host.Do("key c");
        Assert.Equal("", host.Look("noteText"));
        // Spot 3 is the trash row, counted under its own type after combo.
        Search(host, 3);
        Assert.Equal("combo: 1\ntrash: 1\n", host.Look("inventoryText"));
    }

    [Fact]
    public void SearchedSpotIsNotOfferedAgainAndEAwayDoesNothing()
    {
        Host host = new Host();
        Search(host, 0);
        host.Do("touch player SearchableLocation0");
        // The already searched spot offers no hint, and E after parting from spot 1 opens nothing.
        Assert.Equal("", host.Look("hintText"));
        host.Do("touch player SearchableLocation1");
        host.Do("part player SearchableLocation1");
        Assert.Equal("", host.Look("hintText"));
        host.Do("key e");
        Assert.Equal("", host.Look("noteText"));
    }

    [Fact]
    public void KeyPickupAddsTheKeyAndTheComboLine()
    {
        Host host = new Host();
        // The constructor prints nothing, so shown starts empty; this call fills it so the key's
        // removal can report "left".
        host.Changes();
        Assert.Contains("sewer_key left", host.Do("touch player sewer_key"));
        Assert.Equal("sewer_key: 1\nCombo: --", host.Look("inventoryText"));
    }

    [Fact]
    public void ComboDigitsFillTheirOwnSlotsInAnyOrder()
    {
        Host host = new Host();
        host.Do("touch player sewer_key");
        Search(host, 0);
        // Each digit takes its spot's slot: spot 0 the first, spot 2 the last, leaving the middle
        // blank.
        Assert.EndsWith("Combo: 4--", host.Look("inventoryText"));
        Search(host, 2);
        Assert.EndsWith("Combo: 4--3", host.Look("inventoryText"));
        Search(host, 1);
        Assert.Equal("sewer_key: 1\ncombo: 3\nCombo: 4-8-3", host.Look("inventoryText"));
    }

    [Fact]
    public void DoorWithKeyAndCodeOpens()
    {
        Host host = Ready();
        string changes = host.Do("touch player doorblock1");
        // The opened door is moved far off rather than destroyed.
        Assert.Equal("shown at (-1000, -1000, 0)", host.Look("doorblock1"));
        Assert.Contains("lockedIcon(Clone) left", changes);
        // The unlocked icon is copied 0.3 right of and above door 1 at (14, 0).
        Assert.Contains("unlockedIcon(Clone) appeared: shown at (14.3, 0.3, 0)", changes);
    }

    [Fact]
    public void DoorsStayShutWithoutWhatTheyNeed()
    {
        Host host = new Host();
        host.Do("touch player doorblock0");
        Assert.Equal("Search dirty sewers to find the key...", host.Look("hintText"));
        host.Do("part player doorblock0");
        Assert.Equal("", host.Look("hintText"));
        host.Do("touch player sewer_key");
        host.Do("touch player doorblock1");
        Assert.Equal("Search dirty sewers to find the key...", host.Look("hintText"));
        // Door 1 needs the code as well as the key, while door 0 opens with the key alone.
        Assert.Equal("shown at (14, 0, 0)", host.Look("doorblock1"));
        host.Do("touch player doorblock0");
        Assert.Equal("shown at (-1000, -1000, 0)", host.Look("doorblock0"));
    }

    [Fact]
    public void GhostPatrolsUpAndTurnsAtWalls()
    {
        Host host = new Host();
        host.Do("wait 1");
        // From -3 to -1 in 50 frames is 0.04 a frame upward.
        Assert.Equal("shown at (12, -1, 0)", host.Look("ghost"));
        host.Do("touch ghost Walls");
        // After the wall contact it moves one 0.04 step down, so it turned.
        Assert.Equal("shown at (12, -1.04, 0)", host.Look("ghost"));
    }

    [Fact]
    public void GhostTouchSendsThePlayerBackAndDoorsStayOpen()
    {
        Host host = new Host();
        host.Do("touch player sewer_key");
        host.Do("touch player doorblock0");
        host.Do("move 1 0");
        // The two moves shift the player off the spawn object at the origin, so the reset to (0,
        // 0, 0) shows.
        host.Do("move 0 0");
        host.Do("touch player ghost");
        Assert.Equal("shown at (0, 0, 0)", host.Look("player"));
        Assert.StartsWith("You touched a ghost...", host.Look("noteText"));
        Assert.Equal("shown at (-1000, -1000, 0)", host.Look("doorblock0"));
        host.Do("key c");
        Assert.Equal("", host.Look("noteText"));
        host.Do("touch player SearchableLocation1");
        host.Do("key e");
        Assert.StartsWith("Scratched on the pipe", host.Look("noteText"));
    }

    [Fact]
    public void FinishWithKeyAndCodeWinsAndStopsTime()
    {
        Host host = Ready();
        host.Do("touch player finish");
        Assert.StartsWith("shown", host.Look("gameWinPanel"));
        // Ready and this touch run fourteen one-frame commands, 0.28 s, so the time begins with
        // 0.2.
        Assert.Contains("You escaped in 0.2", host.Look("endGameText"));
        string time = host.Look("timerText");
        host.Do("key escape");
        // Pausing and resuming, then waiting, must leave the stopped timer as it was.
        host.Do("key escape");
        host.Do("wait 1");
        Assert.Equal(time, host.Look("timerText"));
    }

    [Fact]
    public void FinishWithoutTheCodeSendsTheCheaterBack()
    {
        Host host = new Host();
        host.Do("touch player sewer_key");
        host.Do("move 1 0");
        host.Do("move 0 0");
        host.Do("touch player finish");
        Assert.StartsWith("You are a cheater!", host.Look("noteText"));
        Assert.Equal("shown at (0, 0, 0)", host.Look("player"));
        Assert.StartsWith("hidden", host.Look("gameWinPanel"));
        host.Do("touch player SearchableLocation1");
        host.Do("key e");
        Assert.StartsWith("Scratched on the pipe", host.Look("noteText"));
    }

    static void SetSlots(string first, string second, string third)
    {
        // These entries go to the prefs file and outlast the test.
        PlayerPrefs.SetString("first", first);
        PlayerPrefs.SetString("second", second);
        PlayerPrefs.SetString("third", third);
    }

    [Fact]
    public void SubmittingSavesTheTimeAndLoadsTheMenu()
    {
        SetSlots("", "", "");
        Host host = Ready();
        host.Do("touch player finish");
        host.Do("type Alice");
        host.Do("click submit");
        // An entry is stored as the name, then !@#$, then the time.
        Assert.StartsWith("Alice!@#$0.2", PlayerPrefs.GetString("first"));
        Assert.Equal("", PlayerPrefs.GetString("second"));
        Assert.Equal("Alice", host.Look("player1Name"));
    }

    [Theory]
    [InlineData("A!@#$1", "B!@#$2", "", "Alex", "A", "B")]
    [InlineData("A!@#$0.1", "B!@#$2", "C!@#$3", "A", "Alex", "B")]
    [InlineData("A!@#$0.1", "B!@#$0.2", "C!@#$3", "A", "B", "Alex")]
    public void ScoreTakesItsSlotAndShiftsTheOnesBelow(string first, string second, string third, string name1, string name2, string name3)
    {
        SetSlots(first, second, third);
        Host host = Ready();
        host.Do("touch player finish");
        host.Do("type Al");
        host.Do("click submit");
        // After submitting "Al" the win panel still shows, so that name was not accepted.
        Assert.StartsWith("shown", host.Look("gameWinPanel"));
        host.Do("type Alex");
        host.Do("click submit");
        // The new time, above 0.2 s, slots under faster entries and pushes slower ones down,
        // dropping the old third.
        Assert.Equal(new[] { name1, name2, name3 }, new[] { host.Look("player1Name"), host.Look("player2Name"), host.Look("player3Name") });
    }

    [Fact]
    public void MenuBoardShowsTheSlots()
    {
        SetSlots("Ann!@#$1.5", "", "Cy!@#$9");
        Host host = new Host();
        SceneManager.LoadScene(0);
        // "wait 0" runs no frame, but Do still loads the requested menu scene.
        host.Do("wait 0");
        Assert.Equal("Ann 1.5s <empty> <empty> Cy 9s", string.Join(" ", new[] { "1Name", "1Score", "2Name", "2Score", "3Name", "3Score" }.Select(n => host.Look("player" + n))));
    }
}
