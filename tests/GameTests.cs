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
        Host host = new Host();
        Assert.StartsWith("You fell into the Haunted Sewer!", host.Look("hintText"));
        Assert.StartsWith("hidden", host.Look("gameWinPanel"));
        Assert.StartsWith("hidden", host.Look("pauseMenuPanel"));
        host.Do("key c");
        Assert.Equal("", host.Look("hintText"));
    }
}
