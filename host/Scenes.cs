// The part a scene file plays in the engine: each scene is its root script on a new GameObject,
// its public object fields filled with new objects, and the few values the editor would have set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Scene names the game loads, mapped to the root script that builds each; a name not listed
	/// makes Load throw KeyNotFoundException.
	/// </summary>
	static readonly Dictionary<string, Type> roots = new Dictionary<string, Type>
	{
		{ "splash", typeof(SplashGameScript) }, { "intro", typeof(introScript) }, { "title", typeof(TitleGameScript) },
		{ "map", typeof(MapGameScript) }, { "lvl01", typeof(MainGameScript) }, { "mansion", typeof(buildScript) },
		{ "ending", typeof(endScript) },
	};

	/// <summary>Fields that hold prefabs: the scripts only clone them, they never run in the scene.</summary>
	static readonly HashSet<string> prefabs = new HashSet<string>
	{
		"jewels", "tiles", "baseText", "fntFontastique", "txtEffectStart", "txtEffectEnd", "txtEffectTimeup",
		"frozenSprite", "matchfx", "map_fx", "result_fxBase", "sparkles_fxBase", "pufull_fx", "pumissile_fxbase",
		"cascade_fxbase", "amulet_fxbase", "amulethit_fxbase", "amulethit2_fxbase", "jewelstart_fxbase", "item_fxbase",
		"matchblue_fxbase", "matchred_fxbase", "matchstone_fxbase", "matchfrozen_fxbase",
		"pu1_fxBase", "pu2_fxBase", "pu3_fxBase", "pu4_fxBase",
	};

	/// <summary>
	/// The root's own object name is left out of every path, so paths start at its field names.
	/// </summary>
	public static MonoBehaviour Root;
	public static string Current;
	/// <summary>
	/// Per scene: the one fs and the one levelsetting that every field of those types receives, so
	/// all scripts share them.
	/// </summary>
	static Dictionary<Type, Component> shared;

	/// <summary>Starts the engine afresh: the host's scene loader, then the given scene.</summary>
	public static void Start(string scene)
	{
		Engine.Reset();
		Engine.SceneLoader = name => { Console.WriteLine("scene: " + name); Load(name); };
		Load(scene);
	}

	public static void Load(string name)
	{
		Current = name;
		shared = new Dictionary<Type, Component>();
		// No script wakes until EndScene, so Awake sees every field filled and every button type
		// set below.
		Engine.BeginScene();
		Root = (MonoBehaviour)new GameObject(name).AddComponent(roots[name]);
		Fill(Root, false);
		switch (Root)
		{
			case TitleGameScript t: Title(t); break;
			case MapGameScript m: Map(m); break;
			case MainGameScript g: Level(g); break;
			case introScript i: i.skip.theType = buttons.buttonType.skip; break;
			case endScript e: e.skip.theType = buttons.buttonType.ending; break;
			case buildScript b:
				b.btnOk.theType = buttons.buttonType.mansionok;
				b.btnNo.theType = buttons.buttonType.mansionno;
				b.btnExit.theType = buttons.buttonType.mansionexit;
				break;
		}
		Engine.EndScene();
	}

	static void Fill(Component holder, bool heldByOwnClass)
	{
		foreach (FieldInfo f in holder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			// Only empty fields of Unity object types are filled; a field already holding a live
			// object keeps it.
			if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || f.GetValue(holder) as UnityEngine.Object) continue;
			// A child made for a field of its holder's own type leaves that type's fields empty,
			// which stops the nesting after one level.
			if (heldByOwnClass && t == holder.GetType()) continue;
			if (shared.TryGetValue(t, out Component one)) { f.SetValue(holder, one); continue; }
			// Unity objects that are not components, such as textures, are made with their
			// parameterless constructor and no GameObject.
			if (!typeof(Component).IsAssignableFrom(t)) { f.SetValue(holder, Activator.CreateInstance(t)); continue; }
			GameObject go = new GameObject(f.Name);
			// Prefab fields get a root-level asset object that never wakes and stays out of Texts;
			// the others become children of the holder, which gives paths such as
			// theNewplayer.btnOk.
			if (prefabs.Contains(f.Name)) Engine.MarkAsset(go);
			else go.transform.parent = holder.transform;
			go.AddComponent<Renderer>();
			Component c = go.GetComponent(t) ?? go.AddComponent(t);
			// Only these two types are shared; the first one made is handed to later fields of
			// that type by the check above.
			if (t == typeof(fs) || t == typeof(levelsetting)) shared[t] = c;
			f.SetValue(holder, c);
			// Filling the new component in turn means nested buttons exist before the scene setup
			// below sets their types.
			Fill(c, t == holder.GetType());
		}
	}

	/// <summary>A new scene object with the given script, its fields filled as the scene's are.</summary>
	static T Add<T>(string name, Component parent = null) where T : Component
	{
		// For objects no root field holds; with no parent the object sits at root level, so its
		// path is just its name.
		GameObject go = new GameObject(name);
		if (parent) go.transform.parent = parent.transform;
		go.AddComponent<Renderer>();
		T c = go.AddComponent<T>();
		Fill(c, false);
		return c;
	}

	static buttons Button(Component on, buttons.buttonType type)
	{
		// Reuses a buttons script already on the object; a sprite object becomes its theSprite,
		// and fields are filled before the type is set.
		buttons b = on.GetComponent<buttons>() ?? on.gameObject.AddComponent<buttons>();
		b.theSprite = on as tk2dSprite ?? b.theSprite;
		Fill(b, false);
		b.theType = type;
		return b;
	}

	static void Remove(ref tk2dSprite field)
	{
		UnityEngine.Object.Destroy(field.gameObject);
		field = null;
	}

	static void Confirm()
	{
		confirm c = Add<confirm>("confirm");
		c.btnYes.theType = buttons.buttonType.yes;
		c.btnNo.theType = buttons.buttonType.no;
	}

	static void Title(TitleGameScript t)
	{
		t.btnPlay.theType = buttons.buttonType.play;
		t.btnCastle.theType = buttons.buttonType.mansion;
		t.btnOptions.theType = buttons.buttonType.option;
		t.btnHigh.theType = buttons.buttonType.high;
		t.btnExit.theType = buttons.buttonType.quit2;
		t.changeprofile.theType = buttons.buttonType.changeplayer;
		t.theNewplayer.btnOk.theType = buttons.buttonType.newplayer;
		t.theNewplayer.btnRelaxed.theType = buttons.buttonType.relaxed;
		t.theNewplayer.btnTimed.theType = buttons.buttonType.normal;
		profile p = t.theProfile;
		profilebutton[] rows = { p.player1, p.player2, p.player3, p.player4, p.player5 };
		// Rows get urutan 0 and their delete buttons 1 to 5, in row order.
		for (int i = 0; i < 5; i++) { rows[i].urutan = 0; rows[i].btnDel.urutan = i + 1; }
		Button(p.btnok, buttons.buttonType.profile);
		Options(t.theOptions, buttons.buttonType.credit, false);
		// The checkbox's toggle event is hooked to the full-screen switch here, as the hint
		// checkbox is in Level.
		t.theOptions.chkFullScreen.OnToggle += _ => t.theOptions.ToggleFullScreen();
		Confirm();
		Add<buttons>("highexit").theType = buttons.buttonType.highexit;
	}

	static void Options(options o, buttons.buttonType? credit, bool exit)
	{
		Button(o.btnOK, buttons.buttonType.ok);
		// Title keeps credit and drops exit, the map drops both, and a level keeps only exit.
		if (credit.HasValue) Button(o.btnCredit, credit.Value); else Remove(ref o.btnCredit);
		if (exit) Button(o.btnExit, buttons.buttonType.optionexit); else Remove(ref o.btnExit);
	}

	static void Map(MapGameScript m)
	{
		m.btnPlay.theType = buttons.buttonType.playmap;
		m.btnCastle.theType = buttons.buttonType.mansion;
		m.btnOptions.theType = buttons.buttonType.optionmap;
		m.textbox.gameObject.AddComponent<cutscenebubble>();
		Options(m.theOptions, null, false);
	}

	static void Level(MainGameScript g)
	{
		g.btnOptions.theType = buttons.buttonType.optionlvl;
		g.taskwindow.btnClose.theType = buttons.buttonType.result;
		g.thePu1.theType = powerups.puType.pu1;
		g.thePu2.theType = powerups.puType.pu2;
		g.thePu3.theType = powerups.puType.pu3;
		g.thePu4.theType = powerups.puType.pu4;
		Options(g.theOptions, null, true);
		g.tut.chkHint.OnToggle += _ => g.tut.ToggleHint();
		Confirm();
		Add<buttons>("tutclose").theType = buttons.buttonType.tutorial;
	}

	// ---- what the host reads off the screen ----

	/// <summary>Field path from the scene's root, such as theNewplayer.txtName.</summary>
	public static string PathOf(GameObject go)
	{
		List<string> names = new List<string>();
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.gameObject != Root.gameObject) names.Insert(0, t.gameObject.name);
		return string.Join(".", names);
	}

	public static GameObject Find(string path)
	{
		// First match in object order; when two objects share a path only the first is found, and
		// no match gives null.
		return Engine.Objects.FirstOrDefault(o => PathOf(o) == path);
	}

	public static T Find<T>(string path) where T : class
	{
		GameObject go = Find(path);
		return go ? go.GetComponent<T>() : null;
	}

	/// <summary>Every text on screen by path.</summary>
	public static Dictionary<string, string> Texts()
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		foreach (GameObject go in Engine.Objects.ToArray())
		{
			if (Engine.IsAsset(go)) continue;
			// Text mesh first, then EffectManager, then text input; an object with none is left
			// out, and a repeated path keeps the last one read.
			string text = go.GetComponent<tk2dTextMesh>()?.text ?? go.GetComponent<EffectManager>()?.Text ?? go.GetComponent<tk2dUITextInput>()?.Text;
			if (text != null) texts[PathOf(go)] = text;
		}
		return texts;
	}
}
