/*
 * Runs a nine-pile card solitaire table. It deals a CardDeck into nine HandManager piles plus a
 * bonus card, lets the player move cards into a scoring hand, and then scores or trashes that
 * hand. Menu entries such as gotoSingle set modeName, which keys every ObscuredPrefs save, record
 * and mode branch. They then restore a table through loadState or deal a new one through an ad
 * callback into a startGame method. Update advances the score display and timer and, about a
 * second after each action, calls checkForHands, which can start endGameIn to record stats and
 * show the game-over screen.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Prime31;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Audio;

public class SiegeManager : MonoBehaviour {
    public AudioMixerGroup audioGroup;
    public FallingCardManager fallingCardManager;
    public UnlockManager unlockManager;
    public iCloudHandler cloudDataManager;
    public GameObject camera;
    public GameObject background;
    public GameObject mainMenu;
    public GameObject optionsMenu;
    public GameObject sideBar;
    public GameOverManager gameOverManager;
    public PauseMenuManager pauseMenuManager;
    public AchievementHandler achievements;
    public AdHandler adHandler;

    public TextMeshPro txt_score;
    public TextMeshPro txt_highscore;
    public TextMeshPro txt_hand;
    public TextMeshPro txt_mode;

    public TextMeshPro GO_gameStyleText;
    public TextMeshPro GO_scoreText;
    public TextMeshPro GO_timeText;
    public TextMeshPro GO_totalClearText;
    public GameObject trashReusable;
    public GameObject trash;
    public GameObject newGameButton;
    public MovableButton cashInButton;

    /// <summary>
    /// Trashes left, from 0 to 2. Trashing a single card uses one, and scoring a hand gives one
    /// back, up to 2. At 2 both trashReusable and trash sit on the table; at 1 only trash does.
    /// </summary>
    public ObscuredInt ditchesRemaining;
    /// <summary>
    /// Set when a hand is scored while no trashes were left; setupGameDefaults clears it.
    /// </summary>
    public bool doubleDitched = false;
    /// <summary>
    /// True while the table accepts play. clearOldGame and clearOldGameAnimated do nothing unless
    /// it is true, so the goto methods set it before clearing. loadState and gameIsReady set it
    /// once a table is in place.
    /// </summary>
    public bool gameReady = false;

    public Color bonusColor;
    public Color trashColor;
    public Color scoreColor;
    public Color noColor;
    public Color posVegas;
    public Color negVegas;
    public Color zeroVegas;

    public Transform dealPoint;

    public CardDeck Deck;
    /// <summary>
    /// Nine piles in the grid order set by init; index i matches the saved pile name "Pile i" that
    /// loadState reads.
    /// </summary>
    public HandManager[] piles;
    public HandManager bonusCard;
    public HandManager trashPile;
    public HandManager scoringHand;

    BestHandFinder bestHandFinder;
    /// <summary>
    /// Set by cashIn and by the bonus-card deal. Update calls checkForHands once this is set and a
    /// second has passed since lastActionTime, and checkForHands clears it, so each action is
    /// checked once.
    /// </summary>
    bool haventUpdatedHandCheck;
    /// <summary>
    /// Top card of each of the nine piles, or null for an empty pile. checkForHands rebuilds it
    /// before BestHandFinder runs.
    /// </summary>
    CardInfo[] topCards;

    PayoutTable payoutTable;

    /// <summary>
    /// Suit of the bonus card, set when the card with row -1 is dealt. A scoring hand containing
    /// this suit doubles its points outside vegas and grit.
    /// </summary>
    public int bonusSuit;
    public ObscuredInt score;
    /// <summary>
    /// Displayed score. In vegas and grit it climbs toward score by up to 2 per frame; elsewhere it
    /// equals score.
    /// </summary>
    int showScore;
    int highscore;
    public ObscuredInt totalVegasSavings;
    /// <summary>
    /// Points the current selection would earn, set by checkPayout: the payout, doubled when the
    /// hand includes the bonus suit.
    /// </summary>
    int haul;

    public ObscuredInt totalClears;
    ObscuredInt totalGamesStarted;
    ObscuredInt totalGamesFinished;
    ObscuredInt avgScore;
    ObscuredInt leastTrashes;
    ObscuredInt numTrashes;
    public ObscuredInt biggestWin;
    public ObscuredInt lifetimeWins;

    /// <summary>
    /// Count of cash-ins, both scores and trashes, this game. The lowest count for a table clear is
    /// kept under numTurns_&lt;mode&gt;.
    /// </summary>
    ObscuredInt numTurns;

    /// <summary>
    /// Per-game counts of each scored hand type. endGameIn adds the stored lifetime totals to them
    /// and writes the sums back.
    /// </summary>
    ObscuredInt nPair;
    ObscuredInt n3Str;
    ObscuredInt n15;
    ObscuredInt n3Kind;
    ObscuredInt n5Str;
    ObscuredInt nFull;
    ObscuredInt nFlush;
    ObscuredInt n4Kind;
    ObscuredInt nStrFlush;

    /// <summary>
    /// Elapsed play time in seconds; -1 means the clock has not started. cashIn sets it to 0 on the
    /// first action, and Update adds frame time while the game is neither paused nor over.
    /// </summary>
    public ObscuredFloat time;
    /// <summary>
    /// Fastest clear for the mode, read with a default of 999999 when none is stored.
    /// </summary>
    public ObscuredFloat bestTime;
    /// <summary>
    /// One of single, double, cribbage, vegas or grit. It is appended to every per-mode
    /// ObscuredPrefs key, so it must be set before any save or load.
    /// </summary>
    ObscuredString modeName;

    bool inited = false;

    bool handIncludesBonus = false;

    AudioClip fx_score, fx_trash;
    public AudioClip[] fx_deal;
    AudioClip fx_select, fx_select2, fx_select3;
    public AudioClip fx_select4;
    AudioClip fx_deselect;
    /// <summary>
    /// Track which selection sounds have played since the hand was last empty. A three-card score
    /// plays fx_select3 only after a two-card score has sounded.
    /// </summary>
    bool scoredA2 = false, scoredA3 = false, scoredA45 = false;
    public AudioClip pileComplete;
    public AudioSource audio;

    public GameObject cardPrefab;

    /// <summary>
    /// Set to -1 by dealGame and to lastActionTime on the first cashIn of the game.
    /// </summary>
    float gameStartTime = 0;

    float lastActionTime;

    public bool showingTutorial;
    public bool handListOpen = false;

    public bool doneTutorialCards = false;
    /// <summary>
    /// True only during the first-launch game started from Start. Dealing then plays no sounds and
    /// places cards straight onto their piles instead of flying them from dealPoint.
    /// </summary>
    bool doingIntroTutorial = false;

    public bool doneTutorialTryIt = false;
    bool doneTutorialBonus = false;
    bool doneTutorialTrash = false;
    bool executedTutorialTrash = false;
    bool doneTutorialTrashPost = false;
    bool doneTutorialPilesClear = false;
    bool doneTutorialCribbage = false;
    bool doneTutorialGrit = false;
    bool doneTutorialAlreadyPurchased = false;
    public bool doneTutorialVegasOverview = false;
    public bool doneTutorialVegasOverview2 = false;
    bool doneTutorialVegasJackpot = false;
    public bool doneTutorialVegasHandRequirement = false;
    public bool doneTutorialVegasZero = false;

    public TutorialStep tutorialCards;
    public TutorialStep tutorialTryIt;
    public TutorialStep tutorialBonus;
    public TutorialStep tutorialTrash;
    public TutorialStep tutorialTrashPost;
    public TutorialStep tutorialPilesClear;
    public TutorialStep tutorialCribbage;
    public TutorialStep tutorialComplete;
    public TutorialStep tutorialGrit;
    public TutorialStep tutorialAlreadyPurchased;
    public TutorialStep tutorialVegasOverview;
    public TutorialStep tutorialVegasOverviewCard2;
    public TutorialStep tutorialVegasHandRequirement;
    public TutorialStep tutorialVegasJackpot;
    public TutorialStep tutorialVegasOverview2;
    public TutorialStep tutorialVegasZero;

    /// <summary>
    /// Set to 10000 at start and whenever the player leaves a game. Each selected card adds 0.5,
    /// and cashIn sets it to ten seconds past the current time.
    /// </summary>
    public float waitTimeForHintsTutorial;

    /// <summary>
    /// New-game method of the current mode. clearOldGameAnimated calls it after the old cards have
    /// fallen away.
    /// </summary>
    Action tryAgainTarget;

    public GameObject[] gcButtons;
    public GameObject[] gcBackup;
    /// <summary>
    /// Set on first launch so that Google Play sign-in waits until the player first returns to the
    /// menu through moveCameraUp.
    /// </summary>
    bool initGamecenterLater = false;

    public StatisticsHandler[] statistics;

    [HideInInspector]
    public bool loggedIntoGamecenter = false;
    public bool nightMode;
    public TextMeshPro tx_nightModeValue;
    public TextMeshPro tx_lowMotionValue;
    public TextMeshPro tx_conserveBatteryValue;
    public TextMeshPro tx_socialNetwork;
    /// <summary>
    /// Card back index from 0 to 24, stored separately for night and day; every new card passes it
    /// to setupSprite.
    /// </summary>
    public ObscuredInt cardBGPattern = 0;
    public bool twitterShare = true;
    public tk2dSprite[] socialShareButtons;
    public tk2dSprite handInfoBG;
    public TextMeshPro handListButton;
    public TextMeshPro tryAgainButton;

    public TutorialIndicator i_bounus;
    public TutorialIndicator i_trashes;
    public TutorialIndicator i_jackpot;

    /// <summary>
    /// Cards left across all piles, counted by checkForHands. A value of 0 means the table was
    /// cleared, which endGameIn uses to tell a win from a loss.
    /// </summary>
    public int tCards;

    public bool paused = false;

    public ObscuredBool gameStarted;

    public AnimationCurve clearCardsCurve;

    public tk2dSprite audioSliderCardback;

    public bool lowMotion;
    public Transform hackyQuitTransformFix;

    public VegasModeController vegasManager;

    /// <summary>
    /// Set by startGameVegas and startGameGrit, and cleared by gameIsReady or a restored save. This
    /// lets the bet-window setup in gameIsReady run only for a fresh deal.
    /// </summary>
    bool justStartedNewGame;
    /// <summary>
    /// Value of the last trashed card that sat on a card of equal value, or -1 when there is none.
    /// Repeating the same value earns JINX.
    /// </summary>
    public int lastTrashedCard;
    bool showingOptions;
    bool playDeal = true;
    /// <summary>
    /// Local x of a trash icon on the table; trashOutPosition is its x when hidden off the table.
    /// </summary>
    float trashInPosition = 5.56f;
    float trashOutPosition = 7.5f;


    /// <summary>
    /// Awake runs before Start, so every ObscuredPrefs read and write in this class uses the crypto
    /// key set here.
    /// </summary>
    void Awake() {
        ObscuredPrefs.SetNewCryptoKey( "YOUR_OBSCURED_PREFS_KEY" );
    }
    
    // Use this for initialization
    void Start() {
        // Start restores settings, wires the Google Play Games events and reads the tutorial
        // flags, then branches. A returning player gets the menu view with automatic sign-in
        // unless it was declined. A first launch puts the camera on the table and deals a
        // single-deck game at once.
        cameraOnGame = false;
        paused = true;
        gameReady = false;
        waitTimeForHintsTutorial = 10000f;
        showingTutorial = false;
        handListOpen = false;

        nightMode = PlayerPrefs.GetInt( "nightMode", 0 ) != 0;
        setNightMode( nightMode );

        GameObject googlePlayText = GameObject.Find( "GooglePlayOptionText" );
        TextMeshPro googlePlayTM = googlePlayText.GetComponent<TextMeshPro>();

        lowMotion = PlayerPrefs.GetInt( "lowMotion", 0 ) != 0;
        setLowMotion( lowMotion );

        twitterShare = PlayerPrefs.GetInt( "twitterShare", 1 ) != 0;
        setTwitterShare( twitterShare );

        // noGooglePlay becomes 1 after a sign-out or a failed sign-in, so later launches don't
        // authenticate on their own until the player signs in from options.
        bool allowGooglePlay = PlayerPrefs.GetInt( "noGooglePlay", 0 ) == 0;
        conserveBattery = PlayerPrefs.GetInt( "conserveBattery", 0 ) != 0;
        setConserveBattery( conserveBattery );

        loggedIntoGamecenter = false;

        FlurryAnalytics.startSession( "YOUR_FLURRY_API_KEY", false );

        GPGManager.authenticationSucceededEvent += onGoogleAuthenticationSuccess;
        GPGManager.authenticationFailedEvent += onGoogleAuthenticationFailure;
        GPGManager.userSignedOutEvent += userSignedOut;

        // Listen to all events having to do with submitting scores
        GPGManager.submitScoreSucceededEvent += onSubmitScoreSucceeded;
        GPGManager.submitScoreFailedEvent += onSubmitScoreFailure;

        PlayGameServices.setWelcomeBackToastSettings( GPGToastPlacement.Top, 0 );

        setMenuAnchors();

        gameStarted = false;

        // gameStarted stays false unless the stored flag is 1. It decides which sign-in buttons
        // show, how long clearOldGameAnimated waits, and whether a vegas reset needs a video ad.
        if( ObscuredPrefs.GetInt( "gameStarted", 0 ) == 1 ) {
            gameStarted = true;
        }

        // Night and day keep separate card backs, each with its own stored key and default.
        if( nightMode ) {
            cardBGPattern = ObscuredPrefs.GetInt( "cardBackgroundNight", 9 );
        }
        else {
            cardBGPattern = ObscuredPrefs.GetInt( "cardBackground", 0 );
        }
        audioSliderCardback.SetSprite( audioSliderCardback.GetSpriteIdByName( "cardBack" + cardBGPattern ) );

        adHandler.init();

        // setup first part of the tutorial
        executedTutorialTrash = Convert.ToBoolean( PlayerPrefs.GetInt( "executedTutorialTrash", 0 ) );

        doneTutorialCards = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialCards", 0 ) );
        doneTutorialTryIt = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialTryIt", 0 ) );
        doneTutorialBonus = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialBonus", 0 ) );
        doneTutorialTrash = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialTrash", 0 ) );
        doneTutorialTrashPost = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialTrashPost", 0 ) );
        doneTutorialPilesClear = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialPilesClear", 0 ) );
        doneTutorialCribbage = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialCribbage", 0 ) );
        doneTutorialVegasJackpot = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialVegasJackpot", 0 ) );
        doneTutorialVegasOverview = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialVegasOverview", 0 ) );
        doneTutorialVegasOverview2 = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialVegasOverview2", 0 ) );
        doneTutorialVegasHandRequirement = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialVegasHandRequirement", 0 ) );
        doneTutorialVegasZero = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialVegasZero", 0 ) );
        doneTutorialGrit = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialGrit", 0 ) );
        doneTutorialAlreadyPurchased = Convert.ToBoolean( PlayerPrefs.GetInt( "doneTutorialAlreadyPurchased", 0 ) );

        unlockManager.init();

        vegasManager.setupMainMenuText();

        vegasManager.updateTeaserText();

        doingIntroTutorial = false;
        // The camera y of 21.8 and sidebar x of 4 are the menu position that moveCameraUp also
        // uses.
        if( doneTutorialCards ) {
            initGamecenterLater = false;
            if( allowGooglePlay ) {
                PlayGameServices.authenticate();
            }
            else {
                googlePlayTM.text = "SIGN IN";
            }

            Vector3 pos = camera.transform.position;
            pos.y = 21.8f;
            camera.transform.position = pos;

            pos = sideBar.transform.localPosition;
            pos.x = 4.0f;
            sideBar.transform.localPosition = pos;
        }
        else {
            // First launch: the table opens straight into a single-deck game under the intro
            // tutorial.
            doingIntroTutorial = true;
            // The tutorial game starts on the table, so the camera counts as on the game.
            cameraOnGame = true;
            tryAgainTarget = newGameSingle;

            initGamecenterLater = true;

            Vector3 pos = camera.transform.position;
            pos.y = 0;
            pos.x = -13.0f;
            camera.transform.position = pos;

            pos = sideBar.transform.localPosition;
            pos.x = -1.05f;
            sideBar.transform.localPosition = pos;

            tryAgainTarget = newGameSingle;
            txt_mode.text = "SINGLE";
            // init runs here instead of waiting for Update, because the deal below needs the audio
            // clips, pile layout and payoutTable. Setting inited stops Update from running it
            // again, and clearOldGame does nothing yet because gameReady is still false.
            init();
            inited = true;
            clearOldGame();
            newGameSingle();
        }

    }

    /// <summary>
    /// Sets the y of the Options and Achievements menu entries from the screen aspect ratio. A
    /// ratio not listed leaves menuY at 0.
    /// </summary>
    void setMenuAnchors() {
        GameObject optionsGO = GameObject.Find( "MenuOption - Options" );
        GameObject achievementsGO = GameObject.Find( "MenuOption - Achievements" );
        AspectRatio ar = AspectRatios.GetAspectRatio();
        Debug.Log( "[Zalmevel] ASPECT RATIO: " + ar );
        float menuY = 0f;
        switch( ar ) {
            case ( AspectRatio.Aspect16by10 ):
            menuY = 29.75f;
            break;
            case ( AspectRatio.Aspect16by9 ):
            menuY = 30.5f;
            break;
            case ( AspectRatio.Aspect4by3 ):
            menuY = 29.25f;
            break;
            case ( AspectRatio.Aspect3by2 ):
            menuY = 29.25f;
            break;
            case ( AspectRatio.Aspect5by3 ):
            menuY = 29.75f;
            break;
        }
        optionsGO.transform.position = new Vector3( optionsGO.transform.position.x, menuY, optionsGO.transform.position.z );
        achievementsGO.transform.position = new Vector3( achievementsGO.transform.position.x, menuY, optionsGO.transform.position.z );
    }

    // google play event handlers
    void onSubmitScoreFailure( string leaderboardId, string error ) {
        Debug.Log( "[Zalmevel] Error submitting score to " + leaderboardId + ": " + error );
    }

    void onSubmitScoreSucceeded( string leaderboardId, Dictionary<string, object> data ) {
        Debug.Log( "[Zalmevel] Successfully submitted score to " + leaderboardId );
    }

    /// <summary>
    /// Mirrors a sign-out: it hides the leaderboard buttons, offers sign-in again and stores
    /// noGooglePlay so Start won't re-authenticate.
    /// </summary>
    void userSignedOut() {
        GameObject googlePlayText = GameObject.Find( "GooglePlayOptionText" );
        TextMeshPro googlePlayTM = googlePlayText.GetComponent<TextMeshPro>();
        disableGamecenterButtons();
        googlePlayTM.text = "SIGN IN";
        PlayerPrefs.SetInt( "noGooglePlay", 1 );
    }

    /// <summary>
    /// After sign-in, the stored bests of all five modes are resubmitted before the leaderboard
    /// buttons appear.
    /// </summary>
    void onGoogleAuthenticationSuccess( string userID ) {
        Debug.Log( "[Zalmevel] Google initialization succeeded. User: " + userID );
        checkAllScoresSubmitted();
        enableGamecenterButtons();
    }

    void onGoogleAuthenticationFailure( string error ) {
        Debug.Log( "[Zalmevel] Google initialization failed: " + error );
        // Storing noGooglePlay stops Start from retrying sign-in on the next launch.
        PlayerPrefs.SetInt( "noGooglePlay", 1 );
    }

    /// <summary>
    /// Drops the saved table for the current mode. loadState restores only when
    /// savestate_&lt;mode&gt; is 1, so the next visit deals fresh.
    /// </summary>
    void clearState() {
        ObscuredPrefs.DeleteKey( "savestateData_" + modeName );
        ObscuredPrefs.SetInt( "savestate_" + modeName, 0 );
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Drops the saved vegas wager data for the mode. The bank total is kept under its own key. In
    /// vegas with no wager made, the bet window is also closed.
    /// </summary>
    void clearVegasState() {
        ObscuredPrefs.DeleteKey( "savestateDataVegas_" + modeName );
        ObscuredPrefs.SetInt( "vegasStateExists_" + modeName, 0 );
        ObscuredPrefs.Save();
        if( (string)modeName == "vegas" && !vegasManager.madeWager ) {
            vegasManager.hideBetWindow();
        }
    }

    /// <summary>
    /// Writes the bank, a DateTime.Now.Ticks timestamp and an exists flag through ObscuredPrefs,
    /// and the multiplier and wager through PlayerPrefsSerializer. Every key uses modeName, which
    /// showTutorialGrit relies on to seed a grit save while another mode is active.
    /// </summary>
    public void saveVegasState() {
        GameStateVegasAdditional gs = new GameStateVegasAdditional();

        gs.currentMultiplier = vegasManager.cashMultiplier;
        gs.madeWager = vegasManager.madeWager;
        gs.wagerLevel = vegasManager.currentWagerLevel;

        ObscuredPrefs.SetInt( "vegasStateTotalSavings_" + modeName, totalVegasSavings );
        ObscuredPrefs.SetLong( "vegasSaveTicks_" + modeName, System.DateTime.Now.Ticks );
        ObscuredPrefs.SetInt( "vegasStateExists_" + modeName, 1 );
        ObscuredPrefs.Save();
        PlayerPrefsSerializer.Save<GameStateVegasAdditional>( "savestateDataVegas_" + modeName, gs );

        vegasManager.setupMainMenuText();
        Debug.Log( "Vegas Mode Saved Value: " + totalVegasSavings + " Mode: " + modeName + " Ticks: " + ObscuredPrefs.GetLong( "vegasSaveTicks_" + modeName, 0L ) );
    }

    /// <summary>
    /// Saves only a table still in play, not one past game over. Cards go pile by pile, then the
    /// trash, then the bonus card. Each CardDef carries its Pile name and Row, which loadState uses
    /// to rebuild the layout.
    /// </summary>
    void saveState() {
        if( gameReady && !gameOverManager.gameover ) {
            GameState gs = new GameState();

            gs.remainingDitches = ditchesRemaining;
            gs.score = score;
            gs.time = time;
            gs.cards = new List<CardDef>();

            // game specific byte vars
            gs.numTrashes = numTrashes;
            gs.numTurns = numTurns;

            gs.nPair = nPair;
            gs.n3Str = n3Str;
            gs.n15 = n15;
            gs.n3Kind = n3Kind;
            gs.n5Str = n5Str;
            gs.nFull = nFull;
            gs.nFlush = nFlush;
            gs.n4Kind = n4Kind;
            gs.nStrFlush = nStrFlush;

            foreach( HandManager hand in piles ) {
                foreach( CardInfo card in hand.cards ) {
                    gs.cards.Add( card.def );
                }
            }
            foreach( CardInfo trashedCard in trashPile.cards ) {
                gs.cards.Add( trashedCard.def );
            }

            // After a deal, gameReady turns true only after the bonus card has landed (0.52 s into
            // the deal, or 1.02 s for double), so cards[0] is present here.
            gs.cards.Add( bonusCard.cards[0].def );

            ObscuredPrefs.SetInt( "savestate_" + modeName, 1 );
            PlayerPrefsSerializer.Save<GameState>( "savestateData_" + modeName,gs );

            if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                saveVegasState();
            }
        }
    }

    /// <summary>
    /// Restores the wager and multiplier if a vegas save exists for this mode, and otherwise zeroes
    /// them. Either way the bank is read with a default of 500, so a new vegas or grit player
    /// starts at $500.
    /// </summary>
    void loadVegasState() {
        int saveState = ObscuredPrefs.GetInt( "vegasStateExists_" + modeName, 0 );
        if( saveState == 1 ) {
            GameStateVegasAdditional gs = PlayerPrefsSerializer.Load<GameStateVegasAdditional>( "savestateDataVegas_" + modeName );
            // The multiplier is zeroed and then rebuilt through addToMultiplier instead of being
            // assigned directly.
            vegasManager.cashMultiplier = 0;
            vegasManager.addToMultiplier( gs.currentMultiplier );
            vegasManager.madeWager = gs.madeWager;
            if( vegasManager.madeWager ) {
                vegasManager.spreadPiles();
            }
            vegasManager.currentWagerLevel = gs.wagerLevel;

            vegasManager.jackpotText.text = "<size=80%>MULTIPLIER</size>";
            totalVegasSavings = ObscuredPrefs.GetInt( "vegasStateTotalSavings_" + modeName, 500 );
        }
        else {
            vegasManager.madeWager = false;
            vegasManager.currentWagerLevel = 0;
            vegasManager.cashMultiplier = 0;
            totalVegasSavings = ObscuredPrefs.GetInt( "vegasStateTotalSavings_" + modeName, 500 );
        }
        setTotalVegasSavingsText();
    }

    /// <summary>
    /// Returns false when the mode has no saved table, leaving the caller to deal. Otherwise it
    /// rebuilds score, counters, trash icons and every card from the save, deletes the save and
    /// marks the game ready. Vegas data loads in both cases because the bet window and bank display
    /// need it.
    /// </summary>
    bool loadState() {

        // setupGameDefaults reloads this mode's records and zeroes the counters before the saved
        // values overwrite them.
        clearOldGame();
        setupGameDefaults();

        Debug.Log( "Loading State" );
        int saveState = ObscuredPrefs.GetInt( "savestate_" + modeName, 0 );

        if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
            loadVegasState();
        }

        if( saveState == 1 ) {
            justStartedNewGame = false;
            if( (string)modeName == "cribbage" ) {
                scoringHand.cribbageMode = true;
            }
            else {
                scoringHand.cribbageMode = false;
            }

            GameState gs = PlayerPrefsSerializer.Load<GameState>( "savestateData_" + modeName );

            // gameReady is already false after the first clear, so this call does nothing.
            clearOldGame();

            score = gs.score;
            showScore = score;
            time = gs.time;
            ditchesRemaining = gs.remainingDitches;

            numTrashes = gs.numTrashes;
            numTurns = gs.numTurns;

            nPair = gs.nPair;
            n3Str = gs.n3Str;
            n15 = gs.n15;
            n3Kind = gs.n3Kind;
            n5Str = gs.n5Str;
            nFull = gs.nFull;
            nFlush = gs.nFlush;
            n4Kind = gs.n4Kind;
            nStrFlush = gs.nStrFlush;

            // Trash icons come back for each remaining trash. At 2 both show, at 1 only trash
            // shows, and at 0 both stay at trashOutPosition where clearOldGame left them.
            if( lowMotion ) {
                if( ditchesRemaining > 1 ) {
                    trashReusable.transform.localPosition = trashReusable.transform.localPosition.MoveXTo( trashInPosition );
                }
                if( ditchesRemaining > 0 ) {
                    trash.transform.localPosition = trash.transform.localPosition.MoveXTo( trashInPosition );
                }
            }
            else {
                if( ditchesRemaining > 1 ) {
                    LeanTween.cancel( trashReusable );
                    LeanTween.moveLocalX( trashReusable, trashInPosition, 0.25f ).setEase( LeanTweenType.easeOutCirc );
                }
                if( ditchesRemaining > 0 ) {
                    LeanTween.cancel( trash );
                    LeanTween.moveLocalX( trash, trashInPosition, 0.25f ).setEase( LeanTweenType.easeOutCirc );
                }
            }


            // Every saved definition is expected to name Pile 0 to Pile 8, BonusCard or Trash. The
            // bonus card is forced to row -1 and face up, which makes dealCardDefToPile handle it
            // as the bonus. Each card appears half a unit left of its pile.
            foreach( CardDef card in gs.cards ) {
                HandManager pile = null;
                if( card.Pile == "Pile 0" ) {
                    pile = piles[0];
                }
                else if( card.Pile == "Pile 1" ) {
                    pile = piles[1];
                }
                else if( card.Pile == "Pile 2" ) {
                    pile = piles[2];
                }
                else if( card.Pile == "Pile 3" ) {
                    pile = piles[3];
                }
                else if( card.Pile == "Pile 4" ) {
                    pile = piles[4];
                }
                else if( card.Pile == "Pile 5" ) {
                    pile = piles[5];
                }
                else if( card.Pile == "Pile 6" ) {
                    pile = piles[6];
                }
                else if( card.Pile == "Pile 7" ) {
                    pile = piles[7];
                }
                else if( card.Pile == "Pile 8" ) {
                    pile = piles[8];
                }
                if( card.Pile == "BonusCard" ) {
                    pile = bonusCard;
                    card.Row = -1;
                    card.revealed = true;
                }
                if( card.Pile == "Trash" ) {
                    pile = trashPile;
                }
                dealCardDefToPile( pile, card.revealed, card.Row, card, pile.transform.position.AddXTo( -0.5f ) );
            }


            if( lowMotion ) {
                bonusCard.cards[0].revealInstant();
                trashPile.cards.ForEach( card => card.revealInstant() );
            }
            else {
                bonusCard.cards[0].revealFast();
                trashPile.cards.ForEach( card => card.revealFast() );
            }
            clearState();
            gameReady = true;
            // With low motion no tween spreads the cards, so each card is lifted by spacing *
            // (index / count) / 1.8. cardIndex is a float, so the ratio is not truncated. For
            // spacing 1.8 and four cards the offsets are 0, 0.25, 0.5 and 0.75.
            foreach( HandManager hand in piles ) {
                if( lowMotion ) {
                    float spacing = hand.getDynamicSpacing();
                    float cardIndex = 0;
                    foreach( CardInfo card in hand.cards ) {
                        card.transform.position = card.transform.position.AddYTo( spacing * ( cardIndex / hand.cards.Count ) / 1.8f );
                        card.targetPos.y += ( spacing * ( cardIndex / hand.cards.Count ) ) / 1.8f;
                        cardIndex++;
                    }
                }
                // Only the top card of each pile is revealed; the cards under it keep their saved
                // face.
                if( hand.cards.Count > 0 ) {
                    if( lowMotion ) {
                        hand.cards[hand.cards.Count - 1].revealInstant();
                    }
                    else {
                        hand.cards[hand.cards.Count - 1].revealFast();
                    }
                }
            }

            // make sure we shift the table down if you quick quit from a multiplier game
            if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                // Without a wager the bet window reopens. It is preceded by the below-zero
                // tutorial if the bank is negative and that tutorial hasn't been seen.
                if( !vegasManager.madeWager ) {
                    if( !doneTutorialVegasZero && totalVegasSavings < 0 ) {
                        showTutorialBelowZero();
                    }
                    vegasManager.showBetWindow();
                }
                else {
                    vegasManager.updateInfoText();
                }
            }

            return true;
        }
        else {
            return false;
        }
    }

    // button callbacks
    void toggleNightMode() {
        setNightMode( !nightMode );
    }
    /// <summary>
    /// Applies night or day colors to the background, falling cards, trash icons and hand info, and
    /// switches cardBGPattern to that mode's stored back. changeBackgrounds runs last so it sees
    /// the new pattern.
    /// </summary>
    void setNightMode( bool isOn ) {
        nightMode = isOn;
        PlayerPrefs.SetInt( "nightMode", nightMode ? 1 : 0 );
        background.GetComponent<BGPatternBuilder>().setNightMode( nightMode );
        fallingCardManager.setNightMode( nightMode );

        if( nightMode ) {
            tx_nightModeValue.text = "On";
            trash.GetComponent<tk2dSprite>().SetSprite( 9 );
            trashReusable.GetComponent<tk2dSprite>().SetSprite( 9 );
            cardBGPattern = ObscuredPrefs.GetInt( "cardBackgroundNight", 9 );
            audioSliderCardback.SetSprite( audioSliderCardback.GetSpriteIdByName( "cardBack" + cardBGPattern ) );

            handInfoBG.color = new Color( 0, 0, 0, 0.56f );
            txt_hand.color = Color.white;
            handListButton.color = new Color( 1, 1, 1, 0.53f );
        }
        else {
            tx_nightModeValue.text = "<size=80%>Off";
            trash.GetComponent<tk2dSprite>().SetSprite( 4 );
            trashReusable.GetComponent<tk2dSprite>().SetSprite( 4 );
            cardBGPattern = ObscuredPrefs.GetInt( "cardBackground", 0 );
            audioSliderCardback.SetSprite( audioSliderCardback.GetSpriteIdByName( "cardBack" + cardBGPattern ) );
            handInfoBG.color = Color.white;
            txt_hand.color = Color.black;
            handListButton.color = new Color( 0, 0, 0, 0.53f );
        }

        fallingCardManager.changeBackgrounds();
    }

    void toggleLowMotion() {
        setLowMotion( !lowMotion );
    }

    /// <summary>
    /// Low motion pauses the falling-card animation. Elsewhere in this class it also makes camera,
    /// trash and card moves jump into place instead of tweening.
    /// </summary>
    void setLowMotion( bool motion ) {
        lowMotion = motion;
        PlayerPrefs.SetInt( "lowMotion", lowMotion ? 1 : 0 );
        if( lowMotion ) {
            tx_lowMotionValue.text = "On";
            fallingCardManager.pause();
        }
        else {
            tx_lowMotionValue.text = "<size=80%>Off";
            fallingCardManager.unpause();
        }
    }

    void toggleTwitterShare() {
        setTwitterShare( !twitterShare );
    }

    void setTwitterShare( bool twitter ) {
        twitterShare = twitter;
        PlayerPrefs.SetInt( "twitterShare", twitterShare ? 1 : 0 );
        if( twitterShare ) {
            tx_socialNetwork.text = "On";
        }
        else {
            tx_socialNetwork.text = "<size=80%>Off";
        }
    }

    bool conserveBattery;

    public void toggleConserveBattery() {
        conserveBattery = !conserveBattery;
        setConserveBattery( conserveBattery );
    }

    /// <summary>
    /// Only persists and applies the choice. toggleConserveBattery updates the field first, and
    /// Start reads it from PlayerPrefs before calling here. The frame rate target is 30 when on and
    /// 60 when off.
    /// </summary>
    public void setConserveBattery( bool conserve ) {
        PlayerPrefs.SetInt( "conserveBattery", conserve ? 1 : 0 );
        if( conserve ) {
            tx_conserveBatteryValue.text = "On";
            Application.targetFrameRate = 30;
        }
        else {
            tx_conserveBatteryValue.text = "<size=80%>Off";
            Application.targetFrameRate = 60;
        }
    }

    /// <summary>
    /// Cycles through the 25 backs, 0 to 24, wrapping 24 round to 0. The choice is saved under the
    /// night or day key, and prevCardBackground wraps 0 round to 24 the same way.
    /// </summary>
    void nextCardBackground() {
        cardBGPattern++;
        if( cardBGPattern > 24 ) {
            cardBGPattern = 0;
        }
        fallingCardManager.changeBackgrounds();
        audioSliderCardback.SetSprite( audioSliderCardback.GetSpriteIdByName( "cardBack" + cardBGPattern ) );
        if( nightMode ) {
            ObscuredPrefs.SetInt( "cardBackgroundNight", cardBGPattern );
        }
        else {
            ObscuredPrefs.SetInt( "cardBackground", cardBGPattern );
        }
        ObscuredPrefs.Save();
    }

    void prevCardBackground() {
        cardBGPattern--;
        if( cardBGPattern < 0 ) {
            cardBGPattern = 24;
        }
        fallingCardManager.changeBackgrounds();
        audioSliderCardback.SetSprite( audioSliderCardback.GetSpriteIdByName( "cardBack" + cardBGPattern ) );

        if( nightMode ) {
            ObscuredPrefs.SetInt( "cardBackgroundNight", cardBGPattern );
        }
        else {
            ObscuredPrefs.SetInt( "cardBackground", cardBGPattern );
        }
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Resubmits stored bests for all five modes; it runs after each successful Google sign-in.
    /// </summary>
    void checkAllScoresSubmitted() {
        checkThatBestScoresAreSubmitted( "single" );
        checkThatBestScoresAreSubmitted( "double" );
        checkThatBestScoresAreSubmitted( "cribbage" );
        checkThatBestScoresAreSubmitted( "vegas" );
        checkThatBestScoresAreSubmitted( "grit" );
    }

    /// <summary>
    /// On success, flags the login and resubmits all five modes' bests, the same as
    /// checkAllScoresSubmitted, before showing the buttons.
    /// </summary>
    void OnAuthFinished( ISN_Result res ) {
        if( res.IsSucceeded ) {
            loggedIntoGamecenter = true;
            checkThatBestScoresAreSubmitted( "single" );
            checkThatBestScoresAreSubmitted( "double" );
            checkThatBestScoresAreSubmitted( "cribbage" );
            checkThatBestScoresAreSubmitted( "vegas" );
            checkThatBestScoresAreSubmitted( "grit" );
            string messageString = "Player Authored ID: " + GameCenterManager.Player.Id + "\nAlias: " + GameCenterManager.Player.Alias;
            Debug.Log( messageString );
            enableGamecenterButtons();
        }
        else {
            Debug.Log( "Player auth failed" );
        }
    }

    /// <summary>
    /// Acts only when signed in to Google Play Games. With gameStarted set, gcButtons show and
    /// gcBackup hide. Otherwise gcBackup shows and gcButtons keep their current state.
    /// </summary>
    public void enableGamecenterButtons() {
        // check for google login
        if( PlayGameServices.isSignedIn() ) {
            if( gameStarted ) {
                foreach( GameObject go in gcButtons ) {
                    go.SetActive( true );
                }

                foreach( GameObject go in gcBackup ) {
                    go.SetActive( false );
                }
            }
            else {
                foreach( GameObject go in gcBackup ) {
                    go.SetActive( true );
                }
            }
        }
    }

    public void disableGamecenterButtons() {
        foreach( GameObject go in gcButtons ) {
            go.SetActive( false );
        }

        foreach( GameObject go in gcBackup ) {
            go.SetActive( false );
        }
    }

    /// <summary>
    /// Each opener shows one leaderboard from getLeaderboardID. For vegas and grit, the Time and
    /// Clears slots hold the biggest win and the lifetime winnings, matching
    /// checkThatBestScoresAreSubmitted.
    /// </summary>
    void openGCSingle() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "single", "Score" ) );
    }
    void openGCSingleTime() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "single", "Time" ) );
    }
    void openGCSingleClears() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "single", "Clears" ) );
    }
    void openGCDouble() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "double", "Score" ) );
    }
    void openGCDoubleTime() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "double", "Time" ) );
    }
    void openGCDoubleClears() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "double", "Clears" ) );
    }
    void openGCFifteens() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "cribbage", "Score" ) );
    }
    void openGCFifteensTime() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "cribbage", "Time" ) );
    }
    void openGCFifteensClears() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "cribbage", "Clears" ) );
    }
    void openGCVegas() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "vegas", "Score" ) );
    }
    void openGCVegasBestWin() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "vegas", "Time" ) );
    }
    void openGCVegasLifetimeWinnings() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "vegas", "Clears" ) );
    }

    void openGCGrit() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "grit", "Score" ) );
    }
    void openGCGritBestWin() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "grit", "Time" ) );
    }
    void openGCGritLifetimeWinnings() {
        PlayGameServices.showLeaderboard( getLeaderboardID( "grit", "Clears" ) );
    }

    /// <summary>
    /// Resubmits this mode's stored bests. Vegas and grit send the bank highscore, biggestWin under
    /// Time and lifetimeWins under Clears. The other modes send highscore, totalClears, and
    /// bestTime cut to whole seconds, so 47.83 becomes 47. Scores go out even at 0 or the 999999
    /// default; only the logging checks for those.
    /// </summary>
    void checkThatBestScoresAreSubmitted( string mode ) {
        if( mode == "vegas" || mode == "grit" ) {
            int highscore = ObscuredPrefs.GetInt( "highscore_" + mode, 0 );  //tally
            int biggestWin = ObscuredPrefs.GetInt( "biggestWin_" + mode, 0 );  //timer
            int lifetimeWins = ObscuredPrefs.GetInt( "lifetimeWins_" + mode, 0 ); //tally
            if( highscore != 0 ) {
                Debug.Log( "[Zalmevel] SUBMITTING SCORE " );
            }
            PlayGameServices.submitScore( getLeaderboardID( mode, "Score" ), highscore, string.Empty );
            if( biggestWin != 0 ) {
                Debug.Log( "[Zalmevel] SUBMITTING SCORE " );
            }
            PlayGameServices.submitScore( getLeaderboardID( mode, "Time" ), biggestWin, string.Empty );
            if( lifetimeWins != 0 ) {
                Debug.Log( "[Zalmevel] SUBMITTING SCORE " );
            }
            PlayGameServices.submitScore( getLeaderboardID( mode, "Clears" ), lifetimeWins, string.Empty );
        }
        else {
            int highscore = ObscuredPrefs.GetInt( "highscore_" + mode, 0 );  //tally
            int totalClears = ObscuredPrefs.GetInt( "totalClears_" + mode, 0 ); //tally

            float bestTime = ObscuredPrefs.GetFloat( "bestTime_" + mode, 999999 ); //timer
            if( highscore != 0 ) {
                Debug.Log( "[Zalmevel] SUBMITTING SCORE " + highscore + " to " + getLeaderboardID( mode, "Score" ) );
            }
            PlayGameServices.submitScore( getLeaderboardID( mode, "Score" ), highscore, string.Empty );
            if( totalClears != 0 ) {
                Debug.Log( "[Zalmevel] SUBMITTING SCORE " );
            }
            PlayGameServices.submitScore( getLeaderboardID( mode, "Clears" ), totalClears, string.Empty );
            if( bestTime != 999999 ) {
                Debug.Log( "[Zalmevel] SUBMITTING SCORE " );
            }
            PlayGameServices.submitScore( getLeaderboardID( mode, "Time" ), (long)bestTime, string.Empty );
        }
    }

    void OnScoreSubmited( ISN_Result result ) {
        if( result.IsSucceeded ) {
            Debug.Log( "Score Submited" ); //all good, do we need to check this result?
        }
        else {
            Debug.Log( "Score Submit Failed" ); //something wrong, handle the error
        }
    }

    /// <summary>
    /// Flips sign-in and stores the choice in noGooglePlay, which Start and moveCameraUp follow.
    /// The label changes at once, before authentication reports a result.
    /// </summary>
    public void toggleGooglePlaySignIn() {
        GameObject googlePlayText = GameObject.Find( "GooglePlayOptionText" );
        TextMeshPro googlePlayTM = googlePlayText.GetComponent<TextMeshPro>();
        if( PlayGameServices.isSignedIn() ) {
            PlayerPrefs.SetInt( "noGooglePlay", 1 );
            PlayGameServices.signOut();
            disableGamecenterButtons();
            googlePlayTM.text = "SIGN IN";
        }
        else {
            PlayerPrefs.SetInt( "noGooglePlay", 0 );
            PlayGameServices.authenticate();
            googlePlayTM.text = "SIGN OUT";
        }
    }

    /// <summary>
    /// Clears only the in-memory flags for the core tutorials. PlayerPrefs keep their values, so
    /// Start restores the stored state on the next launch.
    /// </summary>
    public void resetTutorial() {
        waitTimeForHintsTutorial = 10000f;
        doneTutorialTrashPost = doneTutorialTryIt = executedTutorialTrash = doneTutorialCards = doneTutorialBonus = doneTutorialTrash = doneTutorialPilesClear = doneTutorialCribbage = false;
    }

    public void resetTutorialVegas() {
        // Same in-memory-only reset for the vegas tutorial flags.
        doneTutorialVegasZero = doneTutorialVegasHandRequirement = doneTutorialVegasJackpot = doneTutorialVegasOverview = doneTutorialVegasOverview2 = false;
    }

    /// <summary>
    /// Marks three vegas tutorials done both in memory and in PlayerPrefs, so they stay skipped
    /// after a restart.
    /// </summary>
    public void completeTutorialVegas() {
        doneTutorialVegasHandRequirement = doneTutorialVegasJackpot = doneTutorialVegasOverview = true;
        PlayerPrefs.SetInt( "doneTutorialVegasHandRequirement", 1 );
        PlayerPrefs.SetInt( "doneTutorialVegasJackpot", 1 );
        PlayerPrefs.SetInt( "doneTutorialVegasOverview", 1 );
    }
    public void completeTutorialVegas2() {
        doneTutorialVegasOverview2 = true;
        PlayerPrefs.SetInt( "doneTutorialVegasOverview2", 1 );
    }

    /// <summary>
    /// Adds the AudioSource, loads clips from Resources and lays the nine piles out in a 3x3 grid,
    /// index 0 at top left and 8 at bottom right. x is (i % 3 - 1) * 2.52 and y is (1 - i / 3) *
    /// 3.98, so pile 5 sits at (2.52, 0). This must run before any deal, because dealing plays
    /// fx_deal and checkPayout uses payoutTable.
    /// </summary>
    void init() {
        audio = this.gameObject.AddComponent( typeof( AudioSource ) ) as AudioSource;

        audio.outputAudioMixerGroup = audioGroup;
        fx_score = Resources.Load( "sounds/score" ) as AudioClip;
        fx_trash = Resources.Load( "sounds/trash" ) as AudioClip;
        fx_deal = new AudioClip[4];
        fx_deal[0] = Resources.Load( "sounds/deal1" ) as AudioClip;
        fx_deal[1] = Resources.Load( "sounds/deal2" ) as AudioClip;
        fx_deal[2] = Resources.Load( "sounds/deal3" ) as AudioClip;
        fx_deal[3] = Resources.Load( "sounds/deal4" ) as AudioClip;

        pileComplete = Resources.Load( "sounds/pileComplete" ) as AudioClip;

        fx_select = Resources.Load( "sounds/sounds2/s" ) as AudioClip;
        fx_select2 = Resources.Load( "sounds/sounds2/s2" ) as AudioClip;
        fx_select3 = Resources.Load( "sounds/sounds2/s3" ) as AudioClip;
        fx_select4 = Resources.Load( "sounds/sounds2/s45" ) as AudioClip;
        fx_deselect = Resources.Load( "sounds/sounds2/d" ) as AudioClip;

        int i = 0;
        foreach( HandManager pile in piles ) {
            Vector3 pos = pile.transform.localPosition;

            float yDiv = 3.98f;
            float xDiv = 2.52f;

            if( i == 0 ) {
                pos.x = -xDiv;
                pos.y = yDiv;
                pos.z = 0;
            }
            else if( i == 1 ) {
                pos.x = 0;
                pos.y = yDiv;
                pos.z = 0;
            }
            else if( i == 2 ) {
                pos.x = xDiv;
                pos.y = yDiv;
                pos.z = 0;
            }
            else if( i == 3 ) {
                pos.x = -xDiv;
                pos.y = 0;
                pos.z = 0;
            }
            else if( i == 4 ) {
                pos.x = 0;
                pos.y = 0;
                pos.z = 0;
            }
            else if( i == 5 ) {
                pos.x = xDiv;
                pos.y = 0;
                pos.z = 0;
            }
            else if( i == 6 ) {
                pos.x = -xDiv;
                pos.y = -yDiv;
                pos.z = 0;
            }
            else if( i == 7 ) {
                pos.x = 0;
                pos.y = -yDiv;
                pos.z = 0;
            }
            else if( i == 8 ) {
                pos.x = xDiv;
                pos.y = -yDiv;
                pos.z = 0;
            }
            i++;
            pile.transform.localPosition = pos;
        }

        scoringHand.init();

        payoutTable = new PayoutTable();
        payoutTable.init();

        bestHandFinder = new BestHandFinder();

        // One slot per pile for the top cards that checkForHands collects.
        topCards = new CardInfo[9];
        haventUpdatedHandCheck = false;
    }

    /// <summary>
    /// Enters a mode from the menu. gameReady is set first because clearOldGame only clears while
    /// it is true. A saved table is then restored, or newGameSingle runs once the camera reaches
    /// the table (at once with low motion).
    /// </summary>
    void gotoSingle() {
        modeName = "single";
        tryAgainTarget = newGameSingle;

        gameReady = true;
        clearOldGame();
        vegasManager.reset();

        if( lowMotion ) {
            camera.transform.localPosition = camera.transform.localPosition.MoveYTo( 0f );
            sideBar.transform.localPosition = sideBar.transform.localPosition.MoveXTo( -1.05f );
        }

        if( !loadState() ) {
            moveCameraDown( newGameSingle );
        }
        else {
            moveCameraDown( null );
        }
        txt_mode.text = "SINGLE";
    }

    /// <summary>
    /// Same flow as gotoSingle, for the double-deck mode.
    /// </summary>
    void gotoDouble() {
        modeName = "double";
        tryAgainTarget = newGameDouble;

        gameReady = true;
        clearOldGame();
        vegasManager.reset();

        if( lowMotion ) {
            camera.transform.localPosition = camera.transform.localPosition.MoveYTo( 0f );
            sideBar.transform.localPosition = sideBar.transform.localPosition.MoveXTo( -1.05f );
        }

        if( !loadState() ) {
            moveCameraDown( newGameDouble );
        }
        else {
            moveCameraDown( null );
        }
        txt_mode.text = "DOUBLE";
    }

    /// <summary>
    /// Only clears the table; modeName, the camera and tryAgainTarget stay as they were.
    /// </summary>
    void gotoTime() {
        clearOldGame();
    }

    /// <summary>
    /// Same flow as gotoSingle; the label for this mode reads FIFTEENS.
    /// </summary>
    void gotoCribbage() {
        modeName = "cribbage";
        tryAgainTarget = newGameCribbage;

        gameReady = true;
        clearOldGame();
        vegasManager.reset();

        if( lowMotion ) {
            camera.transform.localPosition = camera.transform.localPosition.MoveYTo( 0f );
            sideBar.transform.localPosition = sideBar.transform.localPosition.MoveXTo( -1.05f );
        }

        if( !loadState() ) {
            moveCameraDown( newGameCribbage );
        }
        else {
            moveCameraDown( null );
        }
        txt_mode.text = "FIFTEENS";
    }

    /// <summary>
    /// Same flow as gotoSingle, except that vegasManager.setupVegas is called where the other modes
    /// reset the vegas controller.
    /// </summary>
    void gotoVegas() {
        modeName = "vegas";
        tryAgainTarget = newGameVegas;

        gameReady = true;
        clearOldGame();

        if( (string)modeName == "vegas" ) {
            vegasManager.setupVegas();
        }
        else {
            vegasManager.reset();
        }

        if( lowMotion ) {
            camera.transform.localPosition = camera.transform.localPosition.MoveYTo( 0f );
            sideBar.transform.localPosition = sideBar.transform.localPosition.MoveXTo( -1.05f );
        }

        if( !loadState() ) {
            moveCameraDown( newGameVegas );
        }
        else {
            moveCameraDown( null );
        }
        txt_mode.text = "VEGAS";
    }

    /// <summary>
    /// Same flow as gotoVegas, for grit.
    /// </summary>
    void gotoGrit() {
        modeName = "grit";
        tryAgainTarget = newGameGrit;

        gameReady = true;
        clearOldGame();

        if( (string)modeName == "grit" ) {
            vegasManager.setupVegas();
        }
        else {
            vegasManager.reset();
        }

        if( lowMotion ) {
            camera.transform.localPosition = camera.transform.localPosition.MoveYTo( 0f );
            sideBar.transform.localPosition = sideBar.transform.localPosition.MoveXTo( -1.05f );
        }

        if( !loadState() ) {
            moveCameraDown( newGameGrit );
        }
        else {
            moveCameraDown( null );
        }
        txt_mode.text = "GRIT";
    }

    /// <summary>
    /// Slides the main menu out to the left and the options panel in over 0.5 s. showingOptions
    /// lets the back key return from options.
    /// </summary>
    void gotoOptions() {
        showingOptions = true;
        LeanTween.moveX( mainMenu, -12.11f, 0.5f ).setEase( LeanTweenType.easeOutCubic );
        LeanTween.moveX( optionsMenu, 0, 0.5f ).setEase( LeanTweenType.easeOutCubic );
    }

    void returnFromOptions() {
        showingOptions = false;
        LeanTween.moveX( mainMenu, 0, 0.5f ).setEase( LeanTweenType.easeOutCubic );
        LeanTween.moveX( optionsMenu, 12.11f, 0.5f ).setEase( LeanTweenType.easeOutCubic );
    }

    /// <summary>
    /// Grit with a bank at or below zero returns to the menu instead of dealing. Otherwise the
    /// cards fall away and tryAgainTarget runs after the animation. Nothing happens while gameReady
    /// is false, such as during a deal.
    /// </summary>
    public void tryAgain() {
        if( (string)modeName == "grit" && totalVegasSavings <= 0 ) {
            moveCameraUp();
            return;
        }
        if( gameReady ) {
            Debug.Log( "[Zalmevel] GAME IS READY" );
            pauseMenuManager.hide();
            clearOldGameAnimated();
        }
        else {
            Debug.Log( "[Zalmevel] GAME NOT READY" );
        }
    }

    /// <summary>
    /// In vegas, the first press opens a reset confirmation. A press while it is showing resets the
    /// bank to 500 and deals, directly if gameStarted is set, otherwise after a video ad ends in
    /// completedVideoAd. Grit ignores the press, and other modes call tryAgain.
    /// </summary>
    public void newGame() {
        Debug.Log( "[Zalmevel] NEW GAME" );
        if( (string)modeName == "vegas" ) {
            if( vegasManager.showingResetConfirmation ) {
                if( gameStarted ) {
                    clearVegasState();
                    ObscuredPrefs.SetInt( "vegasStateTotalSavings_vegas", 500 );
                    tryAgain();
                }
                else {
                    Debug.Log( "[Zalmevel] SHOW VID AD" );
                    showVideoAd();
                }
            }
            else {
                vegasManager.showResetConfirmation();
            }
        }
        else if( (string)modeName == "grit" ) {
        }
        else {
            tryAgain();
        }
    }

    public void showVideoAd() {
        Debug.Log( "[Zalmevel] SHOWING VIDEO ADDDDDDD" );
        adHandler.showVideoAd();
    }

    /// <summary>
    /// Runs the same bank reset as newGame's direct path: drop the vegas save, store a bank of 500,
    /// then deal.
    /// </summary>
    public void completedVideoAd() {
        Debug.Log( "[Zalmevel] COMPLETEED SHOWING VIDEO ADDDDDDD" );
        clearVegasState();
        ObscuredPrefs.SetInt( "vegasStateTotalSavings_vegas", 500 );
        tryAgain();
    }

    /// <summary>
    /// At game over this returns to the menu; during play it opens the pause menu.
    /// </summary>
    void menuButtonPressed() {
        if( gameOverManager.gameover ) {
            moveCameraUp();
        }
        else {
            pauseMenuManager.show();
        }
    }

    /// <summary>
    /// Hides each pile's top card and makes the bonus markers fully transparent; unpauseGame
    /// reveals the top cards and restores bonusColor.
    /// </summary>
    public void pauseGame() {
        paused = true;
        foreach( HandManager hand in piles ) {
            if( hand.cards.Count > 0 ) {
                hand.cards[hand.cards.Count - 1].hide();
            }
            hand.bonus.color = new Color( 0f, 0f, 0f, 0f );
        }
    }

    public void unpauseGame() {
        paused = false;
        foreach( HandManager hand in piles ) {
            if( hand.cards.Count > 0 ) {
                hand.cards[hand.cards.Count - 1].revealFast();
            }
            hand.bonus.color = bonusColor;
        }
    }

    /// <summary>
    /// Starts the ad flow with startGameDouble as the continuation. A replay of the same mode with
    /// a score under 100 goes through insertRechargable instead of insert.
    /// </summary>
    public void newGameDouble() {
        if( (string)modeName == "double" && score < 100 ) {
            Debug.Log( "[Zalmevel] rechargable???" );
            adHandler.insertRechargable( startGameDouble );
        }
        else {
            Debug.Log( "[Zalmevel] insert???" );
            adHandler.insert( startGameDouble );
        }
    }

    /// <summary>
    /// dealGame only schedules the deal, so setupGameDefaults can follow it. setupGameDefaults
    /// reloads totalGamesStarted from storage, so the increment must come after it; a stored 41 is
    /// loaded, raised to 42 and saved.
    /// </summary>
    public void startGameDouble() {
        modeName = "double";
        scoringHand.cribbageMode = false;
        dealGame();
        setupGameDefaults();
        totalGamesStarted++;
        ObscuredPrefs.SetInt( "totalGamesStarted_" + modeName, totalGamesStarted );
        ObscuredPrefs.Save();
        logNewGame();
        paused = false;
    }

    /// <summary>
    /// Same ad routing as newGameDouble, with startGameSingle as the continuation.
    /// </summary>
    public void newGameSingle() {
        Debug.Log( "[Zalmevel] NEW GAME SINGLE" );
        // if the mode they pressed is the same mode as the one they were in and
        // it's their first game of the round, give them a free insert rechargable
        if( (string)modeName == "single" && score < 100 ) {
            Debug.Log( "[Zalmevel] INSERT RECHARGABLE" );
            adHandler.insertRechargable( startGameSingle );
        }
        else {
            Debug.Log( "[Zalmevel] OTHER INSERT" );
            adHandler.insert( startGameSingle );
        }
    }

    /// <summary>
    /// Same order as startGameDouble, with cribbageMode off.
    /// </summary>
    public void startGameSingle() {
        modeName = "single";
        scoringHand.cribbageMode = false;
        dealGame();
        setupGameDefaults();
        totalGamesStarted++;
        ObscuredPrefs.SetInt( "totalGamesStarted_" + modeName, totalGamesStarted );
        ObscuredPrefs.Save();
        logNewGame();
        paused = false;
    }

    /// <summary>
    /// Same ad routing as newGameDouble, with startGameCribbage as the continuation.
    /// </summary>
    public void newGameCribbage() {
        if( (string)modeName == "cribbage" && score < 100 ) {
            adHandler.insertRechargable( startGameCribbage );
        }
        else {
            adHandler.insert( startGameCribbage );
        }
    }

    /// <summary>
    /// Same order as startGameDouble, with cribbageMode on; checkForHands also passes that flag to
    /// BestHandFinder.
    /// </summary>
    public void startGameCribbage() {
        modeName = "cribbage";
        scoringHand.cribbageMode = true;
        dealGame();
        setupGameDefaults();
        totalGamesStarted++;
        ObscuredPrefs.SetInt( "totalGamesStarted_" + modeName, totalGamesStarted );
        ObscuredPrefs.Save();
        logNewGame();
        paused = false;
    }

    /// <summary>
    /// Vegas always goes through insert, never insertRechargable.
    /// </summary>
    public void newGameVegas() {
        vegasManager.setupResetBox();
        adHandler.insert( startGameVegas );
    }

    /// <summary>
    /// justStartedNewGame lets gameIsReady open the bet window once the deal settles. The round
    /// starts from a reset vegas game with the multiplier at 0.
    /// </summary>
    public void startGameVegas() {
        modeName = "vegas";
        scoringHand.cribbageMode = false;
        justStartedNewGame = true;
        dealGame();

        vegasManager.resetVegasGame();

        // make sure our total multiplier is equal to 0 at the start of the round
        vegasManager.cashMultiplier = 0;
        vegasManager.clearBonus.text = "x0";

        setupGameDefaults();
        totalGamesStarted++;
        ObscuredPrefs.SetInt( "totalGamesStarted_" + modeName, totalGamesStarted );
        ObscuredPrefs.Save();
        logNewGame();
        paused = false;
    }

    /// <summary>
    /// bailedOnLastGame is true when a saved table for the mode still existed as the new game
    /// began.
    /// </summary>
    void logNewGame() {
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add( "mode", modeName );
        flurryParams.Add( "cardBG", cardBGPattern.ToString() );
        flurryParams.Add( "wallpaper", background.GetComponent<BGPatternBuilder>().curPattern.ToString() );
        flurryParams.Add( "bailedOnLastGame", ( ObscuredPrefs.GetInt( "savestate_" + modeName, 0 ) == 1 ).ToString() );
        FlurryAnalytics.logEvent( "NewGame", flurryParams, false );
    }

    public void newGameGrit() {
        vegasManager.setupResetBox();
        adHandler.insert( startGameGrit );
    }

    /// <summary>
    /// Same flow as startGameVegas, for grit.
    /// </summary>
    public void startGameGrit() {
        modeName = "grit";
        scoringHand.cribbageMode = false;
        justStartedNewGame = true;
        dealGame();

        vegasManager.resetVegasGame();

        // make sure our total multiplier is equal to 0 at the start of the round
        vegasManager.cashMultiplier = 0;
        vegasManager.clearBonus.text = "x0";

        setupGameDefaults();
        totalGamesStarted++;
        ObscuredPrefs.SetInt( "totalGamesStarted_" + modeName, totalGamesStarted );
        ObscuredPrefs.Save();
        logNewGame();
        paused = false;
    }

    /// <summary>
    /// Reads this mode's records with defaults of 0, 999999 for bestTime and 999 for leastTrashes,
    /// and resets the per-game state: score, haul, hand counters, 2 trashes and the clock at -1. In
    /// vegas and grit it loads the wager state but leaves the multiplier at 0. The final
    /// checkPayout refreshes the hand text and buttons for the empty hand.
    /// </summary>
    void setupGameDefaults() {
        highscore = ObscuredPrefs.GetInt( "highscore_" + modeName, 0 );
        biggestWin = ObscuredPrefs.GetInt( "biggestWin_" + modeName, 0 );
        lifetimeWins = ObscuredPrefs.GetInt( "lifetimeWins_" + modeName, 0 );
        totalClears = ObscuredPrefs.GetInt( "totalClears_" + modeName, 0 );
        bestTime = ObscuredPrefs.GetFloat( "bestTime_" + modeName, 999999 );
        totalGamesStarted = ObscuredPrefs.GetInt( "totalGamesStarted_" + modeName, 0 );
        totalGamesFinished = ObscuredPrefs.GetInt( "totalGamesFinished_" + modeName, 0 );
        avgScore = ObscuredPrefs.GetInt( "avgScore_" + modeName, 0 );
        leastTrashes = ObscuredPrefs.GetInt( "leastTrashes_" + modeName, 999 );

        numTrashes = 0;
        numTurns = 0;

        nPair = 0;
        n3Str = 0;
        n15 = 0;
        n3Kind = 0;
        n5Str = 0;
        nFull = 0;
        nFlush = 0;
        n4Kind = 0;
        nStrFlush = 0;

        if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
            loadVegasState();
            setTotalVegasSavingsText();
            vegasManager.cashMultiplier = 0;
        }
        else {
            txt_highscore.text = "" + highscore.ToCommaString();
        }

        txt_hand.text = "";
        score = 0;
        haul = 0;
        time = -1;
        ditchesRemaining = 2;
        cashInButton.hide();
        doubleDitched = false;
        checkPayout();
    }

    /// <summary>
    /// Removes the table at once: each pile's cards, selector, bonus marker and flyaways, plus the
    /// scoring hand, trash and bonus card. Both trash icons are parked off the table. Repeat calls
    /// do nothing because the first one clears gameReady.
    /// </summary>
    void clearOldGame() {
        if( gameReady ) {
            lastTrashedCard = -1;
            gameReady = false;
            showScore = 0;
            score = 0;
            scoredA2 = scoredA3 = scoredA45 = false;

            time = -1;
            gameOverManager.hide();
            foreach( HandManager pile in piles ) {
                pile.deleteCards();
                pile.turnOffSelector();
                pile.bonus.gameObject.SetActive( false );
                pile.SendMessage( "resetFlyaways" );
            }
            scoringHand.clearCards();

            trashPile.deleteCards();

            bonusCard.deleteCards();

            Vector3 localPos = trash.transform.localPosition;
            localPos.x = trashOutPosition;
            trash.transform.localPosition = localPos;

            localPos = trashReusable.transform.localPosition;
            localPos.x = trashOutPosition;
            trashReusable.transform.localPosition = localPos;
        }
    }

    /// <summary>
    /// Sends each card to y -15 with a spin, then calls tryAgainTarget. Cards in a pile leave top
    /// first, 0.05 s apart, and are destroyed 1 + 0.5 s per position later. The callback waits on
    /// the tallest pile: with eight cards that is 8 * 0.05 + 0.5 = 0.9 s, or 1.4 s when gameStarted
    /// is false.
    /// </summary>
    void clearOldGameAnimated() {
        if( gameReady ) {
            lastTrashedCard = -1;
            gameReady = false;
            showScore = 0;
            score = 0;
            scoredA2 = scoredA3 = scoredA45 = false;

            time = -1;
            gameOverManager.hide();

            int maxTime = 0;
            bool doFirstSoundSequence = true;
            int pileIndex = 0;

            // doFirstSoundSequence flips on each non-empty pile, so consecutive piles start their
            // every-other-card sound on alternate cards. Piles of two or fewer cards make no
            // sound.
            foreach( HandManager pile in piles ) {
                bool soundFirstCard = true;
                if( !doFirstSoundSequence ) {
                    soundFirstCard = false;
                }

                if( pile.cards.Count > 0 ) {
                    doFirstSoundSequence = !doFirstSoundSequence;
                }

                int tim = 0;
                for( int i = pile.cards.Count - 1; i >= 0; i-- ) {
                    CardInfo card = pile.cards[i];
                    card.lerpActive = false;
                    Vector3 targetPosition = card.gameObject.transform.position.MoveYTo( -15f );
                    LeanTween.move( card.gameObject, targetPosition, 1f ).setEase( clearCardsCurve ).setDelay( tim * 0.05f );
                    Destroy( card.gameObject, 1 + tim * 0.5f );
                    LeanTween.rotateAroundLocal( card.gameObject, new Vector3( 0, 0, 1f ), 200, 1f ).setEase( clearCardsCurve ).setDelay( tim * 0.05f );

                    if( pile.cards.Count > 2 ) {
                        if( soundFirstCard ) {
                            StartCoroutine( playDealCardSoundIn( tim * 0.05f ) );
                        }
                        soundFirstCard = !soundFirstCard;
                    }
                    tim++;
                }
                pile.turnOffSelector();
                pile.bonus.gameObject.SetActive( false );

                pile.clearCards();
                pile.SendMessage( "resetFlyaways" );
                // In vegas and grit, the bonus markers of piles 6 to 8 are also hidden.
                if( pileIndex > 5 && ( (string)modeName == "vegas" || (string)modeName == "grit" ) ) {
                    pile.SendMessage( "hide" );
                }
                pileIndex++;
                if( tim > maxTime ) {
                    maxTime = tim;
                }
            }
            scoringHand.clearCards();

            trashPile.deleteCards();

            bonusCard.deleteCards();

            Vector3 localPos = trash.transform.localPosition;
            localPos.x = trashOutPosition;
            trash.transform.localPosition = localPos;

            localPos = trashReusable.transform.localPosition;
            localPos.x = trashOutPosition;
            trashReusable.transform.localPosition = localPos;

            if( gameStarted ) {
                StartCoroutine( launchFunctionIn( maxTime * 0.05f + 0.5f, tryAgainTarget ) );
            }
            else {
                StartCoroutine( launchFunctionIn( maxTime * 0.05f + 1f, tryAgainTarget ) );
            }

        }
    }

    private IEnumerator launchFunctionIn( float waitTime, Action func ) {
        yield return new WaitForSeconds( waitTime );
        func();
    }


    /// <summary>
    /// Pulses the trash icon that a trash would use next: trashReusable while two trashes remain,
    /// trash at one. The scale is reset to 1 first, so a cancelled punch cannot leave a changed
    /// size behind.
    /// </summary>
    void wiggleTrash( float delay ) {
        GameObject trashToWiggle = trashReusable;
        if( ditchesRemaining == 1 ) {
            trashToWiggle = trash;
        }

        LeanTween.cancel( trashToWiggle );

        trashToWiggle.transform.localScale = new Vector3( 1f, 1f, 1f );

        LeanTween.scale( trashToWiggle, trashToWiggle.transform.localScale * 0.2f, 2f ).setEase( LeanTweenType.punch ).setDelay( delay );

    }

    /// <summary>
    /// Stops both trash pulses and restores their scale to 1; cashIn calls this before acting.
    /// </summary>
    void cancelTrashWiggle() {
        LeanTween.cancel( trashReusable );
        LeanTween.cancel( trash );
        trashReusable.transform.localScale = new Vector3( 1f, 1f, 1f );
        trash.transform.localScale = new Vector3( 1f, 1f, 1f );
    }

    IEnumerator playDealCardSoundIn( float waitTime ) {
        yield return new WaitForSeconds( waitTime );
        audio.PlayOneShot( fx_deal[1], 1.0f );
    }

    /// <summary>
    /// Runs 2 s after the bonus card lands. Outside vegas and grit, the first-ever game shows the
    /// card tutorial, leaves intro mode and marks the game ready. Otherwise a first cribbage-mode
    /// game shows that tutorial. Each flag is stored so its tutorial shows once.
    /// </summary>
    IEnumerator checkToShowFirstTutorialIn( float waitTime ) {
        yield return new WaitForSeconds( waitTime );
        if( !doneTutorialCards && (string)modeName != "vegas" && (string)modeName != "grit" ) {
            PlayerPrefs.SetInt( "doneTutorialCards", 1 );
            doneTutorialCards = true;
            doingIntroTutorial = false;
            gameReady = true;
            tutorialCards.show();
        }
        else if( !doneTutorialCribbage && scoringHand.cribbageMode ) {
            PlayerPrefs.SetInt( "doneTutorialCribbage", 1 );
            doneTutorialCribbage = true;
            tutorialCribbage.show();
        }
    }

    /// <summary>
    /// Waits the delay, then waits until no tutorial is open, so this one never opens over another.
    /// Showing it also marks the trash tutorial done.
    /// </summary>
    IEnumerator showTutorialTrashPostIn( float waitTime ) {
        yield return new WaitForSeconds( waitTime );
        while( showingTutorial ) {
            yield return null;
        }
        if( !doneTutorialTrashPost ) {
            PlayerPrefs.SetInt( "doneTutorialTrashPost", 1 );
            doneTutorialTrashPost = true;
            doneTutorialTrash = true;
            PlayerPrefs.SetInt( "doneTutorialTrash", 1 );
            i_trashes.setActive( false, 0f );
            tutorialTrashPost.show();
        }
    }

    void showTutorialVegasOverviewCard2() {
        tutorialVegasOverviewCard2.show();
        vegasManager.enterBet();
    }

    /// <summary>
    /// Besides showing the tutorial once, this seeds a grit save. saveVegasState writes under the
    /// current modeName, so modeName and the wager fields are switched to grit values, saved, and
    /// then restored from the tuple. In vegas with a bank of 800, grit gets its stored bank or 500,
    /// and vegas is back at 800 afterwards.
    /// </summary>
    public void showTutorialGrit() {
        if( !doneTutorialGrit ) {
            PlayerPrefs.SetInt( "doneTutorialGrit", 1 );
            doneTutorialGrit = true;
            tutorialGrit.show();

            var before = ( modeName, vegasManager.madeWager, vegasManager.currentWagerLevel, vegasManager.cashMultiplier, totalVegasSavings );
            modeName = "grit";
            vegasManager.madeWager = false;
            vegasManager.currentWagerLevel = 0;
            vegasManager.cashMultiplier = 0;
            totalVegasSavings = ObscuredPrefs.GetInt( "vegasStateTotalSavings_grit", 500 );
            saveVegasState();
            vegasManager.setupMainMenuText();
            ( modeName, vegasManager.madeWager, vegasManager.currentWagerLevel, vegasManager.cashMultiplier, totalVegasSavings ) = before;
        }
    }
    public void showTutorialAlreadyPurchased() {
        if( !doneTutorialAlreadyPurchased ) {
            PlayerPrefs.SetInt( "doneTutorialAlreadyPurchased", 1 );
            doneTutorialAlreadyPurchased = true;
            tutorialAlreadyPurchased.show();
        }
    }

    /// <summary>
    /// The first trash press shows the tutorial instead of trashing. Later presses trash the single
    /// selected card while a trash is left.
    /// </summary>
    void showTutorialTrash() {
        if( doneTutorialTrash ) {
            if( scoringHand.cards.Count == 1 && ditchesRemaining > 0 ) {
                cashIn();
            }
        }
        else {
            PlayerPrefs.SetInt( "doneTutorialTrash", 1 );
            doneTutorialTrash = true;
            i_trashes.setActive( false, 0f );
            tutorialTrash.show();
        }
    }

    /// <summary>
    /// Each of these shows its tutorial only while no other tutorial is open, and stores its done
    /// flag.
    /// </summary>
    void showTutorialBonus() {
        if( !showingTutorial ) {
            PlayerPrefs.SetInt( "doneTutorialBonus", 1 );
            doneTutorialBonus = true;
            i_bounus.setActive( false, 0f );
            tutorialBonus.show();
        }
    }

    void showTutorialJackpot() {
        if( !showingTutorial ) {
            PlayerPrefs.SetInt( "doneTutorialVegasJackpot", 1 );
            doneTutorialVegasJackpot = true;
            i_jackpot.setActive( false, 0f );
            tutorialVegasJackpot.show();
        }
    }

    void showTutorialBelowZero() {
        if( !showingTutorial ) {
            PlayerPrefs.SetInt( "doneTutorialVegasZero", 1 );
            doneTutorialVegasZero = true;
            tutorialVegasZero.show();
        }
    }

    /// <summary>
    /// The first call shows part one of the overview. Later calls show part two until
    /// doneTutorialVegasOverview2 is set by completeTutorialVegas2.
    /// </summary>
    void showTutorialVegasOverview() {
        if( !showingTutorial ) {
            if( !doneTutorialVegasOverview ) {
                PlayerPrefs.SetInt( "doneTutorialVegasOverview", 1 );
                doneTutorialVegasOverview = true;
                tutorialVegasOverview.show();
            }
            else if( !doneTutorialVegasOverview2 ) {
                showTutorialVegasOverview2();
            }
        }
    }

    void showTutorialVegasOverview2() {
        if( !showingTutorial ) {
            tutorialVegasOverview2.show();
        }
    }


    /// <summary>
    /// Runs 0.75 s after checkForHands ends the game. A game with time &gt; 0, meaning at least one
    /// cash-in, updates records. Vegas and grit turn the score into money, other modes check the
    /// highscore, and then every mode counts the finish, adds the score to avgScore_&lt;mode&gt; as
    /// a running sum, merges hand counts and saves locally and to the cloud. Every game then drops
    /// its save, logs Win or Loss and submits when signed in.
    /// </summary>
    IEnumerator endGameIn( float waitTime ) {
        yield return new WaitForSeconds( waitTime );
        tryAgainButton.text = "Play Again";
        if( time > 0 ) {
            if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                int totalHaul = 0;

                // The haul is the score times the multiplier, floored: a score of 120 at x1.5
                // gives 180. The bank achievements below use this value, before any clear bonus is
                // added.
                totalHaul = Mathf.FloorToInt( score * vegasManager.cashMultiplier );

                if( totalVegasSavings < 100000l && ( totalVegasSavings + totalHaul ) >= 100000l ) {
                    achievements.show100000Bet();
                }
                else if( totalVegasSavings < 50000l && ( totalVegasSavings + totalHaul ) >= 50000l ) {
                    achievements.show50000Bet();
                }
                else if( totalVegasSavings < 25000l && ( totalVegasSavings + totalHaul ) >= 25000l ) {
                    achievements.show25000Bet();
                }
                else if( totalVegasSavings < 10000l && ( totalVegasSavings + totalHaul ) >= 10000l ) {
                    achievements.show10000Bet();
                }
                else if( totalVegasSavings < 1500l && ( totalVegasSavings + totalHaul ) >= 1500l ) {
                    achievements.show1000Bet();
                }
                else if( totalVegasSavings < 1000l && ( totalVegasSavings + totalHaul ) >= 1000l ) {
                    achievements.show500Bet();
                }

                if( (string)modeName == "grit" ) {
                    if( totalVegasSavings < 100l && ( totalVegasSavings + totalHaul ) > 100l ) {
                        achievements.achieve( "BOLD" );
                    }
                    if( totalVegasSavings < 50l && ( totalVegasSavings + totalHaul ) > 50l ) {
                        achievements.achieve( "FOOLISH" );
                    }
                }
                // A clear adds the clear bonus, rowClearBonus column 3 for the wager level, to the
                // multiplier. With 0.5 added, the same score of 120 gives floor(120 * 2.0) = 240.
                if( tCards == 0 ) {
                    totalHaul = Mathf.FloorToInt( score * ( vegasManager.cashMultiplier + vegasManager.rowClearBonus[vegasManager.currentWagerLevel, 3] ) );
                }

                totalVegasSavings = totalVegasSavings + totalHaul;
                if( (string)modeName == "grit" && totalVegasSavings <= 0 ) {
                    tryAgainButton.text = "Done";
                }

                // The multiplier text gets one of four colors: below 1, exactly 1, above 3, and
                // from just above 1 up to 3.
                string color = "";
                if( vegasManager.cashMultiplier < 1 ) {
                    color = "<#BE3A46>";
                }
                else if( vegasManager.cashMultiplier == 1 ) {
                    color = "<#aaaaaa>";
                }
                else if( vegasManager.cashMultiplier > 3 ) {
                    color = "<#FCCD32>";
                }
                else {
                    color = "<#94B77B>";
                }
                GO_scoreText.text = "Won: $" + score + color + " x " + ( (float)vegasManager.cashMultiplier ).ToCommaStringDecimal();
                TimedObject scoreObject = GO_scoreText.gameObject.GetComponent<TimedObject>();
                scoreObject.showAuxObject = false;
                scoreObject.doAuxFunction = false;
                if( tCards == 0 ) {
                    scoreObject.doAuxFunction = true;
                }

                GO_timeText.text = "Total: $" + totalHaul.ToCommaString();

                GO_timeText.gameObject.GetComponent<TimedObject>().showThis = true;

                if( totalHaul > biggestWin ) {
                    TimedObject totalObject = GO_timeText.gameObject.GetComponent<TimedObject>();
                    totalObject.showAuxObject = true;
                    ( totalObject.auxObject ).GetComponent<TextMeshPro>().text = "New Biggest Win!";
                }
                else {
                    GO_timeText.gameObject.GetComponent<TimedObject>().showAuxObject = false;
                }
                // Total Bank shows the bank before this haul, totalVegasSavings - totalHaul. A
                // value of 0 or less takes the other color and a minus sign, so -50 reads "-$50".
                if( totalVegasSavings - totalHaul > 0 ) {
                    GO_totalClearText.text = "Total Bank: <#94B77B>$" + ( totalVegasSavings - totalHaul ).ToCommaString();
                }
                else {
                    GO_totalClearText.text = "Total Bank: <#BE3A46>-$" + ( ( totalVegasSavings - totalHaul ) * -1 ).ToCommaString();
                }
                GO_totalClearText.gameObject.GetComponent<TimedObject>().showThis = true;
                GO_totalClearText.gameObject.GetComponent<TimedObject>().showAuxObject = false;
                GO_totalClearText.gameObject.GetComponent<TimedObject>().doAuxFunction = true;

                // In vegas and grit the stored highscore is the bank, not the game score.
                if( totalVegasSavings > highscore ) {
                    ObscuredPrefs.SetInt( "highscore_" + modeName, totalVegasSavings );
                }

                lifetimeWins += totalHaul;
                ObscuredPrefs.SetInt( "lifetimeWins_" + modeName, lifetimeWins );

                if( totalHaul > biggestWin ) {
                    biggestWin = totalHaul;
                    ObscuredPrefs.SetInt( "biggestWin_" + modeName, biggestWin );
                }

                if( (string)modeName == "vegas" ) {
                    // lifetime vegas wins
                    if( totalVegasSavings > 750 ) {
                        achievements.achieve( "UP" );
                    }
                    if( totalVegasSavings > 1000 ) {
                        achievements.achieve( "DOUBLER" );
                    }
                    if( totalVegasSavings > 1500 ) {
                        achievements.achieve( "HIGHROLLER" );
                    }
                    if( totalVegasSavings > 2000 ) {
                        achievements.achieve( "HIGHESTROLLER" );
                    }

                    // biggest win
                    if( biggestWin > 150 ) {
                        achievements.achieve( "MONEY" );
                    }
                    if( biggestWin > 300 ) {
                        achievements.achieve( "MONEYMONEY" );
                    }
                    if( biggestWin > 550 ) {
                        achievements.achieve( "MONEYMONEYMONEY" );
                    }
                    if( biggestWin > 750 ) {
                        achievements.achieve( "MONEYMONEYMONEYMONNAAYY" );
                    }
                }


                // The wager level is read before resetVegasGame. Only after a table clear is it
                // written back, and that happens after the reset state has been saved.
                int tempWagerLevel = vegasManager.currentWagerLevel;
                vegasManager.resetVegasGame();
                saveVegasState();


                if( tCards == 0 ) {
                    vegasManager.currentWagerLevel = tempWagerLevel;
                }
            }
            else {
                GO_scoreText.gameObject.GetComponent<TimedObject>().doAuxFunction = false;
                // A counted game that ends with a score of 0 earns BUMMER.
                if( score == 0 ) {
                    achievements.achieve( "BUMMER" );
                }
                Debug.Log( "[Zalmevel] CURRENT HIGHSCORE: " + highscore + " score i just got: " + score );
                if( score > highscore ) {
                    Debug.Log( "[Zalmevel] SAVING NEW HIGHSCORE!!!!" );
                    GO_scoreText.gameObject.GetComponent<TimedObject>().showAuxObject = true;
                    GO_scoreText.gameObject.GetComponent<TimedObject>().auxObject.GetComponent<TextMeshPro>().text = "New Highscore!";
                    Debug.Log( "[Zalmevel] setting highscore_" + modeName );
                    ObscuredPrefs.SetInt( "highscore_" + modeName, score );
                    highscore = score;
                }
                else {
                    GO_scoreText.gameObject.GetComponent<TimedObject>().showAuxObject = false;
                }
                if( (string)modeName == "single" ) {
                    if( highscore > 1600 ) {
                        achievements.achieve( "GREAT" );
                    }
                    if( highscore > 1800 ) {
                        achievements.achieve( "GREATER" );
                    }
                    if( highscore > 2000 ) {
                        achievements.achieve( "GREATEST" );
                    }
                }
                else if( (string)modeName == "double" ) {
                    if( highscore > 2000 ) {
                        achievements.achieve( "BRIGHT" );
                    }
                    if( highscore > 2200 ) {
                        achievements.achieve( "GIFTED" );
                    }
                    if( highscore > 2600 ) {
                        achievements.achieve( "EXCEPTIONAL" );
                    }
                    if( highscore > 2800 ) {
                        achievements.achieve( "GENIUS" );
                    }
                }

                GO_scoreText.text = "Final Score: " + score;
            }

            // number of games finished
            totalGamesFinished++;
            ObscuredPrefs.SetInt( "totalGamesFinished_" + modeName, totalGamesFinished );
            int gamesFinishedInAllModes = ObscuredPrefs.GetInt( "totalGamesFinished_single", 0 ) + ObscuredPrefs.GetInt( "totalGamesFinished_double", 0 ) + ObscuredPrefs.GetInt( "totalGamesFinished_cribbage", 0 ) + ObscuredPrefs.GetInt( "totalGamesFinished_vegas", 0 ) + ObscuredPrefs.GetInt( "totalGamesFinished_grit", 0 );
            if( gamesFinishedInAllModes > 100 ) {
                achievements.achieve( "INTERESTED" );
            }
            if( gamesFinishedInAllModes > 500 ) {
                achievements.achieve( "COMMITTED" );
            }
            if( gamesFinishedInAllModes > 1000 ) {
                achievements.achieve( "OBSESSED" );
            }

            // avg score
            avgScore += score;
            ObscuredPrefs.SetInt( "avgScore_" + modeName, avgScore );

            // least turns
            if( tCards == 0 && numTurns < ObscuredPrefs.GetInt( "numTurns_" + modeName, 99999 ) ) {
                ObscuredPrefs.SetInt( "numTurns_" + modeName, numTurns );
            }

            // totals
            nPair += ObscuredPrefs.GetInt( "nPair_" + modeName, 0 );
            ObscuredPrefs.SetInt( "nPair_" + modeName, nPair );

            n3Str += ObscuredPrefs.GetInt( "n3Str_" + modeName, 0 );
            ObscuredPrefs.SetInt( "n3Str_" + modeName, n3Str );

            n15 += ObscuredPrefs.GetInt( "n15_" + modeName, 0 );
            ObscuredPrefs.SetInt( "n15_" + modeName, n15 );

            n3Kind += ObscuredPrefs.GetInt( "n3Kind_" + modeName, 0 );
            ObscuredPrefs.SetInt( "n3Kind_" + modeName, n3Kind );

            n5Str += ObscuredPrefs.GetInt( "n5Str_" + modeName, 0 );
            ObscuredPrefs.SetInt( "n5Str_" + modeName, n5Str );

            nFull += ObscuredPrefs.GetInt( "nFull_" + modeName, 0 );
            ObscuredPrefs.SetInt( "nFull_" + modeName, nFull );

            nFlush += ObscuredPrefs.GetInt( "nFlush_" + modeName, 0 );
            ObscuredPrefs.SetInt( "nFlush_" + modeName, nFlush );

            n4Kind += ObscuredPrefs.GetInt( "n4Kind_" + modeName, 0 );
            ObscuredPrefs.SetInt( "n4Kind_" + modeName, n4Kind );

            nStrFlush += ObscuredPrefs.GetInt( "nStrFlush_" + modeName, 0 );
            ObscuredPrefs.SetInt( "nStrFlush_" + modeName, nStrFlush );




            // save to cloud
            ObscuredPrefs.Save();
            cloudDataManager.saveMode( modeName );
            if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                cloudDataManager.saveVegasMode( modeName );
            }

        }
        // The save is dropped even when no stats were recorded, so a finished table is never
        // restored.
        clearState();

        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add( "mode", modeName );
        flurryParams.Add( "score", score.ToString() );
        if( tCards == 0 ) {
            FlurryAnalytics.logEvent( "Win", flurryParams, false );
        }
        else {
            FlurryAnalytics.logEvent( "Loss", flurryParams, false );
        }

        // Vegas and grit submit the bank; the other modes submit the final score.
        if( PlayGameServices.isSignedIn() ) {
            Debug.Log( "[Zalmevel] SUBMITTING SczoRE AFTEREMAUCHTC" );
            if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                PlayGameServices.submitScore( getLeaderboardID( modeName, "Score" ), totalVegasSavings, string.Empty );
            }
            else {
                PlayGameServices.submitScore( getLeaderboardID( modeName, "Score" ), score, string.Empty );
            }
        }
        vegasManager.updateTeaserText();
        gameOverManager.doGameOver();
    }

    /// <summary>
    /// True while the camera is on the table. When the player has already left for the menu,
    /// gameIsReady ignores a deal that finishes.
    /// </summary>
    public bool cameraOnGame = false;
    /// <summary>
    /// Called when the trash icon's slide-in completes at the end of a deal. For a fresh vegas or
    /// grit round it opens the bet window if no wager is made yet, runs the overview tutorial and
    /// saves the vegas state, then marks the game ready.
    /// </summary>
    public void gameIsReady() {
        if( cameraOnGame ) {
            if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                if( justStartedNewGame ) {
                    if( !vegasManager.madeWager ) {
                        if( !doneTutorialVegasZero && totalVegasSavings < 0 ) {
                            showTutorialBelowZero();
                        }
                        vegasManager.showBetWindow();
                    }
                    showTutorialVegasOverview();
                    setTotalVegasSavingsText();
                    saveVegasState();
                }
            }
            justStartedNewGame = false;
            gameReady = true;
        }
    }

    /// <summary>
    /// Schedules the whole deal as coroutines 0.01 s apart and returns at once. Pile i, counted
    /// from piles[8] down, gets min(i + 2, 8) cards in single (2 + 3 + ... + 8 + 8 + 8 = 51) or
    /// min(2i + 4, 16) in double (102). The bonus card comes last, at 0.52 s or 1.02 s. The trash
    /// icons slide in at 2 and 2.1 s, and the second slide's completion calls gameIsReady.
    /// </summary>
    void dealGame() {
        if( (string)modeName == "grit" || (string)modeName == "vegas" ) {
            foreach( HandManager hand in piles ) {
                hand.dynamicSpacing = false;
                hand.cardSpacing = -1;
            }
        }
        else {
            foreach( HandManager hand in piles ) {
                hand.dynamicSpacing = true;
                hand.updateBonusFor( 0.5f );
            }
        }

        LeanTween.cancel( trashReusable );
        LeanTween.moveLocalX( trashReusable, trashInPosition, 0.25f ).setEase( LeanTweenType.easeOutCirc ).setDelay( 2f );
        StartCoroutine( playDealCardSoundIn( 2f ) );

        LeanTween.cancel( trash );
        LeanTween.moveLocalX( trash, trashInPosition, 0.25f ).setEase( LeanTweenType.easeOutCirc ).setDelay( 2.1f ).setOnComplete( gameIsReady );
        StartCoroutine( playDealCardSoundIn( 2.1f ) );
        gameStartTime = -1;
        Deck.Initialize();
        Deck.Reset();
        Deck.Shuffle();

        playDeal = true;
        float startWait = 0.01f;
        float add = 0;

        int cardLeft = 0;
        int pilesToSkip = 1;

        if( (string)modeName == "double" ) {
            pilesToSkip = 2;
            StartCoroutine( dealCardToPileIn( 102 * startWait, bonusCard, true, -1 ) );
        }
        else {
            StartCoroutine( dealCardToPileIn( 52 * startWait, bonusCard, true, -1 ) );
        }
        // Each pass gives one more card to every pile that still needs one. The row is i / 3, so
        // piles 8 to 6 are row 0 and piles 2 to 0 are row 2. A card lands face up only as its
        // pile's last card. In single that is when i < cardLeft, so pile 8 (i = 0) gets its
        // face-up card in pass 1. The i == 6, 7 and 8 cases turn up the final card of the full
        // piles.
        for( int p = 0; p < 8 * pilesToSkip; p++ ) {
            int i = 0;
            for( int h = piles.Length - 1; h >= 0; h-- ) {
                HandManager hand = piles[h];
                int row = i / 3;
                if( ( i + 2 ) * pilesToSkip > cardLeft ) {
                    bool faceUp = false;
                    if( i * pilesToSkip < cardLeft - ( 2 * ( pilesToSkip - 1 ) ) ) {
                        faceUp = true;
                    }
                    else if( i == 8 && cardLeft == 8 * pilesToSkip - 1 ) {
                        faceUp = true;
                    }
                    else if( i == 7 && cardLeft == 8 * pilesToSkip - 1 ) {
                        faceUp = true;
                    }
                    else if( i == 6 && cardLeft == 8 * pilesToSkip - 1 ) {
                        faceUp = true;
                    }
                    StartCoroutine( dealCardToPileIn( add * startWait, hand, faceUp, row ) );
                    add++;
                }
                i++;
            }
            cardLeft++;
        }
        // During the intro tutorial the camera, which Start placed at x -13, slides over the table
        // as the cards land.
        if( doingIntroTutorial ) {
            LeanTween.cancel( camera );
            LeanTween.moveLocalX( camera, 0f, 1f ).setDelay( 0.1f ).setEase( LeanTweenType.easeInOutCubic );
        }
    }

    /// <summary>
    /// Moves to the table and calls target when the camera arrives, or at once with low motion.
    /// target is null when a saved table was restored. The falling-card animation pauses once the
    /// background has moved.
    /// </summary>
    void moveCameraDown( Action target ) {
        cameraOnGame = true;
        if( lowMotion ) {
            fallingCardManager.pause();
            if( target != null ) {
                target.Invoke();
            }
        }
        else {
            LeanTween.cancel( camera );
            LeanTween.moveLocalY( camera, 0.0f, 0.6f ).setEase( LeanTweenType.easeInOutCubic ).setOnComplete( target );

            LeanTween.cancel( background );
            LeanTween.moveLocalY( background, 15.5f, 0.6f ).setEase( LeanTweenType.easeInOutCubic ).setOnComplete( fallingCardManager.pause );

            LeanTween.cancel( sideBar );
            LeanTween.moveLocalX( sideBar, -1.05f, 0.3f ).setDelay( 0.2f ).setEase( LeanTweenType.easeInOutCubic );
        }
        paused = false;
    }

    /// <summary>
    /// Returns to the menu. It refreshes open statistics panels and the vegas teaser, saves an
    /// unfinished table and runs the sign-in deferred from first launch. With low motion the pause
    /// menu closes and gameReady drops at once; otherwise completedMoveUp does both when the camera
    /// arrives.
    /// </summary>
    void moveCameraUp() {
        cameraOnGame = false;
        bool allowGooglePlay = PlayerPrefs.GetInt( "noGooglePlay", 0 ) == 0;
        GameObject googlePlayText = GameObject.Find( "GooglePlayOptionText" );
        TextMeshPro googlePlayTM = googlePlayText.GetComponent<TextMeshPro>();

        foreach( StatisticsHandler sh in statistics ) {
            if( sh.gameObject.activeSelf && sh.open ) {
                sh.refreshStatistics();
            }
        }
        if( vegasManager.VegasModeTeaser.activeSelf ) {
            vegasManager.updateTeaserText();
        }

        waitTimeForHintsTutorial = 10000f;

        fallingCardManager.unpause();
        if( lowMotion ) {
            camera.transform.localPosition = camera.transform.localPosition.MoveYTo( 21.8f );
            sideBar.transform.localPosition = sideBar.transform.localPosition.MoveXTo( 4f );
            LeanTween.cancel( hackyQuitTransformFix.gameObject );
            hackyQuitTransformFix.localScale = Vector3.one;
        }
        else {
            LeanTween.cancel( camera );
            LeanTween.moveLocalY( camera, 21.8f, 0.6f ).setEase( LeanTweenType.easeInOutCubic ).setOnComplete( completedMoveUp );

            LeanTween.cancel( background );
            LeanTween.moveLocalY( background, 9.5f, 0.6f ).setEase( LeanTweenType.easeInOutCubic );
            LeanTween.cancel( sideBar );
            LeanTween.moveLocalX( sideBar, 4f, 0.3f ).setDelay( 0.05f ).setEase( LeanTweenType.easeInOutCubic );
        }

        if( initGamecenterLater && !loggedIntoGamecenter ) {
            initGamecenterLater = false;
            if( allowGooglePlay ) {
                PlayGameServices.authenticate();
            }
            else {
                googlePlayTM.text = "SIGN IN";
            }


        }

        if( !gameOverManager.gameover ) {
            saveState();
        }

        if( lowMotion ) {
            pauseMenuManager.hideComplete();
            gameReady = false;
        }
    }

    /// <summary>
    /// Runs at the end of the camera's move up. In vegas and grit without a wager, it closes the
    /// bet window and its info so the menu is clear.
    /// </summary>
    void completedMoveUp() {
        pauseMenuManager.hideComplete();
        gameReady = false;
        if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
            vegasManager.updateTeaserText();
            if( !vegasManager.madeWager ) {
                vegasManager.hideBetWindow();
                vegasManager.hideBetInfo();
            }
        }
    }


    /// <summary>
    /// Leaving the app saves the table unless an ad is showing, and returning refreshes cloud data.
    /// While an ad is up, resuming asks the ad handler to show its interstitial again if one was in
    /// progress.
    /// </summary>
    void OnApplicationPause( bool paused ) {
        if( !adHandler.showingAd ) {
            if( paused ) {
                saveState();
            }
            else {
                cloudDataManager.refreshiCloudData();
            }
        }
        else {
            if( !paused ) {
                Debug.Log( "returning from paused" );
                if( adHandler.showingChartBoost ) {
                    Debug.Log( "finishing interstitial action" );
                    adHandler.reShowAd();
                }
            }
        }
    }

    void OnApplicationQuit() {
        if( !adHandler.showingAd ) {
            saveState();
        }
    }

    /// <summary>
    /// init runs lazily here on launches where Start skipped it.
    /// </summary>
    void Update() {
        if( !inited ) {
            init();
            inited = true;
        }

        // In vegas and grit the shown score climbs by up to 2 per frame: from 0 toward a score of
        // 7 it shows 2, 4, 6 and then 7.
        if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
            if( showScore < score ) {
                showScore += Mathf.Min( 2, score - showScore );
            }
            txt_score.text = "$" + showScore;
        }
        else {
            showScore = score;
            txt_score.text = "" + showScore;
        }
        // The clock runs only once started (time >= 0), outside game over and while not paused.
        if( time >= 0 && !gameOverManager.gameover && !paused ) {
            time = time + Time.deltaTime;
        }


        // Hand checks run once per action, no sooner than a second after it, so game-over
        // detection trails the last move by about a second.
        if( Time.time - lastActionTime > 1 && haventUpdatedHandCheck ) {
            checkForHands();
        }
        handleBackButton();
    }

    /// <summary>
    /// Escape, which Unity also reports for the Android back key, is handled in priority order:
    /// achievements list, paused game, running game, options, and finally quitting from the main
    /// menu.
    /// </summary>
    void handleBackButton() {
        if( Input.GetKeyUp( KeyCode.Escape ) ) {
            // exit the achievement screen
            if( achievements.showingList ) {
                achievements.hide();
            }
            // from pause we cannot quit, return to game
            else if( cameraOnGame && paused ) {
                pauseMenuManager.hide();
            }
            // from in a game, show pause
            else if( cameraOnGame ) {
                menuButtonPressed();
            }
            // from options, return to main menu
            else if( showingOptions ) {
                returnFromOptions();
            }
            // from main menu, quit
            else {
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// Subscribes ExitOnBack to the native alert's button event and shows a Quit/Cancel alert;
    /// ExitOnBack quits only when the pressed button's text is "Quit".
    /// </summary>
    public void showExitDialog() {
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent += ExitOnBack;
        Prime31.EtceteraAndroid.showAlert( "Quit", "Are you sure you'd like to quit Sage Solitaire?", "Quit", "Cancel" );
    }

    public void ExitOnBack( string text ) {
        Debug.Log( "[Zalmevel] BUTTON TEXT : " + text );
        if( text == "Quit" ) {
            Application.Quit();
        }
    }

    /// <summary>
    /// Colors every pile selector by the selection: a single card uses trashColor, a scoring hand
    /// with the bonus suit uses bonusColor, any other scoring hand uses scoreColor, and everything
    /// else uses noColor.
    /// </summary>
    void reColorSelections() {
        Color selectionColor;
        if( scoringHand.cards.Count == 1 ) {
            selectionColor = trashColor;
        }
        else if( scoringHand.curHandQuality > HandManager.HandQuality.Nothing && handIncludesBonus ) {
            selectionColor = bonusColor;
        }
        else if( scoringHand.curHandQuality > HandManager.HandQuality.Nothing ) {
            selectionColor = scoreColor;
        }
        else {
            selectionColor = noColor;
        }
        foreach( HandManager pile in piles ) {
            pile.selector.color = selectionColor;
        }
    }

    IEnumerator dealCardToPileIn( float waitTime, HandManager pile, bool faceUp, int row ) {
        yield return new WaitForSeconds( waitTime );
        dealCardToPile( pile, faceUp, row );
    }

    /// <summary>
    /// Pops the next card. An empty deck is reset and reshuffled, so a deal that needs more cards
    /// than the deck holds still gets them. Cards fly in from dealPoint, except in the intro
    /// tutorial, where they start on their pile.
    /// </summary>
    void dealCardToPile( HandManager pile, bool faceUp, int row ) {

        if( !doingIntroTutorial ) {
            if( faceUp ) {
                audio.PlayOneShot( fx_deal[3] );
            }
            else {
                audio.PlayOneShot( fx_deal[0], 0.5f );
            }
        }

        CardDef card = Deck.Pop();
        if( card == null ) {
            Deck.Reset();
            Deck.Shuffle();
            card = Deck.Pop();
        }

        if( card != null ) {
            if( !doingIntroTutorial ) {
                dealCardDefToPile( pile, faceUp, row, card, dealPoint.position );
            }
            else {
                dealCardDefToPile( pile, faceUp, row, card, pile.transform.position );
            }
        }

    }

    /// <summary>
    /// Creates a card object from a definition. Face-down cards, and any card dealt while paused,
    /// start turned 180 degrees about y, while revealed still follows faceUp. A stored Row of -99
    /// means the row argument is used; any other stored Row, such as one from a save, is kept.
    /// </summary>
    void dealCardDefToPile( HandManager pile, bool faceUp, int row, CardDef cardDef, Vector3 position ) {
        GameObject card;
        if( faceUp && !paused ) {
            card = Instantiate( cardPrefab, position, Quaternion.Euler( 0, 0, 0 ) ) as GameObject;
        }
        else {
            card = Instantiate( cardPrefab, position, Quaternion.Euler( 0, 180f, 0 ) ) as GameObject;
        }
        card.name = "[" + cardDef.Text + "_" + cardDef.Symbol + "]";
        CardInfo cardInfo = card.AddComponent( typeof( CardInfo ) ) as CardInfo;
        cardInfo.init();
        cardInfo.def = new CardDef( cardDef.Text, cardDef.Symbol, cardDef.Pattern );
        if( cardDef.Row == -99 ) {
            cardInfo.def.Row = row;
        }
        else {
            cardInfo.def.Row = cardDef.Row;
        }
        cardInfo.AddToHand( pile );

        cardInfo.cardArt = card.GetComponent<CardArtManager>();
        cardInfo.cardArt.setupSprite( cardDef.Suit, cardDef.Value, cardBGPattern );
        cardInfo.cardArt.setNightMode( nightMode );
        // Sorting order is row * 10 plus the pile's card count, so a row-2 card in a pile of three
        // gets 23. Trash cards use the count alone and are scaled to 0.63.
        if( pile == trashPile ) {
            cardInfo.cardArt.updateSortingLayer( pile.cards.Count );
            card.transform.localScale = card.transform.localScale * 0.63f;
        }
        else {
            cardInfo.cardArt.updateSortingLayer( row * 10 + pile.cards.Count );
        }

        // Row -1 marks the bonus card. It sets bonusSuit and takes sorting order 50 at 0.63 scale.
        // Every pile then rechecks its bonus marker, the first hand check is queued, and the
        // first-game tutorials and indicators are scheduled. Other cards get a 2.2 by 3.05 box
        // collider.
        if( row == -1 ) {
            bonusSuit = cardDef.Suit;
            cardInfo.cardArt.updateSortingLayer( 50 );
            card.transform.localScale = card.transform.localScale * 0.63f;
            foreach( HandManager hand in piles ) {
                hand.checkForBonus( 1.3f, true );
                hand.bonus.color = bonusColor;
            }
            lastActionTime = Time.time;
            haventUpdatedHandCheck = true;
            StartCoroutine( checkToShowFirstTutorialIn( 2f ) );
            if( !doneTutorialBonus ) {
                i_bounus.setActive( true, 2.2f );
            }
            if( !doneTutorialTrash ) {
                i_trashes.setActive( true, 2.4f );
            }
            if( !doneTutorialVegasJackpot ) {
                if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                    i_jackpot.setActive( true, 2.2f );
                }
            }
        }
        else {
            card.AddComponent( typeof( BoxCollider ) );
            BoxCollider cardCollider = card.GetComponent<BoxCollider>();
            Vector3 newScale = cardCollider.size;
            newScale.x = 2.2f;
            newScale.y = 3.05f;
            cardCollider.size = newScale;
        }
        card.transform.SetParent( pile.transform );
        if( faceUp ) {
            cardInfo.revealed = true;
        }
    }

    /// <summary>
    /// Adds the card to the scoring hand, rescores with the select sound, and records its value in
    /// trashPile.revealCards; removeCardFromHand undoes both with the deselect sound.
    /// </summary>
    public void addCardToHand( CardInfo card ) {

        waitTimeForHintsTutorial += 0.5f;

        scoringHand.addCard( card );
        checkPayout( true );

        reColorSelections();

        trashPile.revealCards.Add( card.def.Value );
    }

    public void removeCardFromHand( CardInfo card ) {

        scoringHand.removeCard( card );
        checkPayout( false, true );

        reColorSelections();

        trashPile.revealCards.Remove( card.def.Value );
    }

    /// <summary>
    /// Rescores the scoring hand and updates the hand text, cash-in button and sounds. Above
    /// Nothing the hand earns payout, doubled in haul when it holds the bonus suit. Below Nothing
    /// the title shows with no button. At Nothing, a single card offers Trash while trashes remain.
    /// A payout of 40 with the bonus suit gives a haul of 80 and shows "40(x2)pts", or "$40" in
    /// vegas.
    /// </summary>
    public void checkPayout( bool playSound = false, bool playRemoveSound = false ) {
        haul = 0;
        newGameButton.SetActive( true );
        handIncludesBonus = scoringHand.checkHandForSuit( bonusSuit );
        scoringHand.curHandQuality = HandManager.HandQuality.Nothing;
        scoringHand.processHand();
        payoutTable.figureBonuses( scoringHand.curHandQuality, (string)modeName == "vegas" || (string)modeName == "grit" );

        if( scoringHand.curHandQuality > HandManager.HandQuality.Nothing ) {
            if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                txt_hand.text = payoutTable.handTitle;
            }
            else {
                txt_hand.text = payoutTable.handTitle + " - " + payoutTable.payout + "pts";
            }
            haul = payoutTable.payout;
            newGameButton.SetActive( false );
            if( handIncludesBonus ) {
                haul *= 2;
                if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                    txt_hand.text = payoutTable.handTitle + " - <#94B77B>$" + payoutTable.payout;
                }
                else {
                    txt_hand.text = payoutTable.handTitle + " - " + payoutTable.payout + "<#FCCE38>(x2)</color>pts";
                }
            }
            cashInButton.setColor( scoreColor );
            cashInButton.setText( "Cash In" );
            // Two cards play fx_select2. Three cards or a fifteen play fx_select3 if a two-card
            // score sounded first, otherwise fx_select2. Four or more play fx_select4. The
            // selector pulse grows with size: 0.05, 0.06, then 0.07.
            if( playSound || playRemoveSound ) {
                if( scoringHand.cards.Count == 2 ) {
                    audio.PlayOneShot( fx_select2 );
                    scoredA2 = true;
                    foreach( CardInfo c in scoringHand.cards ) {
                        c.parentHand.pulseSelector( 0.05f );
                    }
                }
                else if( scoringHand.cards.Count == 3 || scoringHand.curHandQuality == HandManager.HandQuality.Fifteen ) {
                    scoredA3 = true;
                    if( scoredA2 ) {
                        audio.PlayOneShot( fx_select3 );
                    }
                    else {
                        audio.PlayOneShot( fx_select2 );
                    }
                    foreach( CardInfo c in scoringHand.cards ) {
                        c.parentHand.pulseSelector( 0.06f );
                    }
                }
                else if( scoringHand.cards.Count >= 4 ) {
                    scoredA45 = true;
                    audio.PlayOneShot( fx_select4 );
                    foreach( CardInfo c in scoringHand.cards ) {
                        c.parentHand.pulseSelector( 0.07f );
                    }
                }
            }
        }
        else if( scoringHand.curHandQuality < HandManager.HandQuality.Nothing ) {
            newGameButton.SetActive( false );
            txt_hand.text = payoutTable.handTitle;
            cashInButton.enabled = false;
            cashInButton.hide();
            if( playSound ) {
                audio.PlayOneShot( fx_select );
            }
            if( playRemoveSound ) {
                audio.PlayOneShot( fx_deselect );
            }
        }
        else {
            newGameButton.SetActive( true );
            // An empty hand restarts the sound progression.
            if( scoringHand.cards.Count == 0 ) {
                scoredA2 = false;
                scoredA3 = false;
                scoredA45 = false;
            }
            txt_hand.text = "";
            if( ditchesRemaining > 0 && scoringHand.cards.Count == 1 ) {
                cashInButton.setText( "Trash" );
                cashInButton.setColor( trashColor );
            }
            else {
                cashInButton.enabled = false;
                cashInButton.hide();
            }
            if( playSound ) {
                audio.PlayOneShot( fx_select );
            }
            if( playRemoveSound ) {
                audio.PlayOneShot( fx_deselect );
            }
        }

    }



    /// <summary>
    /// Acts on the current selection: a scoring hand is spent and scored, otherwise a single card
    /// is trashed. The first call of a game starts the clock at 0. Afterwards the hand is rescored
    /// empty and a hand check is queued for a second later.
    /// </summary>
    public void cashIn() {
        if( time == -1 ) {
            time = 0;
        }
        cancelWiggles();
        cancelTrashWiggle();
        waitTimeForHintsTutorial = Time.time + 10f;
        // Pinwheel checks only apply to five-card hands; a straight flush that includes the bonus
        // suit earns LUCKY.
        if( scoringHand.cards.Count == 5 ) {
            checkForPinWheel();
            checkForPinWheel2();
            if( scoringHand.curHandQuality == HandManager.HandQuality.StraightFlush && handIncludesBonus ) {
                achievements.achieve( "LUCKY" );
            }
        }
        // A fifteen made from 5, 6, 7 or 9 cards earns the matching wasteful achievement; other
        // sizes earn none.
        if( scoringHand.curHandQuality == HandManager.HandQuality.Fifteen ) {
            if( scoringHand.cards.Count == 5 ) {
                achievements.achieve( "WASTEFUL" );
            }
            else if( scoringHand.cards.Count == 6 ) {
                achievements.achieve( "REALLYWASTEFUL" );
            }
            else if( scoringHand.cards.Count == 7 ) {
                achievements.achieve( "RIDICULOUSLYWASTEFUL" );
            }
            else if( scoringHand.cards.Count == 9 ) {
                achievements.achieve( "UNBELIEVABLYWASTEFUL" );
            }
        }
        if( scoringHand.curHandQuality > HandManager.HandQuality.Nothing ) {
            lastTrashedCard = -1;
            numTurns++;
            trashPile.revealCards.Clear();

            // Scoring refunds one trash. 0 becomes 1 and sets doubleDitched, 1 becomes 2, and the
            // matching icon slides back in after a second. At 2 nothing changes.
            if( ditchesRemaining == 0 ) {
                doubleDitched = true;
                ditchesRemaining = 1;
                LeanTween.cancel( trash );
                LeanTween.moveLocalX( trash, trashInPosition, 0.25f ).setDelay( 1f ).setEase( LeanTweenType.easeOutCirc );
                StartCoroutine( playDealCardSoundIn( 1f ) );
            }
            else if( ditchesRemaining == 1 ) {
                ditchesRemaining = 2;
                LeanTween.cancel( trashReusable );
                LeanTween.moveLocalX( trashReusable, trashInPosition, 0.25f ).setDelay( 1f ).setEase( LeanTweenType.easeOutCirc );
                StartCoroutine( playDealCardSoundIn( 1f ) );
            }

            // Outside vegas and grit, the haul goes straight into the score. In vegas and grit,
            // only hands with the bonus suit add money, and only the undoubled payout.
            if( (string)modeName != "vegas" && (string)modeName != "grit" ) {
                score += haul;
            }

            // Cards are used one after another, 0.1 s apart.
            for( int i = 0; i < scoringHand.cards.Count; i++ ) {
                scoringHand.cards[i].use( i * 0.1f );
            }

            if( scoringHand.curHandQuality == HandManager.HandQuality.OnePair ) {
                nPair++;
            }
            else if( scoringHand.curHandQuality == HandManager.HandQuality.ThreeCardStraight ) {
                n3Str++;
            }
            else if( scoringHand.curHandQuality == HandManager.HandQuality.Fifteen ) {
                n15++;
            }
            else if( scoringHand.curHandQuality == HandManager.HandQuality.ThreeOfAKind ) {
                n3Kind++;
            }
            else if( scoringHand.curHandQuality == HandManager.HandQuality.Straight ) {
                n5Str++;
            }
            else if( scoringHand.curHandQuality == HandManager.HandQuality.FullHouse ) {
                nFull++;
            }
            else if( scoringHand.curHandQuality == HandManager.HandQuality.Flush ) {
                nFlush++;
            }
            else if( scoringHand.curHandQuality == HandManager.HandQuality.FourOfAKind ) {
                n4Kind++;
            }
            else if( scoringHand.curHandQuality == HandManager.HandQuality.StraightFlush ) {
                nStrFlush++;
            }

            if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
                if( handIncludesBonus ) {
                    score += payoutTable.payout;
                }
            }


            audio.pitch = 1f;
            audio.PlayOneShot( fx_score );
            scoringHand.clearCards();
        }
        else if( scoringHand.cards.Count == 1 ) {
            // JINX follows trashing a card that sits on an equal value. Trash a 7 resting on a 7
            // and lastTrashedCard becomes 7. Trash another 7 off a 7 before any score and JINX is
            // awarded. Trashing off an unequal card resets it to -1.
            if( scoringHand.cards[0].parentHand.cards.Count > 1 ) {
                if( scoringHand.cards[0].parentHand.cards[( scoringHand.cards[0].parentHand.cards.Count ) - 2].def.Value == scoringHand.cards[0].def.Value ) {
                    if( lastTrashedCard == scoringHand.cards[0].def.Value ) {
                        achievements.achieve( "JINX" );
                    }
                    else {
                        lastTrashedCard = scoringHand.cards[0].def.Value;
                    }
                }
                else {
                    lastTrashedCard = -1;
                }
            }
            numTurns++;
            scoringHand.cards[0].discard();
            numTrashes++;
            // ditchesRemaining goes from 2 to 1, sliding trashReusable out, or from 1 to 0,
            // sliding trash out.
            ditchesRemaining--;

            if( !executedTutorialTrash ) {
                executedTutorialTrash = true;
                PlayerPrefs.SetInt( "executedTutorialTrash", 1 );
            }
            if( !doneTutorialTrashPost ) {
                StartCoroutine( showTutorialTrashPostIn( 0.1f ) );
            }

            if( ditchesRemaining == 1 ) {
                LeanTween.cancel( trashReusable );
                LeanTween.moveLocalX( trashReusable, trashOutPosition, 0.25f ).setEase( LeanTweenType.easeOutCirc );
                StartCoroutine( playDealCardSoundIn( 0.01f ) );
            }
            else {
                LeanTween.cancel( trash );
                LeanTween.moveLocalX( trash, trashOutPosition, 0.25f ).setEase( LeanTweenType.easeOutCirc );
                StartCoroutine( playDealCardSoundIn( 0.01f ) );
            }

            audio.PlayOneShot( fx_trash );
            scoringHand.clearCards();
        }
        checkPayout();
        haventUpdatedHandCheck = true;
        lastActionTime = Time.time;
        if( gameStartTime == -1 ) {
            gameStartTime = lastActionTime;
        }
    }

    /// <summary>
    /// Called for a cleared pile with its row. Vegas and grit pay only where the wager level's
    /// bonus for that row is nonzero, and otherwise just hide the pile's marker. Other modes always
    /// pay.
    /// </summary>
    public void addPileBonus( HandManager pile, int row ) {
        if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
            if( vegasManager.rowClearBonus[vegasManager.currentWagerLevel, row] != 0 ) {
                if( !doneTutorialVegasJackpot ) {
                    i_jackpot.pulse();
                }
                pile.SendMessage( "trigger" );
                addRowBonus( row );
            }
            else {
                pile.SendMessage( "hide" );
            }
        }
        else {
            pile.SendMessage( "trigger" );
            addRowBonus( row );
        }
    }

    /// <summary>
    /// After the delay, vegas and grit add the row's multiplier bonus, while other modes add 150,
    /// 100 or 50 points for rows 2, 1 and 0 (row 2 holds piles 0 to 2 in dealGame's layout). The
    /// piles-clear tutorial then shows once, when only one band of piles (0-2, 3-5 or 6-8) still
    /// has cards and trashes remain.
    /// </summary>
    IEnumerator addRowBonusIn( float delay, int row ) {
        yield return new WaitForSeconds( delay );
        if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
            vegasManager.addToMultiplier( vegasManager.rowClearBonus[vegasManager.currentWagerLevel, row] );
        }
        else {
            if( row == 2 ) {
                score += 150;
            }
            else if( row == 1 ) {
                score += 100;
            }
            else if( row == 0 ) {
                score += 50;
            }
        }

        if( !doneTutorialPilesClear && !showingTutorial && ditchesRemaining > 0 ) {
            bool row0 = false;
            bool row1 = false;
            bool row2 = false;
            for( int i = 0; i < piles.Length; i++ ) {
                if( piles[i].cards.Count > 0 ) {
                    if( i < 3 ) {
                        row0 = true;
                    }
                    else if( i < 6 ) {
                        row1 = true;
                    }
                    else if( i < 9 ) {
                        row2 = true;
                    }
                }
            }
            int nRows = 0;
            if( row0 ) {
                nRows++;
            }
            if( row1 ) {
                nRows++;
            }
            if( row2 ) {
                nRows++;
            }
            if( nRows == 1 ) {
                PlayerPrefs.SetInt( "doneTutorialPilesClear", 1 );
                doneTutorialPilesClear = true;
                tutorialPilesClear.show();
            }
        }
    }

    /// <summary>
    /// Either branch plays the completion sound at 0.35 s and applies the bonus at 0.95 s.
    /// </summary>
    public void addRowBonus( int row ) {
        if( (string)modeName == "vegas" || (string)modeName == "grit" && vegasManager.rowClearBonus[vegasManager.currentWagerLevel, row] != 0 ) {
            StartCoroutine( playRowBonusSoundIn( 0.35f ) );
            StartCoroutine( addRowBonusIn( 0.95f, row ) );
        }
        else {
            StartCoroutine( playRowBonusSoundIn( 0.35f ) );
            StartCoroutine( addRowBonusIn( 0.95f, row ) );
        }

    }

    IEnumerator playRowBonusSoundIn( float delay ) {
        yield return new WaitForSeconds( delay );
        audio.PlayOneShot( pileComplete );
    }

    /// <summary>
    /// Stops the hint wiggle on each pile's top card.
    /// </summary>
    void cancelWiggles() {
        foreach( HandManager hand in piles ) {
            if( hand.cards.Count > 0 ) {
                hand.cards[hand.cards.Count - 1].killWiggle();
            }
        }
    }

    /// <summary>
    /// Decides whether the game is over and awards table-state achievements. BestHandFinder
    /// searches the nine top cards, and its best hand also feeds showHint. The tallies below
    /// collect the top suits, top values and total card count.
    /// </summary>
    void checkForHands() {

        haventUpdatedHandCheck = false;

        for( int i = 0; i < topCards.Length; i++ ) {
            topCards[i] = null;
        }

        int j = 0;
        foreach( HandManager hand in piles ) {
            if( hand.cards.Count == 0 ) {
                topCards[j] = null;
            }
            else {
                topCards[j] = hand.cards[hand.cards.Count - 1];
            }
            j++;
        }

        bestHandFinder.checkHands( topCards, scoringHand.cribbageMode );

        bool oneCardEach = true;
        int foundSuit = -1;
        int pilesWCards = 0;
        tCards = 0;

        List<int> checkStraight = new List<int>();

        foreach( HandManager hand in piles ) {
            if( hand.cards.Count > 0 ) {
                pilesWCards++;
                int curSuit = hand.cards[hand.cards.Count - 1].def.Suit;
                int curValue = hand.cards[hand.cards.Count - 1].def.Value;
                if( foundSuit != curSuit ) {
                    if( foundSuit == -1 ) {
                        foundSuit = curSuit;
                    }
                    else {
                        foundSuit = -2;
                    }
                }
                checkStraight.Add( curValue );
            }
            if( hand.cards.Count != 1 ) {
                oneCardEach = false;
            }
            tCards += hand.cards.Count;
        }

        // Reads as (no scoring hand && no trashes left) || empty table. An empty table with time >
        // 0 is a clear: its count, the cross-mode clear achievements, the fewest-trashes record
        // and the Clears leaderboard are updated. Lifetime Clears first shows totalClears - 1;
        // incrementLifetimeClears shows the new count.
        if( bestHandFinder.bestHand.curHandQuality <= HandManager.HandQuality.Nothing && ditchesRemaining <= 0 || tCards == 0 ) {
            gameOverManager.gameover = true;
            if( tCards == 0 && time > 0 ) {
                GO_gameStyleText.text = "Table Clear!";
                totalClears++;
                ObscuredPrefs.SetInt( "totalClears_" + modeName, totalClears );

                int clearsInAllModes = ObscuredPrefs.GetInt( "totalClears_single", 0 ) + ObscuredPrefs.GetInt( "totalClears_double", 0 ) + ObscuredPrefs.GetInt( "totalClears_cribbage", 0 ) + ObscuredPrefs.GetInt( "totalClears_vegas", 0 ) + ObscuredPrefs.GetInt( "totalClears_grit", 0 );
                if( clearsInAllModes >= 1 ) {
                    achievements.achieve( "FINALLY" );
                }
                if( clearsInAllModes >= 100 ) {
                    achievements.achieve( "CLEAN" );
                }
                if( clearsInAllModes >= 250 ) {
                    achievements.achieve( "IMMACULATE" );
                }
                if( clearsInAllModes >= 500 ) {
                    achievements.achieve( "SPOTLESS" );
                }
                if( numTrashes < leastTrashes ) {
                    leastTrashes = numTrashes;
                    ObscuredPrefs.SetInt( "leastTrashes_" + modeName, leastTrashes );
                }
                if( leastTrashes == 0 ) {
                    achievements.achieve( "ENVIRONMENTALIST" );
                }
                ObscuredPrefs.Save();
                if( PlayGameServices.isSignedIn() ) {
                    Debug.Log( "[Zalmevel] SUBMITTING SCORE " );
                    PlayGameServices.submitScore( getLeaderboardID( modeName, "Clears" ), totalClears, string.Empty );
                }
                if( (string)modeName != "vegas" && (string)modeName != "grit" ) {
                    GO_totalClearText.text = "Lifetime Clears: " + ( totalClears - 1 );
                    GO_totalClearText.gameObject.GetComponent<TimedObject>().doAuxFunction = true;
                    GO_totalClearText.gameObject.GetComponent<TimedObject>().showThis = true;
                }


            }
            else {
                GO_totalClearText.gameObject.GetComponent<TimedObject>().showThis = false;
                GO_gameStyleText.text = "Game Over";
            }
            // For a clear outside vegas and grit, time is rounded to hundredths, so 47.836 becomes
            // 47.84, and saved as bestTime if lower. SPEEDY and LIGHTSPEEDY test the best time,
            // not this game's time.
            if( tCards == 0 ) {
                if( (string)modeName != "vegas" && (string)modeName != "grit" ) {
                    GO_timeText.gameObject.GetComponent<TimedObject>().showThis = true;
                    time = Mathf.Round( time * 100f ) / 100f;
                    if( time < bestTime && time != -1 ) {
                        bestTime = time;
                        ObscuredPrefs.SetFloat( "bestTime_" + modeName, bestTime );
                        ObscuredPrefs.Save();
                        if( PlayGameServices.isSignedIn() ) {
                            Debug.Log( "[Zalmevel] SUBMITTING SCORE " );
                            PlayGameServices.submitScore( getLeaderboardID( modeName, "Time" ), (long)bestTime, string.Empty );
                        }
                        GO_timeText.gameObject.GetComponent<TimedObject>().showAuxObject = true;
                        TimedObject timeObject = GO_timeText.gameObject.GetComponent<TimedObject>();
                        timeObject.showAuxObject = true;
                        timeObject.auxObject.GetComponent<TextMeshPro>().text = "New Best Time!";
                    }
                    else {
                        GO_timeText.gameObject.GetComponent<TimedObject>().showAuxObject = false;
                    }
                    GO_timeText.text = "Time: " + time + "secs";
                    if( bestTime < 50 ) {
                        achievements.achieve( "SPEEDY" );
                    }
                    if( bestTime < 40 ) {
                        achievements.achieve( "LIGHTSPEEDY" );
                    }
                }
            }
            else {
                GO_timeText.gameObject.GetComponent<TimedObject>().showThis = false;

            }
            StartCoroutine( endGameIn( 0.75f ) );
        }

        // maxTotal is the longest run of equal top values minus one. Sorted values 3, 3, 3, 3, 7
        // give 3, and five equal values give 4, which earns CHEATER.
        checkStraight.Sort();

        int currentTotal = 0;
        int maxTotal = 0;

        for( int i = 1; i < checkStraight.Count; i++ ) {
            if( checkStraight[i - 1] == checkStraight[i] ) {
                currentTotal++;
                if( currentTotal > maxTotal ) {
                    maxTotal = currentTotal;
                }
            }
            else {
                currentTotal = 0;
            }
        }

        if( maxTotal == 4 ) {
            achievements.achieve( "CHEATER" );
        }

        // These achievements need all nine piles to have a top card. oneCardEach stays true only
        // if every pile holds exactly one card. foundSuit stays >= 0 only if every top card has
        // the same suit; -2 marks a mix.
        if( pilesWCards == 9 ) {
            if( oneCardEach ) {
                achievements.achieve( "FLATLAND" );
            }

            if( foundSuit >= 0 ) {
                achievements.achieve( "FASHIONABLE" );
            }

            // With nine distinct top values, ORDERLY needs the highest minus the lowest to be 8,
            // that is nine consecutive values, or a spread of 12 with 9 as the second highest.
            if( maxTotal == 0 ) {
                if( checkStraight[checkStraight.Count - 1] - checkStraight[0] == 8 ) {
                    achievements.achieve( "ORDERLY" );
                }
                else if( checkStraight[checkStraight.Count - 1] - checkStraight[0] == 12 && checkStraight[checkStraight.Count - 2] == 9 ) {
                    achievements.achieve( "ORDERLY" );
                }
            }
        }

    }

    /// <summary>
    /// Updates the game-over totals line. Vegas and grit show the bank after this game's haul, and
    /// the other modes show lifetime clears including this one. adjustShareImage follows each
    /// change.
    /// </summary>
    void incrementLifetimeClears() {
        if( (string)modeName == "vegas" || (string)modeName == "grit" ) {
            if( totalVegasSavings > 0 ) {
                GO_totalClearText.text = "Total Bank: <#94B77B>$" + ( (int)totalVegasSavings ).ToCommaString();

            }
            else {
                GO_totalClearText.text = "Total Bank: <#BE3A46>-$" + ( totalVegasSavings * -1 ).ToCommaString();
            }
            GO_totalClearText.gameObject.GetComponent<TimedObject>().adjustShareImage();
            setTotalVegasSavingsText();

        }
        else {
            GO_totalClearText.text = "Lifetime Clears: " + totalClears;
            GO_totalClearText.gameObject.GetComponent<TimedObject>().adjustShareImage();
        }
    }

    /// <summary>
    /// Adds the wager level's clear bonus (column 3) to the multiplier and shows it, then resets
    /// and saves the vegas state.
    /// </summary>
    void addClearBonusToMultiplier() {
        vegasManager.cashMultiplier += vegasManager.rowClearBonus[vegasManager.currentWagerLevel, 3];
        GO_scoreText.text = "Won: $" + score + "<#FCCD32> x " + ( (float)vegasManager.cashMultiplier ).ToCommaStringDecimal();
        vegasManager.resetVegasGame();
        saveVegasState();
    }

    /// <summary>
    /// Wiggles the cards of the best hand BestHandFinder found. With none, it pulses the next trash
    /// icon while a trash remains.
    /// </summary>
    void showHint() {
        if( bestHandFinder.bestHand.curHandQuality > HandManager.HandQuality.Nothing ) {
            foreach( CardInfo card in bestHandFinder.bestHand.cards ) {
                card.wiggle( 0 );
            }
        }
        else if( ditchesRemaining > 0 ) {
            wiggleTrash( 0 );
        }
    }

    /// <summary>
    /// Display name for modeName; any other value gives an empty string.
    /// </summary>
    public string getModeName() {
        if( (string)modeName == "single" ) {
            return "Single Deck";
        }
        else if( (string)modeName == "double" ) {
            return "Double Deck";
        }
        else if( (string)modeName == "cribbage" ) {
            return "Fifteens Mode";
        }
        else if( (string)modeName == "vegas" ) {
            return "Vegas Mode";
        }
        else if( (string)modeName == "grit" ) {
            return "True Grit Mode";
        }
        return "";
    }

    /// <summary>
    /// Maps a mode and one of Score, Time or Clears to a leaderboard ID. Any other pair gives an
    /// empty string. getLeaderboardNameFromID maps an ID back to "mode_type".
    /// </summary>
    public string getLeaderboardID( string mode, string type ) {
        switch( mode ) {
            case "single":
            switch( type ) {
                case "Score":
                return "YOUR_LEADERBOARD_ID_SINGLE_SCORE";
                case "Time":
                return "YOUR_LEADERBOARD_ID_SINGLE_TIME";
                case "Clears":
                return "YOUR_LEADERBOARD_ID_SINGLE_CLEARS";
            }
            break;
            case "double":
            switch( type ) {
                case "Score":
                return "YOUR_LEADERBOARD_ID_DOUBLE_SCORE";
                case "Time":
                return "YOUR_LEADERBOARD_ID_DOUBLE_TIME";
                case "Clears":
                return "YOUR_LEADERBOARD_ID_DOUBLE_CLEARS";
            }
            break;
            case "cribbage":
            switch( type ) {
                case "Score":
                return "YOUR_LEADERBOARD_ID_CRIBBAGE_SCORE";
                case "Time":
                return "YOUR_LEADERBOARD_ID_CRIBBAGE_TIME";
                case "Clears":
                return "YOUR_LEADERBOARD_ID_CRIBBAGE_CLEARS";
            }
            break;
            case "vegas":
            switch( type ) {
                case "Score":
                return "YOUR_LEADERBOARD_ID_VEGAS_SCORE";
                case "Time":
                return "YOUR_LEADERBOARD_ID_VEGAS_TIME";
                case "Clears":
                return "YOUR_LEADERBOARD_ID_VEGAS_CLEARS";
            }
            break;
            case "grit":
            switch( type ) {
                case "Score":
                return "YOUR_LEADERBOARD_ID_GRIT_SCORE";
                case "Time":
                return "YOUR_LEADERBOARD_ID_GRIT_TIME";
                case "Clears":
                return "YOUR_LEADERBOARD_ID_GRIT_CLEARS";
            }
            break;

        }
        return "";
    }

    public string getLeaderboardNameFromID( string leaderboardId ) {
        switch( leaderboardId ) {
            case "YOUR_LEADERBOARD_ID_SINGLE_SCORE":
            return "single_Score";
            case "YOUR_LEADERBOARD_ID_SINGLE_TIME":
            return "single_Time";
            case "YOUR_LEADERBOARD_ID_SINGLE_CLEARS":
            return "single_Clears";
            case "YOUR_LEADERBOARD_ID_DOUBLE_SCORE":
            return "double_Score";
            case "YOUR_LEADERBOARD_ID_DOUBLE_TIME":
            return "double_Time";
            case "YOUR_LEADERBOARD_ID_DOUBLE_CLEARS":
            return "double_Clears";
            case "YOUR_LEADERBOARD_ID_CRIBBAGE_SCORE":
            return "cribbage_Score";
            case "YOUR_LEADERBOARD_ID_CRIBBAGE_TIME":
            return "cribbage_Time";
            case "YOUR_LEADERBOARD_ID_CRIBBAGE_CLEARS":
            return "cribbage_Clears";
            case "YOUR_LEADERBOARD_ID_VEGAS_SCORE":
            return "vegas_Score";
            case "YOUR_LEADERBOARD_ID_VEGAS_TIME":
            return "vegas_Time";
            case "YOUR_LEADERBOARD_ID_VEGAS_CLEARS":
            return "vegas_Clears";
            case "YOUR_LEADERBOARD_ID_GRIT_SCORE":
            return "grit_Score";
            case "YOUR_LEADERBOARD_ID_GRIT_TIME":
            return "grit_Time";
            case "YOUR_LEADERBOARD_ID_GRIT_CLEARS":
            return "grit_Clears";
        }
        return "";
    }

    /// <summary>
    /// Shows the bank in txt_highscore with a color for each sign. A negative bank puts the minus
    /// before the dollar sign, so -250 reads "-$250".
    /// </summary>
    public void setTotalVegasSavingsText() {
        if( totalVegasSavings < 0 ) {
            txt_highscore.color = negVegas;
            txt_highscore.text = "-$" + ( totalVegasSavings * -1 ).ToCommaString();
        }
        else if( totalVegasSavings == 0 ) {
            txt_highscore.color = zeroVegas;
            txt_highscore.text = "$" + ( (int)totalVegasSavings ).ToCommaString();
        }
        else {
            txt_highscore.color = posVegas;
            txt_highscore.text = "$" + ( (int)totalVegasSavings ).ToCommaString();
        }
    }

    /// <summary>
    /// Character 5 of a pile object's name is its digit for a name such as "Pile 4". Called for
    /// five-card hands, PINWHEEL_1 needs one card from each of piles 0, 2, 4, 6 and 8: the corners
    /// and centre of the grid laid out in init.
    /// </summary>
    public void checkForPinWheel() {
        bool foundPile = false;
        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '0' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        foundPile = false;
        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '2' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        foundPile = false;

        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '4' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        foundPile = false;

        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '6' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        foundPile = false;

        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '8' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        achievements.achieve( "PINWHEEL_1" );
    }

    /// <summary>
    /// Same check for piles 1, 3, 4, 5 and 7: the centre and its four neighbours in the grid.
    /// </summary>
    public void checkForPinWheel2() {
        bool foundPile = false;
        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '1' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        foundPile = false;
        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '3' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        foundPile = false;

        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '4' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        foundPile = false;

        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '5' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        foundPile = false;

        foreach( CardInfo c in scoringHand.cards ) {
            if( c.parentHand.name[5] == '7' ) {
                foundPile = true;
                break;
            }
        }
        if( !foundPile ) {
            return;
        }
        achievements.achieve( "PINWHEEL_2" );
    }

    /// <summary>
    /// The pause menu is hidden before the achievements list opens, so the two never show together.
    /// </summary>
    private void showAchievementsFromPause() {
        pauseMenuManager.hide();
        achievements.show();
    }
}
