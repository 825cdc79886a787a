/*
 * Builds the main menu, the map, the level list and the three end scenes from shared helpers.
 * Button makes a 300x80 image with hover and pressed sprites named after the button. Music reuses
 * an existing object tagged "Music" and otherwise makes one. Slider ties a volume slider to
 * AudioSettings and plays "click" on release. EndScreen is shared by the win, loss and end scenes,
 * each of which adds its own parts.
 */
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The sprites are named from the button name plus " hovered" or " pressed". onClick is added
    /// as a runtime listener.
    /// </summary>
    static Button Button(string name, Transform parent, float x, float y, UnityEngine.Events.UnityAction onClick)
    {
        var image = Image(name, parent, x, y, 300, 80);
        var hover = image.gameObject.AddComponent<HoverChange>();
        hover.hoverSprite = Content.Sprite(name + " hovered");
        hover.clickSprite = Content.Sprite(name + " pressed");
        var button = image.gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// The music object, kept across scenes: made by the first scene that plays it.
    /// </summary>
    static AudioSource Music()
    {
        // PlayMusicOnLoad is made on every call, before the search, whether or not music already
        // exists.
        Make<PlayMusicOnLoad>("Play music");
        var kept = GameObject.FindGameObjectWithTag("Music");
        if (kept != null)
            return kept.GetComponent<AudioSource>();
        var music = Make<AudioSource>("Music");
        // This tag is what later calls of Music find, so they return this source instead of making
        // a second one.
        music.tag = "Music";
        music.clip = Content.Clip("music", 600);
        music.playOnAwake = false;
        music.volume = SFXManager.MusicVolume;
        music.gameObject.AddComponent<BackgroundMusic>();
        return music;
    }

    /// <summary>
    /// Both sliders drive the same music source, and isMusic picks the handler: "Music volume" uses
    /// ChangeMusicVolume, "Effects volume" uses ChangeSFXVolume.
    /// </summary>
    static void Slider(string name, float y, AudioSource music, bool isMusic, SFXManager sfx)
    {
        Text(name + " label", null, -250, y, 200, 40, name);
        var slider = Make<Slider>(name, null, 0, y, 300, 30);
        var settings = slider.gameObject.AddComponent<AudioSettings>();
        settings.slider = slider;
        settings.audio = music;
        settings.isMusic = isMusic;
        if (isMusic)
            slider.onValueChanged.AddListener(settings.ChangeMusicVolume);
        else
            slider.onValueChanged.AddListener(settings.ChangeSFXVolume);
        // On release the slider plays "click" through the scene's SFXManager.
        slider.gameObject.AddComponent<SliderDrag>().OnSliderUp.AddListener(() => sfx.TriggerEffect("click"));
    }

    static void MainMenu()
    {
        MainCamera();
        var music = Music();
        var sfx = Sounds();
        var menu = Make<MainMenu>("Menu");
        Text("Title", null, 0, 400, 800, 100, "The Clearing");
        // "New game" opens the confirm dialog, while "Continue" goes straight to Map and is listed
        // in requiresSave.
        Button("New game", null, 0, 200, () => menu.OpenDialog("Map"));
        var resume = Button("Continue", null, 0, 100, () => menu.GoToScene("Map"));
        Button("Levels", null, 0, 0, () => menu.GoToScene("Levels"));
        Button("Quit", null, 0, -100, menu.QuitGame);
        menu.requiresSave = new List<Button> { resume };
        menu.dialog = Image("Dialog", null, 0, 100, 600, 300).gameObject;
        Text("Question", menu.dialog.transform, 0, 80, 560, 60, "Start over? Your progress will be archived.");
        Button("Yes", menu.dialog.transform, -150, -60, () => menu.StartNewGame("Map"));
        Button("No", menu.dialog.transform, 150, -60, () => menu.dialog.SetActive(false));
        // Hidden only after its question and Yes and No buttons are added as children, so they
        // start hidden with it.
        menu.dialog.SetActive(false);
        Slider("Music volume", -250, music, true, sfx);
        Slider("Effects volume", -320, music, false, sfx);
    }

    /// <summary>
    /// One point for each level, in a line from the first, with the token, the Play button, the
    /// fog of war and the level text.
    /// </summary>
    static void Map()
    {
        MainCamera();
        Music();
        var data = Make<MovingData>("MovingData");
        // The data and player objects get the tags "data" and "playerMover".
        data.tag = "data";
        var map = Make<MapHolder>("Map");
        var player = Make<PlayerMoving>("Player");
        player.tag = "playerMover";
        player.map = map;
        player.linesParent = Make("Lines").transform;
        player.spaceLength = 40;
        // Level i sits at (-400+500i, -150+250i): Clearing at (-400,-150), Den at (100,100). Each
        // point is linked to the one before in both directions, forming a chain.
        MapPoint previous = null;
        for (int i = 0; i < Content.Levels.Count; i++)
        {
            // The image is named after the level, so its sprite has that name too.
            var image = Image(Content.Levels[i].name, map.transform, -400 + 500 * i, -150 + 250 * i, 80, 80);
            var point = image.gameObject.AddComponent<MapPoint>();
            point.image = image;
            point.data = Content.Levels[i];
            point.sceneName = "Level";
            point.nonSelected = Content.Sprite("point");
            point.selectable = Content.Sprite("point selectable");
            point.selected = Content.Sprite("point selected");
            point.noLongerSelected = Content.Sprite("point visited");
            point.mapHolder = map;
            point.HasHolder = true;
            map.AddPoint(point);
            if (previous != null)
            {
                previous.Edges.Add(new MapEdge(previous, point));
                point.Edges.Add(new MapEdge(point, previous));
            }
            previous = point;
        }
        player.player = Image("Token", null, 0, 0, 40, 60);
        player.fogOfWar = Image("Fog of war", null, 500, 0, 900, 1080, new Color(0.8f, 0.8f, 0.9f, 0.8f));
        // The Play button gets an empty click action.
        player.playButton = Button("Play", null, 0, -450, () => { });
        player.inactiveLine = new Material { name = "inactive line" };
        player.activeLine = new Material { name = "active line" };
        player.lineSegment = Host.Prefab(() => Image("Line", null, 0, 0, 6, 20));
        player.stepsSounds = new[] { "step1", "step2" };
        player.sfxManager = Sounds();
        player.levelText = Text("Level text", null, 0, 420, 1000, 80);
    }

    static void Levels()
    {
        MainCamera();
        Music();
        var holder = Make<LevelsHolder>("Levels");
        holder.levels = Content.Levels;
        holder.spacing = 20;
        // Each level button is a 300x80 sprite whose Button calls ClickToScene.ToScene on a click;
        // the scene is always "Level".
        holder.buttonPrefab = Host.Prefab(() =>
        {
            var sprite = Make<SpriteRenderer>("level button", null, 0, 0, 300, 80);
            sprite.sprite = Content.Sprite("level button");
            sprite.size = new Vector2(300, 80);
            var toScene = sprite.gameObject.AddComponent<ClickToScene>();
            toScene.scene = "Level";
            toScene.GetComponent<BoxCollider2D>().size = sprite.size;
            var button = sprite.gameObject.AddComponent<LevelButton>();
            button.toScene = toScene;
            // Added as a persistent listener through the editor's UnityEventTools, unlike the
            // runtime listeners in Button.
            UnityEventTools.AddPersistentListener(sprite.gameObject.AddComponent<Button>().onClick, toScene.ToScene);
            Make<TMPro.TextMeshPro>("label", sprite.transform, 0, 0, 300, 80);
            return button;
        });
    }

    /// <summary>
    /// Shows the win or loss text and returns the object that moves on to the next scene when any
    /// key is pressed.
    /// </summary>
    static AnythingToGoToScene EndScreen(bool win, string next)
    {
        MainCamera();
        var text = Make<InitTextByLevelData>("Message");
        text.win = win;
        text.text = Text("Message text", text.transform, 0, 200, 1200, 100);
        var toScene = Make<AnythingToGoToScene>("Any key");
        toScene.sceneName = next;
        return toScene;
    }

    /// <summary>
    /// A win returns to Map.
    /// </summary>
    static void WinScene() => EndScreen(true, "Map");

    /// <summary>
    /// A loss also returns to Map and lists the loss reasons under the "You lost:" heading, with
    /// its own SFXManager.
    /// </summary>
    static void LossScene()
    {
        EndScreen(false, "Map");
        var reasons = Make<LossReasonDisplay>("Loss reasons");
        reasons.text = Text("Reasons text", reasons.transform, 0, -50, 1200, 300);
        reasons.pretext = "You lost:";
        reasons.sfxManager = Sounds();
    }

    static void EndScene()
    {
        // The end scene leads back to MainMenu and adds a quit sprite whose collider is sized to
        // its 300x80 area.
        EndScreen(true, "MainMenu");
        var quit = Make<SpriteRenderer>("Quit", null, 0, -300, 300, 80);
        quit.sprite = Content.Sprite("quit");
        quit.gameObject.AddComponent<EndGame>().GetComponent<BoxCollider2D>().size = new Vector2(300, 80);
    }
}
