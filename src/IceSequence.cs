/*
 * Runs a pattern-completion game. A row of ice slots shows forms and colors in a first, second,
 * first pattern, and the player fills the following shadow slots by clicking the matching piece
 * among raised clickable ice. putQ starts each round and chooses the pattern. SetupLowerIce deals
 * the correct piece and distractors and raises them, and FormClicked judges each click. The
 * MoveDone coroutine then fills the slot and goes on to the next slot or round. Clicks are gated
 * by canClick, which a good click clears and the delayed CanClick call sets again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections;
using UnityEngine.EventSystems;
using EduUtils.Events;
using EduUtils.Visual;

public class IceSequence : MainGameScript
{
    public LifeHUD lifeHUD;
    /// <summary>
    /// Number of rounds. Success is only checked after a round's last shadow slot is filled and
    /// asked has reached this value.
    /// </summary>
    public int toAsk = 5;

    public AudioClip goodFX;
    public AudioClip badFX;

    public ParticleSystemCleaner goodEffectPrefab;

    /// <summary>
    /// ice, forms and colors are parallel arrays indexed by slot. colors[slot].elements is indexed
    /// by form index, so each form has its own set of color children.
    /// </summary>
    public ObjectSequence[] ice;
    public ObjectSequence[] forms;
    public MultiDimensionalSpriteArray[] colors;

    public float moveDownSpeed = 0.5f;

    /// <summary>
    /// Index i of iceToClicks pairs with formsToClick[i] and colorsToClick[i], and SetupLowerIce's
    /// shuffle picks assume at least four entries.
    /// </summary>
    public GameObject[] iceToClicks;
    public ObjectSequence[] formsToClick;
    public MultiDimensionalSpriteArray[] colorsToClick;

    private Randomizer rndForm;
    private Randomizer rndColor;
    private Randomizer rndNarrowForm;

    /// <summary>
    /// Either 0 or 1: the pattern slot whose form and color the current shadow slot must match.
    /// </summary>
    private int currentGoodIce;
    /// <summary>
    /// Slot being filled. putQ restarts it at 3, right after the three pattern slots 0 to 2.
    /// </summary>
    private int currentShadowIndex;
    private int asked;

    /// <summary>
    /// Kept across rounds so the same form is not drawn for the same pattern position in two rounds
    /// running.
    /// </summary>
    private int lastFirstFormIndex = -1;
    private int lastSecondtFormIndex = -1;

    public bool canClick;

    /// <summary>
    /// Wrong pieces already clicked for the current slot. FormClicked ignores them, so each wrong
    /// piece costs at most one life per slot.
    /// </summary>
    private List<GameObject> alreadyClicked;

    /// <summary>
    /// Recorded in Start before the pieces are parked off screen, and used as the targets when they
    /// are raised or reset.
    /// </summary>
    private Vector3[] iceToClickInitialPositions;
    private Quaternion[] iceToClickInitialRotations;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    // Start is called before the first frame update
    void Start()
    {
        // The sound manager is reset before getInstance, so this scene's effects are registered on
        // a fresh instance.
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        foreach (GameObject obj in iceToClicks)
        {
            // Every clickable piece reports its mouse events to FormClicked.
            obj.GetOrAddComponent<MouseEventSystem>().MouseEvent += FormClicked;
        }

        rndForm = new Randomizer(forms[0].children);
        rndColor = new Randomizer(colors[0].elements[0].children);

        // Used for the first four rounds. Its range ends at children.Length - 3, so the highest
        // form indices are not drawn.
        rndNarrowForm = new Randomizer(0, forms[0].children.Length - 3);

        iceToClickInitialPositions = new Vector3[iceToClicks.Length];
        iceToClickInitialRotations = new Quaternion[iceToClicks.Length];
        for (int i = 0; i < iceToClicks.Length; i++)
        {
            iceToClickInitialPositions[i] = iceToClicks[i].transform.position;
            iceToClickInitialRotations[i] = iceToClicks[i].transform.rotation;

            // Parks each piece below the view at y -8.5, keeping x and z. SetupLowerIce later
            // tweens it back to the recorded y.
            iceToClicks[i].transform.position = new Vector3(iceToClicks[i].transform.position.x, -8.5f, iceToClicks[i].transform.position.z);
        }

        putQ();
    }

    private void FormClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick && !alreadyClicked.Contains(target))
        {
            // The expected answer is the pattern slot currentGoodIce. Its color is read from the
            // element belonging to that form.
            int goodFormIndex = (int)forms[currentGoodIce].CurrentChildIndex;
            int goodColorIndex = (int)colors[currentGoodIce].elements[goodFormIndex].CurrentChildIndex;

            // The clicked object's array position selects its matching formsToClick and
            // colorsToClick entries.
            int currentIndex = Array.IndexOf(iceToClicks, target);

            int clickedFormIndex = (int)formsToClick[currentIndex].CurrentChildIndex;
            int clickedColorIndex = (int)colorsToClick[currentIndex].elements[clickedFormIndex].CurrentChildIndex;

            if (clickedFormIndex == goodFormIndex && clickedColorIndex == goodColorIndex)
            {
                canClick = false;

                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);

                alreadyClicked = new List<GameObject>();

                // Copies the answer into the shadow slot, whose form object MoveDone makes visible
                // after the move.
                forms[currentShadowIndex].setCurrentChildIndex(goodFormIndex);
                colors[currentShadowIndex].elements[goodFormIndex].setCurrentChildIndex(goodColorIndex);

                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
                // The chosen piece turns upright and flies to the shadow slot while the rest sink.
                // All of these tweens last moveDownSpeed, which is the same wait MoveDone uses.
                for (int i = 0; i < iceToClicks.Length; i++)
                {
                    if (i == currentIndex)
                    {
                        target.transform.DORotate(Vector3.zero, moveDownSpeed).SetEase(Ease.Linear);
                        target.transform.DOMove(ice[currentShadowIndex].transform.position, moveDownSpeed).SetEase(Ease.Linear);
                    }
                    else
                    {
                        iceToClicks[i].transform.DOMoveY(-8.5f, moveDownSpeed).SetEase(Ease.Linear);
                    }
                }
                StartCoroutine(MoveDone(moveDownSpeed, currentIndex));
            }
            else
            {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);

                alreadyClicked.Add(target);

                // When the returned life count reaches 0, all tweens are stopped before the
                // failure is reported.
                if (lifeHUD.decreaseLifes() == 0)
                {
                    Debug.Log("END GAME BAD");

                    canClick = false;
                    DOTween.KillAll();
                    die(DieState.FAIL);
                }
            }
        }
    }

    private IEnumerator MoveDone(float waitTime, int targetFormIndex)
    {
        yield return new WaitForSeconds(waitTime);

        // Child 1 marks a filled slot and child 0 marks an open shadow slot.
        ice[currentShadowIndex].setCurrentChildIndex(1);
        forms[currentShadowIndex].gameObject.SetActive(true);

        currentShadowIndex++;

        // Moving past the last slot ends the round.
        if (currentShadowIndex >= forms.Length)
        {
            if (asked >= toAsk)
            {
                Debug.Log("END GAME GOOD");
                die(DieState.SUCCESS);
            }
            else
            {
                // Round-complete celebration. The 3 second pause keeps the filled row visible
                // before putQ clears it.
                Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity);
                sManager.Play(goodFXClip);

                yield return new WaitForSeconds(3f);

                // The moved piece still sits on the shadow slot, so it goes back under its own
                // column at y -8.5 and z 0, ready to be raised.
                Vector3 initialPos = new Vector3(iceToClickInitialPositions[targetFormIndex].x, -8.5f,0);
                iceToClicks[targetFormIndex].transform.position = initialPos;

                for (int i = 0; i < iceToClicks.Length; i++)
                {
                    iceToClicks[i].transform.rotation = iceToClickInitialRotations[i];
                } 

                putQ();
            }
        }
        else
        {
            ice[currentShadowIndex].setCurrentChildIndex(0);
            if (!ice[currentShadowIndex].gameObject.activeSelf)
            {
                ice[currentShadowIndex].gameObject.SetActive(true);
            }

            // Toggles between 0 and 1. For slot 3 it is 1 (second), for slot 4 it becomes 0
            // (first), and for slot 5 it becomes 1 again, so the first, second pattern keeps
            // going.
            currentGoodIce = currentGoodIce == 0 ? 1 : 0;

            SetupLowerIce();

            // Same reset of the moved piece as at round end, after which the raise tweens below
            // lift it with the others.
            Vector3 initialPos = new Vector3(iceToClickInitialPositions[targetFormIndex].x, -8.5f, 0);
            iceToClicks[targetFormIndex].transform.position = initialPos;

            for (int i = 0; i < iceToClicks.Length; i++)
            {
                iceToClicks[i].transform.rotation = iceToClickInitialRotations[i];
                iceToClicks[i].transform.DOMoveY(iceToClickInitialPositions[i].y, moveDownSpeed).SetEase(Ease.Linear);
            }

            Invoke("CanClick", moveDownSpeed);
        }
    }

    private void putQ()
    {
        // Incremented first, so the first round runs with asked equal to 1.
        asked++;

        currentGoodIce = 1;
        currentShadowIndex = 3;
        alreadyClicked = new List<GameObject>();

        // Opens slot 3 as the shadow slot and hides its form until a good click fills it.
        ice[currentShadowIndex].setCurrentChildIndex(0);
        if (forms[currentShadowIndex].gameObject.activeSelf)
        {
            forms[currentShadowIndex].gameObject.SetActive(false);
        }

        // Slots after the shadow slot are hidden. MoveDone activates them one at a time.
        for (int i = currentShadowIndex + 1; i < ice.Length; i++)
        {
            if (ice[i].gameObject.activeSelf)
            {
                ice[i].gameObject.SetActive(false);
            }

            if (forms[i].gameObject.activeSelf)
            {
                forms[i].gameObject.SetActive(false);
            }
        }

        // Rounds 1 to 4 (asked below 5) draw from the narrower form range.
        Randomizer rnd = asked < 5 ? rndNarrowForm : rndForm;

        // The pool is reset at round start and whenever it runs empty. Each draw is retried until
        // it differs from the previous round's pick, and the second form must also differ from the
        // first.
        rnd.randomRule.Reset();
        int first;
        do
        {
            if (!rnd.randomRule.hasNumbersLeft())
            {
                rnd.randomRule.Reset();
            }
            first = rnd.getRandom();
        } while (first == lastFirstFormIndex);
        lastFirstFormIndex = first;

        int second;
        do
        {
            if (!rnd.randomRule.hasNumbersLeft())
            {
                rnd.randomRule.Reset();
            }
            second = rnd.getRandom();
        } while (second == first || second == lastSecondtFormIndex);
        lastSecondtFormIndex = second;

        // Writes the first, second, first pattern into slots 0 to 2.
        forms[0].setCurrentChildIndex(first);
        forms[1].setCurrentChildIndex(second);
        forms[2].setCurrentChildIndex(first);

        rndColor.randomRule.Reset();
        int colorFirstIndex = rndColor.getRandom();

        // In rounds 1 and 2 both forms share one color. From round 3 the second color is drawn
        // until it differs from the first.
        int colorSecondtIndex = colorFirstIndex;
        if (asked >= 3)
        {
            do
            {
                if (!rndColor.randomRule.hasNumbersLeft())
                {
                    rndColor.randomRule.Reset();
                }
                colorSecondtIndex = rndColor.getRandom();
            } while (colorSecondtIndex == colorFirstIndex);
        }

        // Each color is set on the element for its slot's own form.
        colors[0].elements[first].setCurrentChildIndex(colorFirstIndex);
        colors[1].elements[second].setCurrentChildIndex(colorSecondtIndex);
        colors[2].elements[first].setCurrentChildIndex(colorFirstIndex);

        SetupLowerIce();
    }

    private void SetupLowerIce()
    {
        // Random.Range with int bounds excludes the maximum, so each pick is 0 to 3. Three
        // distinct positions are chosen: firstShuffle gets the exact answer, secondtShuffle the
        // right form with a wrong color, and colorShuffle the right color with a wrong form.
        int firstShuffle = Random.Range(0, 4);
        int secondtShuffle;
        do
        {
            secondtShuffle = Random.Range(0, 4);
        } while (secondtShuffle == firstShuffle);

        int goodOption = (int)forms[currentGoodIce].CurrentChildIndex;
        int goodColor = (int)colors[currentGoodIce].elements[goodOption].CurrentChildIndex;

        int colorShuffle;
        do
        {
            colorShuffle = Random.Range(0, 4);
        } while (colorShuffle == firstShuffle || colorShuffle == secondtShuffle);

        Randomizer rnd = asked < 5 ? rndNarrowForm : rndForm;

        // Distractor forms are drawn until they differ from the answer's form, resetting the pool
        // whenever it is empty.
        rnd.randomRule.Reset();
        for (int i = 0; i < formsToClick.Length; i++)
        {
            if (i == firstShuffle)
            {
                formsToClick[i].setCurrentChildIndex(goodOption);
                colorsToClick[i].elements[goodOption].setCurrentChildIndex(goodColor);
            }
            else
            {
                int formIndex;
                do
                {
                    if (!rnd.randomRule.hasNumbersLeft())
                    {
                        rnd.randomRule.Reset();
                    }
                    formIndex = rnd.getRandom();
                } while (formIndex == goodOption);

                // Before round 3, distractors keep the answer's color and differ only in form.
                // From round 3, their color is redrawn until it differs from the answer's.
                int colorIndex = goodColor;
                if (asked >= 3)
                {
                    do
                    {
                        if (!rndColor.randomRule.hasNumbersLeft())
                        {
                            rndColor.randomRule.Reset();
                        }
                        colorIndex = rndColor.getRandom();
                    } while (colorIndex == goodColor);

                    // These overrides only apply from round 3, which turns two distractors into
                    // near-misses.
                    if (i == secondtShuffle)
                    {
                        formIndex = goodOption;
                    }
                    else if (i == colorShuffle)
                    {
                        colorIndex = goodColor;
                    }
                }

                formsToClick[i].setCurrentChildIndex(formIndex);
                colorsToClick[i].elements[formIndex].setCurrentChildIndex(colorIndex);
            }
        }

        // Raises every piece to its recorded height, and clicks are re-enabled once the raise has
        // had moveDownSpeed seconds.
        for (int i = 0; i < iceToClicks.Length; i++)
        {
            iceToClicks[i].transform.DOMoveY(iceToClickInitialPositions[i].y, moveDownSpeed).SetEase(Ease.Linear);
        }

        Invoke("CanClick", moveDownSpeed);
    }

    private void CanClick()
    {
        canClick = true;
    }
}
