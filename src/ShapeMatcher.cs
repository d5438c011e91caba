using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Events;
using UnityEngine;
using Random = UnityEngine.Random;

/**
 * This class is the minigame logic behind the "ShapeMatcher", where the aim of the game is to
 * figure out which shape goes inside each box, where each of them are revealed to be from right to left,
 * by matching them with the corresponding shape that appears on the sky
 */
public class ShapeMatcher : EduUtils.Interface.MainGameScript
{
    public LifeHUD lifeHUD;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    public ObjectSequence shapePrefab;
    
    public ParticleSystemCleaner goodEffectPrefab;


    public ObjectSequence[] boxes;

    //Limits of where the shape will spawn on the canvas
    public Transform upperSpawnLimit;
    public Transform lowerSpawnLimit;
    public float minimumRangeBetweenShapes = 0.95f;

    //Number of shapes we wish to ask
    //Note: toAsk must be less than or equal to each shape arrangement's child system's available children
    public int toAsk = 4;

    //Number of shapes we have asked
    private int asked;
    //The Shape and Box currently selected, as well as the shapes that have spawned on the canvas, and the randomizers for each
    private ObjectSequence selectedBox, selectedShape;

    private List<ObjectSequence> generatedShapes;

    private Randomizer boxShapeRandom;
    
    //Original position of each box
    private Vector3[] originalPositions;

    private Randomizer boxRandom;

    //Flag to control whether we can click or not
    private bool canClick;

    private List<GameObject> selectedBoxesChild0;

    private List<ObjectSequence> usedBoxes;

    private List<int> previousShapeIndexes;

    private SoundManager sManager;

    private SoundClip goodFXClip, badFXClip, clickFXClip;

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        originalPositions = new Vector3[boxes.Length];

        //Start the shape randomizer used by every box at the same time
        //And add the mouse events to each box
        boxShapeRandom = new Randomizer(boxes[0].children, false);
        for (int i = 0; i < boxes.Length; i++)
        {
            ObjectSequence os = boxes[i];
            os.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += boxClick;
        }
        boxRandom = new Randomizer(boxes, false);
        previousShapeIndexes = new List<int>();
        putQ();
    }

    /**
     * Method that prepares the necessary variables and structures and other methods, so the game works
     */
    private void putQ()
    {
        // toAsk rounds are played in total. After that the game ends with the good result, die(1).
        if(asked < toAsk)
        {
            usedBoxes = new List<ObjectSequence>();
            selectedBoxesChild0 = new List<GameObject>();

            //Randomize the sequence child of each box and save their position, so we can roll them back
            //at the end of each round
            for (int i = 0; i < boxes.Length; i++)
            {
                ObjectSequence os = boxes[i];
                // The draw must happen before the position is saved and before shapes are
                // generated. The shapes copy each box's CurrentChildIndex, so a sky shape always
                // has a box that matches it.
                os.setCurrentChildIndex(boxShapeRandom.getRandom(false));
                originalPositions[i] = os.transform.position;
            }

            // The reset must come after every box has drawn, so that the boxes got different
            // shapes in this round while the next round can reuse any of them.
            boxShapeRandom.randomRule.Reset();

            generatedShapes = new List<ObjectSequence>();

            //Initialize the shapes that will be asked, from the boxRandom

            List<int> shapeIndexes = new List<int>();

            // Round n asks n+1 shapes, because asked counts finished rounds from 0. Round one asks
            // 1 shape and round four asks 4. Each pick must be a distinct box, so toAsk must not
            // exceed boxes.Length. Where fewer boxes than this round asks hold no shape of last round,
            // last round's shapes may be asked again.
            if (Array.FindAll(boxes, os => !previousShapeIndexes.Contains((int) os.CurrentChildIndex)).Length <= asked)
            {
                previousShapeIndexes.Clear();
            }
            for (int i = 0; i <= asked; i++)
            {
                int index;
                do
                {
                    // Re-rolls while the box's shape was asked last round. Each getRandom(false)
                    // comes from boxRandom, which is only reset after the loop, so the boxes
                    // picked within one round differ, and enough boxes hold no previous shape.
                    index = boxRandom.getRandom(false);
                } while (previousShapeIndexes.Contains((int) boxes[index].CurrentChildIndex));

                shapeIndexes.Add((int) boxes[index].CurrentChildIndex);
                generateShape(boxes[index].CurrentChildIndex);
            }

            Debug.Log("new previous shape indexes: ");
            // Only the shapes of the round just built are kept, so the "no repeat" rule looks back
            // exactly one round.
            previousShapeIndexes = new List<int>();
            foreach (int index in shapeIndexes)
            {
                previousShapeIndexes.Add(index);
                Debug.Log(index);
            }

            boxRandom.randomRule.Reset();

            asked++;
            canClick = true;
        }else
        {
            canClick = false;
            Debug.Log("end game good!");
            die(1);
        }
    }

    /**
     * Method which generates shapes on a fixed location, with no other shapes on it, and adds a mouse event to its child:
     * This child is a sprite child with an image of the desired shape which can be clicked
     *
     * @param shapeIndex: The shape index on the ObjectSequence "shapePrefab" which will be created
     */
    private void generateShape(uint shapeIndex)
    {
        ObjectSequence shape = Instantiate(shapePrefab);
        
        //Set the certain shape to appear:
        shape.setCurrentChildIndex(shapeIndex);
        
        //Make a check whether the other shapes are not too close to each other when generated:
        
        bool valid = false;
        Vector3 pos = Vector3.zero;

        while (!valid)
        {
            // Random.Range accepts its bounds in either order, so the limits do not need to be
            // sorted. Rejection sampling is used. If minimumRangeBetweenShapes is too large for
            // the spawn area, this loop never exits.
            pos.x = Random.Range(upperSpawnLimit.position.x, lowerSpawnLimit.position.x);
            pos.y = Random.Range(upperSpawnLimit.position.y, lowerSpawnLimit.position.y);
            valid = true;
            foreach (ObjectSequence os in generatedShapes)
            {
                // The comparison is in world units, with z left at 0. The shapes placed earlier in
                // the same round are the only ones compared.
                if (Vector3.Distance(os.transform.position, pos) < minimumRangeBetweenShapes)
                {
                    valid = false;
                }
            }
        }

        shape.transform.position = pos;

        //Make the shape be clickable:

        shape.CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += shapeClick;
        generatedShapes.Add(shape);
    }

    /**
     * Method which deals with when the click has happened on the shape's child gameObject
     */
    private void shapeClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick)
        {
            sManager.Play(clickFXClip);
            ObjectSequence shapeSequence = target.transform.parent.GetComponent<ObjectSequence>();

            if (selectedShape == shapeSequence)
            {
                // Clicking the selected shape again clears the selection. In that case no match
                // check is needed.
                target.GetComponent<SpriteRenderer>().color = Color.white;
                selectedShape = null;
            }
            else
            {
                //Revert the shape that is selected back
                if (selectedShape != null)
                {
                    selectedShape.CurrentChild.GetComponent<SpriteRenderer>().color = Color.white;
                    selectedShape = null;
                }

                target.GetComponent<SpriteRenderer>().color = Color.black;
                selectedShape = shapeSequence;
                
                checkSelection();
            }
        }
    }

    /**
     * Method that deals with when a click in a certain box happens, and then checks if the
     * currently selected shape is in
     * the currently selected box.
     * Also keeps track of which boxes have already been used, since we don't want them to have any more click events
     */
    private void boxClick(ObjectSequence target, MouseEventType type)
    {
        // A box that has been matched stays in usedBoxes until the next putQ, so it ignores clicks
        // for the rest of the round.
        if (type == MouseEventType.MouseDown && canClick && !usedBoxes.Contains(target))
        {
            sManager.Play(clickFXClip);
            
            //Check if the object that was clicked is the one already selected, and has to revert back
            if (target == selectedBox)
            {
                // The yoyo scale loop must be killed before scale is reset. Otherwise the tween
                // would overwrite the reset on its next frame.
                target.transform.DOKill();
                target.transform.localScale = Vector3.one;
                selectedBox = null;
            } else
            {
                //Revert back the object that was already selected
                if (selectedBox != null)
                {
                    selectedBox.transform.DOKill();
                    selectedBox.transform.localScale = Vector3.one;
                }

                selectedBox = target;
                //Grow the Scale of the object selected, with an infinite loop, until another object gets selected.
                target.transform.DOScale(new Vector3(1.1f,1.1f,1), 0.5f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
                checkSelection();
            }

           
        }
        
    }
    
    
/**
 * Method that checks if both a box and a shape are selected, where it then proceeds to check if they match
 */
    private void checkSelection()
    {
        // A match is only judged once both halves are picked. The order in which they were clicked
        // does not matter.
        if (selectedBox == null || selectedShape == null)
        {
            return;
        }
        else
        {
            if(selectedBox.CurrentChildIndex !=  selectedShape.CurrentChildIndex)
            {
                Debug.Log("bad click");
                
                sManager.Play(badFXClip);
                //Wrong!
                //Clean the "shape" and "box" parameters to none
                selectedBox.transform.DOKill();
                selectedBox.transform.localScale = Vector3.one;
                selectedBox = null;
                
                //Clean the shape's scale and color
                selectedShape.CurrentChild.GetComponent<SpriteRenderer>().color = Color.white;
                selectedShape = null;
                
                // This assumes decreaseLifes returns the lives left after the loss. Zero ends the
                // game with die(0), and KillAll stops any box still looping.
                if (lifeHUD.decreaseLifes() == 0)
                {
                    Debug.Log("END GAME BAD");
                    canClick = false;
                    DOTween.KillAll();
                    die(0);
                }
            }
            else
            {
                //Good!
                //Revert back the shape and the selected elements back
                canClick = false;
                usedBoxes.Add(selectedBox);
                Instantiate(goodEffectPrefab, selectedShape.transform.position,
                    Quaternion.identity);
              
                //Clean the "shape" and "box" parameters to none
                selectedBox.transform.DOKill();
                selectedBox.transform.localScale = Vector3.one;
                SpriteRenderer selectedBoxRenderer = selectedBox.CurrentChild.GetComponent<SpriteRenderer>();
                //Also, revert their sorting order back to the one that shows them on top in terms of appearance (3)
                GameObject selectedBoxChild0 = selectedBox.transform.GetChild(0).gameObject;
                // The box is raised to order 3 so it flies in front of the other sprites.
                selectedBoxChild0.GetComponent<SpriteRenderer>().sortingOrder = 3;
                selectedBoxRenderer.sortingOrder = 3;

                Tweener moveTween = selectedBox.transform.DOMove(selectedShape.transform.position,1);
                selectedBoxesChild0.Add(selectedBoxChild0);

                // The match is removed from the list before the count check below. The last match
                // of a round sees a count of 0.
                generatedShapes.Remove(selectedShape);
                Destroy(selectedShape.gameObject);
                selectedBox = null;

                Debug.Log("good click");
                sManager.Play(goodFXClip);
                //There are no more generated shapes, so we cannot allow for more clicks and
                //we have to clean everything and proceed to the next round
                if (generatedShapes.Count == 0)
                {
                    moveTween.OnComplete(() => {
                        
                        //Re-set sorting order and disable child 0 sprites of boxes, for visual effect:
                        selectedBoxChild0.GetComponent<SpriteRenderer>().sortingOrder = 1;
                        selectedBoxChild0.SetActive(false);
                        selectedBoxRenderer.sortingOrder = 0;
                        
                        // On the last match, input is re-enabled by putQ after cleanAndAsk, not by
                        // this callback.
                        StartCoroutine(cleanAndAsk());
                    });
                }
                else
                {
                    moveTween.OnComplete(() => {
                        
                        //Re-set sorting order and disable child 0 sprites of boxes, for visual effect:
                        selectedBoxChild0.GetComponent<SpriteRenderer>().sortingOrder = 1;
                        selectedBoxChild0.SetActive(false);
                        selectedBoxRenderer.sortingOrder = 0;
                        
                        canClick = true;
                    });
                }
            }
        }

        // These resets repeat the per-branch clears. A wrong pick therefore always leaves the
        // player choosing both again.
        selectedBox = null;
        selectedShape = null;
    }

    private IEnumerator cleanAndAsk()
    {
        // The one-second wait lets the final particles and sound play before the boxes jump back.
        yield return new WaitForSeconds(1);
        for (var i = 0; i < boxes.Length; i++)
        {
            ObjectSequence os = boxes[i];
            // The boxes flew to the shape positions, so this puts them back to where putQ saved
            // them.
            os.transform.position = originalPositions[i];
            SpriteRenderer renderer = os.CurrentChild.GetComponent<SpriteRenderer>();
            if (renderer.sortingOrder != 2)
            {
                // The box's current child is set to order 2 in every round, whichever path it
                // took, which undoes the 0 set after landing.
                renderer.sortingOrder = 2;
            }

            
        }

        foreach(GameObject go in selectedBoxesChild0)
        {
            go.SetActive(true);
        }

        putQ();
    }
}
