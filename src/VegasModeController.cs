/*
 * Switches the game screen between its points layout and a cash-wager layout, runs the bet window,
 * and keeps the main-menu bank, best-score and mode-unlock texts in step with values kept in
 * ObscuredPrefs. Start builds the per-level tables rowClearBonus, wagerCosts and
 * wagerRequirements, which betUp, betDown, enterBet and updateInfoText all index by
 * currentWagerLevel, so that level must stay within 0 to 8. setupVegas and reset flip the screen
 * between the two layouts: pile spacing, hand-value labels, row bonus labels and the target that
 * bonuses fly to. Once the overview tutorial is done, showBetWindow opens the bet window, betUp
 * and betDown step the wager, enterBet takes the cost from manager.totalVegasSavings, and
 * hideBetWindow closes the window, with its tween completion restoring pile spacing. Update
 * redraws the multiplier label from cashMultiplier every frame while content is active.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class VegasModeController : MonoBehaviour
{
	public SiegeManager manager;

	public GameObject content;

	public GameObject moveDownForVegas;

	public GameObject sidebar;

	public TextMeshPro clearBonus;

	public TextMeshPro handValues;

	public TextMeshPro tx_MainMenuCurrentBank;

	public TextMeshPro tx_MainMenuCurrentBankGrit;

	/// <summary>
	/// Running cash multiplier shown by Update; enterBet sets it to 0 and addToMultiplier adds to
	/// it.
	/// </summary>
	public ObscuredFloat cashMultiplier;

	/// <summary>
	/// Row index into rowClearBonus, wagerCosts and wagerRequirements, so it must stay between 0
	/// and 8; setupVegas and resetVegasGame set it to 1, and showBetWindow sets it to 0.
	/// </summary>
	public ObscuredInt currentWagerLevel;

	/// <summary>
	/// Set by enterBet and cleared by resetVegasGame.
	/// </summary>
	public ObscuredBool madeWager;

	public tk2dSprite newGameBG;

	public TextMeshPro newGameText;

	public Color newGameTextNormalColor;

	public Color newGameBGResetColor;

	public TextMeshPro[] fifties;

	public TextMeshPro[] onehundreds;

	public TextMeshPro[] onefifties;

	/// <summary>
	/// Set only by showResetConfirmation; setupResetBox and reset clear it.
	/// </summary>
	public bool showingResetConfirmation;

	public TextMeshPro jackpotText;

	public GameObject betWindow;

	public TextMeshPro betValue;

	public TextMeshPro betBonus;

	public GameObject betUpButton;

	public TextMeshPro betUpButtonText;

	public tk2dSprite betUpButtonArt;

	public Button butUpButton_btn;

	public GameObject betDownButton;

	public TextMeshPro betDownButtonText;

	public tk2dSprite betDownButtonArt;

	public Button butDownButton_btn;

	public GameObject socialShareDisable;

	public Button socialShareButtonDisable;

	public GameObject mainMenuHeight;

	public GameObject TrueGritTeaser;

	public GameObject VegasModeTeaser;

	public GameObject[] pushDownForVegasMode;

	public GameObject[] pushDownForTrueGritMode;

	public GameObject VegasMode;

	public GameObject TrueGritMode;

	public TextMeshPro vegasTeaser;

	/// <summary>
	/// Local Y of the shown bet window; Start assigns it, and the tweens move the window between it
	/// and -3.
	/// </summary>
	public float betWindowY;

	public TextMeshPro gritModeNameText;

	public Button gritModeButton;

	/// <summary>
	/// Once updateTeaserText marks True Grit as out of money, setupMainMenuText stops rewriting the
	/// grit bank label so that the "Final Bank" text stays.
	/// </summary>
	private ObscuredBool gritDead;

	/// <summary>
	/// Indexed [wager level, column]; columns 0 to 2 feed the fifties, onehundreds and onefifties
	/// labels, and column 3 is the multiplier clear bonus shown in betBonus.
	/// </summary>
	public ObscuredFloat[,] rowClearBonus;

	public ObscuredInt[] wagerCosts;

	/// <summary>
	/// Lowest manager.totalVegasSavings that betUp needs before it moves onto each level.
	/// </summary>
	public ObscuredInt[] wagerRequirements;

	public PileBonusInfo[] wagerInfo;

	public PileBonus[] bonuses;

	public Transform scoreBox;

	public Transform multiplierBox;

	private void Start()
	{
		betWindowY = 3.581859f;
		gritDead = false;
		// reset runs before the tables below are built; it reads none of them, because
		// hideBetWindow only moves objects.
		reset();
		int numLevels = 9;
		rowClearBonus = new ObscuredFloat[numLevels, 4];
		// Example row 3: a 500 wager (wagerCosts[3]) that needs savings of at least 1000
		// (wagerRequirements[3]) pays 0, 2 and 4 on the three row columns and 20 on the clear
		// bonus. From row 5 on, column 0 is negative.
		rowClearBonus[0, 0] = 0f;
		rowClearBonus[0, 1] = 0.25f;
		rowClearBonus[0, 2] = 0.5f;
		rowClearBonus[0, 3] = 1.5f;
		rowClearBonus[1, 0] = 0f;
		rowClearBonus[1, 1] = 0.45f;
		rowClearBonus[1, 2] = 0.75f;
		rowClearBonus[1, 3] = 4f;
		rowClearBonus[2, 0] = 0f;
		rowClearBonus[2, 1] = 0.65f;
		rowClearBonus[2, 2] = 1.25f;
		rowClearBonus[2, 3] = 9f;
		rowClearBonus[3, 0] = 0f;
		rowClearBonus[3, 1] = 2f;
		rowClearBonus[3, 2] = 4f;
		rowClearBonus[3, 3] = 20f;
		rowClearBonus[4, 0] = 0f;
		rowClearBonus[4, 1] = 2.5f;
		rowClearBonus[4, 2] = 10f;
		rowClearBonus[4, 3] = 40f;
		rowClearBonus[5, 0] = -40f;
		rowClearBonus[5, 1] = 10f;
		rowClearBonus[5, 2] = 100f;
		rowClearBonus[5, 3] = 450f;
		rowClearBonus[6, 0] = -100f;
		rowClearBonus[6, 1] = 20f;
		rowClearBonus[6, 2] = 200f;
		rowClearBonus[6, 3] = 1400f;
		rowClearBonus[7, 0] = -300f;
		rowClearBonus[7, 1] = 40f;
		rowClearBonus[7, 2] = 400f;
		rowClearBonus[7, 3] = 3200f;
		rowClearBonus[8, 0] = -1000f;
		rowClearBonus[8, 1] = 260f;
		rowClearBonus[8, 2] = 1000f;
		rowClearBonus[8, 3] = 6500f;
		wagerCosts = new ObscuredInt[numLevels];
		wagerCosts[0] = 50;
		wagerCosts[1] = 100;
		wagerCosts[2] = 200;
		wagerCosts[3] = 500;
		wagerCosts[4] = 1000;
		wagerCosts[5] = 10000;
		wagerCosts[6] = 25000;
		wagerCosts[7] = 50000;
		wagerCosts[8] = 100000;
		wagerRequirements = new ObscuredInt[numLevels];
		// The -100000 requirement keeps levels 0 to 2 open for any savings above that amount.
		wagerRequirements[0] = -100000;
		wagerRequirements[1] = -100000;
		wagerRequirements[2] = -100000;
		wagerRequirements[3] = 1000;
		wagerRequirements[4] = 1500;
		wagerRequirements[5] = 10000;
		wagerRequirements[6] = 25000;
		wagerRequirements[7] = 50000;
		wagerRequirements[8] = 100000;
	}

	private void Update()
	{
		// While content is active, the label's color tag is picked from the multiplier: below 1
		// gets the first tag, exactly 1 the second, above 3 no tag at all, and anything from just
		// over 1 up to 3 the last one; for example 0.5, 1, 2.5 and 4 each land in a different
		// branch.
		if (content.activeSelf)
		{
			string color = string.Empty;
			if (cashMultiplier < 1f)
			{
				color = "<#BE3A46>";
			}
			else if (cashMultiplier == 1f)
			{
				color = "<#aaaaaa>";
			}
			else if (cashMultiplier > 3f)
			{
				color = string.Empty;
			}
			else
			{
				color = "<#94B77B>";
			}
			clearBonus.text = color + "x" + ((float)cashMultiplier).ToCommaStringDecimal();
		}
	}

	public void setupMainMenuText()
	{
		// Both banks default to 500 when nothing is stored yet. Each bank gets its own color tag
		// for positive, zero and negative amounts, and a negative bank is shown as "-$" plus its
		// absolute value, so -250 reads "-$250".
		int vegasBank = ObscuredPrefs.GetInt("vegasStateTotalSavings_vegas", 500);
		int gritBank = ObscuredPrefs.GetInt("vegasStateTotalSavings_grit", 500);
		int vegasBest = ObscuredPrefs.GetInt("highscore_vegas");
		int gritBest = ObscuredPrefs.GetInt("highscore_grit");
		if (!gritDead)
		{
			if (gritBank > 0)
			{
				tx_MainMenuCurrentBankGrit.text = "Current Bank: <#94B77B>$" + gritBank.ToCommaString();
			}
			else if (gritBank == 0)
			{
				tx_MainMenuCurrentBankGrit.text = "Current Bank: <#393939>$" + gritBank.ToCommaString();
			}
			else
			{
				tx_MainMenuCurrentBankGrit.text = "Current Bank: <#5b0e15>-$" + (gritBank * -1).ToCommaString();
			}
		}
		if (vegasBank > 0)
		{
			tx_MainMenuCurrentBank.text = "Current Bank: <#94B77B>$" + vegasBank.ToCommaString();
		}
		else if (vegasBank == 0)
		{
			tx_MainMenuCurrentBank.text = "Current Bank: <#393939>$" + vegasBank.ToCommaString();
		}
		else
		{
			tx_MainMenuCurrentBank.text = "Current Bank: <#BE3A46>-$" + (vegasBank * -1).ToCommaString();
		}
		// Best scores are added only when positive, so a player with no stored best sees just the
		// bank.
		if (vegasBest > 0)
		{
			tx_MainMenuCurrentBank.text += "</color>  <#aaaaaa>/</color>  Best: <#94B77B>$" + vegasBest.ToCommaString();
		}
		if (gritBest > 0)
		{
			tx_MainMenuCurrentBankGrit.text += "</color>  <#aaaaaa>/</color>  Best: <#94B77B>$" + gritBest.ToCommaString();
		}
	}

	public void reset()
	{
		// Puts the screen back into the points layout: it shows the point hand values and the
		// +50/+100/+150 row labels, sends bonuses to scoreBox, slides the bet window away, and
		// turns dynamic spacing back on for every pile.
		content.SetActive(false);
		moveDownForVegas.transform.localPosition = moveDownForVegas.transform.localPosition.MoveYTo(0f);
		newGameBG.gameObject.SetActive(true);
		newGameText.text = "New Game";
		newGameText.color = newGameTextNormalColor;
		newGameBG.color = Color.white;
		manager.txt_highscore.color = manager.bonusColor;
		handValues.text = "150<size=70%>pts</size>\n100<size=70%>pts</size>\n90<size=70%>pts</size>\n70<size=70%>pts</size>\n50<size=70%>pts</size>\n30<size=70%>pts</size>\n20<size=70%>pts</size>\n10<size=70%>pts</size>";
		showingResetConfirmation = false;
		sidebar.transform.localPosition = sidebar.transform.localPosition.MoveYTo(0f);
		for (int i = 0; i < fifties.Length; i++)
		{
			fifties[i].text = "+50";
		}
		for (int i = 0; i < onehundreds.Length; i++)
		{
			onehundreds[i].text = "+100";
		}
		for (int i = 0; i < onefifties.Length; i++)
		{
			onefifties[i].text = "+150";
		}
		for (int i = 0; i < bonuses.Length; i++)
		{
			bonuses[i].scoreLocation = scoreBox;
		}
		hideBetWindow();
		for (int i = 0; i < manager.piles.Length; i++)
		{
			manager.piles[i].dynamicSpacing = true;
		}
	}

	/// <summary>
	/// Handles the one-time unlocks and the main-menu layout. Each unlock block runs only while its
	/// teaser is still active and then turns that teaser off, so the relative AddYTo shifts are
	/// applied only once per teaser.
	/// </summary>
	public void updateTeaserText()
	{
		int vegasBest = ObscuredPrefs.GetInt("highscore_vegas");
		// Vegas Mode unlocks after three single-deck clears. The stored flag makes the unlock
		// notification appear only once, even across later loads.
		if (ObscuredPrefs.GetInt("totalClears_single") >= 3 && VegasModeTeaser.activeSelf)
		{
			VegasModeTeaser.SetActive(false);
			VegasMode.SetActive(true);
			TrueGritTeaser.SetActive(true);
			for (int i = 0; i < pushDownForVegasMode.Length; i++)
			{
				pushDownForVegasMode[i].transform.localPosition = pushDownForVegasMode[i].transform.localPosition.AddYTo(-2f);
			}
			for (int i = 0; i < manager.statistics.Length; i++)
			{
				// Clearing setup on each statistics entry is needed because the mode list has
				// changed.
				manager.statistics[i].setup = false;
			}
			if (ObscuredPrefs.GetInt("showedVegasNotification") == 0)
			{
				manager.achievements.showUnlockedVegas();
				ObscuredPrefs.SetInt("showedVegasNotification", 1);
				ObscuredPrefs.Save();
			}
		}
		else
		{
			int singleClears = ObscuredPrefs.GetInt("totalClears_single");
			Debug.Log(singleClears);
			// With two clears only one remains, so the singular "Clear" is used; otherwise the
			// count is 3 minus the stored clears.
			if (singleClears == 2)
			{
				vegasTeaser.text = "Get " + (3 - singleClears) + " more Clear in Single Deck to Unlock<#ffffff><b> Vegas Mode";
			}
			else
			{
				vegasTeaser.text = "Get " + (3 - singleClears) + " more Clears in Single Deck to Unlock<#ffffff><b> Vegas Mode";
			}
		}
		// True Grit unlocks only after Vegas is unlocked and the Vegas best reaches at least 800.
		if (vegasBest >= 800 && TrueGritTeaser.activeSelf && !VegasModeTeaser.activeSelf)
		{
			if (ObscuredPrefs.GetInt("showedGritNotification") == 0)
			{
				manager.achievements.showUnlockedGrit();
				ObscuredPrefs.SetInt("showedGritNotification", 1);
				ObscuredPrefs.Save();
			}
			TrueGritTeaser.SetActive(false);
			TrueGritMode.SetActive(true);
			for (int i = 0; i < pushDownForTrueGritMode.Length; i++)
			{
				pushDownForTrueGritMode[i].transform.localPosition = pushDownForTrueGritMode[i].transform.localPosition.AddYTo(-0.5f);
			}
			manager.showTutorialGrit();
			for (int i = 0; i < manager.statistics.Length; i++)
			{
				manager.statistics[i].setup = false;
			}
		}
		// Once True Grit is unlocked, it is marked dead when its bank is at or below zero and
		// there is either no saved game or a saved game with no wager placed. The button is then
		// disabled and gritDead is set, which keeps setupMainMenuText from overwriting the final
		// bank text.
		if (!TrueGritTeaser.activeSelf)
		{
			int gritBank = ObscuredPrefs.GetInt("vegasStateTotalSavings_grit", 500);
			int gritSaved = ObscuredPrefs.GetInt("savestate_grit");
			int gritVegasStateExists = ObscuredPrefs.GetInt("vegasStateExists_grit");
			bool gritMadeWager = false;
			if (gritVegasStateExists == 1)
			{
				gritMadeWager = PlayerPrefsSerializer.Load<GameStateVegasAdditional>("savestateDataVegas_grit").madeWager;
			}
			if (gritBank <= 0 && (gritSaved == 0 || (gritSaved == 1 && !gritMadeWager)))
			{
				gritModeNameText.text = "<#383838><s>True Grit Mode</s>";
				gritModeButton.behaveLikeButton = false;
				gritModeButton.enabled = false;
				gritDead = true;
				tx_MainMenuCurrentBankGrit.text = "Final Bank: <#5b0e15>-$" + gritBank * -1;
				int gritBest = ObscuredPrefs.GetInt("highscore_grit");
				tx_MainMenuCurrentBankGrit.text += "</color>  <#aaaaaa>/</color>  Best: <#94B77B>$" + gritBest.ToCommaString();
			}
		}
		// The menu's vertical offset depends on the platform, whether a game has started, and
		// which teasers are still showing. For example, on a non-iPhoneTall device with no game
		// started and both modes unlocked, it moves to 0.37.
		if (Platforms.platform == Platform.iPhoneTall)
		{
			if (manager.gameStarted)
			{
				if (!VegasModeTeaser.activeSelf)
				{
					if (!TrueGritTeaser.activeSelf)
					{
						mainMenuHeight.transform.localPosition = mainMenuHeight.transform.localPosition.MoveYTo(0.2f);
					}
					else
					{
						mainMenuHeight.transform.localPosition = mainMenuHeight.transform.localPosition.MoveYTo(-0.1f);
					}
				}
				else
				{
					mainMenuHeight.transform.localPosition = mainMenuHeight.transform.localPosition.MoveYTo(0f);
				}
			}
			else if (!VegasModeTeaser.activeSelf)
			{
				if (!TrueGritTeaser.activeSelf)
				{
					mainMenuHeight.transform.localPosition = mainMenuHeight.transform.localPosition.MoveYTo(0.8f);
				}
				else
				{
					mainMenuHeight.transform.localPosition = mainMenuHeight.transform.localPosition.MoveYTo(0.8f);
				}
			}
		}
		else if (manager.gameStarted)
		{
			if (!VegasModeTeaser.activeSelf)
			{
				if (!TrueGritTeaser.activeSelf)
				{
					mainMenuHeight.transform.localPosition = mainMenuHeight.transform.localPosition.MoveYTo(0.2f);
				}
				else
				{
					mainMenuHeight.transform.localPosition = mainMenuHeight.transform.localPosition.MoveYTo(-0.1f);
				}
			}
		}
		else if (!VegasModeTeaser.activeSelf)
		{
			if (!TrueGritTeaser.activeSelf)
			{
				mainMenuHeight.transform.localPosition = mainMenuHeight.transform.localPosition.MoveYTo(0.37f);
			}
			else
			{
				mainMenuHeight.transform.localPosition = mainMenuHeight.transform.localPosition.MoveYTo(0.1f);
			}
		}
	}

	/// <summary>
	/// Enters the cash layout. The piles switch to fixed spacing of -1, hand values show dollar
	/// amounts, and bonuses fly to multiplierBox. For True Grit the reset box is hidden. The wager
	/// level is then set to 1 before updateInfoText reads the tables.
	/// </summary>
	public void setupVegas()
	{
		if (Platforms.platform == Platform.iPhoneTall)
		{
			sidebar.transform.localPosition = sidebar.transform.localPosition.MoveYTo(0.97f);
		}
		for (int i = 0; i < manager.piles.Length; i++)
		{
			manager.piles[i].dynamicSpacing = false;
			manager.piles[i].cardSpacing = -1f;
		}
		content.SetActive(true);
		moveDownForVegas.transform.localPosition = moveDownForVegas.transform.localPosition.MoveYTo(-1.6f);
		handValues.text = "$40\n$20\n$10\n$8\n$5\n$3\n$2\n$1";
		setupResetBox();
		if (manager.getModeName() == "True Grit Mode")
		{
			newGameBG.gameObject.SetActive(false);
		}
		else
		{
			newGameBG.gameObject.SetActive(true);
		}
		for (int i = 0; i < bonuses.Length; i++)
		{
			bonuses[i].scoreLocation = multiplierBox;
		}
		currentWagerLevel = 1;
		updateInfoText();
	}

	public void resetVegasGame()
	{
		madeWager = false;
		currentWagerLevel = 1;
	}

	/// <summary>
	/// The text depends on whether a game has started; both variants return the box to its reset
	/// color and drop any pending confirmation.
	/// </summary>
	public void setupResetBox()
	{
		if (manager.gameStarted)
		{
			newGameText.text = "<size=74%>Reset Vegas Total Winnings to $500";
		}
		else
		{
			newGameText.text = "<size=64%>Watch an Ad to Reset Vegas Winnings to $500";
		}
		newGameText.color = Color.white;
		newGameBG.color = newGameBGResetColor;
		showingResetConfirmation = false;
	}

	/// <summary>
	/// This is the second stage of the reset box: the flag tells the caller that the next tap
	/// confirms the reset.
	/// </summary>
	public void showResetConfirmation()
	{
		newGameText.text = "<size=74%>Tap again to confirm permanent reset.";
		newGameText.color = Color.white;
		newGameBG.color = newGameBGResetColor;
		showingResetConfirmation = true;
	}

	public void addToMultiplier(float value)
	{
		cashMultiplier = cashMultiplier + value;
	}

	/// <summary>
	/// Always starts at level 0 ($50). While the overview tutorial is not done, both step buttons
	/// are disabled and the window is not animated in.
	/// </summary>
	public void showBetWindow()
	{
		currentWagerLevel = 0;
		betValue.text = "BET $50";
		updateInfoText();
		if (!manager.doneTutorialVegasOverview)
		{
			setDownButtonEnabled(false);
			setUpButtonEnabled(false);
		}
		else
		{
			setDownButtonEnabled(false);
			setUpButtonEnabled(true);
			betWindow.transform.localPosition = betWindow.transform.localPosition.MoveYTo(-3f);
			// Any running tween on the window is cancelled so it cannot fight this one. The window
			// rises from -3 to betWindowY over 0.5 s, and only then do the pile values move in.
			LeanTween.cancel(betWindow);
			LeanTween.moveLocalY(betWindow, betWindowY, 0.5f).setEase(LeanTweenType.easeOutCirc).setOnComplete(showPileValues);
			betWindow.SetActive(true);
		}
	}

	public void showPileValues()
	{
		for (int i = 0; i < wagerInfo.Length; i++)
		{
			// The pile values move in one after another; for example, entry 2 waits 0.02 + 2 ×
			// 0.05 = 0.12 s.
			wagerInfo[i].animationDelay = 0.02f + i * 0.05f;
			wagerInfo[i].moveIn();
		}
	}

	public void hideBetWindow()
	{
		// The window snaps to its shown Y so the slide always starts from there. The info entries
		// leave in a staggered order first, and the window follows after a 0.4 s delay.
		betWindow.transform.localPosition = betWindow.transform.localPosition.MoveYTo(betWindowY);
		for (int i = 0; i < wagerInfo.Length; i++)
		{
			wagerInfo[i].animationDelay = i * 0.05f;
			wagerInfo[i].moveOut();
		}
		LeanTween.moveLocalY(betWindow, -3f, 0.5f).setDelay(0.4f).setEase(LeanTweenType.easeOutCirc)
			.setOnComplete(hideBetWindowComplete);
	}

	public void hideBetWindowComplete()
	{
		betWindow.SetActive(false);
		// The deal sound plays only when the game camera is active in either cash mode. Every pile
		// then gets dynamic spacing back and a bonus update.
		if (manager.cameraOnGame && (manager.getModeName() == "Vegas Mode" || manager.getModeName() == "True Grit Mode"))
		{
			manager.audio.PlayOneShot(manager.fx_deal[2]);
		}
		for (int i = 0; i < manager.piles.Length; i++)
		{
			manager.piles[i].dynamicSpacing = true;
			manager.piles[i].updateBonusFor(0.5f);
		}
	}

	public void hideBetInfo()
	{
		for (int i = 0; i < wagerInfo.Length; i++)
		{
			wagerInfo[i].hideImmediately();
		}
	}

	public void enterBet()
	{
		// The cost of the current level is taken from savings; for example, level 1 removes 100.
		// Saving, closing the window and refreshing the savings text happen only once the overview
		// tutorial is done.
		int cost = wagerCosts[currentWagerLevel];
		manager.totalVegasSavings = manager.totalVegasSavings - cost;
		cashMultiplier = 0f;
		addToMultiplier(0f);
		madeWager = true;
		if (manager.doneTutorialVegasOverview)
		{
			manager.saveVegasState();
			hideBetWindow();
			manager.setTotalVegasSavingsText();
		}
	}

	public void spreadPiles()
	{
		for (int i = 0; i < manager.piles.Length; i++)
		{
			manager.piles[i].dynamicSpacing = true;
		}
	}

	private void betUp()
	{
		// The first step up completes the second overview tutorial and stores that flag in
		// PlayerPrefs.
		if (!manager.doneTutorialVegasOverview2)
		{
			PlayerPrefs.SetInt("doneTutorialVegasOverview2", 1);
			manager.doneTutorialVegasOverview2 = true;
			manager.tutorialVegasOverview2.SendMessage("doComplete");
		}
		// The wager moves up one level only when that level exists and savings meet its
		// requirement. For example, at level 3 with 1200 it stays at 3 because level 4 needs 1500,
		// while with 1600 it moves to 4. The same test then decides whether the up button stays
		// enabled for the level after.
		if (currentWagerLevel + 1 < wagerRequirements.Length && manager.totalVegasSavings >= wagerRequirements[currentWagerLevel + 1])
		{
			currentWagerLevel++;
		}
		int cost = wagerCosts[currentWagerLevel];
		betValue.text = "BET $" + cost.ToCommaStringDecimal();
		setUpButtonEnabled(false);
		if (currentWagerLevel + 1 < wagerRequirements.Length && manager.totalVegasSavings >= wagerRequirements[currentWagerLevel + 1])
		{
			setUpButtonEnabled(true);
		}
		setDownButtonEnabled(true);
		updateInfoText();
	}

	private void betDown()
	{
		// The level never drops below 0, and at 0 the down button is disabled. Stepping down
		// always re-enables the up button.
		if (currentWagerLevel - 1 >= 0)
		{
			currentWagerLevel--;
		}
		int cost = wagerCosts[currentWagerLevel];
		betValue.text = "BET $" + cost.ToCommaStringDecimal();
		setDownButtonEnabled(false);
		if (currentWagerLevel - 1 >= 0)
		{
			setDownButtonEnabled(true);
		}
		setUpButtonEnabled(true);
		updateInfoText();
	}

	private void setDownButtonEnabled(bool enabled)
	{
		if (enabled)
		{
			betDownButtonArt.color = Color.white;
			betDownButtonText.color = Color.white;
		}
		else
		{
			// A disabled button is drawn at 25% opacity, and its Button component is turned off so
			// it ignores taps.
			Color white = Color.white;
			white.a = 0.25f;
			betDownButtonArt.color = white;
			betDownButtonText.color = white;
		}
		butDownButton_btn.enabled = enabled;
	}

	private void setUpButtonEnabled(bool enabled)
	{
		if (enabled)
		{
			betUpButtonArt.color = Color.white;
			betUpButtonText.color = Color.white;
		}
		else
		{
			Color white = Color.white;
			white.a = 0.25f;
			betUpButtonArt.color = white;
			betUpButtonText.color = white;
		}
		butUpButton_btn.enabled = enabled;
	}

	public void updateInfoText()
	{
		// betBonus shows column 3 of the current level. Each wagerInfo entry is given a staggered
		// delay of i × 0.03 s before its text is swapped.
		betBonus.text = "Multiplier Clear Bonus: <#FCCD32>+" + ((float)rowClearBonus[currentWagerLevel, 3]).ToCommaStringDecimal();
		for (int i = 0; i < wagerInfo.Length; i++)
		{
			wagerInfo[i].animationDelay = i * 0.03f;
			// Entries map to columns in groups of three, using integer division: entries 0–2 use
			// column 2, 3–5 use column 1 and 6–8 use column 0, so at most nine entries are
			// expected.
			int column = 2 - Mathf.FloorToInt(i / 3);
			// The sign is written before the color tag and the absolute value after it. The tag
			// depends on the value: above 1, above 0, or anything else.
			if (rowClearBonus[currentWagerLevel, column] >= 0f)
			{
				if (rowClearBonus[currentWagerLevel, column] > 1f)
				{
					wagerInfo[i].swapText("+<#FCCD32>" + ((float)rowClearBonus[currentWagerLevel, column]).ToCommaStringDecimal());
				}
				else if (rowClearBonus[currentWagerLevel, column] > 0f)
				{
					wagerInfo[i].swapText("+<#94B77B>" + ((float)rowClearBonus[currentWagerLevel, column]).ToCommaStringDecimal());
				}
				else
				{
					wagerInfo[i].swapText("+<#BE3A46>" + ((float)rowClearBonus[currentWagerLevel, column]).ToCommaStringDecimal());
				}
			}
			else if (rowClearBonus[currentWagerLevel, column] > 1f)
			{
				wagerInfo[i].swapText("-<#FCCD32>" + (rowClearBonus[currentWagerLevel, column] * -1f).ToCommaStringDecimal());
			}
			else if (rowClearBonus[currentWagerLevel, column] > 0f)
			{
				wagerInfo[i].swapText("-<#94B77B>" + (rowClearBonus[currentWagerLevel, column] * -1f).ToCommaStringDecimal());
			}
			else
			{
				wagerInfo[i].swapText("-<#BE3A46>" + (rowClearBonus[currentWagerLevel, column] * -1f).ToCommaStringDecimal());
			}
			// The row labels get columns 0, 1 and 2 with an explicit sign; for example, at level 5
			// the fifties labels show "-40" and the onehundreds labels show "+10".
			if (rowClearBonus[currentWagerLevel, 0] >= 0f)
			{
				foreach (TextMeshPro label in fifties)
				{
					label.text = "+" + ((float)rowClearBonus[currentWagerLevel, 0]).ToCommaStringDecimal();
				}
			}
			else
			{
				foreach (TextMeshPro label in fifties)
				{
					label.text = "-" + (rowClearBonus[currentWagerLevel, 0] * -1f).ToCommaStringDecimal();
				}
			}
			if (rowClearBonus[currentWagerLevel, 1] >= 0f)
			{
				foreach (TextMeshPro label in onehundreds)
				{
					label.text = "+" + ((float)rowClearBonus[currentWagerLevel, 1]).ToCommaStringDecimal();
				}
			}
			else
			{
				foreach (TextMeshPro label in onehundreds)
				{
					label.text = "-" + (rowClearBonus[currentWagerLevel, 1] * -1f).ToCommaStringDecimal();
				}
			}
			if (rowClearBonus[currentWagerLevel, 2] >= 0f)
			{
				foreach (TextMeshPro label in onefifties)
				{
					label.text = "+" + ((float)rowClearBonus[currentWagerLevel, 2]).ToCommaStringDecimal();
				}
			}
			else
			{
				foreach (TextMeshPro label in onefifties)
				{
					label.text = "-" + (rowClearBonus[currentWagerLevel, 2] * -1f).ToCommaStringDecimal();
				}
			}
		}
	}
}
