/*
 * Checks the project's shared static helpers in one process: the event dispatcher, the bad-word
 * filter and the timed system label. The dispatcher's registrations are static, so the dispatcher
 * test clears them before and during its run.
 */
using System.Collections.Generic;
using UnionAssets.FLE;
using UnityEngine;
using Xunit;

// The rules that the project's own shared classes carry.
public class RuleTests
{
    [Fact]
    public void DispatcherCallsEachListenerOfTheEventUntilCleared()
    {
        // Clearing first keeps listeners added by other tests from adding to heard.
        DispatcherSystem.ClearEvents();
        List<string> heard = new List<string>();
        DispatcherSystem.AddEventListener("StopRound", () => heard.Add("plain"));
        // Both the plain and the CEvent listener forms are registered. The CEvent form gets the
        // event's name.
        DispatcherSystem.AddEventListener("StopRound", (CEvent e) => heard.Add(e.name));
        DispatcherSystem.AddEventListener("StartRound", () => heard.Add("other"));

        DispatcherSystem.Dispatch("StopRound");
        // An event with no listeners adds nothing.
        DispatcherSystem.Dispatch("Nobody");
        Assert.Equal(new[] { "plain", "StopRound" }, heard);

        DispatcherSystem.ClearEvents();
        DispatcherSystem.Dispatch("StopRound");
        DispatcherSystem.Dispatch("StartRound");
        // After clearing, neither dispatch reaches a listener, so the count stays at the two
        // earlier entries.
        Assert.Equal(2, heard.Count);
    }

    [Fact]
    public void BadWordsAreMaskedWhateverTheirCase()
    {
        Assert.Equal("what the **** ****!", BadWordSystem.Replace("what the FUCK shit!"));
        Assert.Equal("Nice ****", BadWordSystem.Replace("Nice сука"));
        // Text without a listed word comes back unchanged.
        Assert.Equal("Room 12", BadWordSystem.Replace("Room 12"));
    }

    [Fact]
    public void TheLabelHidesAfterItsTimeUnlessANewerOneCame()
    {
        Game.Start();
        // While the label shows, the menu is hidden. When its half second runs out, the named Shop
        // panel is shown.
        mSimpleLabel.ShowLabel("First", 0.5f, "Shop");
        Assert.True(mSimpleLabel.isShowing);
        Assert.Contains("System/Label: First", Game.Show());
        Assert.DoesNotContain("UI Root/Menu", Game.Show());
        Game.Do("wait 0.7");
        Assert.False(mSimpleLabel.isShowing);
        Assert.Contains("UI Root/Shop/Coins", Game.Show());

        mSimpleLabel.ShowLabel("Timed", 0.5f, "Menu");
        // The newer label without a time keeps the timed hide of the earlier one from taking
        // effect.
        mSimpleLabel.ShowLabel("Newer");
        Game.Do("wait 0.7");
        Assert.Contains("System/Label: Newer", Game.Show());
        // HideLabel with a panel name hides the label and shows that panel.
        mSimpleLabel.HideLabel("Menu");
        Assert.False(mSimpleLabel.isShowing);
        Assert.Contains("UI Root/Menu/Language/Label", Game.Show());
    }
}
