// The start: Unity's part and no more. Builds the scene's objects and wires their fields as the scene
// would, makes the category and part assets from Resources/config.json, wakes the scene, runs frames,
// turns typed commands into taps and prints what the screen shows. What the app does stays in src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Model;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene's main scripts in public fields, so that Run, Pick and Screen can reach them
/// after Load. Build wires them together.
/// </summary>
public class App
{
    /// <summary>
    /// Program prints this whenever Run refuses a line. A command starting with "hold" uses its
    /// first two words as its name.
    /// </summary>
    public const string Usage = "commands: category N, part N, next, previous, random, hold random S, colour, hold colour S, "
        + "swatch N, pick X Y, store, buy N (1 to 4), restore, legal, photo, share, wait S";

    public GameManager Game;
    public AvatarHandler Avatar;
    public HorizontalRecyclingList CategoryList, PartList;
    public ButtonColor ColorButton;
    public ButtonRandom RandomButton;
    public PanelColorHandler ColorPanel;
    public Transform Swatches;
    public RectTransform ColorArea;
    public InAppManager Store;
    public PanelStoreHandler StorePanel;
    public SaveCytenexHandler Photo;
    /// <summary>
    /// Only objects made through Root are collected here and handed to Engine.Load as scene roots.
    /// Objects made through Node are reached only through their parents' transforms.
    /// </summary>
    List<GameObject> roots = new List<GameObject>();

    /// <summary>Builds the scene and wakes it, with no frame run yet.</summary>
    public static App Load()
    {
        var app = new App();
        app.Build();
        // Build must finish before this call, because Load wakes every root. Each script's Awake
        // and OnEnable then find their fields already set.
        Engine.Load(app.roots.ToArray());
        return app;
    }

    /// <summary>
    /// Engine.Unload destroys the roots, clears frames, coroutines and posted answers, and saves
    /// PlayerPrefs.
    /// </summary>
    public void Quit() => Engine.Unload();

    void Build()
    {
        // config.json is read through Resources as a TextAsset named config, then mapped onto the
        // Configuration model by Newtonsoft.
        var config = JsonConvert.DeserializeObject<Configuration>(Resources.Load<TextAsset>("config").text);
        // Categories are sorted by DisplayOrder before conversion, so GameManager gets them in
        // display order. The flattened parts keep that same order, category by category.
        var categories = config.Categories.OrderBy(c => c.DisplayOrder).Select(c => Category(config, c)).ToList();
        var parts = categories.SelectMany(c => c.CustomisationList).ToList();
        var shader = new Shader();

        // Both lists start before GameManager, which fills them.
        CategoryList = List("Categories", true);
        PartList = List("Parts", false);

        Avatar = Root("Avatar").AddComponent<AvatarHandler>();
        Avatar.LayerAnchor = Node("Layers", Avatar.transform).transform;
        // The layer prefab gets no parent and is not a root, so it is never in the scene and is
        // never woken. It serves only as a template. The shader is shared by the prefab and the
        // background.
        Avatar.LayerPrefab = Layer("Layer", null, shader).gameObject;
        Avatar.Background = Layer("Background", Avatar.transform, shader);
        Avatar.Background.IsBackground = true;
        // Every part whose id is 0, from any category, goes into the defaults.
        Avatar.DefaultCustomisations = parts.FindAll(p => p.id == 0);
        // A category is matched by the ToString name of its CustomisationType, so entries in
        // AutoPickCustomisations must spell the enum member exactly.
        Avatar.AutoLoadCustomisationFromCategories = categories.FindAll(c => config.AutoPickCustomisations.Contains(c.CustomisationType.ToString()));
        // Find gives null when no Hair part has the DefaultHairWithHat id.
        Avatar.DefaultHairWithHat = parts.Find(p => p.CustomisationType == CustomisationType.Hair && p.id == config.DefaultHairWithHat);

        Game = Root("GameManager").AddComponent<GameManager>();
        Game.AvatarHandler = Avatar;
        Game.Categories = categories;
        Game.HorizontalGroupCustomisationsList = CategoryList;
        Game.HorizontalCustomisationsList = PartList;
        Game.Message = Make<TextMeshProUGUI>("Message", Game.transform).gameObject;
        Game.Lock = Node("Lock", Game.transform);
        // White comes first, then four colours.
        Game.Colors = new List<Color> { Color.white, new Color(.8f, .2f, .2f), new Color(.9f, .8f, .3f), new Color(.3f, .6f, .3f), new Color(.2f, .3f, .8f) };
        ColorButton = Make<ButtonColor>("ColorButton", Game.transform);
        Game.ColorButton = ColorButton.gameObject;
        // The random button is a root of its own. Nothing here links it to Game; the hold random
        // command presses it directly.
        RandomButton = Root("RandomButton").AddComponent<ButtonRandom>();

        ColorPanel = Root("ColorPanel").AddComponent<PanelColorHandler>();
        var picker = Make<PanelColorPicker>("Picker", ColorPanel.transform);
        // With the default pivot of 0.5, a 100 by 100 size gives a rect from -50 to 50 on each
        // axis. Pick depends on this.
        ColorArea = (RectTransform)Make<Image>("ColorArea", picker.transform).transform;
        ColorArea.sizeDelta = new Vector2(100, 100);
        ColorArea.GetComponent<Image>().sprite = new Sprite { name = "ColorArea", texture = new Texture2D(1, 1) };
        Swatches = Node("Swatches", ColorPanel.transform).transform;
        // Set goes through reflection because these fields are private. A misspelt name makes
        // GetField return null, and SetValue then throws.
        Set(picker, "HSVPanel", ColorArea.gameObject);
        Set(picker, "hueKnob", Node("Knob", picker.transform));
        Set(ColorPanel, "PanelColorPicker", picker);
        Set(ColorPanel, "panelColor", ColorPanel.gameObject);
        Set(ColorPanel, "ItemColorAnchor", Swatches);
        Set(ColorPanel, "ItemColorPrefab", Swatch());
        // The panel is hidden while it is not yet in the scene, so only activeSelf changes. Its
        // scripts are not woken at Load. They wake when it is first shown, and the swatch command
        // is refused until then.
        ColorPanel.gameObject.SetActive(false);
        ColorButton.PanelColorHandler = ColorPanel.gameObject;
        ColorButton.EventOnPress.AddListener(ColorPanel.SwitchPanelColor);

        Store = Root("Store").AddComponent<InAppManager>();
        StorePanel = Make<PanelStoreHandler>("StorePanel", Store.transform);
        StorePanel.gameObject.SetActive(false);
        Store.StorePanel = StorePanel.gameObject;
        Store.RestoreButton = Node("RestoreButton", Store.transform);
        // Four packs are built, each a node under the store panel holding a Button image, a
        // description and a price. ListDescription and ListPrices therefore get indexes 0 to 3 in
        // pack order. Screen uses these indexes, and so does "buy N", which maps N to index N - 1:
        // "buy 2" maps to index 1, which picks inappId2.
        for (int i = 1; i <= 4; i++)
        {
            var pack = Node("Pack" + i, StorePanel.transform).transform;
            var button = Make<Image>("Button", pack);
            button.gameObject.AddComponent<Button>();
            Store.ListDescription.Add(Make<TextMeshProUGUI>("Description", pack));
            Store.ListPrices.Add(Make<TextMeshProUGUI>("Price", pack));
            // The panel's Text1 to Text4 fields hold the same price texts that ListPrices holds.
            // Screen finds each Button through the price's parent.
            Set(StorePanel, "Text" + i, Store.ListPrices.Last());
            Set(StorePanel, "Button" + i, button);
        }

        Photo = Root("Photo").AddComponent<SaveCytenexHandler>();
        Photo.RenderTexture = new RenderTexture(512, 512);
        Photo.FlashImage = Node("Flash", Photo.transform);
        Photo.PhotoObject = Make<PhotoHandler>("PhotoObject", Photo.transform).gameObject;
        Photo.CameraScreenshot = Node("CameraScreenshot", Photo.transform);
        // These objects are hidden before Load, so their objects start inactive and are not woken
        // with the scene.
        foreach (var hidden in new[] { Game.Message, Game.Lock, Photo.FlashImage, Photo.PhotoObject, Photo.CameraScreenshot }) hidden.SetActive(false);
        // No field keeps the share handler. It is reached later by a scene search for the type.
        Root("Share").AddComponent<ShareImageHandler>();
    }

    /// <summary>A category per Category entry, its parts from the CustomisationInApp entries of its folder.</summary>
    static GroupCustomisationData Category(Configuration config, Category category)
    {
        // A type name in the config that matches no CustomisationType member makes Enum.Parse
        // throw, and Build stops.
        var type = Enum.Parse<CustomisationType>(category.CustomisationType);
        // Null LinkedWith and EcludedLayers become empty lists. A category's parts are the
        // CustomisationInApps with its FolderId, in config order, and each takes the category's
        // type. In a Body category, the part id is cast to BodyType: id 2 gives the member whose
        // value is 2. The first InApp entry whose AssignInapp returns something other than None
        // sets InAppType. With no such entry, FirstOrDefault gives default(InAppType).
        return new GroupCustomisationData
        {
            FolderId = category.FolderId,
            CustomisationType = type,
            FocusUpOrDown = category.FocusUpOrDown,
            DisplayOrder = category.DisplayOrder,
            EnableColorEdition = category.EnableColorEdition,
            FallbackCustomisationIndex = category.FallbackCustomisationIndex,
            LinkedWith = category.LinkedWith ?? new List<int>(),
            EcludedLayers = category.EcludedLayers ?? new List<int>(),
            CustomisationList = config.CustomisationInApps.Where(p => p.FolderId == category.FolderId).Select(p => new eGroupCustomisationData
            {
                FolderId = p.FolderId,
                CustomisationType = type,
                id = p.Id,
                BodyType = type == CustomisationType.Body ? (BodyType)p.Id : BodyType.defaultBase,
                InAppType = config.InApp.Select(inApp => inApp.AssignInapp(type, p.Id)).FirstOrDefault(t => t != InAppType.None),
            }).ToList()
        };
    }

    /// <summary>
    /// Objects made here become scene roots at Load. Anything else must sit under one of them to be
    /// woken.
    /// </summary>
    GameObject Root(string name)
    {
        var root = new GameObject(name);
        roots.Add(root);
        return root;
    }

    /// <summary>
    /// Makes a child that is never a root itself.
    /// </summary>
    static GameObject Node(string name, Transform parent)
    {
        var node = new GameObject(name);
        node.transform.SetParent(parent);
        return node;
    }

    static T Make<T>(string name, Transform parent) where T : Component, new() => Node(name, parent).AddComponent<T>();

    /// <summary>Sets a serialized field, private or not, as the scene file would.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Builds a list root with one cell as its item prefab. The cell holds a thumbnail under
    /// ImagePanel and four state images.
    /// </summary>
    HorizontalRecyclingList List(string name, bool labelled)
    {
        var list = Root(name).AddComponent<HorizontalRecyclingList>();
        var cell = Node("Cell", list.transform);
        var handler = cell.AddComponent<CellHandler>();
        Make<Image>("Image-Miniature", Node("ImagePanel", cell.transform).transform);
        // All four state images start hidden. Screen reads ImageLock, Disabled and ImageSelected
        // as flags through their activeSelf.
        foreach (var child in new[] { "ImageLock", "Disabled", "ImageSelected", "ImageOutline" }) Make<Image>(child, cell.transform).gameObject.SetActive(false);
        // Only the category list gets a handler text and selection image. Screen prints text for
        // category cells but only ids for part cells.
        if (labelled)
        {
            handler.ImageSelected = cell.transform.Find("ImageSelected").GetComponent<Image>();
            handler.Text = Make<TextMeshProUGUI>("Text", cell.transform);
        }
        // The cast holds because every GameObject's constructor adds a RectTransform.
        list.itemPrefab = (RectTransform)cell.transform;
        return list;
    }

    /// <summary>
    /// Layers orders shown layers by the Canvas sortingOrder added here, and tints are read from
    /// the Image's material.
    /// </summary>
    static ImageElement Layer(string name, Transform parent, Shader shader)
    {
        var node = Node(name, parent);
        node.AddComponent<Image>();
        node.AddComponent<Canvas>();
        var element = node.AddComponent<ImageElement>();
        element.shader = shader;
        return element;
    }

    /// <summary>
    /// Like the layer prefab, the swatch has no parent and is not a root, so it stays outside the
    /// scene. It is only handed to the panel as ItemColorPrefab.
    /// </summary>
    static GameObject Swatch()
    {
        var swatch = new GameObject("Swatch");
        var item = swatch.AddComponent<ItemColor>();
        Set(item, "image", swatch.AddComponent<Image>());
        Set(item, "clearImage", Make<Image>("Clear", swatch.transform));
        return swatch;
    }

    // --------------------------------- COMMANDS ---------------------------------

    /// <summary>Runs one typed command, then a frame; a wrong one returns false and changes nothing.</summary>
    public bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // For "hold random 1.5", the name is "hold random" and the numbers start at the third
        // word, so n = [1.5]. "hold" alone has one word and is taken as a plain name.
        int skip = words.Length > 1 && words[0] == "hold" ? 2 : 1;
        // The invariant culture accepts 0.5 whatever the locale. A word that is not a number
        // becomes NaN, and any NaN refuses the whole command.
        var n = words.Skip(skip).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN).ToArray();
        // The switch matches on name and number count. A failing guard, or a Tap with an
        // out-of-range cell, gives null, so the command is refused before anything runs. For "buy
        // 5", Index(4, 4) is null. A swatch is refused while the colour panel is hidden.
        Action action = n.Any(float.IsNaN) ? null : (string.Join(" ", words.Take(skip)), n.Length) switch
        {
            ("category", 1) => Tap(CategoryList, n[0]),
            ("part", 1) => Tap(PartList, n[0]),
            ("next", 0) => () => Game.ChoosePreviousOrNextCustomisation(1),
            ("previous", 0) => () => Game.ChoosePreviousOrNextCustomisation(-1),
            ("random", 0) => Game.RandomiseCustomisation,
            ("hold random", 1) => () => Hold(RandomButton.Press, RandomButton.Release, n[0]),
            ("colour", 0) => () => Hold(ColorButton.Press, ColorButton.Release, 0),
            ("hold colour", 1) => () => Hold(ColorButton.Press, ColorButton.Release, n[0]),
            ("swatch", 1) when ColorPanel.gameObject.activeSelf && Index(n[0], Swatches.childCount) is int i => Swatches.GetChild(i).GetComponent<ItemColor>().OnClick,
            ("pick", 2) => () => Pick(n[0], n[1]),
            ("store", 0) => Store.DisplayStore,
            ("buy", 1) when Index(n[0] - 1, 4) is int i => () => Store.BuyProductID(new[] { InAppManager.inappId, InAppManager.inappId2, InAppManager.inappId3, InAppManager.inappId4 }[i]),
            ("restore", 0) => Store.RestorePurchases,
            ("legal", 0) => Store.OpenRGPDLink,
            ("photo", 0) => Photo.TakePicture,
            ("share", 0) => Photo.ShareImage,
            ("wait", 1) => () => Engine.Run(n[0]),
            _ => null
        };
        if (action == null) return false;
        // An exception from the action is logged, as Unity would log it, and the frame still
        // follows.
        try { action(); }
        catch (Exception e) { Debug.LogError(e); }
        // One frame always follows, so posted answers, Start and Update have run before the screen
        // is printed.
        Engine.Tick();
        return true;
    }

    /// <summary>
    /// Accepts only whole numbers from 0 to count - 1: 2.0 gives 2, while 2.5, -1 or count give
    /// null.
    /// </summary>
    static int? Index(float number, int count) => number == (int)number && number >= 0 && number < count ? (int)number : null;

    static Action Tap(HorizontalRecyclingList list, float cell) =>
        Index(cell, list.ViewsHolders.Count) is int i ? list.ViewsHolders[i].cellHandler.HandleClick : null;

    /// <summary>
    /// Engine.Run rounds to whole frames of 20 ms. With 0 seconds it runs no frame, so press and
    /// release fall between the same two frames. With 0.05 seconds, the clock must pass 50 ms,
    /// which takes three frames.
    /// </summary>
    static void Hold(Action press, Action release, float seconds)
    {
        press();
        Engine.Run(seconds);
        release();
    }

    /// <summary>Holds the pointer for one frame at x, y of the colour area, 0, 0 being its bottom-left.</summary>
    public void Pick(float x, float y)
    {
        // With the centred pivot, rect.min is (-50, -50). So "pick 25 75" places the pointer at
        // the area's position plus (-25, 25), and 0 to 100 spans the area.
        Input.mousePosition = ColorArea.position + ColorArea.rect.min + new Vector2(x, y);
        // The pointer is held for exactly one Tick, so one Update sees it down.
        Input.mouseHeld = true;
        Engine.Tick();
        Input.mouseHeld = false;
    }

    // --------------------------------- SCREEN ---------------------------------

    /// <summary>The shown layers, back first.</summary>
    public IEnumerable<ImageElement> Layers() =>
        Enumerable.Range(0, Avatar.LayerAnchor.childCount).Select(i => Avatar.LayerAnchor.GetChild(i).GetComponent<ImageElement>())
            .Where(layer => layer.image.enabled).OrderBy(layer => layer.canvas.sortingOrder);

    /// <summary>
    /// Screen first prints the body and background. It then lists each shown layer back first with
    /// its tint and grey, the message if shown, and the visibility flags. Next come the category
    /// texts with the selected one in brackets, then part ids marked lock or disabled, then the
    /// four packs, where "(off)" marks a button that cannot be pressed.
    /// </summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        var background = Avatar.Background.image;
        screen.AppendLine($"body {Avatar.BodySelected} | background {(background.enabled ? background.sprite?.name : "none")}");
        foreach (var layer in Layers())
        {
            var material = layer.image.material;
            // Each tint reports one channel: red of _RColor, green of _GColor, blue of _BColor.
            // Grey is the red of the image's own colour.
            screen.AppendLine($"layer {layer.Data.FolderId} {layer.Data.CustomisationType} {layer.image.sprite?.name} | tint {F(material.GetColor("_RColor").r)} "
                + $"{F(material.GetColor("_GColor").g)} {F(material.GetColor("_BColor").b)} grey {F(layer.image.color.r)}");
        }
        if (Game.Message.activeSelf) screen.AppendLine("message: " + Game.Message.GetComponent<TextMeshProUGUI>().text);
        screen.AppendLine($"lock {Shown(Game.Lock)} | colour button {Shown(Game.ColorButton)} | colour panel {Shown(ColorPanel.gameObject)}");
        screen.AppendLine("categories: " + string.Join(", ", CategoryList.ViewsHolders.Select(vh =>
            vh.ImageSelected.gameObject.activeSelf ? "[" + vh.cellHandler.Text.text + "]" : vh.cellHandler.Text.text)));
        screen.AppendLine("parts: " + string.Join(", ", PartList.ViewsHolders.Select(vh => vh.Customisation.id
            + (vh.ImageLock.gameObject.activeSelf ? " lock" : "") + (vh.Disabled.gameObject.activeSelf ? " disabled" : ""))));
        screen.AppendLine($"store {Shown(StorePanel.gameObject)}: " + string.Join("; ", Enumerable.Range(0, 4).Select(i =>
            $"{Store.ListDescription[i].text} {Store.ListPrices[i].text}" + (Store.ListPrices[i].transform.parent.Find("Button").GetComponent<Button>().interactable ? "" : " (off)"))));
        return screen.ToString();
    }

    static string Shown(GameObject go) => go.activeSelf ? "shown" : "hidden";
    /// <summary>
    /// Two decimals in invariant form: 0.8f gives "0.80".
    /// </summary>
    static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);
}
