/*
 * Reads the loading percentage each frame for twelve frames, then checks the bar against the last
 * reading, the order of the readings and the switch to the lobby.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class LoadingTests : GameTest
{
    [Fact]
    public void ProgressClimbsThenTheLobbyLoads()
    {
        var shown = new List<int>();
        for (int i = 0; i < 12; i++)
        {
            Run("frames 1");
            shown.Add(int.Parse(Find<Text>("progress").text.TrimEnd('%')));
        }
        Assert.Equal(shown[^1] * 0.01f, Find("bar").transform.localScale.x, 3);
        Assert.True(shown[^1] > shown[0]);
        // Being equal to its own sorted copy means no reading ever went down, though repeats are
        // allowed.
        Assert.Equal(shown.OrderBy(p => p), shown);
        Run("frames 20");
        Assert.Equal("Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        NoErrors();
    }
}
