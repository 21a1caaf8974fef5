/*
 * Checks what a device's starts open on and what the menu's options do. It covers the intro and
 * Vegas tutorials, low motion, option toggles, card back and wallpaper cycling, effects volume,
 * statistics, sign-in ranks and the ad before a new game. Reopen quits a device and starts its
 * data folder again, so a test can show that a value survives a restart. Stored values are read or
 * seeded directly through ObscuredPrefs and PlayerPrefs. Seeding totalClears_single with 3 stands
 * in for three Single Deck clears, which is what the menu asks for before Vegas Mode opens.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class StartTests {
	[Fact]
	public void FirstStartDealsTheTutorialGameAndALaterStartOpensOnTheMenu() {
		using Play first = new Play();
		// A fresh data folder deals the tutorial game in Single Deck mode, not the menu.
		string table = first.Do("wait 4", "show");
		Assert.Contains("Tutorial Cards Text:", table);
		Assert.Contains("Mode: SINGLE", table);
		first.SkipIntro().ToMenu();
		string menu = first.Show();
		Assert.Contains("Current Bank", menu);
		// Before any clears the menu asks for three more, the same count that the Vegas tests
		// seed.
		Assert.Contains("Get 3 more Clears in Single Deck to Unlock<#ffffff><b> Vegas Mode", menu);

		using Play later = first.Reopen();
		later.Do("wait 1");
		Assert.Contains("Single Deck", later.Show());
		// 21.8 is the menu's camera height, so a later start skips the tutorial and opens on the
		// menu.
		Assert.Equal(21.8f, later.m.camera.transform.position.y, 2);
	}

	[Fact]
	public void TheTutorialGameIsOnTheTableForTheBackKeyAndTheNextDeal() {
		using Play p = new Play().SkipIntro();
		// In the tutorial game the back key opens the pause menu and does not end the runner.
		p.Do("key escape", "wait 1");
		Assert.False(p.runner.ended);
		Assert.Contains("Paused: PAUSED", p.Show());
		p.Do("tap Resume", "wait 1", "tap New Game", "wait 5");
		Assert.True(p.m.gameReady);
		// After New Game the table is playable, and a tap on pile 8's top card puts that one card
		// in the scoring hand.
		p.Tap(p.Top(8));
		Assert.Single(p.m.scoringHand.cards);
	}

	[Fact]
	public void TheIntroTutorialEndsOnItsLastStepAndResetVegasTutorialShowsTheVegasOnesAgain() {
		using Play p = new Play(3);
		// The intro stops at its third step. The clears are seeded before its last OK, so Vegas
		// Mode is open on the menu.
		p.Do("wait 4", "tap Tutorial Cards OK", "wait 2", "tap Tutorial Try It OK", "wait 2");
		Assert.Contains("Tutorial Complete Text", p.Show());
		ObscuredPrefs.SetInt("totalClears_single", 3);
		p.Do("tap Tutorial Complete OK", "wait 1");
		p.ToMenu().Do("tap Vegas Mode");
		// A Vegas game ended without a hand shows a trash tutorial, which must be dismissed before
		// the game-over menu. After Reset Vegas Tutorial, the next Vegas game opens with the
		// overview again.
		p.SkipVegasTutorial().EndWithoutHand().Do("wait 3", "tap Tutorial Trash Post OK", "tap Game Over Menu", "wait 2", "tap MenuOption - Options", "wait 1", "tap Reset Vegas Tutorial", "tap Back", "wait 1", "tap Vegas Mode", "wait 4");
		Assert.Contains("Tutorial Vegas Overview Text", p.Show());
	}

	[Fact]
	public void UnderLowMotionTheMenusFallingCardsStayStillAfterAGame() {
		using Play p = Play.AtMenu();
		// Low Motion is turned on before a game is played. The falling cards are then checked on
		// the return to the menu.
		p.Do("tap MenuOption - Options", "wait 1", "tap Low Motion", "tap Back", "wait 1", "tap Single Deck", "wait 4");
		p.ToMenu();
		Transform card = GameObject.Find("FallingCard 0").transform;
		float y = card.localPosition.y;
		p.Do("wait 1");
		// With Low Motion on, the card's height is unchanged over a full second. Turning Low
		// Motion off makes it move within a second.
		Assert.Equal(y, card.localPosition.y);
		p.Do("tap MenuOption - Options", "wait 1", "tap Low Motion", "wait 1");
		Assert.NotEqual(y, card.localPosition.y);
	}

	/// <summary>
	/// Only the option value lines contain " Value: ". An Off value carries a size tag and an On
	/// value is plain.
	/// </summary>
	static string[] OptionValues(Play p) => p.Show().Split('\n').Where(l => l.Contains(" Value: ")).ToArray();

	[Fact]
	public void EachOptionTogglesItsTextAndIsKeptAfterARestart() {
		using Play first = Play.AtMenu();
		first.Do("tap MenuOption - Options", "wait 1");
		Assert.Equal(new[] { "Night Mode Value: <size=80%>Off", "Low Motion Value: <size=80%>Off", "Conserve Battery Value: <size=80%>Off", "Social Network Value: On" }, OptionValues(first));
		first.Do("tap Night Mode", "tap Low Motion", "tap Conserve Battery", "tap Social Network", "wait 1");
		string[] toggled = { "Night Mode Value: On", "Low Motion Value: On", "Conserve Battery Value: On", "Social Network Value: <size=80%>Off" };
		Assert.Equal(toggled, OptionValues(first));
		// Turning Social Network off stores twitterShare as 0 in plain PlayerPrefs. The -1 default
		// tells a missing key apart from 0.
		Assert.Equal(0, PlayerPrefs.GetInt("twitterShare", -1));

		using Play later = first.Reopen();
		later.Do("wait 1", "tap MenuOption - Options", "wait 1");
		Assert.Equal(toggled, OptionValues(later));
		later.Do("tap Night Mode", "tap Low Motion", "tap Conserve Battery", "tap Social Network", "wait 1");
		Assert.Equal(new[] { "Night Mode Value: <size=80%>Off", "Low Motion Value: <size=80%>Off", "Conserve Battery Value: <size=80%>Off", "Social Network Value: On" }, OptionValues(later));
		Assert.Equal(1, PlayerPrefs.GetInt("twitterShare", -1));
	}

	[Fact]
	public void CardBackAndWallpaperStepBothWaysAndWrap() {
		using Play p = Play.AtMenu();
		tk2dSprite back = p.m.audioSliderCardback;
		p.Do("tap MenuOption - Options", "wait 1", "tap Card Back Previous", "tap Wallpaper Previous");
		// One Previous from the starting choices gives card back 24 and wallpaper 9.
		Assert.Equal((24, 9), (ObscuredPrefs.GetInt("cardBackground", -1), ObscuredPrefs.GetInt("bgPattern", -1)));
		Assert.Equal(back.GetSpriteIdByName("cardBack24"), back.spriteId);
		p.Do("tap Card Back Next", "tap Wallpaper Next");
		// Next wraps both ways. Card back 24 goes to 0, and wallpaper 9 goes to 1, not 0. One more
		// Next gives (1, 2).
		Assert.Equal((0, 1), (ObscuredPrefs.GetInt("cardBackground", -1), ObscuredPrefs.GetInt("bgPattern", -1)));
		p.Do("tap Card Back Next", "tap Wallpaper Next");
		Assert.Equal((1, 2), (ObscuredPrefs.GetInt("cardBackground", -1), ObscuredPrefs.GetInt("bgPattern", -1)));
		// The options sprite follows the stored index: cardBack1 for index 1, as cardBack24 was
		// for 24.
		Assert.Equal(back.GetSpriteIdByName("cardBack1"), back.spriteId);
	}

	static float Effects(Play p) {
		// GetFloat returns false when the mixer does not expose SFXVolume, and the assertion fails
		// the test in that case.
		Assert.True(p.runner.scene.mixer.GetFloat("SFXVolume", out float level));
		return level;
	}

	[Fact]
	public void VolumeSliderAtItsLeftEndSilencesTheEffects() {
		using Play first = Play.AtMenu();
		// -7.5 is the effects level before any change.
		Assert.Equal(-7.5f, Effects(first), 2);
		// Dragging the handle to the left end sets -80, the lowest an audio mixer volume goes. The
		// reopened device keeps that level.
		first.Do("tap MenuOption - Options", "wait 1", "drag Volume Handle 0 960");
		Assert.Equal(-80f, Effects(first));

		using Play later = first.Reopen();
		later.Do("wait 1");
		Assert.Equal(-80f, Effects(later));
	}

	[Fact]
	public void StatisticsPanelOpensWithItsFieldsAndCloses() {
		using Play p = Play.AtMenu();
		// This tap on Google Play leaves the device signed out (its text then reads SIGN IN), so
		// every rank line asks for Google Play.
		p.Do("tap MenuOption - Options", "wait 1", "tap Google Play", "tap Back", "wait 1", "tap Single Deck Stats", "wait 1");
		string open = p.Show();
		Assert.Contains("Single Deck Best Time: n/a", open);
		Assert.Contains("Single Deck Least Trashes: n/a", open);
		Assert.Contains("Single Deck Games: 0", open);
		Assert.Contains("Single Deck Score Rank: rank requires Google Play", open);
		Assert.Contains("Single Deck Clears Rank: rank requires Google Play", open);
		// Tapping the same stats entry again closes the panel.
		p.Do("tap Single Deck Stats", "wait 1");
		Assert.DoesNotContain("Single Deck Best Time", p.Show());
	}

	[Fact]
	public void SigningInShowsRanksAndSigningOutPutsSignInBack() {
		using Play first = Play.AtMenu();
		// The tap leaves the device signed out. Reopen then shows that the signed-out state is
		// kept.
		first.Do("tap MenuOption - Options", "wait 1", "tap Google Play", "wait 1");
		Assert.Contains("GooglePlayOptionText: SIGN IN", first.Show());
		// The last rank shown was 3rd; rising to 1st is a gain of two.
		ObscuredPrefs.SetInt("Score_LastGCRank_single", 3);

		using Play later = first.Reopen();
		later.Do("wait 1", "tap MenuOption - Options", "wait 1");
		Assert.Contains("GooglePlayOptionText: SIGN IN", later.Show());
		later.Do("tap Google Play", "wait 1");
		Assert.Contains("GooglePlayOptionText: SIGN OUT", later.Show());
		later.Do("tap Back", "wait 1", "tap Single Deck Stats", "wait 1");
		string stats = later.Show();
		// The seeded last rank is 3. The new rank is 1st, so the change shown is 3 - 1 = +2.
		Assert.Contains("Single Deck Score Rank: 1st<size=70%><#94B77B>(+2)</color> amongst friends", stats);
		Assert.Contains("Single Deck Time Rank: 1st", stats);
		Assert.Contains("Single Deck Clears Rank: 1st", stats);
	}

	[Fact]
	public void FourthNewGameInARowStartsThroughTheAd() {
		using Play p = Play.AtMenu();
		// Entering Single Deck and two New Game taps make three game starts.
		p.Do("tap Single Deck", "wait 3", "tap New Game", "wait 4", "tap New Game", "wait 4");
		Assert.Equal((2, 0), (ObscuredPrefs.GetInt("coins", -1), ObscuredPrefs.GetInt("rechargeableCoins", -1)));
		// The fourth start goes through the ad. Afterwards rechargeableCoins reads 2 and the count
		// of starts reads 4. A fresh eight-card pile 0 and a ready table show that the deal
		// finished and the ad has closed.
		p.Do("tap New Game", "wait 4");
		Assert.Equal(2, ObscuredPrefs.GetInt("rechargeableCoins", -1));
		Assert.Equal(4, ObscuredPrefs.GetInt("totalGamesStarted_single", -1));
		Assert.Equal(8, p.m.piles[0].cards.Count);
		Assert.True(p.m.gameReady);
		Assert.False(p.m.adHandler.showingAd);
	}
}
