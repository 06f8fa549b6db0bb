/*
 * Checks two scene objects in a started match: groundSound returns the clip set for a given type,
 * and Spinner turns about Y only.
 */
using UnityEngine;
using Xunit;

public class SceneObjectTests : GameTest
{
    [Fact]
    public void GroundSoundGivesTheClipSetForAType()
    {
        StartMatch();
        var sounds = Find<groundSound>("groundSound");
        Assert.Equal("grass_step", sounds.GetCurrentClip(groundSound.soundname.GRASS).name);
        Assert.Equal("grass_jump", sounds.GetCurrentClip(groundSound.soundname.JUMP_GRASS).name);
        NoErrors();
    }

    [Fact]
    public void ThisRotationTurnsItsObjectAboutY()
    {
        StartMatch();
        var spinner = Find("Spinner").transform;
        float from = spinner.eulerAngles.y;
        Run("frames 100");
        // A hundred frames add 6 degrees of yaw, while x stays at 0.
        Assert.Equal(from + 6f, spinner.eulerAngles.y, 2);
        Assert.Equal(0f, spinner.eulerAngles.x, 3);
        NoErrors();
    }
}
