/*
 * Drives the example game through Host.Command, just as typed lines would, then asserts on the
 * live objects. Helpers read Engine.Objects directly, so Squares and Pieces come back in creation
 * order, and the prefab square, kept out of the scene, never shows up. Several tests call
 * Host.StartGame again midway to begin from a fresh level before the next case. s_FinishingMoves
 * is the input the tests use to reach the finished level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the example's build list with the commands a user types, then reads the scene. The engine's
/// state is static, and the tests of one class never run in parallel.
/// </summary>
public class GameTests
{
    /// <summary>
    /// At 0.02 s a frame, "right 20" holds right for 0.4 s of game time.
    /// </summary>
    private static readonly string[] s_FinishingMoves = { "right 20", "up 20", "right 50", "up 60", "right 40" };

    public GameTests()
    {
        // xUnit makes a new instance for each test, so every test starts on a freshly loaded
        // level.
        Host.StartGame();
    }

    private static RootController Root => GameObject.Find("Root").GetComponent<RootController>();
    private static List<SpriteRenderer> Squares => Engine.Objects.Where(o => o.GetComponent<SpriteCollider>() != null).Select(o => o.GetComponent<SpriteRenderer>()).ToList();
    private static List<Bonus> Pieces => Engine.Objects.Select(o => o.GetComponent<Bonus>()).Where(b => b != null).ToList();
    private static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

    private static string Play(params string[] commands)
    {
        // The screens of all commands are joined, so Assert.Contains searches the output of the
        // whole sequence.
        return string.Concat(commands.Select(Host.Command));
    }

    [Fact]
    public void DrawingSquaresFollowsTheAxisChangesWithColoursCounterAndPar()
    {
        Play("right 10");
        // From x = -6, 10 frames of 0.02 s end at -5: one unit in 0.2 s, matching the host's
        // m_Speed of 5.
        Assert.Equal(-5, Root.transform.position.x, 2);
        Assert.Equal(Root.m_SquareColor01, Assert.Single(Squares).color);
        Assert.Equal("1", Root.m_SquareCounterText.text);
        Assert.Equal(Root.m_SquareColor01, Root.m_SquareCounterUI.color);

        // Reversing on the same axis resizes the same square.
        Play("left 3");
        Assert.Equal(0.8, Assert.Single(Squares).size.x, 2);

        Play("right 3", "up 10", "right 10");
        Assert.Equal(new[] { Root.m_SquareColor01, Root.m_SquareColor02, Root.m_SquareColor03 }, Squares.Select(s => s.color));
        Assert.Equal(Color.white, Root.m_ParText.color);

        Play("up 10");
        Assert.Equal(Root.m_SquareColor04, Squares[3].color);
        Assert.Equal("4", Root.m_SquareCounterText.text);
        // The host sets m_LevelPar to 3; three squares leave the par text white and the fourth
        // turns it red.
        Assert.Equal(Color.red, Root.m_ParText.color);
    }

    [Fact]
    public void BlockingStopsThePointAtEdgesAndOlderSquaresUntilAnotherDirectionIsChosen()
    {
        Assert.Contains("Root plays Boing", Play("left 30"));
        // -8 is the left edge of the view: 16 units wide, centred on the camera at x 0.
        Assert.Equal(-8, Root.transform.position.x, 1);

        // Moving into an older square is refused a step before it.
        Host.StartGame();
        Assert.Contains("Root plays Boing", Play("right 20", "up 10", "left 5"));
        Assert.Equal(-4.1, Root.transform.position.x, 2);

        // A growing square that meets an older one blocks the directions in use.
        Host.StartGame();
        Assert.Contains("Root plays Boing", Play("right 20", "up 20", "left 10"));
        float blockedAt = Root.transform.position.x;
        // A range is asserted because the point stops part way through the "left 10" command.
        Assert.InRange(blockedAt, -4.6f, -4.1f);
        Play("left 1");
        Assert.Equal(blockedAt, Root.transform.position.x);

        // Choosing another direction clears the block on this one.
        Play("down 1", "left 1");
        // One free frame moves 5 units/s × 0.02 s = 0.1 to the left.
        Assert.Equal(blockedAt - 0.1, Root.transform.position.x, 2);

        // Turning away in the frame the block lands blocks only the direction that was in use.
        Host.StartGame();
        Play("right 20", "up 20", "left 4", "up 5");
        Assert.Equal(-1.5, Root.transform.position.y, 2);
    }

    [Fact]
    public void ASquareOverAPieceValidatesItForGood()
    {
        Play("right 20", "up 10");
        Assert.True(Pieces[0].isValidated);
        Assert.Equal(Color.blue, Pieces[0].GetComponent<SpriteRenderer>().color);
        Assert.False(Pieces[1].isValidated);
        Assert.Equal(Color.white, Pieces[1].GetComponent<SpriteRenderer>().color);

        Play("right 10", "up 10");
        Assert.True(Pieces[0].isValidated);
    }

    [Fact]
    public void TheButtonFlashesErrorWhileAPieceIsUncovered()
    {
        string screen = Play("up 40", "right 1", "up 40", "right 110");
        // Each piece's Error trigger prints at most once per command, so this counts printed
        // lines, not frames.
        Assert.Equal(2, screen.Split('\n').Count(l => l == "Piece plays Error"));
        Assert.False(Pieces[1].isValidated);

        Play("wait 60");
        // 60 frames, 1.2 s, pass with a piece uncovered and the level is still index 1.
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void TheButtonFinishesTheLevelOnceEveryPieceIsCovered()
    {
        Play(s_FinishingMoves);
        Assert.Equal(Color.green, GameObject.Find("VictoryButton").GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.white, GameObject.Find("VictoryFlagIcon").GetComponent<SpriteRenderer>().color);
        Assert.True(GameObject.Find("FinalStuff").GetComponent<SpriteRenderer>().enabled);

        float stoppedAt = Root.transform.position.x;
        Play("right 10");
        Assert.Equal(stoppedAt, Root.transform.position.x);
        Assert.Equal(1, Scene);

        Play("wait 50");
        // 50 frames are one second of game time, the host's m_LevelTimer, after which the end
        // screen is index 2.
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void HoldingResetReloadsAFreshLevel()
    {
        Play("right 20", "up 20", "reset");
        Assert.Equal(1, Scene);
        Assert.Empty(Squares);
        Assert.Equal("", Root.m_SquareCounterText.text);
        Assert.All(Pieces, p => Assert.False(p.isValidated));
        Assert.Equal(-6, Root.transform.position.x);
        Assert.Equal(-4, Root.transform.position.y);
    }

    [Fact]
    public void TheEndScreenRestartsTheGameOrQuits()
    {
        // The level has no EndManager, so the command is refused without running a frame.
        Assert.Equal("there is no quit button here\n", Play("quit"));

        Play(s_FinishingMoves);
        Play("wait 60", "restart");
        Assert.Equal(1, Scene);
        Assert.Empty(Squares);

        Play(s_FinishingMoves);
        Play("wait 60", "quit");
        // QuitRequested is also what ends Host.Main's reading loop.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void EachSquareBringsInItsMusicLayerShapedByItsSize()
    {
        // The second square pops while the first layer is still fading in.
        MusicManager music = GameObject.Find("MusicManager").GetComponent<MusicManager>();
        Play("left 15", "up 5", "wait 30");
        // m_FadeInSpeed is 0.25 in the host; each layer's pair of volumes adds up to 1.
        Assert.Equal(0.14, music.InstruMusics[0].volume, 2);
        Assert.Equal(0.86, music.ChipMusics[0].volume, 2);
        Assert.Equal(0.04, music.InstruMusics[1].volume, 2);
        Assert.Equal(0.96, music.ChipMusics[1].volume, 2);
        Assert.All(music.ChipMusics.Skip(2).Concat(music.InstruMusics.Skip(2)), s => Assert.Equal(0, s.volume));
    }
}
