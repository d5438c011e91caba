/*
 * Runs a levelled matching game. Each level picks a random target flower, paper and bow for
 * smallFlower, and the player builds bigFlower by choosing one card per stage from a sliding
 * sheet. The arrays elements, setters and elementRandoms are all indexed by currentStage.
 * displayOptions fills the current stack with one card showing the target value and fills the rest
 * from a second randomizer. After the third pick the check button lights: a match plays an effect
 * and a fade, and while the screen is covered the level advances and putQ runs. A mismatch costs a
 * life and either ends with die(0) or restarts the stages.
 */
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;
using FadeScreen = EduUtils.Visual.FadeScreen;

public class FlowerGame : MainGameScript
{
	//game objects
	public LifeHUD lifeHUD;

	/// <summary>
	/// Seconds for each slide of the card sheet between X 7 and its original X.
	/// </summary>
	public float paperMoveSpeed = 0.5f;

	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;

	public ObjectSequence[] flowers;
	public ObjectSequence[] bows;
	public ObjectSequence[] papers;

	public FlowerSet bigFlower;
	public FlowerSet smallFlower;
	public SpriteRenderer checkBtn;
	public ObjectSequence character;

	public ParticleSystemCleaner goodEffectPrefab;

	public Transform paperSheet;
	private float originalPaperSheetPosX;

	//states
	private bool canClick;
	/// <summary>
	/// Index into the stage arrays: 0 is flower, 1 paper and 2 bow; 3 means all parts are picked.
	/// </summary>
	private int currentStage;

	//card stacks
	private ObjectSequence[][] elements;

	private Randomizer flowerRandom;
	private Randomizer bowRandom;
	private Randomizer paperRandom;
	/// <summary>
	/// Picks which card slot in a stack carries the correct value; resetBigFlower builds a new one
	/// from the flowers array.
	/// </summary>
	private Randomizer goodElementRandom;
	private delegate void PropSetter(int value);
	private PropSetter[] setters;

	private Randomizer[] elementRandoms;

	/// <summary>
	/// Counts completed levels, selects the character child shown, and ends the game once it
	/// reaches the child count.
	/// </summary>
	private int level;

	//vfx game objects
	private FadeScreen.FadeScreen _fsScreen;

	// Sound
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip clickFXClip;

	// Use this for initialization
	void Start()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		clickFXClip = sManager.addSound(clickFX, "SFX");

		//fade screen
		_fsScreen = FadeScreen.FadeScreen.CreateFadeScreen(FadeScreen.FadeState.INVISIBLE, "foreground9");
		_fsScreen.FadeEvent += OnFade;

		originalPaperSheetPosX = paperSheet.position.x;
		// Parks the sheet at X 7 so that putQ's first slide brings it on screen.
		paperSheet.position = new Vector3(7f, paperSheet.position.y, paperSheet.position.z);

		foreach (ObjectSequence os in flowers)
		{
			os.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent+=new GenericMouseEvent<ObjectSequence>.MouseDelegate(doElementClick);
		}

		foreach (ObjectSequence os in bows)
		{
			os.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent+=new GenericMouseEvent<ObjectSequence>.MouseDelegate(doElementClick);
		}

		foreach (ObjectSequence os in papers)
		{
			os.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent+=new GenericMouseEvent<ObjectSequence>.MouseDelegate(doElementClick);
		}

		checkBtn.gameObject.AddComponent<MouseEventSystem>().MouseEvent+=new GenericMouseEvent<GameObject>.MouseDelegate(doCheckClick);

		// These three arrays must keep the same stage order (flower, paper, bow), because each is
		// indexed by currentStage.
		elements = new ObjectSequence[][] { flowers, papers, bows };
		setters = new PropSetter[] {
			bigFlower.setFlowerIndex,
			bigFlower.setPaperIndex,
			bigFlower.setBowIndex
		};

		// Each value range comes from the child list of the first sequence in its stack.
		flowerRandom = new Randomizer(flowers[0].children);
		bowRandom = new Randomizer(bows[0].children);
		paperRandom = new Randomizer(papers[0].children);
		elementRandoms = new Randomizer[] { flowerRandom, paperRandom, bowRandom };



		putQ();
	}

	private void OnFade(FadeScreen.FadeScreen target, FadeScreen.FadeState state)
	{
		switch (state)
		{
			case FadeScreen.FadeState.INVISIBLE:
				// Clicks reopen only after the fade has cleared.
				canClick = true;
				break;
			case FadeScreen.FadeState.VISIBLE:
				// While the screen is covered, the level advances and the next question is built
				// behind the fade.
				level++;
				putQ();
				break;
		}
	}

	private void doCheckClick(GameObject target, MouseEventType type)
	{
		// The button acts only at full alpha, which displayOptions sets after the last stage;
		// setting 0.5 here blocks repeat clicks.
		if (type == MouseEventType.CLICK && checkBtn.color.a == 1)
		{
			checkBtn.color = new Color(1f, 1f, 1f, 0.5f);
			canClick = false;
			if (bigFlower.flowerIndex == smallFlower.flowerIndex &&
				bigFlower.paperIndex == smallFlower.paperIndex &&
				bigFlower.bowIndex == smallFlower.bowIndex)
			{
				Debug.Log("Good flower");
				sManager.Play(goodFXClip);
				//call good effect on flower completion
				ParticleSystemCleaner goodEffect = Instantiate(goodEffectPrefab, bigFlower.transform.position, Quaternion.identity);
				goodEffect.ParticleSystemDone+=GoodEffectDone;
			}
			else
			{
				Debug.Log("Bad flower");
				sManager.Play(badFXClip);
				// decreaseLifes returns the lives left after the loss; zero ends the game with
				// die(0).
				int remainingLives = lifeHUD.decreaseLifes();

				if (remainingLives == 0)
				{
					Debug.Log("END GAME BAD");
					canClick = false;
					die(0);
				}
				else
				{
					//call to reset flower and options after 1.5 seconds
					Invoke("ResetGame", 1.5f);
				}
			}
		}
	}

	private void GoodEffectDone(ParticleSystemEvent target)
	{
		_fsScreen.FadeInOut(.7f, .5f);
	}


	//reset function after action on bad flower
	private void ResetGame()
	{
		currentStage = 0;
		resetBigFlower();
		displayOptions();
		canClick = true;
	}

	//action on options click
	private void doElementClick(ObjectSequence target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick)
		{
			canClick = false;
			sManager.Play(clickFXClip);
			// The clicked card's current child index is the value it shows, so that value becomes
			// the big flower's part.
			setters[currentStage].Invoke((int)target.CurrentChildIndex);
			currentStage++;
			if (currentStage < elements.Length)
			{
				// The sheet slides off to X 7, its cards are refreshed while hidden, and it slides
				// back before clicks reopen.
				paperSheet.DOMoveX(7f, paperMoveSpeed).SetEase(Ease.Linear).OnComplete(
					() =>
					{
						displayOptions();
						paperSheet.DOMoveX(originalPaperSheetPosX, paperMoveSpeed).SetEase(Ease.Linear).OnComplete(
							() =>
							{
								canClick = true;
							});
					});
			}
			else
			{
				// After the third pick this hides all cards and lights the check button; clicks
				// stay off until the check.
				displayOptions();
			}
		}
	}

	//method that will reset the game at the beginning of the level
	private void putQ()
	{
		// check if level is lower than character children
		if (level >= character.children.Length)
		{
			Debug.Log("end game good!");
			die(1);
			return;
		}
		//change character to the current level
		character.setCurrentChildIndex(level);
		//dim the check button
		checkBtn.color = new Color(1f, 1f, 1f, 0.5f);
		resetBigFlower();
		//random small flower
		smallFlower.flowerIndex = flowerRandom.getRandom();
		smallFlower.bowIndex = bowRandom.getRandom();
		smallFlower.paperIndex = paperRandom.getRandom();
		currentStage = 0;
		displayOptions();
		//move card stack back on screen
		paperSheet.DOMoveX(originalPaperSheetPosX, paperMoveSpeed).SetEase(Ease.Linear).OnComplete(
			() =>
			{
				canClick = true;
			});
	}

	//reset flower to a white state
	private void resetBigFlower()
	{
		// A new slot randomizer is built for each question from the flowers array and used for
		// every stage.
		goodElementRandom = new Randomizer(flowers);
		// Setting a FlowerSet index enables that part again, so hidden parts reappear only as they
		// are picked.
		bigFlower.flowers.gameObject.SetActive(false);
		bigFlower.bow.gameObject.SetActive(false);
		bigFlower.paper.gameObject.SetActive(false);
	}

	//display elements to be clicked by updating its sprite index
	private void displayOptions()
	{
		foreach (ObjectSequence[] stack in elements)
		{
			foreach (ObjectSequence element in stack)
			{
				element.gameObject.SetActive(false);
			}
		}

		if (currentStage >= elements.Length)
		{
			checkBtn.color = Color.white;
			Debug.Log("Reached end of flower!");
			return;
		}

		ObjectSequence[] currentStack = elements[currentStage];
		Randomizer rand = elementRandoms[currentStage];
		// A fresh randomizer over the same range, given the target value as a block; it supplies
		// the values for the wrong cards.
		Randomizer toRand = new Randomizer(rand.Min, rand.Max);
		toRand.randomRule.addBlock(rand.randomRule.getLastBlock());
		// The random slot that shows this stage's target value.
		ObjectSequence good = currentStack[goodElementRandom.getRandom()];

		foreach (ObjectSequence element in currentStack)
		{
			element.gameObject.SetActive(true);
			if (element == good)
			{
				element.setCurrentChildIndex(rand.randomRule.getLastBlock());
			}
			else
			{
				element.setCurrentChildIndex(toRand.getRandom());
			}
		}
	}
}
