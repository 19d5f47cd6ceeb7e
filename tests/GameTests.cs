/*
 * Tests drive the example's scene the way the console loop does: each test rebuilds it with
 * Scene.Build, sends input through Scene.Press, advances time with Engine.Frame, then reads the
 * result back from the canvas. Card faces come from each Image's sprite name, positions from
 * RectTransform, and panel visibility and the timer from the named canvas children.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Plays the scripts in the example's scene, as a player would.</summary>
public class GameTests {
    static CardFlip[] Cards() => Scene.gc.canvas.Find("Card").GetComponentsInChildren<CardFlip>();

    /// <summary>
    /// Expected points are built row by row, each y in turn with every x, so ys {150,-150} and xs
    /// {-330,0,330} give (-330,150),(0,150),(330,150),(-330,-150) and so on, compared in Cards'
    /// order with coordinates truncated to int.
    /// </summary>
    static void AssertGrid(int[] ys, int[] xs) =>
        Assert.Equal(from y in ys from x in xs select (x, y),
            Cards().Select(c => c.GetComponent<RectTransform>().anchoredPosition).Select(p => ((int)p.x, (int)p.y)));

    static string Face(CardFlip card) => card.GetComponent<Image>().sprite.name;

    static bool Shown(string name) => Scene.gc.canvas.Find(name).gameObject.activeSelf;

    static string TimeText() => Scene.gc.canvas.Find("time").GetComponent<Text>().text;

    /// <summary>
    /// OrderBy is stable and sorts by num, so both cards of each pair are pressed one after the
    /// other.
    /// </summary>
    static void OpenAllPairs() {
        foreach (var card in Cards().OrderBy(c => c.num)) {
            Scene.Press(card.card.ToString());
        }
    }

    [Fact]
    public void DealingLaysEachLevelsGridFaceDown() {
        Scene.Build();
        var cards = Cards();
        Assert.Equal(new[] { 1, 1, 2, 2, 3, 3 }, cards.Select(c => c.num).OrderBy(n => n));
        Assert.All(cards, c => Assert.Equal("back", Face(c)));
        AssertGrid(new[] { 150, -150 }, new[] { -330, 0, 330 });
        Assert.Equal("10", TimeText());

        Scene.gc.level = 2;
        Scene.gc.StartGame();
        AssertGrid(new[] { 150, -150 }, new[] { -450, -150, 150, 450 });
        Scene.gc.level = 3;
        Scene.gc.StartGame();
        Assert.Equal(new[] { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6 }, Cards().Select(c => c.num).OrderBy(n => n));
        AssertGrid(new[] { 300, 0, -300 }, new[] { -450, -150, 150, 450 });
    }

    [Fact]
    public void TimeRunningOutShowsGameOverAndRetryDealsAgain() {
        Scene.Build();
        // Retry is not shown yet, so this press only runs a zero-length frame, and the timer reads
        // the one second already spent.
        Engine.Frame(1);
        Scene.Press("retry");
        Assert.Equal("9", TimeText());
        Engine.Frame(9);
        Assert.Equal("0", TimeText());
        Assert.True(Shown("game over") && Shown("retry"));
        // Once at zero, further time leaves the text at 0, and a card press is ignored while the
        // game over panel is active.
        Engine.Frame(5);
        Assert.Equal("0", TimeText());
        Scene.Press("0");
        Assert.Equal("back", Face(Cards()[0]));

        Scene.Press("retry");
        Assert.False(Shown("game over") || Shown("retry"));
        Assert.Equal("10", TimeText());
        Assert.Equal(1, Scene.gc.level);
        Assert.Equal(6, Cards().Length);
    }

    [Fact]
    public void FlippingWaitsForAPartnerAndMatchesOrTurnsBack() {
        Scene.Build();
        var cards = Cards();
        var first = cards.First(c => c.card != 0);
        var other = cards.First(c => c.num != first.num);
        var pair = cards.First(c => c.num == first.num && c != first);
        var third = cards.First(c => c.num != first.num && c.num != other.num);
        Scene.Press(first.card.ToString());
        // A second press on the same card leaves it face up and still recorded as lastCard.
        Scene.Press(first.card.ToString());
        Assert.Equal("face" + first.num, Face(first));
        Assert.Equal(first.card, Scene.gc.lastCard);
        Scene.Press(other.card.ToString());
        Assert.Equal("face" + other.num, Face(other));
        Scene.Press(pair.card.ToString());
        // A 0.2 second frame is enough for the two unmatched cards to turn face down.
        Engine.Frame(0.2f);
        Assert.Equal("back", Face(first));
        Assert.Equal("back", Face(other));
        Scene.Press(first.card.ToString());
        Scene.Press(pair.card.ToString());
        Engine.Frame(0.2f);
        Assert.Equal("face" + first.num, Face(pair));
        Assert.Equal(4, Scene.gc.closeCard);

        Engine.Frame(9.5f);
        Scene.Press(other.card.ToString());
        Scene.Press(third.card.ToString());
        Engine.Frame(0.15f);
        Scene.Press("retry");
        Scene.Press(Cards()[1].card.ToString());
        Assert.Equal(1, Scene.gc.lastCard);
        Assert.Equal(6, Scene.gc.closeCard);
    }

    [Fact]
    public void ClearingEachLevelShowsNextAndThenTheCompletionScreen() {
        Scene.Build();
        OpenAllPairs();
        // Here every pair is open, time is frozen with timeScale 0, and the level has already
        // moved to 2.
        Scene.Press("0");
        Assert.True(Shown("next"));
        Assert.Equal("10", TimeText());
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, Scene.gc.level);
        Scene.Press("next");
        Assert.False(Shown("next"));
        Assert.Equal(8, Cards().Length);
        OpenAllPairs();
        // Levels two and three are cleared in turn, and after the third the completion screen
        // replaces the cards, timer and next button.
        Scene.Press("next");
        OpenAllPairs();
        Scene.Press("next");
        Assert.True(Shown("completion"));
        Assert.False(Shown("time") || Shown("next"));
        Assert.Empty(Cards());
    }
}
