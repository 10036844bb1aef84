/*
 * Builds each of the six scenes as a tree of GameObjects whose components get their fields set in
 * code. Each builder is registered under the scene name that Engine looks up on a boot or a level
 * load. Engine's Load runs a builder and only then wakes the root objects, so every field set here
 * is in place before Awake runs. Parts wrapped in Engine.Template become templates, which never
 * run and which Instantiate copies. The helpers at the end make, place, label and wire objects,
 * and the middle group holds the parts that the round and the tutorial share.
 */
using System;
using System.Linq;
using UnityEngine;
using Dir = EnterAndLeave.Direction;
using Target = ButtonControl.TargetType;

/// <summary>
/// Builds the six scenes in code, in place of the engine's scene files. Texts that only a scene
/// file would hold are their object's name; sprites, textures, materials and clips are blank and
/// named.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These names must match the strings that Host.Start boots and that the buttons below target.
	/// Engine.Register stores them with a dictionary indexer, so registering a name twice keeps the
	/// later builder. A name that is never registered loads as an empty scene with a logged error.
	/// </summary>
	public static void Register()
	{
		Engine.Register("Title", Title);
		Engine.Register("Credits", Credits);
		Engine.Register("Feedback", Feedback);
		Engine.Register("Match-3", Match);
		Engine.Register("Scores", Scores);
		Engine.Register("Tutorial", Tutorial);
	}

	static void Title()
	{
		GameObject scene = Make("Scene", 0, 0);
		Add<SceneTitle>(scene, s =>
		{
			// PlayButton is assigned inside the array initializer, so the same object is both
			// PlayButton and Buttons[0].
			s.Buttons = new[]
			{
				s.PlayButton = Button("Play", 0, 0, Target.Scene, "Match-3", Target.Scene, "Tutorial"),
				Button("Credits", 0, -1.5f, Target.Scene, "Credits"),
				Button("Feedback", 0, -3, Target.Function, "GiveFeedback"),
				Button("Web", 4, -3, Target.Web, "http://studio.example"),
			};
			// The explicit label replaces the object's name as its text. The text starts as
			// "Version " with a trailing space, not "Version".
			s.Version = Enter(Text("Version", 5, -4.5f, null, "Version "), Dir.Bottom, Dir.Bottom);
			// The Title text object is kept in no other field, only here. Leavers are ordered as
			// the buttons, then the title, then the version text.
			s.Leavers = s.Buttons.Append(Enter(Text("Title", 0, 3), Dir.Top, Dir.Top)).Append(s.Version).ToArray();
			s.Subtitle = Engine.Template(() =>
			{
				// The subtitle's enter direction is Ignore while it leaves to the top; everything
				// it carries is made inside Template, so none of it runs here.
				GameObject subtitle = Enter(Text("Subtitle", 0, 2), Dir.Ignore, Dir.Top);
				Add<Animation>(subtitle);
				Add<ChangeAnimAfterFirst>(subtitle, c => { c.Anim1 = "subtitle-in"; c.Anim2 = "subtitle-float"; });
				return subtitle;
			});
		});
		// The music object is a second root beside the scene object, so Load wakes it separately.
		GameObject music = Make("Music", 0, 0);
		Add<AudioSource>(music);
		Add<MusicSingleton>(music);
	}

	static void Credits()
	{
		Add<SceneCredits>(Make("Scene", 0, 0), s =>
		{
			s.Buttons = new[] { Button("Back", -5, -4.5f, Target.Scene, "Title") };
			s.Leavers = s.Buttons.Append(Enter(Text("Credits", 0, 4.5f), Dir.Top, Dir.Top)).ToArray();
			// Both credit templates come from CreditLine and differ only in name, which is also
			// their text.
			s.CreditGroupBase = Engine.Template(() => CreditLine("CreditGroup"));
			s.CreditPersonBase = Engine.Template(() => CreditLine("CreditPerson"));
		});
	}

	static GameObject CreditLine(string name)
	{
		// A credit line starts at y -4 with RiseFadeDie set to rise 1, stay visible 6 and fade
		// over 1.
		GameObject line = Enter(Text(name, 0, -4), Dir.Ignore, Dir.Right);
		Add<RiseFadeDie>(line, r => { r.RiseSpeed = 1; r.VisibleTime = 6; r.FadeTime = 1; });
		return line;
	}

	static void Feedback()
	{
		Add<SceneFeedback>(Make("Scene", 0, 0), s =>
		{
			s.Buttons = new[]
			{
				Button("Yes", -2, -1, Target.Function, "GiveFeedback"),
				Button("No", 2, -1, Target.Function, "RefuseFeedback"),
				Button("Back", -5, -4.5f, Target.Scene, "Title"),
			};
			s.Leavers = s.Buttons.Append(Enter(Text("Feedback", 0, 2), Dir.Top, Dir.Top)).ToArray();
		});
	}

	static void Match()
	{
		GameObject scene = Make("Scene", 0, 0);
		// The AudioSource sits on the same object as SceneMatch, not on a child.
		Add<AudioSource>(scene);
		Add<SceneMatch>(scene, s =>
		{
			s.ScoreTextMesh = Enter(Text("Score", -7, 3), Dir.Left, Dir.Left);
			// The multiplier starts showing the label "1 x" rather than its name.
			s.MultiplierText = Enter(Text("Multiplier", -7, 2, null, "1 x"), Dir.Left, Dir.Left);
			Add<Animation>(s.MultiplierText);
			s.ScoreIncreaseText = Engine.Template(() => Rising("ScoreIncrease", -7, 2.5f));
			s.AddedTimeText = Engine.Template(() => Rising("AddedTime", 7, 4));
			s.ScoreMultSeconds = 10;
			s.TimePerKana = 2;
			s.Seconds = 60;
			s.SecondsBeforeHint = 3;
			s.Timer = Timer(7, 0);
			s.wordDisplayer = WordDisplayer();
			// Passing the scene object sets the grid's MyScene. The tutorial passes null instead,
			// so its grid has no MyScene.
			s.GameGrid = Grid(scene);
			s.kanaSound = Engine.Template(KanaSounds);
			s.drip = Engine.Template(Drip);
			s.splash2 = Engine.Template(() => Splash("splash2"));
			s.splash3 = Engine.Template(() => Splash("splash3"));
			s.splash4 = Engine.Template(() => Splash("splash4"));
			s.splash5 = Engine.Template(() => Splash("splash5"));
			// The board is created only here and is held by no other field. The word displayer and
			// the grid are not in EnterLeavers.
			s.EnterLeavers = new[] { s.ScoreTextMesh, s.MultiplierText, s.Timer, Board() };
		});
	}

	static void Scores()
	{
		GameObject scene = Make("Scene", 0, 0);
		Add<AudioSource>(scene);
		Add<SceneScore>(scene, s =>
		{
			s.Buttons = new[]
			{
				s.PlayButton = Button("Play", -2, -4.5f, Target.Scene, "Match-3", Target.Scene, "Feedback"),
				Button("Menu", 2, -4.5f, Target.Scene, "Title"),
			};
			// With i from 0 to 4, the five kana buttons sit at x = -4, -2, 0, 2 and 4, all at y
			// -2.5.
			s.KanaButtons = Enumerable.Range(0, 5).Select(i => KanaButton(-4 + 2 * i, -2.5f)).ToArray();
			s.kanaSound = Engine.Template(KanaSounds);
			s.Word1 = Word("Word1", -3, 1);
			s.Word2 = Word("Word2", 3, 1);
			// The score is read as an int with lerp 2 and delay 0.5. The time below is a float in
			// time format with lerp and delay both 0.
			GameObject score = Saved("LastScore", 0, 3.5f, SetTextThroughPlayerPref.DataType.Int, SetTextThroughPlayerPref.FormatType.None, 2, 0.5f);
			GameObject time = Saved("LastTime", 0, 2.5f, SetTextThroughPlayerPref.DataType.Float, SetTextThroughPlayerPref.FormatType.Time, 0, 0);
			// Leavers are ordered as Buttons, then KanaButtons, then the score, time, Word1 and
			// Word2.
			s.Leavers = s.Buttons.Concat(s.KanaButtons).Concat(new[] { score, time, s.Word1, s.Word2 }).ToArray();
		});
	}

	static void Tutorial()
	{
		Add<SceneTutorial>(Make("Scene", 0, 0), s =>
		{
			// Only the first step's texts, button1 and the word displayer are live objects.
			// Everything for the later steps is a template.
			s.text11 = Enter(Text("text11", 0, 3), Dir.Left, Dir.Left);
			s.text12 = Enter(Text("text12", 0, 2), Dir.Left, Dir.Left);
			s.text13 = Enter(Text("text13", 0, 1), Dir.Left, Dir.Left);
			s.button1 = Button("button1", 0, -1, Target.Function, "Step2");
			s.wordDisplayer = WordDisplayer();
			// Board and Drip are passed as method groups, so Template calls them itself.
			s.GridBack = Engine.Template(Board);
			s.GridTimer = Engine.Template(() => Timer(7, 0));
			s.grid = Engine.Template(() => Grid(null));
			s.text21 = Engine.Template(() => Enter(Text("text21", 0, 3), Dir.Right, Dir.Right));
			s.text22 = Engine.Template(() => Enter(Text("text22", 0, 2), Dir.Right, Dir.Right));
			s.button2 = Engine.Template(() => Button("button2", 0, -4.5f, Target.Function, "Step3"));
			s.text31 = Engine.Template(() => Enter(Text("text31", 0, 3), Dir.Right, Dir.Right));
			s.text32 = Engine.Template(() => Enter(Text("text32", 0, 2), Dir.Right, Dir.Right));
			s.text33 = Engine.Template(() => Enter(Text("text33", 0, 1), Dir.Right, Dir.Right));
			s.button3 = Engine.Template(() => Button("button3", 0, -4.5f, Target.Function, "Step4"));
			s.text41 = Engine.Template(() => Enter(Text("text41", 0, -4.5f), Dir.Bottom, Dir.Bottom));
			// textShadow is the only tutorial text with no EnterAndLeave.
			s.textShadow = Engine.Template(() => Text("textShadow", 0, 0));
			s.drip = Engine.Template(Drip);
		});
	}

	// The parts that the round and the tutorial share.

	static GameObject Timer(float x, float y)
	{
		// The timer is a tall 100 by 600 blank sprite whose ProgressBar runs in time mode and
		// starts paused.
		GameObject timer = Enter(Make("Timer", x, y), Dir.Right, Dir.Right);
		Add<SpriteRenderer>(timer, r => r.sprite = Blank("timer", 100, 600));
		Add<ProgressBar>(timer, p => { p.MyProgressMode = ProgressBar.ProgressMode.Time; p.MyPivotArea = ProgressBar.PivotArea.Bottom; p.StartPaused = true; });
		return timer;
	}

	static GameObject Board()
	{
		GameObject board = Enter(Make("Board", 0, 0), Dir.Bottom, Dir.Bottom);
		Add<SpriteRenderer>(board, r => r.sprite = Blank("board", 800, 800));
		return board;
	}

	static GameObject Grid(GameObject scene)
	{
		GameObject grid = Make("GameGrid", 0, 0);
		Add<SpriteRenderer>(Make("Red Burst", 0, 0, grid), r => r.sprite = Blank("red burst"));
		Add<Grid>(grid, g =>
		{
			g.Rows = 8;
			g.Columns = 8;
			// TileTypes 5 matches the five sprites each Tile gets and the five particle materials
			// below.
			g.TileTypes = 5;
			g.MinDropHeight = 10;
			g.MyScene = scene;
			g.baseTile = Engine.Template(Tile);
			g.matchedParticleEffect = Engine.Template(MatchedParticles);
			g.hint = Engine.Template(Hint);
		});
		return grid;
	}

	static GameObject Tile()
	{
		GameObject tile = Make("Tile", 0, 0);
		Add<SpriteRenderer>(tile);
		Add<Rigidbody2D>(tile);
		Add<Animation>(tile);
		// Each tile gets five sprites, named "tile 0" to "tile 4", while its back art gets four.
		Add<TileScript>(tile, t => { t.Sprites = Sprites("tile", 5); t.SlideSpeed = 8; t.DropSpeed = 30; });
		GameObject art = Make("Tile Back Art", 0, 0, tile);
		Add<SpriteRenderer>(art);
		Add<SetSprite>(art, s => s.Sprites = Sprites("tile back", 4));
		Add<SetColors>(art, c => c.Colors = new() { 230, 80, 80, 80, 160, 230, 90, 200, 90, 240, 200, 60, 170, 100, 220 });
		// The kana child's text starts as its name, "Tile Kana", because no label is given.
		GameObject kana = Text("Tile Kana", 0, 0, tile);
		Add<Animation>(kana);
		return tile;
	}

	static GameObject MatchedParticles()
	{
		GameObject particles = Particles("Matched Particles");
		// The five materials are named "particles 0" to "particles 4".
		Add<ChangeParticleMaterial>(particles, c => c.Materials = Enumerable.Range(0, 5).Select(i => new Material { name = "particles " + i }).ToArray());
		return particles;
	}

	static GameObject Hint()
	{
		GameObject hint = Make("Hint", 0, 0);
		GameObject arrow = Text("HintArrow", 0, 0, hint);
		// Half a second here replaces the stub's default clip length of 0.25, so IsPlaying stays
		// true for twice as long.
		Add<Animation>(arrow, a => a.Length = 0.5f);
		Add<HintCode>(arrow);
		return hint;
	}

	static GameObject WordDisplayer()
	{
		GameObject displayer = Text("English", 0, 6.2f);
		// The alpha of 0 hides the text, but Host.Screen filters only on text length, so "English"
		// still appears in the show output.
		displayer.GetComponent<TextMesh>().color = new Color(1, 1, 1, 0);
		Add<TextFading>(displayer, f => { f.FadeInTime = 0.5f; f.FadeOutTime = 0.5f; });
		GameObject romaji = Text("Romaji", 0, -0.6f, displayer);
		romaji.GetComponent<TextMesh>().color = new Color(1, 1, 1, 0);
		Add<TextFading>(romaji, f => { f.FadeInTime = 0.5f; f.FadeOutTime = 0.5f; });
		Add<SpriteRenderer>(Make("Yellow Burst", 0, 0, displayer), r => r.sprite = Blank("yellow burst"));
		Add<WordDisplayer>(displayer, w =>
		{
			w.BaseX = -1.5f;
			w.BaseY = 4.6f;
			w.Distance = 1;
			w.BaseTile = Engine.Template(() =>
			{
				GameObject chunk = Make("Word Tile", 0, 0);
				Add<SpriteRenderer>(chunk);
				Add<Animation>(chunk);
				// The three sprites are given in the order future, curr, done.
				Add<SetSprite>(chunk, s => s.Sprites = new[] { Blank("future"), Blank("curr"), Blank("done") });
				Add<WordDisplayerChunk>(chunk);
				Text("Tile Kana", 0, 0, chunk);
				return chunk;
			});
		});
		return displayer;
	}

	/// <summary>
	/// One blank clip for each distinct sound name.
	/// </summary>
	static GameObject KanaSounds()
	{
		GameObject sounds = Make("Kana Sounds", 0, 0);
		// KanaKeyList holds romaji, and a hiragana and its katakana give the same syllable. "ji"
		// also comes from both じ and ぢ, so Distinct leaves a single clip named "ji" for all four.
		Add<KanaSounds>(sounds, k => k.Sounds = GlobalJapanese.KanaKeyList.Distinct().Select(Clip).ToArray());
		return sounds;
	}

	static GameObject Drip()
	{
		GameObject drip = Make("Drip", 7, 3);
		Add<SpriteRenderer>(drip, r => r.sprite = Blank("drip"));
		// Engine moves a body by velocity times 1/60 each frame. If the drip lives its one second,
		// it falls from y 3 to about y -1.
		Add<Rigidbody2D>(drip, r => r.velocity = new Vector2(0, -4));
		Add<Transform_RandomlyOffsetPosition>(drip, t => { t.MinX = -0.4f; t.MaxX = 0.4f; });
		Add<Transform_KillAfterTime>(drip, k => k.seconds = 1);
		return drip;
	}

	static GameObject Splash(string name)
	{
		GameObject splash = Particles(name);
		Add<RandomizePosition>(splash, r => { r.MaxXOffset = 1; r.MaxYOffset = 0.5f; });
		// This replaces the 0,0 position set by Make. The y of 4.6 equals the word displayer's
		// BaseY.
		splash.transform.localPosition = new Vector3(0, 4.6f);
		return splash;
	}

	static GameObject Particles(string name)
	{
		GameObject particles = Make(name, 0, 0);
		Add<ParticleSystem>(particles);
		Add<Renderer>(particles);
		// The particle killer is given the layer name "Effects".
		Add<particleKiller>(particles, p => p.Layer = "Effects");
		return particles;
	}

	static GameObject Rising(string name, float x, float y)
	{
		GameObject text = Text(name, x, y);
		Add<RiseFadeDie>(text, r => { r.RiseSpeed = 1; r.VisibleTime = 0.5f; r.FadeTime = 0.3f; });
		return text;
	}

	static GameObject KanaButton(float x, float y)
	{
		GameObject button = Enter(Make("KanaButton", x, y), Dir.Bottom, Dir.Bottom);
		Add<KanaButton>(button);
		Add<Animation>(button);
		// The 1.5-wide boxes of kana buttons 2 apart leave a gap of 0.5, so a click never lands in
		// two boxes.
		Add<BoxCollider2D>(button, c => c.size = new Vector2(1.5f, 1.5f));
		Text("KanaText", 0, 0.2f, button);
		Text("RomajiText", 0, -0.4f, button);
		return button;
	}

	static GameObject Word(string name, float x, float y)
	{
		GameObject word = Enter(Make(name, x, y), Dir.Left, Dir.Left);
		Text("English", 0, 0, word);
		Text("Kana", 0, -0.5f, word);
		Text("Romaji", 0, -1, word);
		return word;
	}

	static GameObject Saved(string pref, float x, float y, SetTextThroughPlayerPref.DataType type, SetTextThroughPlayerPref.FormatType format, float lerp, float delay)
	{
		// The text is named after the pref, so until SetTextThroughPlayerPref changes it, it shows
		// the pref name.
		GameObject text = Enter(Text(pref, x, y), Dir.Top, Dir.Top);
		Add<SetTextThroughPlayerPref>(text, s => { s.PrefName = pref; s.dataType = type; s.formatType = format; s.LerpMod = lerp; s.Delay = delay; });
		return text;
	}

	// Helpers.

	static GameObject Make(string name, float x, float y, GameObject parent = null)
	{
		GameObject made = new GameObject(name);
		// The parent is set before the position, so x and y are relative to the parent.
		if (parent != null) made.transform.SetParent(parent.transform);
		made.transform.localPosition = new Vector3(x, y);
		return made;
	}

	static T Add<T>(GameObject to, Action<T> set = null) where T : Component, new()
	{
		T component = to.AddComponent<T>();
		// The set lambda runs immediately after AddComponent. During a scene build, that is before
		// Load wakes the roots.
		set?.Invoke(component);
		return component;
	}

	static GameObject Text(string name, float x, float y, GameObject parent = null, string label = null)
	{
		GameObject text = Make(name, x, y, parent);
		// A null label shows the name. An empty label would leave the text blank, and Host.Screen
		// would then skip it.
		Add<TextMesh>(text, t => t.text = label ?? name);
		Add<Renderer>(text);
		return text;
	}

	static GameObject Enter(GameObject mover, Dir enter, Dir leave)
	{
		Add<EnterAndLeave>(mover, e => { e.EnterDir = enter; e.LeaveDir = leave; });
		return mover;
	}

	static GameObject Button(string name, float x, float y, Target type, string target, Target type2 = Target.Scene, string target2 = null)
	{
		// The sign of x picks the side: "Back" at -5 enters and leaves left, while "Play" at 0
		// counts as right.
		GameObject button = Enter(Text(name, x, y), x < 0 ? Dir.Left : Dir.Right, x < 0 ? Dir.Left : Dir.Right);
		// Without a second target, targetType2 is Scene and Target2 is null.
		Add<ButtonControl>(button, b => { b.targetType = type; b.Target = target; b.targetType2 = type2; b.Target2 = target2; b.buttonSound = Clip("button"); });
		// The boxes are 2.5 by 1. Buttons on the same row sit 4 apart, so their half-widths of
		// 1.25 never overlap.
		Add<BoxCollider2D>(button, c => c.size = new Vector2(2.5f, 1));
		Add<Animation>(button);
		Add<AudioSource>(button);
		return button;
	}

	/// <summary>
	/// Unsized blanks are 100 by 100.
	/// </summary>
	static Sprite Blank(string name) { return Blank(name, 100, 100); }

	static Sprite Blank(string name, int width, int height)
	{
		// The rect starts at the origin and covers the whole texture.
		return new Sprite { name = name, texture = new Texture2D(width, height) { name = name }, rect = new Rect(0, 0, width, height) };
	}

	static Sprite[] Sprites(string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => Blank(name + " " + i)).ToArray();
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }
}
