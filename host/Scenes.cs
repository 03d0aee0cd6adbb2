// The start: the three scenes and the prefabs, built in code in place of the engine's scene files, with
// blank placeholder art (sprite names only). Objects are named after the fields that hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	const int listCount = 6;

	// The scene or prefab being built: an unset field of one of the game's own types reuses its instance here.
	static GameObject root;

	public static void Register()
	{
		Engine.RegisterScene("Main", BuildMain);
		Engine.RegisterScene("Play", BuildPlay);
		Engine.RegisterScene("LevelEditor", BuildEditor);
		Prefabs();
	}

	// Helpers ---------------------------------------------------------------------------------------

	static GameObject Child(GameObject parent, string name)
	{
		for (int i = 0; i < parent.transform.childCount; i++)
			if (parent.transform.GetChild(i).gameObject.name == name) return parent.transform.GetChild(i).gameObject;
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = Child(parent, name);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static T Make<T>(GameObject parent, string name) where T : Component
	{
		return Fill(Add<T>(parent, name));
	}

	// Fills a component's unset public and [SerializeField] fields as a scene file would: a GameObject
	// or widget gets a child named after the field, one of the game's own classes reuses the instance
	// already built or gets a child, a List gets a handful of children, strings and EventDelegates
	// get empty values.
	static T Fill<T>(T c) where T : Component
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
				Type ft = f.FieldType;
				object value = f.GetValue(c);
				if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null) continue;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft == typeof(EventDelegate)) f.SetValue(c, new EventDelegate());
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Placeable(ft.GetGenericArguments()[0]))
				{
					IList list = (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < listCount; i++) list.Add(Place(c.gameObject, f.Name + i, ft.GetGenericArguments()[0]));
					f.SetValue(c, list);
				}
				else if (Placeable(ft)) f.SetValue(c, Existing(ft) ?? Place(c.gameObject, f.Name, ft));
			}
		}
		return c;
	}

	static bool Placeable(Type t)
	{
		return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && t != typeof(Transform) && t != typeof(Camera));
	}

	static UnityEngine.Object Existing(Type t)
	{
		if (t.Assembly != typeof(GameLogic).Assembly) return null;
		Stack<Transform> open = new Stack<Transform>();
		open.Push(root.transform);
		while (open.Count > 0)
		{
			Transform n = open.Pop();
			Component c = n.gameObject.GetComponent(t);
			if (c != null && c.GetType() == t) return c;
			for (int i = 0; i < n.childCount; i++) open.Push(n.GetChild(i));
		}
		return null;
	}

	static UnityEngine.Object Place(GameObject parent, string name, Type t)
	{
		GameObject go = Child(parent, name);
		if (t == typeof(GameObject)) return go;
		Component c = go.GetComponent(t) ?? go.AddComponent(t);
		return t.Assembly == typeof(GameLogic).Assembly ? Fill(c) : c;
	}

	// Moves objects that Fill placed beside each other under the one that shows and hides them.
	static void Under(GameObject parent, params Component[] items)
	{
		foreach (Component c in items) c.transform.parent = parent.transform;
	}

	// A button: an object with a UIButton whose onClick runs the handler.
	static UIButton Button(GameObject parent, string name, EventDelegate.Callback handler)
	{
		UIButton button = Add<UIButton>(parent, name);
		if (handler != null) button.onClick.Add(new EventDelegate(handler));
		return button;
	}

	static Collider Box(GameObject go, float x, float y, float width, float height)
	{
		Collider c = go.AddComponent<Collider>();
		c.center = new Vector3(x, y, 0);
		c.size = new Vector3(width, height, 1);
		c.isTrigger = true;
		return c;
	}

	static EntityBump Bump(GameObject go, BumpType type, GameObject target)
	{
		EntityBump bump = go.AddComponent<EntityBump>();
		bump.bumpType = type;
		bump.bumpTarget = target;
		return bump;
	}

	// Each scene: a root holding UISceneManager, the two cameras, the message and tip boxes.
	static UISceneManager Scene(string name)
	{
		root = new GameObject(name);
		UISceneManager sm = root.AddComponent<UISceneManager>();
		sm.tk2dCamera = Add<Camera>(root, "tk2dCamera");
		// Far from the play field, so a tap's UI ray meets no game collider.
		sm.uiCamera = Add<Camera>(root, "uiCamera");
		sm.uiCamera.transform.localPosition = new Vector3(100000, 0, 0);
		sm.msgBox = Make<UIMsgBox>(root, "msgBox");
		sm.msgBox.uiOK1.onClick.Add(new EventDelegate(sm.msgBox.OnClickOK));
		sm.msgBox.uiOK.onClick.Add(new EventDelegate(sm.msgBox.OnClickOK));
		sm.msgBox.uiCancel.onClick.Add(new EventDelegate(sm.msgBox.OnClickCancel));
		sm.tipBox = Make<UITipBox>(root, "tipBox");
		sm.tipBox.gameObject.SetActive(false);
		sm.popupList = new List<GameObject>();
		return sm;
	}

	static void Popups(UISceneManager sm, params Component[] popups)
	{
		sm.popupList.Add(sm.msgBox.gameObject);
		foreach (Component c in popups) sm.popupList.Add(c.gameObject);
		foreach (GameObject o in sm.popupList) o.SetActive(false);
	}

	// The option panel of Main and of the pause menu.
	static GameObject Options(GameObject panel)
	{
		UIOptionMusic music = Make<UIOptionMusic>(panel, "music");
		music.slider.onChange.Add(new EventDelegate(music.OnValueChange));
		UIOptionSound sound = Make<UIOptionSound>(panel, "sound");
		sound.slider.onChange.Add(new EventDelegate(sound.OnValueChange));
		Button(panel, "back", null).gameObject.AddComponent<UIOptionBack>().optionRoot = panel;
		Make<UIOptionLang>(panel, "lang");
		Make<UIOptionTeach>(panel, "teach");
		Make<UIShowTeach>(panel, "showTeach");
		return panel;
	}

	static UIShareChallenge Share<T>(string name) where T : UIShareChallenge
	{
		T share = Make<T>(root, name);
		share.uiOK.onClick.Add(new EventDelegate(share.OnClickOK));
		share.uiCancel.onClick.Add(new EventDelegate(share.OnClickCancel));
		return share;
	}

	static UIChangeNameUI ChangeName()
	{
		UIChangeNameUI dialog = Make<UIChangeNameUI>(root, "changeName");
		Button(dialog.gameObject, "ok", dialog.OnClickOK);
		Button(dialog.gameObject, "cancel", dialog.OnClickCancel);
		return dialog;
	}

	static void Label(GameObject button, string key)
	{
		UILangString lang = button.AddComponent<UILangString>();
		lang.key = key;
		lang.target = Add<UILabel>(button, "label");
	}

	// Main --------------------------------------------------------------------------------------------

	static void BuildMain()
	{
		UISceneManager sm = Scene("Main");
		Make<UIQuitGame>(root, "quit");
		Make<UIShowPlayerInfo>(root, "info");
		Make<UIBackground>(root, "background");
		Make<UIViewport>(root, "viewport");
		UIChangeNameUI changeName = ChangeName();

		UIGameModeSelector modes = Make<UIGameModeSelector>(root, "modeSelector");
		Button(modes.gameObject, "stageMode", modes.OnClickStageMode);
		Button(modes.gameObject, "challengeMode", modes.OnClickChallengeMode);
		Button(modes.gameObject, "eliminateMode", modes.OnClickEliminateMode);
		Button(modes.gameObject, "versusMode", modes.OnClickVersusMode);

		UIRankingList ranking = Make<UIRankingList>(root, "rankingList");
		Button(ranking.gameObject, "back", ranking.OnClickBack);
		Button(ranking.gameObject, "challengeRank", ranking.OnClickChallengeRank);
		Button(ranking.gameObject, "stageRank", ranking.OnClickStageRank);
		Button(ranking.gameObject, "leftPage", ranking.OnClickLeftPage);
		Button(ranking.gameObject, "rightPage", ranking.OnClickRightPage);
		Under(ranking.challengeMode, ranking.challengeList.ToArray());
		Under(ranking.challengeMode, ranking.myScore);
		Under(ranking.stageMode, ranking.stageList.ToArray());
		Under(ranking.stageMode, ranking.myStar);

		UIShareGame share = Add<UIShareGame>(root, "shareGame");
		share.widgets = Child(share.gameObject, "widgets");
		share.uiOK = Button(share.widgets, "uiOK", share.OnClickOK);
		share.uiCancel = Button(share.widgets, "uiCancel", share.OnClickCancel);

		// The teaching pages: the scroll view and its panel on one object, a grid of three pages.
		UIGameTeach teach = Add<UIGameTeach>(root, "teach");
		teach.scrollView = teach.gameObject.AddComponent<UIScrollView>();
		teach.panel = teach.gameObject.AddComponent<UIPanel>();
		teach.grid = Add<UIGrid>(teach.gameObject, "grid");
		for (int i = 0; i < 3; i++) Add<UISprite>(teach.grid.gameObject, "page" + i).spriteName = "Teach" + (i + 1);

		GameObject option = Options(Child(root, "option"));

		GameObject menu = Child(root, "menu");
		UIButton start = Button(menu, "start", modes.OnClickStartGame);
		start.gameObject.AddComponent<UIInputSound>().playOnClick = "Click";
		Label(start.gameObject, "StartGame");
		Label(Button(menu, "ranking", ranking.ShowRankingList).gameObject, "Ranking");
		Label(Button(menu, "teach", teach.ShowTeach).gameObject, "Teach");
		Label(Button(menu, "share", share.ShowShareGame).gameObject, "Share");
		UIButton showOption = Button(menu, "option", null);
		showOption.gameObject.AddComponent<UIShowOption>().optionRoot = option;
		Label(showOption.gameObject, "Option");

		Popups(sm, modes, ranking, changeName, share.widgets.transform, teach, option.transform);
	}

	// Play --------------------------------------------------------------------------------------------

	static void BuildPlay()
	{
		UISceneManager sm = Scene("Play");
		UIChangeNameUI changeName = ChangeName();
		UIShareChallenge shareChallenge = Share<UIShareChallenge>("shareChallenge");
		UIShareChallenge shareStage = Share<UIShareStage>("shareStage");

		UILevelManager lm = Add<UILevelManager>(root, "levelManager");
		lm.entityRoot = Child(lm.gameObject, "entityRoot");
		lm.entityRoot.transform.localPosition = new Vector3(0, -240, 0);
		lm.guideBox = GuideBox(Add<UIGuideBox>(lm.gameObject, "guideBox"));
		Fill(lm);

		Button(lm.gameRevive.gameObject, "uiRevive", lm.gameRevive.OnClickRevive);
		Button(lm.gameRevive.gameObject, "cancel", lm.gameRevive.OnClickCancel);
		Button(lm.gameScore1.gameObject, "uiShare", lm.gameScore1.OnClickShare);
		Button(lm.gameScore1.gameObject, "replay", lm.gameScore1.OnClickReplay);
		Button(lm.gameScore1.gameObject, "back", lm.gameScore1.OnClickBack);
		Button(lm.gameScore2.gameObject, "uiShare", lm.gameScore2.OnClickShare);
		Button(lm.gameScore2.gameObject, "next", lm.gameScore2.OnClickNextLevel);
		Button(lm.gameScore2.gameObject, "back", lm.gameScore2.OnClickBack);
		Button(lm.gamePause.gameObject, "resume", lm.gamePause.OnClickResume);
		Button(lm.gamePause.gameObject, "selectLevel", lm.gamePause.OnClickSelectPass);
		Button(lm.gamePause.gameObject, "option", lm.gamePause.OnClickOption);
		Button(lm.gamePause.gameObject, "back", lm.gamePause.OnClickBack);
		Options(lm.gameOption);
		Button(lm.playerHand.gameObject, "scissor", lm.playerHand.ShowHandScissor);
		Button(lm.playerHand.gameObject, "rock", lm.playerHand.ShowHandRock);
		Button(lm.playerHand.gameObject, "paper", lm.playerHand.ShowHandPaper);
		Button(lm.playerHP.gameObject, "buyHP", lm.playerHP.OnClickBuyHP);
		Button(lm.playerSuperPower.gameObject, "superPower", lm.playerSuperPower.OnClickSuperPower);
		// One hint hand per guide id, beside what it points at: the play field, then each guide's button.
		GameObject[] pointed = { lm.gameObject, lm.gameObject, lm.playerHand.gameObject, lm.playerHand.gameObject,
			lm.playerHand.gameObject, lm.playerSuperPower.gameObject, lm.playerHP.gameObject };
		for (int i = 0; i < pointed.Length; i++)
		{
			lm.guideBox.hands.Add(Add<UISprite>(pointed[i], "hand" + i).gameObject);
			lm.guideBox.hands[i].SetActive(false);
		}
		Under(lm.gameStart.levelCount, lm.gameStart.textD, lm.gameStart.textG, lm.gameStart.levelText);
		lm.clickTrace.gameObject.AddComponent<tk2dSprite>().SetSprite("ClickTrace");

		// The level selector: its LevelCells are the cell buttons, a dot sprite under dotGrid.
		UILevelSelector selector = lm.levelSelector;
		foreach (LevelCell cell in selector.cellList) cell.gameObject.AddComponent<UIButton>();
		Under(selector.levelGrid.gameObject, selector.cellList.ToArray());
		// The row of cells fits the screen.
		selector.levelGrid.cellWidth = 160;
		selector.levelGrid.transform.localPosition = new Vector3(-400, 0, 0);
		Add<UISprite>(selector.dotGrid.gameObject, "dot").spriteName = "SelectLevelDot1";
		Button(selector.gameObject, "left", selector.LeftPage);
		Button(selector.gameObject, "right", selector.RightPage);
		Button(selector.gameObject, "back", selector.OnClickBack);
		selector.gameObject.AddComponent<UIQuitPlay>();

		Make<UIPlayerScore>(root, "playerScore");
		Add<UILabel>(root, "fps").gameObject.AddComponent<UIShowFPS>();
		Make<UIGameCheat>(root, "cheat");

		// A wide floor just under row 0 of the play field.
		GameObject floor = Child(root, "floor");
		floor.transform.localPosition = new Vector3(0, -280, 0);
		Box(floor, 0, 0, 1000000, 80);
		Bump(floor, BumpType.floor, floor);

		lm.guideBox.gameObject.SetActive(false);
		Popups(sm, lm.gamePause, lm.gameOption.transform, selector, lm.gameScore1, lm.gameScore2, lm.gameRevive, shareChallenge, shareStage, changeName);
	}

	// One page per guide id, sheet i teaching (GuideType)i: two steps that a click on their text
	// advances, the first also holding a short frame movie.
	static UIGuideBox GuideBox(UIGuideBox box)
	{
		box.pages = new List<UIGuideSheet>();
		box.hands = new List<GameObject>();
		for (int i = 0; i <= (int)GuideType.buyHP; i++)
		{
			UIGuideSheet sheet = Add<UIGuideSheet>(box.gameObject, "page" + i);
			sheet.guideType = (GuideType)i;
			sheet.stepList = new List<GameObject>();
			for (int s = 0; s < 2; s++)
			{
				GameObject step = Child(sheet.gameObject, "step" + s);
				Add<UIGuideText>(step, "text").onStop = new EventDelegate(sheet.OnStepStop);
				Add<UILabel>(step, "text").text = "Guide" + i + "." + s;
				if (s == 0) Make<UIFrameMovies>(step, "movie");
				sheet.stepList.Add(step);
			}
			box.pages.Add(sheet);
		}
		return box;
	}

	// Level editor ------------------------------------------------------------------------------------

	static void BuildEditor()
	{
		UISceneManager sm = Scene("LevelEditor");
		LevelEditor editor = Add<LevelEditor>(root, "editor");
		GameObject field = Child(editor.gameObject, "field");
		// Cells of 60 pixels on screen: ten rows fit, column 0 at the left edge.
		field.transform.localPosition = new Vector3(-450, -310, 0);
		field.transform.localScale = new Vector3(0.75f, 0.75f, 1);
		editor.unitDisplay = Add<UnitDisplay>(field, "unitDisplay").gameObject;

		editor.unitSample = Make<LevelUnit>(field, "unitSample").gameObject;
		Box(editor.unitSample, 0, 40, 80, 80);

		UnitSelector selector = Add<UnitSelector>(editor.gameObject, "unitSelector");
		// The level controls, hidden while the palette is open.
		selector.LevelUI = Child(editor.gameObject, "LevelUI");
		editor.levelID = Add<UIInput>(selector.LevelUI, "levelID");
		editor.levelSlider = Add<UISlider>(selector.LevelUI, "levelSlider");
		editor.levelSlider.value = 0;
		Fill(selector);
		Fill(editor);
		editor.levelSlider.onChange.Add(new EventDelegate(editor.OnChangeLevelSlider));
		Button(selector.LevelUI, "load", editor.LoadLevel);
		Button(selector.LevelUI, "save", editor.SaveLevel);
		Button(selector.LevelUI, "test", editor.TestLevel);

		// The palette: each box type, each fruit box, each prop and the guide.
		selector.ok.AddComponent<UIButton>().onClick.Add(new EventDelegate(selector.OnClickOK));
		Button(selector.gameObject, "clear", selector.OnClickClear);
		Button(selector.gameObject, "cancel", selector.OnClickCancel);
		GameObject palette = Child(selector.selectorUI, "palette");
		palette.transform.localPosition = new Vector3(-400, -120, 0);
		int n = 0;
		for (BoxType b = BoxType.empty; b <= BoxType.metal; b++) Cell(palette, n++, "box_" + b, EntityType.box, b, PropType.none);
		for (PropType p = PropType.biscuit; p < PropType.flag; p++) Cell(palette, n++, "fruit_" + p, EntityType.box, BoxType.none, p);
		for (PropType p = PropType.biscuit; p < PropType.flag; p++) Cell(palette, n++, "prop_" + p, EntityType.prop, BoxType.none, p);
		Cell(palette, n, "guide", EntityType.guide, BoxType.none, PropType.none);

		Popups(sm);
	}

	static void Cell(GameObject palette, int index, string name, EntityType entity, BoxType box, PropType prop)
	{
		UnitCell cell = Add<UnitCell>(palette, name);
		cell.transform.localPosition = new Vector3(index % 11 * 80, index / 11 * 80, 0);
		cell.entityType = entity;
		cell.boxType = box;
		cell.propType = prop;
		Box(cell.gameObject, 0, 0, 80, 80);
	}

	// Prefabs -----------------------------------------------------------------------------------------

	// A cell is 80 px: a box at row y spans 80y..80y+80 over its column's centre. The player's feet are
	// at its origin, so standing on a box touches it and falling onto one overlaps it.
	static void Prefabs()
	{
		Prefab("Common/AudioPlay", go => {
			UIAudioPlay audio = go.AddComponent<UIAudioPlay>();
			audio.music = go.AddComponent<AudioSource>();
			audio.music.loop = true;
		});
		Prefab("Play/Player", go => {
			UIPlayer player = Fill(go.AddComponent<UIPlayer>());
			Fill(go.AddComponent<JumpDust>());
			Box(go, 0, 30, 40, 60);
			Bump(go, BumpType.player, go).spr = player.body;
		});
		Prefab("Play/EntityGroup", go => go.AddComponent<UIEntityGroup>());
		Prefab("Play/Box", go => {
			go.AddComponent<UIEntity>();
			UIBox box = Fill(go.AddComponent<UIBox>());
			Box(go, 0, 40, 80, 80);
			Bump(go, BumpType.box, go).spr = box.body;
		});
		Prefab("Play/Prop", go => {
			go.AddComponent<UIEntity>();
			UIProp prop = Fill(go.AddComponent<UIProp>());
			Box(prop.colliderBody, 0, 40, 60, 60);
			Bump(prop.colliderBody, BumpType.prop, go);
		});
		Prefab("Play/Wall", go => {
			go.AddComponent<UIEntity>();
			go.AddComponent<UIWall>();
			Box(go, 0, 640, 80, 1280);
			Bump(go, BumpType.wall, go);
		});
		Prefab("Play/GuideItem", go => {
			go.AddComponent<UIEntity>();
			UIGuideItem item = Fill(go.AddComponent<UIGuideItem>());
			item.icon.SetSprite("guide");
			// A thin wall on the item's far side keeps a jump from passing over it.
			Box(item.colliderWall, 40, 400, 8, 800);
			Bump(item.colliderWall, BumpType.guideWall, go);
			Box(item.colliderBody, 0, 40, 80, 80);
			Bump(item.colliderBody, BumpType.guideBody, go);
		});
		Prefab("Play/Explode", go => Fill(go.AddComponent<BoxExplode>()));
		Prefab("Play/BoxIcon", go => Fill(go.AddComponent<BoxIcon>()));
		foreach (string text in new string[] { "Play/RiseHP", "Play/DropHP", "Play/RiseScore" })
			Prefab(text, go => Fill(go.AddComponent<RiseText>()));
	}

	static void Prefab(string path, Action<GameObject> build)
	{
		Engine.AddPrefab(path, () => {
			root = new GameObject();
			build(root);
			return root;
		});
	}
}
