/*
 * Drives each example game scene through typed commands and checks its state afterwards. Each test
 * builds a scene through Scenes, then passes strings such as click, wait, hover and leave to
 * Program.Run one at a time. It then reads fields of the returned component, its LifeHUD and its
 * Result. Shared helpers turn a component into a click command by its transform path, count the
 * active life objects, and step EngineLoop frame by frame until a condition holds.
 */
using System;
using System.Linq;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays each scene of the example by its typed commands.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // xUnit creates a new instance for each test method, so this call runs once ahead of every
        // test.
        EngineLoop.Unload();
    }

    private static void Run(params string[] commands)
    {
        // Commands run in the given order, so a click listed before a wait is issued before that
        // wait.
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    private static void Click(Component target, float wait)
    {
        // For example, a target at path P with wait 1.1 sends "click P" and then "wait 1.1".
        Run("click " + Program.PathOf(target.transform), "wait " + wait);
    }

    private static int Lives(EduUtils.GameUtil.LifeHUD hud)
    {
        // Only entries of lifes whose own GameObject is active count, so three life objects with
        // one hidden give 2.
        return hud.lifes.Count(life => life.activeSelf);
    }

    private static void WaitUntil(Func<bool> condition)
    {
        // The condition is checked before each step, giving up after 60 * 20 = 1200 steps; the
        // assert checks it once more, so it fails only if the condition is still false then.
        for (int frame = 0; frame < 60 * 20 && !condition(); frame++)
        {
            EngineLoop.Step();
        }
        Assert.True(condition());
    }

    private static ObjectSequence Option(ObjectSequence[] stack, int value, bool right)
    {
        // With right true this picks the first active option at the given child index; with right
        // false it picks the first active one at any other index. First throws if none fits.
        return stack.First(option => option.gameObject.activeSelf && (option.CurrentChildIndex == value) == right);
    }

    [Fact]
    public void FlowerGameRightBouquetsGoThroughEveryLevel()
    {
        FlowerGame game = Scenes.FlowerGame();
        Run("wait 1");
        for (int level = 0; level < 3; level++)
        {
            // The character's child index follows the level, so it reads 0, 1 and 2 over the three
            // rounds.
            Assert.Equal((uint)level, game.character.CurrentChildIndex);
            // The smallFlower indices are read again each level, so each round is matched against
            // its own target.
            Click(Option(game.flowers, game.smallFlower.flowerIndex, true), 1.1f);
            Click(Option(game.papers, game.smallFlower.paperIndex, true), 1.1f);
            Click(Option(game.bows, game.smallFlower.bowIndex, true), 0.1f);
            Run("click CheckButton", "wait 3");
        }
        Assert.Equal(3, Lives(game.lifeHUD));
        Assert.Equal(DieState.SUCCESS, game.Result);
    }

    [Fact]
    public void FlowerGameWrongBouquetCostsALifeAndResetsTheRound()
    {
        FlowerGame game = Scenes.FlowerGame();
        Run("wait 1");
        // lives holds the count expected after each wrong bouquet, going 2, 1, 0.
        for (int lives = 2; lives >= 0; lives--)
        {
            // Only the flower choice is wrong; paper and bow match the target.
            Click(Option(game.flowers, game.smallFlower.flowerIndex, false), 1.1f);
            Click(Option(game.papers, game.smallFlower.paperIndex, true), 1.1f);
            Click(Option(game.bows, game.smallFlower.bowIndex, true), 0.1f);
            Run("click CheckButton", "wait 2");
            Assert.Equal(lives, Lives(game.lifeHUD));
            // While lives remain, the first flower option shows again; after the last life the big
            // flower's flowers object shows instead.
            Assert.Equal(lives > 0, game.flowers[0].gameObject.activeSelf);
            Assert.Equal(lives == 0, game.bigFlower.flowers.gameObject.activeSelf);
        }
        // No wrong bouquet advances the character, so it stays at the first child.
        Assert.Equal(0u, game.character.CurrentChildIndex);
        Assert.Equal(DieState.FAIL, game.Result);
    }

    [Fact]
    public void ColorizeFlowerWaterTakesBottleFlowerAndPerfumeToTheGlassInOrder()
    {
        ColorizeFlowerWater game = Scenes.ColorizeFlowerWater();
        // Glass and then Flower before any bottle leaves the glass animator with no state and the
        // flower at (-2.5, -3, 0).
        Run("wait 0.1", "click Glass", "click Flower", "wait 2");
        Assert.Null(game.glassAnimator.state);
        Assert.Equal(new Vector3(-2.5f, -3f, 0f), game.flower.transform.position);

        Run("click Bottle", "click Glass", "wait 4");
        // The bottle must reach the glass first; only then does the glass animator state change
        // and the bottle move to child 1.
        Assert.Equal("toarna_apa_pahar", game.glassAnimator.state);
        Assert.Equal(1u, game.bottle.CurrentChildIndex);
        Run("click Flower", "click Glass", "wait 5");
        Assert.True(game.flowerInGlass.activeSelf);
        // Perfume comes last, after flower and water, and Result is read after its 15-unit wait.
        Run("click Perfume", "click Glass", "wait 15");
        Assert.Equal("mov_idle_floare", game.flowerInGlassAnimator.state);
        Assert.Equal(DieState.SUCCESS, game.Result);
    }

    /// <summary>
    /// The piece that shows the form and colour of this pattern slot.
    /// </summary>
    private static ObjectSequence Piece(IceSequence game, int slot, bool right)
    {
        // For example, if the slot's form is at child 2, piece i matches when formsToClick[i] is
        // at child 2 and colorsToClick[i].elements[2] is at the same child as
        // colors[slot].elements[2].
        ObjectSequence form = game.forms[slot];
        Func<int, bool> matches = i => game.formsToClick[i].CurrentChildIndex == form.CurrentChildIndex
            && game.colorsToClick[i].elements[form.CurrentChildIndex].CurrentChildIndex
                == game.colors[slot].elements[form.CurrentChildIndex].CurrentChildIndex;
        // Only pieces 0 to 3 are searched; First throws if none has the wanted match result.
        return game.formsToClick[Enumerable.Range(0, 4).First(i => matches(i) == right)];
    }

    [Fact]
    public void IceSequenceRightPiecesCompleteEveryPattern()
    {
        IceSequence game = Scenes.IceSequence();
        Run("wait 1");
        for (int question = 0; question < game.toAsk; question++)
        {
            // The first blank repeats slot 1, the second slot 0.
            Click(Piece(game, 1, true), 1.2f);
            // Between the two blanks, ice[3] is expected at child 1.
            Assert.Equal(1u, game.ice[3].CurrentChildIndex);
            Click(Piece(game, 0, true), 4.2f);
        }
        Assert.Equal(3, Lives(game.lifeHUD));
        Assert.Equal(DieState.SUCCESS, game.Result);
    }

    [Fact]
    public void IceSequenceWrongPieceCostsALifeOnce()
    {
        IceSequence game = Scenes.IceSequence();
        Run("wait 1");
        ObjectSequence wrong = Piece(game, 1, false);
        Click(wrong, 0.1f);
        // The same wrong piece is clicked twice, yet only one life goes and ice[3] stays at child
        // 0.
        Click(wrong, 0.1f);
        Assert.Equal(2, Lives(game.lifeHUD));
        Assert.Equal(0u, game.ice[3].CurrentChildIndex);
    }

    private static bool IsMetal(MagnetClicker game)
    {
        // String.Contains is ordinal and case-sensitive, so only names holding lower-case "metal"
        // count as metal.
        return game.objectForMagnet.CurrentChild.name.Contains("metal");
    }

    /// <summary>
    /// Waits for the next item to ride the belt into the clickable stretch.
    /// </summary>
    private static void NextItem(MagnetClicker game)
    {
        // The stretch is y below 0 and x strictly between -2 and 0.
        Func<bool> onStretch = () => game.objectForMagnet.transform.position.y < 0f
            && game.objectForMagnet.transform.position.x > -2f && game.objectForMagnet.transform.position.x < 0f;
        // Waiting first for the item to leave the stretch keeps an item still there from the last
        // pass from being handled twice.
        WaitUntil(() => !onStretch());
        WaitUntil(onStretch);
    }

    [Fact]
    public void MagnetClickerCatchesMetalAndLeavesTrashToTheCollector()
    {
        MagnetClicker game = Scenes.MagnetClicker();
        for (int item = 0; item < game.toAsk; item++)
        {
            NextItem(game);
            if (IsMetal(game))
            {
                // After one wait, the magnet must hold the metal item as its child and have risen
                // above y 4.
                Run("click Magnet", "wait 1");
                Assert.Same(game.magnet.transform, game.objectForMagnet.transform.parent);
                Assert.True(game.magnet.transform.position.y > 4f);
            }
        }
        // Trash is never clicked here, and frames are stepped until Result has a value.
        WaitUntil(() => game.Result.HasValue);
        Assert.Equal(3, Lives(game.lifeHUD));
        Assert.Equal(DieState.SUCCESS, game.Result);
    }

    [Fact]
    public void MagnetClickerWrongChoiceCostsALife()
    {
        MagnetClicker game = Scenes.MagnetClicker();
        for (int lives = 2; lives >= 0; lives--)
        {
            NextItem(game);
            // Clicking trash is the wrong choice, and metal is left to pass; either way one life
            // is expected to go.
            if (!IsMetal(game))
            {
                Run("click Magnet");
            }
            WaitUntil(() => Lives(game.lifeHUD) == lives);
        }
        Assert.Equal(DieState.FAIL, game.Result);
    }

    private static ObjectSequence[] SkyShapes()
    {
        // Shapes are told apart from other sequences only by their clone name.
        return UnityEngine.Object.FindObjectsOfType<ObjectSequence>().Where(s => s.name == "Shape(Clone)").ToArray();
    }

    [Theory]
    [InlineData(7, 8)]
    [InlineData(4, 4)]
    public void ShapeMatcherMatchesEveryShapeInFourGrowingRounds(int boxCount, int shapeCount)
    {
        ShapeMatcher game = Scenes.ShapeMatcher();
        // Four boxes over four shapes: each round's shapes are in the boxes again the next round.
        game.boxes = game.boxes.Take(boxCount).ToArray();
        // With (7, 8) the scene keeps seven boxes and the first box's first eight children.
        game.boxes[0].children = game.boxes[0].children.Take(shapeCount).ToArray();
        Run("wait 0.1");
        for (int round = 1; round <= 4; round++)
        {
            ObjectSequence[] shapes = SkyShapes();
            // Round n shows n shapes, so the counts grow 1, 2, 3, 4.
            Assert.Equal(round, shapes.Length);
            foreach (ObjectSequence shape in shapes)
            {
                Click(shape.CurrentChild.transform, 0f);
                // Each shape goes to the first box at the same child index as the shape.
                Click(game.boxes.First(box => box.CurrentChildIndex == shape.CurrentChildIndex), 1.1f);
            }
            Run("wait 1");
        }
        Assert.Equal(3, Lives(game.lifeHUD));
        Assert.Equal(DieState.SUCCESS, game.Result);
    }

    [Fact]
    public void ShapeMatcherWrongPairCostsALife()
    {
        ShapeMatcher game = Scenes.ShapeMatcher();
        Run("wait 0.1");
        ObjectSequence shape = SkyShapes()[0];
        Click(shape.CurrentChild.transform, 0f);
        // The first box at another index makes a wrong pair, costing one life while the single
        // shape stays.
        Click(game.boxes.First(box => box.CurrentChildIndex != shape.CurrentChildIndex), 1.1f);
        Assert.Equal(2, Lives(game.lifeHUD));
        Assert.Single(SkyShapes());
    }

    [Fact]
    public void StartButtonTakesOverColourOnHoverAndWhiteOnLeave()
    {
        ColorizeStartButton button = Scenes.StartScreen();
        // The leave step checks that the hover colour is replaced by white, not kept.
        Run("wait 0.1", "hover StartButton");
        Assert.Equal(button.overColor, button.startRenderer.color);
        Run("leave StartButton");
        Assert.Equal(Color.white, button.startRenderer.color);
    }

    [Fact]
    public void CharacterAnimatorStartsAfterItsRandomDelay()
    {
        Scenes.StartScreen();
        Animator animator = GameObject.Find("Character").GetComponent<Animator>();
        // The asserts hold when the random delay falls after 0.9 and by 4.1 in total.
        Run("wait 0.9");
        Assert.False(animator.enabled);
        Run("wait 3.2");
        Assert.True(animator.enabled);
    }

    [Fact]
    public void TitleReportsTheSizeBestFitShrankItTo()
    {
        Scenes.StartScreen();
        Run("wait 0.1");
        // 37 glyphs of half the size each in a box 400 wide: 21, below the set 40.
        Assert.Equal(21f, GameObject.Find("Title").GetComponent<ActualFontSize>().FontSize);
    }
}
