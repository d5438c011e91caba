using System;
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EduUtilsTests
{
    public EduUtilsTests()
    {
        // xUnit builds a new instance for every test, so this clears the previous test's objects
        // and tweens and puts Time.time back to 0, which the timed assertions below count from.
        EngineLoop.Unload();
    }

    [Fact]
    public void RandomizerDrawsItsRangeWithoutRepeatUntilReset()
    {
        Randomizer randomizer = new Randomizer(2, 6);
        randomizer.randomRule.addBlock(4);
        int[] drawn = { randomizer.getRandom(), randomizer.getRandom(), randomizer.getRandom() };
        // The range 2 to 6 with 4 blocked leaves exactly 2, 3 and 5, so the three draws must be
        // those in some order; 6 is never drawn.
        Assert.Equal(new[] { 2, 3, 5 }, drawn.OrderBy(n => n));
        Assert.Equal(drawn[2], randomizer.randomRule.getLastBlock());
        Assert.False(randomizer.randomRule.hasNumbersLeft());

        // Exhausted: it starts over.
        Assert.InRange(randomizer.getRandom(), 2, 5);
        Assert.True(randomizer.randomRule.hasNumbersLeft());

        // Built from a two-element array, the draws are the indices 0 and 1.
        Randomizer items = new Randomizer(new GameObject[2], false);
        Assert.Equal(new[] { 0, 1 }, new[] { items.getRandom(false), items.getRandom(false) }.OrderBy(n => n));
        // Told not to reset: a number comes again and the rule stays exhausted.
        Assert.InRange(items.getRandom(false), 0, 1);
        Assert.False(items.randomRule.hasNumbersLeft());
    }

    [Fact]
    public void ObjectSequenceShowsOnlyItsCurrentChild()
    {
        ObjectSequence sequence = new GameObject("Sequence").AddComponent<ObjectSequence>();
        sequence.children = new[] { new GameObject("a"), new GameObject("b"), new GameObject("c") };
        sequence.setCurrentChildIndex(2);
        // Both the int and the uint overload are used; only the last call decides which child
        // stays active.
        sequence.setCurrentChildIndex(1u);
        Assert.Equal(new[] { false, true, false }, sequence.children.Select(c => c.activeSelf));
        Assert.Same(sequence.children[1], sequence.CurrentChild);
    }

    [Fact]
    public void LifeHUDCountsDownToZero()
    {
        LifeHUD hud = new GameObject("Lives").AddComponent<LifeHUD>();
        hud.lifes = new[] { new GameObject("l0"), new GameObject("l1") };
        // With two lives the counts go 1, then 0, and a third call stays at 0 instead of going
        // below it.
        Assert.Equal(new[] { 1, 0, 0 }, new[] { hud.decreaseLifes(), hud.decreaseLifes(), hud.decreaseLifes() });
        Assert.All(hud.lifes, life => Assert.False(life.activeSelf));
    }

    [Fact]
    public void FadeScreenTurnsVisibleThenInvisible()
    {
        FadeScreen screen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        List<string> events = new List<string>();
        screen.FadeEvent += (target, state) => events.Add(state + " at " + Math.Round(Time.time, 1));
        screen.FadeInOut(0.5f, 0.3f);
        // 0.4 s is 24 frames, before the 0.5 s fade-in ends; the next second reaches 1.4 s, past
        // both events, and rounding Time.time to one decimal hides the 1/60 s frame steps.
        EngineLoop.Run(0.4f);
        Assert.Empty(events);
        EngineLoop.Run(1f);
        Assert.Equal(new[] { "VISIBLE at 0.5", "INVISIBLE at 0.8" }, events);
        Assert.Equal(0f, screen.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void ParticleSystemCleanerReportsOnceThenGoes()
    {
        GameObject prefab = new GameObject("Effect");
        // The prefab stays inactive so the engine loop never wakes it; only the clone, switched on
        // below, runs its ParticleSystem and cleaner.
        prefab.SetActive(false);
        prefab.AddComponent<ParticleSystem>().duration = 0.5f;
        ParticleSystemCleaner effect = UnityEngine.Object.Instantiate(prefab.AddComponent<ParticleSystemCleaner>());
        effect.gameObject.SetActive(true);
        int done = 0;
        effect.ParticleSystemDone += target => done++;
        EngineLoop.Run(0.4f);
        Assert.Equal(0, done);
        Assert.NotNull(GameObject.Find("Effect(Clone)"));
        EngineLoop.Run(1f);
        Assert.Equal(1, done);
        Assert.Null(GameObject.Find("Effect(Clone)"));
    }

    [Fact]
    public void SoundManagerStopsAPlaybackAndResetsToANewManager()
    {
        SoundManager.reset();
        SoundManager manager = SoundManager.getInstance();
        Assert.Same(manager, SoundManager.getInstance());
        SoundClip tick = manager.addSound(new AudioClip { name = "tick" }, "SFX");
        AudibleSound first = manager.Play(tick);
        manager.Play(tick);
        first.Stop();
        // Each Play made its own AudioSource, found here in creation order: the stopped first and
        // the still-playing second.
        Assert.Equal(new[] { false, true }, UnityEngine.Object.FindObjectsOfType<AudioSource>().Select(s => s.isPlaying));
        SoundManager.reset();
        Assert.NotSame(manager, SoundManager.getInstance());
    }
}
