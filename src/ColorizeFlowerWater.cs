/*
 * Runs a three-step scene in which water, a flower and perfume go into a glass, each step started
 * by clicking the item and then the glass. An item click fades the item to half alpha, adds one to
 * the shared step counter and opens the glass. The glass click restores the item, then branches on
 * step to start that item's tweens and a coroutine timed to end with them. Each step's completion
 * handler opens the next item and, while the tutorial flag is set, moves the helping hand to it.
 * After the perfume returns, two timed clock phases drive the stem and flower colouring, and a
 * final particle effect leads to die(1).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Sound;
using DG.Tweening;

public class ColorizeFlowerWater : MainGameScript
{
	/// <summary>
	/// Passed to TimeCalculator; the durations its calcTime returns set every linear move and the
	/// coroutine waits that follow them.
	/// </summary>
	public float timeCalcSpeed = 0.1f;

	public AudioClip goodFX;
	public AudioClip pourWaterFX;
	public AudioClip fallInWaterFX;
	public AudioClip clockFX;
	public AudioClip clickFX;
	public ParticleSystemCleaner goodEffectPrefab;
	public HelpingHandController helpingHand;

	public ObjectSequence bottle;

	public GameObject glass;
	public Animator glassAnimator;
	public Transform glassPosition;

	public GameObject perfume;
	public GameObject perfumeParticlePrefab;
	public Transform perfumeParticlePosition;
	/// <summary>
	/// Z angle the perfume tilts to before dropping particles; it is rotated back to zero
	/// afterwards.
	/// </summary>
	public float perfumeRotateZAngle = -75f;

	public GameObject flower;
	public SpriteRenderer flowerTulpineRenderer;
	public SpriteRenderer flowerTopRenderer;

	public GameObject flowerInGlass;
	public Animator flowerInGlassAnimator;
	public Animator tulpinaInGlassAnimator;

	public Transform clockHour;
	public Transform clockMinute;
	/// <summary>
	/// World Y the perfume drops fall to before they are destroyed with the splash sound.
	/// </summary>
	public float waterSurfaceYPos = 1.1f;
	public float waterBottomPosition = 6f;
	public float minuteRotateSpeed = 0.166f;
	/// <summary>
	/// Seconds per hour-hand turn, and also the delay that starts the second clock phase in
	/// PerfumeDone.
	/// </summary>
	public float hourRotateSpeed = 2f;

	private TimeCalculator timeCalc;

	/// <summary>
	/// 0 at the start; each item click adds one, so GlassClicked sees 1 for the bottle, 2 for the
	/// flower and 3 for the perfume.
	/// </summary>
	private int step;
	/// <summary>
	/// Master gate that every click handler checks together with the item's own flag.
	/// </summary>
	public bool canClick;
	/// <summary>
	/// Set by each item click and cleared by the glass click, so the glass answers once per
	/// selected item.
	/// </summary>
	public bool canGlassClick;
	public bool canBottleClick;
	public bool canPerfumeClick;
	public bool canFlowerClick;

	private bool isTutorialOn = true;

	/// <summary>
	/// Captured in Start before any tween runs, so the bottle and perfume can be sent back here
	/// after use.
	/// </summary>
	private Vector3 bottleInitialPos;
	private Vector3 perfumeInitialPos;

	//Sounds
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip pourWaterFXClip;
	private SoundClip fallInWaterFXClip;
	private SoundClip clockFXClip;
	private SoundClip clickFXClip;
	// Use this for initialization
	void Start()
	{
		// The reset comes first so that every clip below is added after it; each addSound returns
		// the SoundClip handle later passed to Play.
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		pourWaterFXClip = sManager.addSound(pourWaterFX, "SFX");
		fallInWaterFXClip = sManager.addSound(fallInWaterFX, "SFX");
		clockFXClip = sManager.addSound(clockFX, "SFX");
		clickFXClip = sManager.addSound(clickFX, "SFX");
		// All three handlers ignore events other than CLICK and check their own flags, so
		// subscribing here does not by itself allow clicks.
		glass.GetOrAddComponent<MouseEventSystem>().MouseEvent+=new GenericMouseEvent<GameObject>.MouseDelegate(GlassClicked);
		perfume.GetOrAddComponent<MouseEventSystem>().MouseEvent+=new GenericMouseEvent<GameObject>.MouseDelegate(PerfumeClicked);
		flower.GetOrAddComponent<MouseEventSystem>().MouseEvent+=new GenericMouseEvent<GameObject>.MouseDelegate(FlowerClicked);

		bottle.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent+=new GenericMouseEvent<ObjectSequence>.MouseDelegate(BottleClicked);

		timeCalc = new TimeCalculator(1f, timeCalcSpeed);

		bottleInitialPos = bottle.transform.position;
		perfumeInitialPos = perfume.transform.position;

		putQ();
	}

	/// <summary>
	/// First half of step 1: sets the bottle's current child to alpha 0.5 as a selection mark,
	/// opens the glass and points the helping hand at it.
	/// </summary>
	private void BottleClicked(ObjectSequence target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick && canBottleClick)
		{
			canBottleClick = false;
			sManager.Play(clickFXClip);
			//stop help
			canGlassClick = true;
			step++;

			SpriteRenderer sr = target.CurrentChild.GetComponent<SpriteRenderer>();
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, .5f);

			if (isTutorialOn)
			{
				helpingHand.StopClickAnimation();
				helpingHand.StartClickAnimation(glassPosition.position);
  			}
		}
	}

	/// <summary>
	/// Started by GlassClicked with the rise time plus 0.01 s, so the pour sound and glass
	/// animation start once the bottle is at its top position. It then waits a fixed 1.571 s,
	/// switches the bottle sequence to child 1 and drops it back to its recorded Y, ending in
	/// BottleDone.
	/// </summary>
	IEnumerator BottleFlyDone(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		//call audio on bottle done
		sManager.Play(pourWaterFXClip);
		glassAnimator.Play("toarna_apa_pahar", 0);

		yield return new WaitForSeconds(1.571f);
		bottle.setCurrentChildIndex(1);
		//go back to initial position
		float actTime = timeCalc.calcTime(bottle.transform.position, bottleInitialPos);
		bottle.transform.DOMoveY(bottleInitialPos.y, actTime).SetEase(Ease.Linear).OnComplete(BottleDone);
	}

	/// <summary>
	/// Ends step 1 by opening the flower; GlassClicked hid the hand, so it is shown again here.
	/// </summary>
	private void BottleDone()
	{
		canFlowerClick = true;
		if (isTutorialOn)
		{
			helpingHand.gameObject.SetActive(true);
			helpingHand.StartClickAnimation(flower.transform.position);
		}
	}

	/// <summary>
	/// Step 2 selection, following the same pattern as BottleClicked but fading both flower sprites
	/// to alpha 0.5.
	/// </summary>
	private void FlowerClicked(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick && canFlowerClick)
		{
			canFlowerClick = false;
			sManager.Play(clickFXClip);
			//stop help
			canGlassClick = true;
			step++;

			flowerTulpineRenderer.color = new Color(flowerTulpineRenderer.color.r, flowerTulpineRenderer.color.g, flowerTulpineRenderer.color.b, .5f);
			flowerTopRenderer.color = new Color(flowerTopRenderer.color.r, flowerTopRenderer.color.g, flowerTopRenderer.color.b, .5f);

			if (isTutorialOn)
			{
				helpingHand.StopClickAnimation();
				helpingHand.StartClickAnimation(glassPosition.position);
			}

		}
	}

	/// <summary>
	/// Moves the flower in two legs: first horizontally to the glass flower's X at the current
	/// height, then vertically to its Y. Each wait adds 0.01 s to the leg's duration, so the next
	/// leg starts from the finished position.
	/// </summary>
	IEnumerator FlowerFlyUpDone(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Vector3 moveX = new Vector3(flowerInGlass.transform.position.x, flower.transform.position.y, 0);
		float actTime = timeCalc.calcTime(flower.transform.position, moveX);
		flower.transform.DOMoveX(moveX.x, actTime).SetEase(Ease.Linear);

		yield return new WaitForSeconds(actTime + 0.01f);
		actTime = timeCalc.calcTime(flower.transform.position, flowerInGlass.transform.position);
		flower.transform.DOMoveY(flowerInGlass.transform.position.y, actTime).SetEase(Ease.Linear);

		yield return new WaitForSeconds(actTime + 0.01f);
		// The loose flower is swapped for flowerInGlass, whose animators the clock phases drive
		// later.
		flower.SetActive(false);
		flowerInGlass.SetActive(true);

		FlowerDone();
	}

	private void FlowerDone()
	{
		canPerfumeClick = true;
		if (isTutorialOn)
		{
			helpingHand.gameObject.SetActive(true);
			helpingHand.StartClickAnimation(perfume.transform.position);
		}
	}

	/// <summary>
	/// Step 3 selection; it can only happen after step 2, because canPerfumeClick is set only by
	/// FlowerDone.
	/// </summary>
	private void PerfumeClicked(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick && canPerfumeClick)
		{
			canPerfumeClick = false;
			sManager.Play(clickFXClip);
			//stop help
			canGlassClick = true;
			step++;

			SpriteRenderer sr = perfume.GetComponent<SpriteRenderer>();
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, .5f);

			if (isTutorialOn)
			{
				helpingHand.StopClickAnimation();
				helpingHand.StartClickAnimation(glassPosition.position);
			}

		}
	}

	/// <summary>
	/// Tilts the perfume, drops four particles 0.2 s apart, starts the glass colouring, untilts it,
	/// then returns it home. The 0.501 s waits let each 0.5 s rotation finish before the next
	/// action.
	/// </summary>
	IEnumerator PerfumeFlyDone(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		//do rotateZ
		perfume.transform.DORotate(new Vector3(0f, 0f, perfumeRotateZAngle), .5f).SetEase(Ease.Linear);

		yield return new WaitForSeconds(0.501f);
		for (int i = 0; i < 4; i++)
		{
			GameObject perfumeParticle = Instantiate(perfumeParticlePrefab, perfumeParticlePosition.position, Quaternion.identity);
			// Each drop's fall time is doubled, so it falls at half the speed of the other
			// calcTime moves.
			float actTime = timeCalc.calcTime(perfumeParticle.transform.position, new Vector3(perfumeParticle.transform.position.x, waterSurfaceYPos));
			// The closure captures this iteration's particle, so each completed fall destroys its
			// own drop.
			perfumeParticle.transform.DOMoveY(waterSurfaceYPos, actTime * 2).SetEase(Ease.Linear).OnComplete(() => { DestroyParticle(perfumeParticle); });
			yield return new WaitForSeconds(.2f);
		}

		// Starts right after the fourth drop is spawned, while drops may still be falling.
		glassAnimator.Play("se_coloreaza_pahar", 0);

		//undo rotation
		perfume.transform.DORotate(Vector3.zero, .5f).SetEase(Ease.Linear);
		yield return new WaitForSeconds(0.501f);

		//got back to initial position
		float actTime2 = timeCalc.calcTime(perfume.transform.position, perfumeInitialPos);
		perfume.transform.DOMove(perfumeInitialPos, actTime2).SetEase(Ease.Linear).OnComplete(PerfumeDone);
	}

	private void DestroyParticle(GameObject sParticle)
	{
		sManager.Play(fallInWaterFXClip);
		Destroy(sParticle);
	}

	/// <summary>
	/// Runs the clock in two phases of hourRotateSpeed seconds each. The first ends by starting the
	/// stem move and the flower colouring. The second is delayed by hourRotateSpeed so it begins as
	/// the first ends; it stops the clock sound and shows the success effect.
	/// </summary>
	private void PerfumeDone()
	{
		//call audio on flower done
		AudibleSound clockSound = sManager.Play(clockFXClip);

		tulpinaInGlassAnimator.Play("coloreaza_tulpina", 0);
		// One full turn repeated 12 times; with the defaults 12 × 0.166 = 1.992 s, about the hour
		// hand's single 2 s turn.
		clockMinute.DORotate(new Vector3(0, 0, -360), minuteRotateSpeed, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(12, LoopType.Restart);
		clockHour.DORotate(new Vector3(0, 0, -360), hourRotateSpeed, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(() =>
		{
			tulpinaInGlassAnimator.Play("mov_tulpina", 0);
			flowerInGlassAnimator.Play("coloreaza_floare", 0);
		});

		//wait for flower to finish
		clockMinute.DORotate(new Vector3(0, 0, -360), minuteRotateSpeed, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(12, LoopType.Restart).SetDelay(hourRotateSpeed);
		clockHour.DORotate(new Vector3(0, 0, -360), hourRotateSpeed, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetDelay(hourRotateSpeed).OnComplete(() =>
		{
			clockSound.Stop();
			flowerInGlassAnimator.Play("mov_idle_floare", 0);
			//call the end sound and particles
			sManager.Play(goodFXClip);
			ParticleSystemCleaner goodEffect = Instantiate(goodEffectPrefab, flowerInGlassAnimator.transform.position, Quaternion.identity);
			// EndGame runs only when the particle system reports it is done, so die(1) waits for
			// the effect to finish.
			goodEffect.ParticleSystemDone+=EndGame;
		});
	}

	private void EndGame(ParticleSystemEvent target)
	{
		Debug.Log("END GAME GOOD");
		canClick = true;
		die(1);
	}

	/// <summary>
	/// Second half of each step: restores the selected item's alpha, hides the hand and starts that
	/// item's move, then passes the move duration plus 0.01 s to the step's coroutine.
	/// </summary>
	private void GlassClicked(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick && canGlassClick)
		{
			canGlassClick = false;
			sManager.Play(clickFXClip);

			// step is 1, 2 or 3 after the matching item click; any other value does nothing beyond
			// playing the click sound.
			if (step == 1)
			{
				SpriteRenderer sr = bottle.CurrentChild.GetComponent<SpriteRenderer>();
				sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1f);

				if (isTutorialOn)
				{
					helpingHand.StopClickAnimation();
					helpingHand.gameObject.SetActive(false);
				}

				// Only Y changes: the bottle rises to the fixed height 8.15 at its current X.
				Vector3 position = new Vector3(bottle.transform.position.x, 8.15f, 0);
				float actTime = timeCalc.calcTime(bottle.transform.position, position);
				bottle.transform.DOMoveY(position.y, actTime).SetEase(Ease.Linear);
				StartCoroutine(BottleFlyDone(actTime + 0.01f));
			}
			else if (step == 2)
			{
				flowerTulpineRenderer.color = new Color(flowerTulpineRenderer.color.r, flowerTulpineRenderer.color.g, flowerTulpineRenderer.color.b, 1f);
				flowerTopRenderer.color = new Color(flowerTopRenderer.color.r, flowerTopRenderer.color.g, flowerTopRenderer.color.b, 1f);

				if (isTutorialOn)
				{
					helpingHand.StopClickAnimation();
					helpingHand.gameObject.SetActive(false);
				}

				Vector3 position = new Vector3(flower.transform.position.x, 2.4f, 0);
				float actTime = timeCalc.calcTime(flower.transform.position, position);
				// The rotation and the rise share actTime, so the flower reaches the glass
				// flower's angle just as it reaches Y 2.4.
				flower.transform.DORotate(flowerInGlass.transform.rotation.eulerAngles, actTime, RotateMode.Fast).SetEase(Ease.Linear);
				flower.transform.DOMoveY(position.y, actTime).SetEase(Ease.Linear);
				StartCoroutine(FlowerFlyUpDone(actTime + 0.01f));
			}
			else if (step == 3)
			{
				SpriteRenderer sr = perfume.GetComponent<SpriteRenderer>();
				sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1f);

				if (isTutorialOn)
				{
					helpingHand.StopClickAnimation();
					helpingHand.gameObject.SetActive(false);
				}

				// The target is one unit left of the glass at Y 2.9, where PerfumeFlyDone tilts
				// the perfume.
				Vector3 position = new Vector3(glass.transform.position.x - 1f, 2.9f, 0);
				float actTime = timeCalc.calcTime(perfume.transform.position, position);
				perfume.transform.DOMove(position, actTime).SetEase(Ease.Linear);
				StartCoroutine(PerfumeFlyDone(actTime + 0.01f));
			}
		}
	}

	/// <summary>
	/// Resets step and opens only the bottle, so each run goes in the order bottle, flower,
	/// perfume.
	/// </summary>
	private void putQ()
	{
		step = 0;

		if (isTutorialOn)
		{
			helpingHand.StartClickAnimation(bottle.transform.position);
		}

		canClick = true;
		canBottleClick = true;
	}
}
