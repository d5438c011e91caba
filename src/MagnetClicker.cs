/*
 * Runs a sorting game on a conveyor. Each round, one random object rides toward a trash collector,
 * and the player must click the magnet only while a metal object is inside the click limits. A
 * good click pulls the object to the magnet, and the magnet's trigger then carries it off and
 * back. An object that reaches the collector is scored by its name, then run through a chain of
 * collector tweens. Both paths end in ResetGame, which ends the game or swaps the band pieces and
 * calls putQ. Because the steps are chained through tween OnComplete callbacks, killing a tween
 * also stops the rest of its chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.EventSystems;
using EduUtils.Events;
using Random = UnityEngine.Random;

public class MagnetClicker : MainGameScript
{
    public LifeHUD lifeHUD;
    /// <summary>
    /// objectMoveSpeed is the duration in seconds of the object's ride. The band pieces shift 19.15
    /// units over that same time.
    /// </summary>
    public float objectMoveSpeed = 5f;
    public float trashCollectorToMoveYPos = -1f;
    public float trashMachineOutOfScreenY = -5f;
    public float magnetOutOfScreenY = -5f;

    public int toAsk = 5;

    /// <summary>
    /// Passed to TimeCalculator, whose calcTime gives the durations of the collector and
    /// magnet-pull tweens.
    /// </summary>
    public float timeCalcSpeed = 0.1f;
    public float magnetAnimateSpeed = 0.2f;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip electricFX;
    public AudioClip machineFX;

    public ParticleSystemCleaner goodEffectPrefab;

    public ObjectSequence objectForMagnet;
    public GameObject magnet;
    /// <summary>
    /// Two objects toggled together while the magnet is pulling.
    /// </summary>
    public GameObject[] magnetForces;
    public Transform magnetPos;
    public Transform trashCollector;
    /// <summary>
    /// Two band pieces per row, swapped between rounds by ResetGame so the belt looks continuous.
    /// </summary>
    public Transform[] movingBands;
    public Transform[] movingBands2;

    private Randomizer rndForm;

    private int asked;

    /// <summary>
    /// Recorded in Start and restored by ResetGame and MoveMagnetDown. The ...2 fields hold the
    /// second piece of each row.
    /// </summary>
    private Vector3 objectOriginalPosition;
    private Vector3 movingBandOriginalPosition;
    private Vector3 movingBand2OriginalPosition;
    private Vector3 movingBandOriginalPosition2;
    private Vector3 movingBand2OriginalPosition2;
    private Vector3 magnetOriginalPosition;
    private Vector3 trashCollectorOriginalPosition;

    private TimeCalculator timeCalc;

    public bool canClick;
    private bool isMagnetAnimating;

    /// <summary>
    /// Either 0 or 1: the band piece that ResetGame places at the first original position for the
    /// coming round.
    /// </summary>
    private int bandNumber;

    /// <summary>
    /// The magnet only responds while the object's x lies inclusively between these values.
    /// </summary>
    public float leftClickLimit = -5f, rightClickLimit = 5;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip electricFXClip;
    private SoundClip machineFXClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        electricFXClip = sManager.addSound(electricFX, "SFX");
        machineFXClip = sManager.addSound(machineFX, "SFX");

        // Clicks on the magnet go to MagnetClicked, and trigger entries into its collider go to
        // MagnetTriggerEntered.
        magnet.GetOrAddComponent<MouseEventSystem>().MouseEvent += MagnetClicked;
        magnet.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += MagnetTriggerEntered;

        rndForm = new Randomizer(objectForMagnet.children);

        objectOriginalPosition = objectForMagnet.transform.position;
        movingBandOriginalPosition = movingBands[0].position;
        movingBand2OriginalPosition = movingBands2[0].position;
        movingBandOriginalPosition2 = movingBands[1].position;
        movingBand2OriginalPosition2 = movingBands2[1].position;
        magnetOriginalPosition = magnet.transform.position;
        trashCollectorOriginalPosition = trashCollector.position;

        timeCalc = new TimeCalculator(1f, timeCalcSpeed);

        putQ();
    }

    /// <summary>
    /// Kills tweens on the entering collider's parent without running their OnComplete, then
    /// carries the object away with the magnet.
    /// </summary>
    private void MagnetTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        other.transform.parent.DOKill();
        MoveMagnetOutOfScreen();
    }

    private void MagnetClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick && objectForMagnet.transform.position.x >= leftClickLimit && objectForMagnet.transform.position.x <= rightClickLimit)
        {
            // Cleared on any accepted click and only set again by putQ, so each object allows a
            // single click.
            canClick = false;

            if (objectForMagnet.CurrentChild.name.Contains("metal"))
            {
                Debug.Log("GOOD OBJECT");
                sManager.Play(goodFXClip);

                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);

                // KillAll also stops the band tweens. It runs before the pull tween is created,
                // since it would otherwise kill that tween too.
                objectForMagnet.transform.DOKill();

                sManager.Play(electricFXClip);
                 isMagnetAnimating = true;
                StartCoroutine(AnimateMagnetForces());

                DOTween.KillAll();

                float t = timeCalc.calcTime(objectForMagnet.transform.position, magnetPos.position);
                // The pull takes two thirds of calcTime's duration.
                t *= 0.66f;

                objectForMagnet.transform.DOMove(magnetPos.position, t).SetEase(Ease.Linear).OnComplete(ResetGame);
            }
            else
            {
                Debug.Log("BAD OBJECT");
                sManager.Play(badFXClip);

                // A wrong click costs a life. When none are left, tweens are stopped and failure
                // is reported.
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

    private IEnumerator AnimateMagnetForces()
    {
        // Flips both force objects every magnetAnimateSpeed seconds until MoveMagnetDown clears
        // the flag.
        while (isMagnetAnimating)
        {
            magnetForces[0].SetActive(!magnetForces[0].activeSelf);
            magnetForces[1].SetActive(!magnetForces[1].activeSelf);
            yield return new WaitForSeconds(magnetAnimateSpeed);
        }
    }

    private void MoveMagnetOutOfScreen()
    {
        // Parenting makes the object travel with the magnet as it moves to magnetOutOfScreenY.
        objectForMagnet.transform.parent = magnet.transform;
        magnet.transform.DOMoveY(magnetOutOfScreenY, 1f).SetEase(Ease.Linear).OnComplete(MoveMagnetDown);
    }

    private void putQ()
    {
        asked += 1;

        // Resets the pool only once it is used up, so objects repeat only after the pool has been
        // exhausted.
        if (!rndForm.randomRule.hasNumbersLeft())
            rndForm.randomRule.Reset();

        var index = rndForm.getRandom();
        objectForMagnet.setCurrentChildIndex(index);

        // Reaching the collector triggers ObjectMoveDone. The four band moves have no callbacks.
        objectForMagnet.transform.DOMoveX(trashCollector.position.x, objectMoveSpeed).SetEase(Ease.Linear).OnComplete(ObjectMoveDone);
        movingBands[0].DOMoveX(movingBands[0].position.x + 19.15f, objectMoveSpeed).SetEase(Ease.Linear);
        movingBands2[0].DOMoveX(movingBands2[0].position.x + 19.15f, objectMoveSpeed).SetEase(Ease.Linear);
        movingBands[1].DOMoveX(movingBands[1].position.x + 19.15f, objectMoveSpeed).SetEase(Ease.Linear);
        movingBands2[1].DOMoveX(movingBands2[1].position.x + 19.15f, objectMoveSpeed).SetEase(Ease.Linear);

        canClick = true;
    }

    private void ObjectMoveDone()
    {
        canClick = false;

        // Only objects whose names contain "gunoi" may reach the collector. Any other object costs
        // a life, and at zero lives the chain stops here.
        if (objectForMagnet.CurrentChild.name.Contains("gunoi"))
        {
            Debug.Log("GOOD OBJECT");
            sManager.Play(goodFXClip);
        }
        else
        {
            Debug.Log("BAD OBJECT");
            sManager.Play(badFXClip);

            if (lifeHUD.decreaseLifes() == 0)
            {
                Debug.Log("END GAME BAD");
                canClick = false;
                DOTween.KillAll();
                die(DieState.FAIL);
            
                return;
            }
        }

        sManager.Play(machineFXClip);

        // The collector goes down to trashCollectorToMoveYPos, then to trashMachineOutOfScreenY,
        // back up to trashCollectorToMoveYPos and finally to its original y. Each step is started
        // by the previous step's OnComplete.
        float t = timeCalc.calcTime(trashCollector.position, new Vector3(trashCollector.position.x,trashCollectorToMoveYPos, 0));

        trashCollector.DOMoveY(trashCollectorToMoveYPos, t).SetEase(Ease.Linear).OnComplete(MoveEverythingDown);
    }

    private void MoveEverythingDown()
    {
        // Parented to the current band piece while the collector moves out of view.
        objectForMagnet.transform.parent = movingBands2[bandNumber];

        float t = timeCalc.calcTime(trashCollector.position, new Vector3(trashCollector.position.x,trashMachineOutOfScreenY, 0));
        trashCollector.DOMoveY(trashMachineOutOfScreenY, t).SetEase(Ease.Linear).OnComplete(MoveTrashMachineUp);
    }

    private void MoveTrashMachineUp()
    {
        // The object is detached and hidden until ResetGame shows it again.
        objectForMagnet.transform.parent = null;
        objectForMagnet.gameObject.SetActive(false);

        float t = timeCalc.calcTime(trashCollector.position, new Vector3(trashCollector.position.x,trashCollectorToMoveYPos, 0));
        trashCollector.DOMoveY(trashCollectorToMoveYPos, t).SetEase(Ease.Linear).OnComplete(MoveTrashMachineToOriginalPos);
    }

    private void MoveTrashMachineToOriginalPos()
    {
        float t = timeCalc.calcTime(trashCollector.position, trashCollectorOriginalPosition);
        trashCollector.DOMoveY(trashCollectorOriginalPosition.y, t).SetEase(Ease.Linear).OnComplete(ResetGame);
    }

    private void MoveMagnetDown()
    {
        isMagnetAnimating = false;
        // Stops the flicker loop and forces both force objects off, whatever state the last toggle
        // left them in.
        StopAllCoroutines();

        magnetForces[0].SetActive(false);
        magnetForces[1].SetActive(false);

        objectForMagnet.transform.parent = null;
        objectForMagnet.transform.position = objectOriginalPosition;

        magnet.transform.DOMoveY(magnetOriginalPosition.y, 1f).SetEase(Ease.Linear).OnComplete(ResetGame);
    }

    private void ResetGame()
    {
        // Checked at the end of every round, so with toAsk 5 the fifth object's outcome ends the
        // game.
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD");
            DOTween.KillAll();
            die(DieState.SUCCESS);
            return;
        }

        objectForMagnet.transform.position = objectOriginalPosition;
        objectForMagnet.gameObject.SetActive(true);
        // Example: with bandNumber 0, it becomes 1, so piece 1 of each row goes to the first
        // original position and piece 0 to the second. On the next round the pieces swap back.
        int previousBand = bandNumber;
        bandNumber = bandNumber == 0 ? 1 : 0;
        movingBands[bandNumber].position = movingBandOriginalPosition;
        movingBands2[bandNumber].position = movingBand2OriginalPosition;
        movingBands[previousBand].position = movingBandOriginalPosition2;
        movingBands2[previousBand].position = movingBand2OriginalPosition2;
        trashCollector.position = trashCollectorOriginalPosition;

        putQ();
    }
}
