// The scenes, built in code as a designer would set them up in the editor, with blank placeholder art:
// objects named after what they show, SpriteRenderers without images. Prefabs sit under an inactive root.
using System.Linq;
using System.Reflection;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder returns the scene's main component and wires its fields to placeholder objects made
/// with the helpers at the bottom.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Used by ShapeMatcher's prefab and boxes and by each IceSequence form, always in this order,
    /// so a child index stands for the same shape everywhere; index 3 is star.
    /// </summary>
    private static readonly string[] Shapes = { "circle", "square", "triangle", "star", "heart", "moon", "diamond", "drop" };

    /// <summary>
    /// A name not listed gives null, which Main reports with its usage line.
    /// </summary>
    public static MonoBehaviour Load(string scene)
    {
        switch (scene)
        {
            case "StartScreen": return StartScreen();
            case "FlowerGame": return FlowerGame();
            case "ColorizeFlowerWater": return ColorizeFlowerWater();
            case "IceSequence": return IceSequence();
            case "MagnetClicker": return MagnetClicker();
            case "ShapeMatcher": return ShapeMatcher();
            default: return null;
        }
    }

    public static ColorizeStartButton StartScreen()
    {
        ColorizeStartButton button = Make<ColorizeStartButton>("StartButton", null, 0f, -2f);
        // The renderer is the button's own. Show prints a colour only when some channel is below
        // 1, so the default white is not listed, while overColor, with g 0.8 and b 0.2, would be.
        button.startRenderer = button.gameObject.AddComponent<SpriteRenderer>();
        button.overColor = new Color(1f, 0.8f, 0.2f, 1f);
        Animator animator = Make<Animator>("Character", null, -4f, 0f);
        AnimRandomStart randomStart = animator.gameObject.AddComponent<AnimRandomStart>();
        randomStart.AnimationControler = animator;
        randomStart.MinStartTime = 1;
        randomStart.MaxStartTime = 4;
        Text title = Make<Text>("Title", null, 0f, 3f);
        title.text = "Welcome to the garden of little games";
        title.fontSize = 40;
        title.width = 400f;
        // Show prints the value of this ActualFontSize next to the object, which lets the 40 and
        // the 400 width be checked against it.
        title.gameObject.AddComponent<ActualFontSize>();
        Make<AddStandaloneSounds>("Sounds", null, 0f, 0f).sounds = new[] { new AudioClip { name = "music" } };
        return button;
    }

    /// <summary>
    /// The three kind arrays are shared by the option rows and both bouquets, so one child index
    /// means one kind in every sequence; index 2 is daisy, silk or gold.
    /// </summary>
    public static FlowerGame FlowerGame()
    {
        string[] flowers = { "rose", "tulip", "daisy", "lily", "poppy" };
        string[] papers = { "kraft", "lace", "silk", "linen", "foil" };
        string[] bows = { "red", "blue", "gold", "green", "pink" };
        FlowerGame game = Game<FlowerGame>();
        game.paperSheet = Make("PaperSheet", null, 3f, 0f).transform;
        // Rows sit at y 2, 0 and -2, and each row has three sequences at x 1.5, 3 and 4.5.
        game.flowers = Options("Flower", flowers, game.paperSheet, 2f);
        game.papers = Options("Paper", papers, game.paperSheet, 0f);
        game.bows = Options("Bow", bows, game.paperSheet, -2f);
        game.bigFlower = Bouquet("BigFlower", -2f, 0f, flowers, papers, bows);
        game.smallFlower = Bouquet("SmallFlower", -6f, 3f, flowers, papers, bows);
        game.checkBtn = Sprite("CheckButton", null, -2f, -4f).GetComponent<SpriteRenderer>();
        game.character = Sequence("Characters", null, -6f, -2f, "Character0", "Character1", "Character2");
        return game;
    }

    public static ColorizeFlowerWater ColorizeFlowerWater()
    {
        ColorizeFlowerWater game = Game<ColorizeFlowerWater>();
        game.bottle = Sequence("Bottle", null, -5f, 0f, "full", "empty");
        game.glass = Make("Glass", null, 0f, -1f);
        game.glassAnimator = game.glass.AddComponent<Animator>();
        game.glassPosition = Make("GlassPosition", game.glass.transform, 0f, 0f).transform;
        game.perfume = Sprite("Perfume", null, 5f, 0f);
        // The drop is made under the inactive Prefabs root that Game created, reached through
        // goodEffectPrefab's parent, so Game must run first and the drop stays hidden.
        game.perfumeParticlePrefab = Sprite("Drop", game.goodEffectPrefab.transform.parent, 0f, 0f);
        game.perfumeParticlePosition = Make("Nozzle", game.perfume.transform, 5.5f, 0.5f).transform;
        game.flower = Make("Flower", null, -2.5f, -3f);
        game.flowerTulpineRenderer = Sprite("Stem", game.flower.transform, -2.5f, -3.5f).GetComponent<SpriteRenderer>();
        game.flowerTopRenderer = Sprite("Top", game.flower.transform, -2.5f, -2.5f).GetComponent<SpriteRenderer>();
        game.flowerInGlass = Make("FlowerInGlass", null, 0f, 0.5f);
        // Stem and Top names occur under both Flower and FlowerInGlass; the click and hover
        // commands tell them apart by full path, such as FlowerInGlass/Top.
        game.tulpinaInGlassAnimator = Make<Animator>("Stem", game.flowerInGlass.transform, 0f, 0f);
        game.flowerInGlassAnimator = Make<Animator>("Top", game.flowerInGlass.transform, 0f, 1f);
        // While inactive, FlowerInGlass cannot be reached by path, and Program answers no active
        // object.
        game.flowerInGlass.SetActive(false);
        Transform clock = Make("Clock", null, 6f, 3f).transform;
        game.clockHour = Sprite("Hour", clock, 6f, 3f).transform;
        game.clockMinute = Sprite("Minute", clock, 6f, 3f).transform;
        // Make sets the position before the controller is added, so its Awake records (7, -4) as
        // the rest position that StopClickAnimation returns to.
        game.helpingHand = Make<HelpingHandController>("HelpingHand", null, 7f, -4f);
        game.helpingHand.gameObject.AddComponent<Animator>();
        return game;
    }

    public static IceSequence IceSequence()
    {
        IceSequence game = Game<IceSequence>();
        Transform ice = Make("Ice", null, 0f, 2f).transform;
        Transform forms = Make("Forms", null, 0f, 2f).transform;
        game.ice = new ObjectSequence[5];
        game.forms = new ObjectSequence[5];
        game.colors = new MultiDimensionalSpriteArray[5];
        for (int i = 0; i < 5; i++)
        {
            // Slots 0-2 hold the pattern, 3 and 4 are the blanks.
            game.ice[i] = Sequence("Slot" + i, ice, -6f + 3f * i, 2f, "blank", "filled");
            // Slot i stands at x -6 + 3i, so slot 4 is at 6.
            game.ice[i].setCurrentChildIndex(i < 3 ? 1 : 0);
            game.forms[i] = Form("Form" + i, forms, -6f + 3f * i, 2f);
            // colors[i] is the array whose elements are the form's children, so a form's shape
            // index also picks its colour sequence.
            game.colors[i] = game.forms[i].GetComponent<MultiDimensionalSpriteArray>();
        }
        Transform pieces = Make("Pieces", null, 0f, -3f).transform;
        // The four pieces stand at x -4.5, -1.5, 1.5 and 4.5. The three arrays are built from the
        // same pieces in the same order, so index i names one piece in each.
        game.formsToClick = Enumerable.Range(0, 4).Select(i => Form("Piece" + i, pieces, -4.5f + 3f * i, -3f)).ToArray();
        game.iceToClicks = game.formsToClick.Select(piece => piece.gameObject).ToArray();
        game.colorsToClick = game.formsToClick.Select(piece => piece.GetComponent<MultiDimensionalSpriteArray>()).ToArray();
        return game;
    }

    public static MagnetClicker MagnetClicker()
    {
        MagnetClicker game = Game<MagnetClicker>();
        game.objectForMagnet = Sequence("Item", null, -8f, -1f, "metal_can", "gunoi_peel", "metal_key", "gunoi_paper");
        foreach (GameObject item in game.objectForMagnet.children)
        {
            // Each item gets a collider that can meet the magnet's trigger.
            item.AddComponent<Collider2D>();
        }
        // High enough that only a pulled item comes within reach of its trigger.
        game.magnet = Sprite("Magnet", null, 0f, 4f);
        Collider2D reach = game.magnet.AddComponent<Collider2D>();
        reach.isTrigger = true;
        // With its centre at y 4 and radius 1, the trigger reaches down to y 3, while the items
        // stand at y -1.
        reach.radius = 1f;
        // The pull point is at y 3.2, just inside that reach.
        game.magnetPos = Make("PullPoint", game.magnet.transform, 0f, 3.2f).transform;
        game.magnetForces = new[] { Sprite("ForceLeft", game.magnet.transform, -0.5f, 3.5f), Sprite("ForceRight", game.magnet.transform, 0.5f, 3.5f) };
        game.magnetForces[0].SetActive(false);
        game.magnetForces[1].SetActive(false);
        game.magnetOutOfScreenY = 8f;
        game.trashCollector = Sprite("TrashCollector", null, 8f, 1f).transform;
        Transform belt = Make("Belt", null, 0f, -1.5f).transform;
        // In each belt the two bands are 19.15 apart, with the second at x 0; the B bands sit 0.5
        // lower.
        game.movingBands = new[] { Sprite("BandA0", belt, -19.15f, -1.5f).transform, Sprite("BandA1", belt, 0f, -1.5f).transform };
        game.movingBands2 = new[] { Sprite("BandB0", belt, -19.15f, -2f).transform, Sprite("BandB1", belt, 0f, -2f).transform };
        return game;
    }

    public static ShapeMatcher ShapeMatcher()
    {
        ShapeMatcher game = Game<ShapeMatcher>();
        // The shape template lies under the inactive Prefabs root, so Game must have run first.
        game.shapePrefab = Sequence("Shape", game.goodEffectPrefab.transform.parent, 0f, 0f, Shapes);
        Transform boxes = Make("Boxes", null, 0f, -3f).transform;
        game.boxes = new ObjectSequence[7];
        // Seven boxes stand at x -6, -4 and so on up to 6.
        for (int i = 0; i < game.boxes.Length; i++)
        {
            // The lid is transform child 0, outside the box's sequence of shapes.
            ObjectSequence box = Make<ObjectSequence>("Box" + i, boxes, -6f + 2f * i, -3f);
            // The lid's sortingOrder of 1 draws it above the shape sprites, which keep the default
            // 0.
            Sprite("lid", box.transform, -6f + 2f * i, -3f).GetComponent<SpriteRenderer>().sortingOrder = 1;
            // children holds only the shapes, so children[i] is Shapes[i] and setCurrentChildIndex
            // never hides the lid, while the shapes follow the lid as transform children 1 to 8.
            box.children = Placeholders(box.transform, -6f + 2f * i, -3f, Shapes);
            game.boxes[i] = box;
        }
        // The spawn area runs from (-6, 4) at the upper left to (6, 1) at the lower right.
        game.upperSpawnLimit = Make("SpawnUpper", null, -6f, 4f).transform;
        game.lowerSpawnLimit = Make("SpawnLower", null, 6f, 1f).transform;
        return game;
    }

    /// <summary>
    /// The game's object with what the minigames share: audio clips named after their fields, a LifeHUD with
    /// 3 lives where the game has one, and the good effect prefab, a ParticleSystem of 1 s.
    /// </summary>
    private static T Game<T>() where T : MonoBehaviour
    {
        T game = Make<T>(typeof(T).Name, null, 0f, 0f);
        // GetFields with no flags finds public fields only. Every AudioClip field gets a new clip
        // whose name is the field's name.
        foreach (FieldInfo field in typeof(T).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(game, new AudioClip { name = field.Name });
        }
        // The search is case-sensitive, and a game without a public lifeHUD field gets no Lives
        // object.
        FieldInfo lifeHUD = typeof(T).GetField("lifeHUD");
        if (lifeHUD != null)
        {
            LifeHUD lives = Make<LifeHUD>("Lives", null, -7f, 4f);
            // decreaseLifes hides the last icon still shown, so the first call hides Life2 and
            // returns 2.
            lives.lifes = Placeholders(lives.transform, -7f, 4f, "Life0", "Life1", "Life2");
            lifeHUD.SetValue(game, lives);
        }
        GameObject prefabs = Make("Prefabs", null, 0f, 0f);
        // Templates under the inactive root stay hidden and GameObject.Find does not reach them.
        prefabs.SetActive(false);
        GameObject effect = Make("GoodEffect", prefabs.transform, 0f, 0f);
        effect.AddComponent<ParticleSystem>().duration = 1f;
        // Unlike lifeHUD, this lookup has no null check: a game type with no public
        // goodEffectPrefab field makes GetField return null and SetValue throw.
        typeof(T).GetField("goodEffectPrefab").SetValue(game, effect.AddComponent<ParticleSystemCleaner>());
        return game;
    }

    /// <summary>
    /// The parent is set first and then the world position, so children get absolute coordinates:
    /// Nozzle at (5.5, 0.5) is not offset by Perfume's (5, 0).
    /// </summary>
    private static GameObject Make(string name, Transform parent, float x, float y)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y);
        return go;
    }

    private static T Make<T>(string name, Transform parent, float x, float y) where T : Component
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    private static GameObject Sprite(string name, Transform parent, float x, float y)
    {
        GameObject go = Make(name, parent, x, y);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// Creates one sprite object per name, all at the same point and in the order of the names.
    /// </summary>
    private static GameObject[] Placeholders(Transform parent, float x, float y, params string[] names)
    {
        return names.Select(n => Sprite(n, parent, x, y)).ToArray();
    }

    /// <summary>
    /// The sequence keeps its default index 0, so the first name is its current child.
    /// </summary>
    private static ObjectSequence Sequence(string name, Transform parent, float x, float y, params string[] names)
    {
        ObjectSequence sequence = Make<ObjectSequence>(name, parent, x, y);
        sequence.children = Placeholders(sequence.transform, x, y, names);
        return sequence;
    }

    private static ObjectSequence[] Options(string name, string[] kinds, Transform sheet, float y)
    {
        return Enumerable.Range(0, 3).Select(i => Sequence(name + i, sheet, 1.5f + 1.5f * i, y, kinds)).ToArray();
    }

    /// <summary>
    /// Paper sits 0.5 below the flowers and the bow 0.3 below them.
    /// </summary>
    private static FlowerSet Bouquet(string name, float x, float y, string[] flowers, string[] papers, string[] bows)
    {
        FlowerSet set = Make<FlowerSet>(name, null, x, y);
        set.flowers = Sequence("Flowers", set.transform, x, y, flowers);
        set.paper = Sequence("Paper", set.transform, x, y - 0.5f, papers);
        set.bow = Sequence("Bow", set.transform, x, y - 0.3f, bows);
        return set;
    }

    /// <summary>
    /// A form: a sequence over the shapes, each shape a sequence over its colours.
    /// </summary>
    private static ObjectSequence Form(string name, Transform parent, float x, float y)
    {
        // The form's children are the shape sequences and each shape's children are red, green and
        // blue, so form index 3 with element index 1 gives a green star.
        ObjectSequence form = Make<ObjectSequence>(name, parent, x, y);
        MultiDimensionalSpriteArray colours = form.gameObject.AddComponent<MultiDimensionalSpriteArray>();
        colours.elements = Shapes.Select(s => Sequence(s, form.transform, x, y, "red", "green", "blue")).ToArray();
        form.children = colours.elements.Select(e => e.gameObject).ToArray();
        return form;
    }
}
