// The start's scene, in place of the engine's scene file: makes the objects that the scripts'
// public fields, GameObject.Find and the "manager" tag expect, wires the fields and registers the
// prefabs. Layout: the table at y 0, the main menu at y 21.8 (the camera moves between them), the
// options menu to the right of the main menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using TMPro;

/// <summary>
/// Build is the only way to make one. manager and managerObject are the hub that the runner and the
/// build steps reach everything through.
/// </summary>
public class Scene {
	public SiegeManager manager;
	public GameObject managerObject;
	public AudioMixer mixer;
	GameObject background;

	/// <summary>
	/// The four mode arrays run in parallel, indexed 0 to 4 in the order the menu rows are built:
	/// the mode name given to Statistics, the title used in object names, the manager method a
	/// row's button names, and the stem of its openGC leaderboard methods.
	/// </summary>
	static readonly string[] modes = { "single", "double", "cribbage", "vegas", "grit" };
	static readonly string[] modeTitles = { "Single Deck", "Double Deck", "Fifteens", "Vegas Mode", "True Grit Mode" };
	static readonly string[] modeGotos = { "gotoSingle", "gotoDouble", "gotoCribbage", "gotoVegas", "gotoGrit" };
	static readonly string[] modeBoards = { "Single", "Double", "Fifteens", "Vegas", "Grit" };

	public static Scene Build() {
		Scene s = new Scene();
		s.build();
		return s;
	}

	/// <summary>
	/// Position is set after parenting with worldPositionStays false, so x and y are offsets from
	/// the parent, and z is 0 for every object made here.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent.transform, false);
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static TextMeshPro Text(string name, GameObject parent, float x, float y, string text = "") {
		TextMeshPro t = Obj(name, parent, x, y).AddComponent<TextMeshPro>();
		t.text = text;
		return t;
	}

	static tk2dSprite Sprite(string name, GameObject parent, float x = 0, float y = 0) {
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<tk2dSprite>();
	}

	/// <summary>
	/// Each button object carries a BoxCollider beside its Button; target and method hold the
	/// object and the method name the button is wired to, such as newGame on the manager.
	/// </summary>
	static Button Btn(string name, GameObject parent, float x, float y, GameObject target, string method) {
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<BoxCollider>();
		Button b = go.AddComponent<Button>();
		b.target = target;
		b.method = method;
		return b;
	}

	/// <summary>
	/// Adds a TimedObject to an existing text and hangs a second TimedObject on a new Note text 0.6
	/// below it. auxFunctionTarget and auxFunction name the manager method tied to that line, as
	/// with addClearBonusToMultiplier for the score.
	/// </summary>
	static TimedObject Timed(TextMeshPro text, GameObject auxFunctionTarget, string auxFunction) {
		TimedObject t = text.gameObject.AddComponent<TimedObject>();
		TextMeshPro aux = Text(text.name + " Note", text.gameObject, 0, -0.6f);
		t.auxObject = aux.gameObject.AddComponent<TimedObject>();
		t.auxFunctionTarget = auxFunctionTarget;
		t.auxFunction = auxFunction;
		return t;
	}

	void build() {
		// The mixer and its single sound-effect group are made here and handed to the manager and,
		// through the mixer, to the volume slider.
		mixer = new AudioMixer();
		AudioMixerGroup sfx = new AudioMixerGroup();
		sfx.audioMixer = mixer;

		// The camera starts at the main menu's height, 21.8. An orthographic size of 9 shows 9
		// units above and below its centre, the value Runner.OnScreen reads.
		GameObject cam = Obj("Main Camera", null, 0, 21.8f);
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographicSize = 9;
		cam.AddComponent<AudioSource>();

		// Prefabs: the card (its art in seven sprites) and the wallpaper's tile.
		GameObject cardPrefab = new GameObject("Card");
		// The prefab is kept inactive while its seven sprite children are added and while it is
		// registered under Prefabs/Card, then made active again; the tile prefab below follows the
		// same order.
		cardPrefab.SetActive(false);
		CardArtManager art = cardPrefab.AddComponent<CardArtManager>();
		art.backPattern = Sprite("Back Pattern", cardPrefab);
		art.backBacking = Sprite("Back Backing", cardPrefab);
		art.frontBacking = Sprite("Front Backing", cardPrefab);
		art.bigSuit = Sprite("Big Suit", cardPrefab);
		art.miniSuit = Sprite("Mini Suit", cardPrefab);
		art.miniNumber = Sprite("Mini Number", cardPrefab);
		art.number = Sprite("Number", cardPrefab);
		Resources.Register("Prefabs/Card", cardPrefab);
		cardPrefab.SetActive(true);
		GameObject tile = new GameObject("PatternSprite");
		tile.SetActive(false);
		tile.AddComponent<MeshRenderer>();
		tile.AddComponent<tk2dSprite>();
		Resources.Register("Prefabs/PatternSprite", tile);
		tile.SetActive(true);

		// Made before the manager, so the wallpaper starts before SiegeManager.Start sets night mode.
		background = Obj("Background", null, 0, 9.5f);
		managerObject = new GameObject("Manager");
		managerObject.tag = "manager";
		// The manager object stays inactive through the whole build, so none of its components is
		// active while fields below and in the build steps are still unset; the last line of build
		// turns it on.
		managerObject.SetActive(false);
		GameObject man = managerObject;
		// The controller starts before the manager, whose Start may mark a True Grit run as over.
		VegasModeController vegas = man.AddComponent<VegasModeController>();
		SiegeManager m = manager = man.AddComponent<SiegeManager>();
		AdHandler ads = man.AddComponent<AdHandler>();
		iCloudHandler cloud = man.AddComponent<iCloudHandler>();
		AchievementHandler achievements = man.AddComponent<AchievementHandler>();
		UnlockManager unlock = man.AddComponent<UnlockManager>();
		// Cross links: ads, cloud and the Vegas controller each hold the manager, the cloud
		// handler also holds the achievement handler, and the manager holds all five handlers plus
		// the sound group, the camera and the card prefab.
		ads.manager = m;
		cloud.manager = m;
		cloud.achievementsManager = achievements;
		vegas.manager = m;
		m.adHandler = ads;
		m.cloudDataManager = cloud;
		m.vegasManager = vegas;
		m.achievements = achievements;
		m.unlockManager = unlock;
		m.audioGroup = sfx;
		m.camera = cam;
		m.cardPrefab = cardPrefab;
		m.Deck = new CardDeck();
		m.bonusColor = new Color(0.99f, 0.81f, 0.22f);
		m.trashColor = new Color(0.75f, 0.23f, 0.27f);
		m.scoreColor = new Color(0.58f, 0.72f, 0.48f);
		m.noColor = new Color(1, 1, 1, 0);
		m.posVegas = new Color(0.58f, 0.72f, 0.48f);
		m.negVegas = new Color(0.75f, 0.23f, 0.27f);
		m.zeroVegas = new Color(0.22f, 0.22f, 0.22f);
		m.clearCardsCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

		// The steps depend on their order. buildMenus reuses the background made above.
		// buildScreens finds the Table made by buildTable and reads m.statistics filled by
		// buildMenus. buildTutorials finds the Table too and moves its steps ahead of
		// managerObject, which must already exist.
		buildTable(m, vegas);
		buildMenus(m, vegas, achievements, cam, cardPrefab, sfx);
		buildScreens(m, achievements, cam);
		buildTutorials(m);

		man.SetActive(true);
	}

	void buildTable(SiegeManager m, VegasModeController vegas) {
		GameObject man = managerObject;
		GameObject table = Obj("Table", null);
		GameObject pilesRoot = Obj("Piles", table);
		vegas.moveDownForVegas = pilesRoot;
		// The deal point sits 12 units below the table's centre.
		m.dealPoint = Obj("Deal Point", table, 0, -12).transform;
		// Nine piles, each paired by index with a PileBonus on the same object and, further down,
		// with a bet row in wagerInfo.
		m.piles = new HandManager[9];
		vegas.bonuses = new PileBonus[9];
		List<TextMeshPro> fifties = new List<TextMeshPro>(), hundreds = new List<TextMeshPro>(), hundredFifties = new List<TextMeshPro>();
		for (int i = 0; i < 9; i++) {
			GameObject p = Obj("Pile " + i, pilesRoot);
			HandManager pile = m.piles[i] = p.AddComponent<HandManager>();
			pile.bonus = Sprite("Bonus Marker " + i, p, 0, -1.8f);
			pile.selector = Sprite("Selector " + i, p);
			PileBonus bonus = vegas.bonuses[i] = p.AddComponent<PileBonus>();
			// Rows count from the bottom: piles 0 to 2 get row 2 and +150, piles 3 to 5 row 1 and
			// +100, piles 6 to 8 row 0 and +50. For pile 4, 2 - 4/3 = 1, so +100. Each label also
			// goes into its row's list for the Vegas controller.
			int row = 2 - i / 3;
			TextMeshPro label = Text("Row Bonus " + i, pile.bonus.gameObject, 0, 0, row == 0 ? "+50" : row == 1 ? "+100" : "+150");
			bonus.label = label.gameObject;
			(row == 0 ? fifties : row == 1 ? hundreds : hundredFifties).Add(label);
		}
		vegas.fifties = fifties.ToArray();
		vegas.onehundreds = hundreds.ToArray();
		vegas.onefifties = hundredFifties.ToArray();
		m.scoringHand = Obj("Scoring Hand", table).AddComponent<HandManager>();

		// The sidebar starts 4 units right of the table's centre, and all its texts, piles and
		// buttons are placed relative to it.
		GameObject side = m.sideBar = Obj("Sidebar", table, 4f);
		vegas.sidebar = side;
		m.txt_mode = Text("Mode", side, 1.05f, 8.4f);
		m.txt_score = Text("Score", side, 3f, 8.4f);
		m.txt_highscore = Text("Best", side, 3f, 7.6f);
		m.txt_hand = Text("Hand", side, 1.05f, -7.8f);
		m.handInfoBG = Sprite("Hand Background", side, 1.05f, -7.8f);
		Btn("Menu", side, 5.3f, 8.4f, man, "menuButtonPressed");
		Btn("Hint", side, 5.3f, -6.4f, man, "showHint");

		GameObject bonusPile = Obj("BonusCard", side, 5.3f, 6.4f);
		m.bonusCard = bonusPile.AddComponent<HandManager>();
		// The bonus card pile carries its own info button, plus a tutorial indicator 0.9 above it.
		Btn("Bonus Suit Info", bonusPile, 0, 0, man, "showTutorialBonus");
		m.i_bounus = indicator("Bonus Indicator", bonusPile);

		m.trash = Sprite("Trash Slot", side, 7.5f, 2.6f).gameObject;
		m.trashReusable = Sprite("Trash Slot Reusable", side, 7.5f, 1.2f).gameObject;
		Btn("Trash Slot Button", m.trash, 0, 0, man, "showTutorialTrash");
		Btn("Trash Slot Reusable Button", m.trashReusable, 0, 0, man, "showTutorialTrash");
		m.i_trashes = indicator("Trash Indicator", m.trash);
		// Unlike the nine piles, the trash pile gets a BoxCollider and a TrashRevealer that holds
		// its HandManager.
		GameObject trashPile = Obj("Trash", side, 5.3f, 4.2f);
		m.trashPile = trashPile.AddComponent<HandManager>();
		trashPile.AddComponent<BoxCollider>();
		trashPile.AddComponent<TrashRevealer>().trashPile = m.trashPile;

		GameObject cashIn = Obj("Cash In", side, 5.3f, -2.2f);
		// Cash In is a MovableButton, not a Button, with its own background and text; Runner.Show
		// lists it only while that component is enabled.
		MovableButton cash = m.cashInButton = cashIn.AddComponent<MovableButton>();
		cash.background = Sprite("Cash In Background", cashIn);
		cash.text = Text("Cash In Text", cashIn, 0, 0, "Cash In");

		Button newGame = Btn("New Game", side, 5.3f, -4.2f, man, "newGame");
		m.newGameButton = newGame.gameObject;
		vegas.newGameBG = Sprite("New Game Background", newGame.gameObject);
		vegas.newGameText = Text("New Game Text", vegas.newGameBG.gameObject, 0, 0, "New Game");
		vegas.newGameTextNormalColor = Color.black;
		vegas.newGameBGResetColor = new Color(0.75f, 0.23f, 0.27f);

		// The hand list: what each hand pays.
		GameObject handList = Obj("Hand List", side, 1.05f, -5f);
		m.handListButton = Text("Hand List Button", handList, 0, 0, "Hands");
		vegas.handValues = Text("Hand Values", handList, 1f, 0);
		// The hand names are one fixed multi-line text, while Hand Values beside it starts empty
		// and is handed to the Vegas controller.
		Text("Hand Names", handList, -1f, 0, "Straight Flush\nFour of a Kind\nFlush\nFull House\nStraight\nThree of a Kind\n3-Card Straight\nPair");

		// The betting modes' part of the table.
		GameObject content = vegas.content = Obj("Vegas", table);
		vegas.jackpotText = Text("Multiplier Label", content, -1.5f, 7.2f, "<size=80%>MULTIPLIER</size>");
		vegas.clearBonus = Text("Multiplier", content, 0.5f, 7.2f, "x0");
		// The multiplier text doubles as the multiplier box, and the score box is the sidebar's
		// Score text, so the controller works on objects that already exist rather than on copies.
		vegas.multiplierBox = vegas.clearBonus.transform;
		vegas.scoreBox = m.txt_score.transform;
		Btn("Multiplier Info", content, 0.5f, 7.2f, man, "showTutorialJackpot");
		m.i_jackpot = indicator("Multiplier Indicator", content);
		GameObject bet = vegas.betWindow = Obj("Bet Window", content, 0, -3f);
		vegas.betValue = Text("Bet", bet, 0, 1.5f, "BET $50");
		vegas.betBonus = Text("Bet Clear Bonus", bet, 0, 0.8f);
		// Bet Up and Bet Down are built by hand rather than through Btn, because the controller
		// keeps each one's object, text, art and Button in separate fields.
		vegas.betUpButton = Obj("Bet Up", bet, 2f, 1.5f);
		vegas.betUpButtonText = Text("Bet Up Text", vegas.betUpButton, 0, 0, "+");
		vegas.betUpButtonArt = Sprite("Bet Up Art", vegas.betUpButton);
		vegas.butUpButton_btn = vegas.betUpButton.AddComponent<Button>();
		vegas.butUpButton_btn.target = man;
		vegas.butUpButton_btn.method = "betUp";
		vegas.betDownButton = Obj("Bet Down", bet, -2f, 1.5f);
		vegas.betDownButtonText = Text("Bet Down Text", vegas.betDownButton, 0, 0, "-");
		vegas.betDownButtonArt = Sprite("Bet Down Art", vegas.betDownButton);
		vegas.butDownButton_btn = vegas.betDownButton.AddComponent<Button>();
		vegas.butDownButton_btn.target = man;
		vegas.butDownButton_btn.method = "betDown";
		Btn("Enter Bet", bet, 0, -3.2f, man, "enterBet");
		vegas.wagerInfo = new PileBonusInfo[9];
		// Nine bet rows, 0.4 apart starting at 0.1: row 0 at 0.1, row 8 at 0.1 - 3.2 = -3.1, just
		// above Enter Bet at -3.2.
		for (int i = 0; i < 9; i++) {
			GameObject row = Obj("Bet Row " + i, bet, 0, 0.1f - 0.4f * i);
			PileBonusInfo info = vegas.wagerInfo[i] = row.AddComponent<PileBonusInfo>();
			info.text = Text("Bet Row Value " + i, row, 0, 0);
		}
	}

	/// <summary>
	/// Indicators sit 0.9 above their parent and carry their own renderer, sprite and ease-in-out
	/// curve.
	/// </summary>
	TutorialIndicator indicator(string name, GameObject parent) {
		GameObject go = Obj(name, parent, 0, 0.9f);
		TutorialIndicator ind = go.AddComponent<TutorialIndicator>();
		ind.renderer = go.AddComponent<MeshRenderer>();
		ind.sprite = go.AddComponent<tk2dSprite>();
		ind.curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		return ind;
	}

	void buildMenus(SiegeManager m, VegasModeController vegas, AchievementHandler achievements, GameObject cam, GameObject cardPrefab, AudioMixerGroup sfx) {
		GameObject man = managerObject;

		// The wallpaper behind the menu, and the cards falling down it.
		GameObject bg = m.background = background;
		// The anchors mark the wallpaper's upper-left, upper-right and lower-left corners, 12
		// units wide and 22 tall relative to the background.
		BGPatternBuilder pattern = bg.AddComponent<BGPatternBuilder>();
		pattern.Anchor_UL = Obj("Anchor UL", bg, -6f, 22f).transform;
		pattern.Anchor_UR = Obj("Anchor UR", bg, 6f, 22f).transform;
		pattern.Anchor_LL = Obj("Anchor LL", bg, -6f, 0f).transform;
		pattern.templateSprite = Sprite("Pattern Template", bg);
		pattern.invertableShader = new Material();
		FallingCardManager falling = m.fallingCardManager = Obj("Falling Cards", null, 0, 21.8f).AddComponent<FallingCardManager>();
		falling.cardPrefab = cardPrefab;

		GameObject menu = m.mainMenu = Obj("Main Menu Screen", null, 0, 21.8f);
		Text("Title", menu, 0, 7.2f, "SOLITAIRE");
		vegas.tx_MainMenuCurrentBank = Text("Vegas Bank", menu, 0, -5.4f);
		vegas.tx_MainMenuCurrentBankGrit = Text("True Grit Bank", menu, 0, -6.2f);
		Btn("MenuOption - Options", menu, -2f, 0, man, "gotoOptions");
		Btn("MenuOption - Achievements", menu, 2f, 0, achievements.gameObject, "show");
		GameObject rows = vegas.mainMenuHeight = Obj("Menu Rows", menu);

		// One row a mode: its button and its statistics panel. Vegas and True Grit stand behind
		// their unlock teasers until unlocked.
		GameObject[] rowObjects = new GameObject[7];
		m.statistics = new StatisticsHandler[5];
		List<GameObject> gc = new List<GameObject>(), backup = new List<GameObject>();
		// Row heights for the five modes, 1.8 apart except 2 between Vegas and True Grit.
		float[] ys = { 5.2f, 3.4f, 1.6f, -0.2f, -2.2f };
		for (int i = 0; i < 5; i++) {
			GameObject row = Obj(modeTitles[i] + " Row", rows, 0, ys[i]);
			Button go = Btn(modeTitles[i], row, 0, 0, man, modeGotos[i]);
			// The stats button targets the row itself, where the StatisticsHandler is added next.
			Btn(modeTitles[i] + " Stats", row, 3.5f, 0, row, "openStatistics");
			StatisticsHandler handler = m.statistics[i] = row.AddComponent<StatisticsHandler>();
			GameObject panel = handler.statistics = Obj(modeTitles[i] + " Statistics", row);
			panel.SetActive(false);
			Statistics st = panel.AddComponent<Statistics>();
			st.manager = m;
			st.modeName = modes[i];
			st.tx_score = Text(modeTitles[i] + " Best Score", panel, -1.5f, 0.6f);
			st.tx_score_rank = Text(modeTitles[i] + " Score Rank", panel, 1.5f, 0.6f);
			st.tx_time = Text(modeTitles[i] + " Best Time", panel, -1.5f, 0.2f);
			st.tx_time_rank = Text(modeTitles[i] + " Time Rank", panel, 1.5f, 0.2f);
			st.tx_clears = Text(modeTitles[i] + " Clears", panel, -1.5f, -0.2f);
			st.tx_clears_rank = Text(modeTitles[i] + " Clears Rank", panel, 1.5f, -0.2f);
			st.tx_leastTrashes = Text(modeTitles[i] + " Least Trashes", panel, -1.5f, -0.6f);
			st.tx_totalGames = Text(modeTitles[i] + " Games", panel, 1.5f, -0.6f);
			Btn(modeTitles[i] + " More Stats", panel, 0, -1f, panel, "openExtendedStats");
			string[] boards = { "", "Time", "Clears" };
			// The betting modes, index 3 and 4, get best-win and lifetime-winnings boards in place
			// of time and clears.
			if (i >= 3) {
				boards = new[] { "", "BestWin", "LifetimeWinnings" };
			}
			foreach (string board in boards) {
				// Leaderboard names and methods come from the mode and board: Single with Time
				// gives Single Deck Leaderboard Time calling openGCSingleTime, and the plain board
				// calls openGCSingle. All start inactive and go into m.gcButtons, while each
				// panel's offline text goes into m.gcBackup.
				GameObject b = Btn(modeTitles[i] + " Leaderboard" + (board == "" ? "" : " " + board), panel, 2.5f, 0, man, "openGC" + modeBoards[i] + board).gameObject;
				b.SetActive(false);
				gc.Add(b);
			}
			GameObject back = Text(modeTitles[i] + " Leaderboards Offline", panel, 2.5f, 0, "Leaderboards").gameObject;
			back.SetActive(false);
			backup.Add(back);
			// rowObjects holds seven slots top to bottom: 0 Single, 1 Double, 2 Fifteens, 3 Vegas
			// teaser, 4 Vegas row, 5 True Grit teaser, 6 True Grit row. Indices 0 to 2 stay, 3
			// maps to 3 + 1 + 0 = 4 and 4 to 4 + 1 + 1 = 6, leaving 3 and 5 for the teasers set
			// after the loop.
			rowObjects[i < 3 ? i : i + 1 + (i - 3)] = row;
			if (i == 3) {
				vegas.VegasMode = row;
			}
			if (i == 4) {
				vegas.TrueGritMode = row;
				vegas.gritModeButton = go;
				vegas.gritModeNameText = Text("True Grit Title", go.gameObject, 0, 0, "True Grit Mode");
			}
			// The Vegas and True Grit rows start hidden behind their teasers.
			if (i >= 3) {
				row.SetActive(false);
			}
		}
		m.gcButtons = gc.ToArray();
		m.gcBackup = backup.ToArray();
		GameObject vegasTeaser = vegas.VegasModeTeaser = Obj("Vegas Unlock", rows, 0, -0.2f);
		vegas.vegasTeaser = Text("Vegas Teaser", vegasTeaser, 0, 0);
		GameObject gritTeaser = vegas.TrueGritTeaser = Obj("True Grit Unlock", rows, 0, -2.2f);
		// The True Grit teaser starts hidden as well, while the Vegas teaser, whose text starts
		// empty, stays active.
		Text("True Grit Teaser", gritTeaser, 0, 0, "Reach a Vegas best of $800 to Unlock<#ffffff><b> True Grit Mode");
		gritTeaser.SetActive(false);
		rowObjects[3] = vegasTeaser;
		rowObjects[5] = gritTeaser;
		// Unlocking Vegas pushes down what lies below it, the True Grit teaser and row; nothing
		// lies below True Grit.
		vegas.pushDownForVegasMode = new[] { gritTeaser, rowObjects[6] };
		vegas.pushDownForTrueGritMode = new GameObject[0];
		// For each mode's panel, the slots above its row stay put and the slots below are shoved.
		// Double Deck sits at slot 1, so Single goes into nonShoveObjects and slots 2 to 6,
		// teasers included, go into shoveObjects.
		for (int i = 0; i < 5; i++) {
			StatisticsHandler h = m.statistics[i];
			int at = System.Array.IndexOf(rowObjects, h.gameObject);
			h.nonShoveObjects = new List<GameObject>();
			h.shoveObjects = new List<GameObject>();
			for (int j = 0; j < rowObjects.Length; j++) {
				if (j < at) {
					h.nonShoveObjects.Add(rowObjects[j]);
				}
				else if (j > at) {
					h.shoveObjects.Add(rowObjects[j]);
				}
			}
		}
		vegas.socialShareDisable = Obj("Social Share Disabled", menu, 0, -7f);
		vegas.socialShareDisable.SetActive(false);
		vegas.socialShareButtonDisable = vegas.socialShareDisable.AddComponent<Button>();
		m.socialShareButtons = new tk2dSprite[0];

		// The options menu, to the right of the main menu until gotoOptions slides it in.
		GameObject options = m.optionsMenu = Obj("Options Screen", null, 12.11f, 21.8f);
		Btn("Night Mode", options, -2f, 6f, man, "toggleNightMode");
		m.tx_nightModeValue = Text("Night Mode Value", options, 2f, 6f);
		Btn("Low Motion", options, -2f, 5f, man, "toggleLowMotion");
		m.tx_lowMotionValue = Text("Low Motion Value", options, 2f, 5f);
		Btn("Conserve Battery", options, -2f, 4f, man, "toggleConserveBattery");
		m.tx_conserveBatteryValue = Text("Conserve Battery Value", options, 2f, 4f);
		Btn("Social Network", options, -2f, 3f, man, "toggleTwitterShare");
		m.tx_socialNetwork = Text("Social Network Value", options, 2f, 3f);
		Btn("Card Back Previous", options, -2f, 2f, man, "prevCardBackground");
		m.audioSliderCardback = Sprite("Card Back", options, 0, 2f);
		Btn("Card Back Next", options, 2f, 2f, man, "nextCardBackground");
		// The wallpaper buttons target the background object, where BGPatternBuilder lives, not
		// the manager.
		Btn("Wallpaper Previous", options, -2f, 1f, m.background, "prevPattern");
		Btn("Wallpaper Next", options, 2f, 1f, m.background, "nextPattern");
		// The Google Play label sits 4 units right of its button and starts as SIGN OUT.
		Button google = Btn("Google Play", options, -2f, 0, man, "toggleGooglePlaySignIn");
		Text("GooglePlayOptionText", google.gameObject, 4f, 0, "SIGN OUT");
		Btn("Reset Tutorial", options, -2f, -1f, man, "resetTutorial");
		Btn("Reset Vegas Tutorial", options, 2f, -1f, man, "resetTutorialVegas");
		m.hackyQuitTransformFix = Btn("Quit", options, -2f, -2f, man, "showExitDialog").transform;
		Btn("Back", options, -2f, -6f, man, "returnFromOptions");
		GameObject volume = Obj("Volume", options, 0, -4f);
		tk2dSprite bar = Sprite("Volume Bar", volume);
		// The bar is stretched three times wide; the handle holds both the bar and the
		// AudioSlider, which holds the mixer and a minimum level of -30.
		bar.scale = new Vector3(3, 1, 1);
		AudioSlider slider = volume.AddComponent<AudioSlider>();
		slider.manager = m;
		slider.audioMixer = sfx.audioMixer;
		slider.minLevel = -30f;
		ZUISlider handle = Obj("Volume Handle", volume).AddComponent<ZUISlider>();
		handle.bar = bar;
		handle.audioSlider = slider;
	}

	void buildScreens(SiegeManager m, AchievementHandler achievements, GameObject cam) {
		GameObject man = managerObject;
		GameObject table = GameObject.Find("Table");

		// Game over: the texts come one after another (TimedObjectShower), a tap advances them.
		GameObject over = Obj("Game Over", table);
		GameOverManager gom = m.gameOverManager = over.AddComponent<GameOverManager>();
		GameObject screen = gom.screen = Obj("Game Over Screen", over);
		m.GO_gameStyleText = Text("GO_gameStyleText", screen, 0, 4f);
		m.GO_scoreText = Text("GO_scoreText", screen, 0, 2.5f);
		m.GO_timeText = Text("GO_timeText", screen, 0, 1f);
		m.GO_totalClearText = Text("GO_totalClearText", screen, 0, -0.5f);
		TimedObjectShower shower = gom.shower = over.AddComponent<TimedObjectShower>();
		shower.audio = over.AddComponent<AudioSource>();
		// The shower holds four timed texts in the order they appear: game style, score, time and
		// total clears. The last three each carry a note and name a manager method; the first has
		// neither.
		shower.objects = new List<TimedObject> {
			m.GO_gameStyleText.gameObject.AddComponent<TimedObject>(),
			Timed(m.GO_scoreText, man, "addClearBonusToMultiplier"),
			Timed(m.GO_timeText, man, "incrementLifetimeClears"),
			Timed(m.GO_totalClearText, man, "incrementLifetimeClears")
		};
		// The advance button sits at the game over object's centre and calls advance on that
		// object, where the shower lives.
		shower.advanceButton = Btn("Game Over Advance", over, 0, 0, over, "advance").gameObject;
		Button again = Btn("Play Again", screen, -1.5f, -3f, man, "tryAgain");
		m.tryAgainButton = Text("Play Again Text", again.gameObject, 0, 0, "Play Again");
		Btn("Game Over Menu", screen, 1.5f, -3f, man, "menuButtonPressed");
		screen.SetActive(false);

		// The pause menu, below the table until shown.
		GameObject pause = Obj("Pause", table);
		PauseMenuManager pmm = m.pauseMenuManager = pause.AddComponent<PauseMenuManager>();
		// The pause menu's height comes from hiddenY's initial value, read before the manager
		// object is active.
		GameObject pmenu = pmm.menu = Obj("Pause Menu", pause, 0, pmm.hiddenY);
		Text("Paused", pmenu, 0, 3f, "PAUSED");
		Btn("Resume", pmenu, 0, 1.5f, pause, "hide");
		Btn("Main Menu", pmenu, 0, 0, man, "moveCameraUp");
		Btn("Pause Achievements", pmenu, 0, -1.5f, man, "showAchievementsFromPause");
		pmenu.SetActive(false);

		// The achievements list and the notices follow the camera.
		GameObject list = achievements.list = Obj("Achievements", cam);
		// The list and the extended statistics panel below are children of the camera object, as
		// is the notice text.
		achievements.listText = Text("Achievements List", list, 0, 2f);
		achievements.countText = Text("Achievements Count", list, 0, 7f);
		Btn("Achievements Close", list, 0, -7f, man, "hide");
		achievements.notice = Text("Notice", cam, 0, 8f);
		GameObject extended = Obj("Extended Statistics", cam);
		ExtendedStatistics ext = extended.AddComponent<ExtendedStatistics>();
		ext.panel = extended;
		ext.tx_stats = Text("Extended Statistics Text", extended, 0, 1f);
		Btn("Extended Statistics Close", extended, 0, -6f, extended, "hide");
		// Every mode's Statistics shares this one extended statistics panel, which starts hidden.
		foreach (StatisticsHandler h in m.statistics) {
			h.statistics.GetComponent<Statistics>().extendedStats = ext;
		}
		extended.SetActive(false);
	}

	void buildTutorials(SiegeManager m) {
		GameObject man = managerObject;
		// first marks where this method's objects begin in Engine.objects; every object made
		// below, children included, lands after it.
		int first = Engine.objects.Count;
		GameObject root = Obj("Tutorials", GameObject.Find("Table"));
		// Steps link either by nextStep or by a manager method on completion. Cards leads to Try
		// It and then Complete. Vegas Overview calls showTutorialVegasOverviewCard2, Card 2 leads
		// to Hand Requirement, which calls completeTutorialVegas. Bet Up calls
		// completeTutorialVegas2.
		m.tutorialCards = step(root, "Tutorial Cards", "Tap top cards to make poker hands, then Cash In.");
		m.tutorialTryIt = step(root, "Tutorial Try It", "Try it: find a hand on the table.");
		m.tutorialCards.nextStep = m.tutorialTryIt.gameObject;
		m.tutorialBonus = step(root, "Tutorial Bonus", "Hands with a card of the bonus suit score double.");
		m.tutorialTrash = step(root, "Tutorial Trash", "Select a single card and tap Trash to discard it.");
		m.tutorialTrashPost = step(root, "Tutorial Trash Post", "Each scored hand gives a trash back.");
		m.tutorialPilesClear = step(root, "Tutorial Piles Clear", "Clear every pile for the table bonus.");
		m.tutorialCribbage = step(root, "Tutorial Fifteens", "Cards that add up to 15 score in Fifteens.");
		m.tutorialComplete = step(root, "Tutorial Complete", "You're ready to play.");
		m.tutorialTryIt.nextStep = m.tutorialComplete.gameObject;
		m.tutorialGrit = step(root, "Tutorial True Grit", "True Grit unlocked: one bank, no resets.");
		m.tutorialAlreadyPurchased = step(root, "Tutorial Already Purchased", "Already purchased.");
		m.tutorialVegasOverview = step(root, "Tutorial Vegas Overview", "Vegas: bet, then clear piles to raise the multiplier.");
		m.tutorialVegasOverview.onCompleteTarget = man;
		m.tutorialVegasOverview.onCompleteMethod = "showTutorialVegasOverviewCard2";
		m.tutorialVegasOverviewCard2 = step(root, "Tutorial Vegas Overview 2", "Your first bet is placed for you.");
		m.tutorialVegasHandRequirement = step(root, "Tutorial Vegas Hand Requirement", "Only hands with the bonus suit pay dollars.");
		m.tutorialVegasOverviewCard2.nextStep = m.tutorialVegasHandRequirement.gameObject;
		m.tutorialVegasHandRequirement.onCompleteTarget = man;
		m.tutorialVegasHandRequirement.onCompleteMethod = "completeTutorialVegas";
		m.tutorialVegasJackpot = step(root, "Tutorial Vegas Jackpot", "Cleared piles add to the multiplier.");
		m.tutorialVegasOverview2 = step(root, "Tutorial Vegas Bet Up", "Raise your bet for bigger row bonuses.");
		m.tutorialVegasOverview2.onCompleteTarget = man;
		m.tutorialVegasOverview2.onCompleteMethod = "completeTutorialVegas2";
		m.tutorialVegasZero = step(root, "Tutorial Vegas Below Zero", "Your bank is below zero.");

		// As in Unity, the steps have started before SiegeManager.Start can show one (an unlock at
		// the start shows True Grit's): they go before the manager in the start order.
		List<GameObject> steps = Engine.objects.GetRange(first, Engine.objects.Count - first);
		// The block is cut out and put back just before the manager object in its own order.
		// managerObject was made before first, so its index is the same after RemoveRange.
		Engine.objects.RemoveRange(first, steps.Count);
		Engine.objects.InsertRange(Engine.objects.IndexOf(managerObject), steps);
	}

	/// <summary>
	/// Each step is an object holding a TutorialStep, a content child with its text and an OK
	/// button that calls doComplete on the step, a fade sprite, and an empty highlight list.
	/// </summary>
	TutorialStep step(GameObject root, string name, string text) {
		GameObject go = Obj(name, root);
		TutorialStep s = go.AddComponent<TutorialStep>();
		s.content = Obj(name + " Content", go);
		Text(name + " Text", s.content, 0, 1f, text);
		Btn(name + " OK", s.content, 0, -1f, go, "doComplete");
		s.fadeUp = Sprite(name + " Fade", go);
		s.highlightObjects = new Renderer[0];
		return s;
	}
}
