/*
 * Drives the end-of-minigame screen. SetupEndGameScreen fills the result and unlock labels, then
 * builds the ordered list of menu options from the outcome, the difficulty and the saved progress.
 * FadeEndOfGameScreen fades the texts and the logo. Swipes step through that list with
 * wrap-around, and SetMenuDisplay shows the localized label of the current option. A tap acts on
 * m_state: it closes the screen through MainScreenController and schedules a resume, a reload or a
 * return to the menu with Invoke, sometimes after changing difficulty or highlighting a menu
 * entry. SetupEndGameScreen must run before any swipe or tap, since they index the list it fills.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class EndOfGameController : TouchHandler
{
    /// <summary>
    /// Outcome stored by the last setup; SetMenuDisplay uses it to choose between the replay and
    /// retry wording.
    /// </summary>
    bool m_won;
    /// <summary>
    /// When true, REPLAY restarts the game through LoadGame; when false it resumes the running
    /// session through ContinueGame.
    /// </summary>
    private bool m_willLoad;

    enum menu_state
    {
        NEXT,
        REPLAY,

        //For demo
        THE_FORCE_AWAKENS,

        EXIT,
        LENGTH,
    };

    /// <summary>
    /// Options for the current screen, rebuilt by every setup. m_currentIndex indexes it and
    /// m_state mirrors the entry at that index. A win gives NEXT, REPLAY, EXIT, with
    /// THE_FORCE_AWAKENS in front after Dagobah on Padawan or Vader on Jedi Knight; a loss gives
    /// only REPLAY and EXIT.
    /// </summary>
    List<menu_state> m_availableStates = new List<menu_state>();
    menu_state m_state;
    int m_currentIndex = 0;

    /// <summary>
    /// Minigame that just ended; it picks the replay wording in SetMenuDisplay and the branch taken
    /// for NEXT in TapToSelect.
    /// </summary>
    Minigames m_playedMinigame = Minigames.TrainingRemote1;
    Minigames m_nextMinigame = Minigames.TrainingRemote1;

    /// <summary>
    /// Set to true when a text fade starts; LerpTextColor never clears it, so callers reset it
    /// through ToggleIsFading.
    /// </summary>
    bool m_bIsFading = false;

    public Text m_completion;
    public Text m_unlockedLabel;
    public Text m_unlockedName;
    public Text m_instruction;
    public Text m_menu;

    public Image m_jediLogo;
    public RectTransform m_backdrop;

    /// <summary>
    /// Label for the NEXT option, chosen during setup from the difficulty, the played minigame and
    /// the saved progress; it is only assigned after a win.
    /// </summary>
    private string m_menuNextLabel;

    /// <summary>
    /// The Unlocked positions are applied when a newly unlocked minigame is shown; ResetLabels
    /// restores the plain ones otherwise.
    /// </summary>
    public Vector3 m_instructionPos;
    public Vector3 m_instructionPosUnlocked;

    public Vector3 m_menuPos;
    public Vector3 m_menuPosUnlocked;

    /// <summary>
    /// Sizes the backdrop to twice the screen in each axis (3840 by 2160 on a 1920 by 1080 screen)
    /// and makes every text and the logo transparent until a fade brings them in.
    /// </summary>
    private void Awake()
    {
        m_backdrop.sizeDelta = new Vector2(Screen.width * 2, Screen.height * 2);

        m_completion.color = Color.clear;
        m_unlockedLabel.color = Color.clear;
        m_unlockedName.color = Color.clear;
        m_instruction.color = Color.clear;
        m_menu.color = Color.clear;
        m_jediLogo.color = Color.clear;
    }

    /// <summary>
    /// Clears the unlock texts and moves the instruction and menu texts back to their normal
    /// positions for screens with no unlock to show.
    /// </summary>
    private void ResetLabels()
    {
        m_unlockedLabel.text = string.Empty;
        m_unlockedName.text = string.Empty;

        m_instruction.rectTransform.anchoredPosition = m_instructionPos;
        m_menu.rectTransform.anchoredPosition = m_menuPos;
    }

    /// <summary>
    /// The NEXT text comes from m_menuNextLabel, which setup prepared; every other option's text is
    /// looked up here.
    /// </summary>
    void SetMenuDisplay()
    {
        switch (m_availableStates[m_currentIndex])
        {
            case menu_state.NEXT:
                m_menu.text = m_menuNextLabel;
                break;

            case menu_state.REPLAY:
                // After the first training minigame, replay is worded as continue; otherwise the
                // wording depends on whether the player won.
                if (m_playedMinigame == Minigames.TrainingRemote1)
                    m_menu.text = TextLocalization.Get("MENU_CONTINUE");
                else
                    m_menu.text = m_won ? TextLocalization.Get("MENU_REPLAY") : TextLocalization.Get("MENU_RETRY");
                break;

            case menu_state.EXIT:
                m_menu.text = TextLocalization.Get("MENU_TAPTOEXIT");
                break;

            case menu_state.THE_FORCE_AWAKENS:
                m_menu.text = TextLocalization.Get("MENU_PROCEED_TO_THE_FORCE_AWAKENS");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Moves all five texts from the completion text's current color to p_color over p_time
    /// seconds, one step per frame. t is clamped to 1, so the last frame lands exactly on p_color:
    /// with p_time 0.5 and 0.2 second frames, t goes 0.4, 0.8, then 1.0 at timer 0.6, which ends
    /// the loop. The logo is not touched here.
    /// </summary>
    IEnumerator LerpTextColor(Color p_color, float p_time)
    {
        Color initialColor = m_completion.color;
        float timer = 0.0f;
        m_bIsFading = true;

        while (timer <= p_time)
        {
            timer += Time.deltaTime;
            float t = timer / p_time;
            if (t > 1.0f) t = 1.0f;


            m_completion.color = Color.Lerp(initialColor, p_color, t);
            m_unlockedLabel.color = Color.Lerp(initialColor, p_color, t);
            m_unlockedName.color = Color.Lerp(initialColor, p_color, t);
            m_instruction.color = Color.Lerp(initialColor, p_color, t);
            m_menu.color = Color.Lerp(initialColor, p_color, t);

            yield return null;
        }
    }

    public bool IsFading()
    {
        return m_bIsFading;
    }

    public void ToggleIsFading(bool p_bIsTrue)
    {
        m_bIsFading = p_bIsTrue;
    }

    /// <summary>
    /// This helper and the other exit, reload and resume helpers are called by name through Invoke
    /// from TapToSelect, so renaming any of them breaks those string references.
    /// </summary>
    void ExitToMenu()
    {
        MainScreenController.Instance.SwitchToMainScreen();
    }

    void ExitToMenuWithWelcome()
    {
        MainScreenController.Instance.SwitchToMainScreenWithWelcome();
    }

    /// <summary>
    /// Restarts the game that MainScreenController reports as current; TapToSelect first sets
    /// GameData's current minigame to the played one.
    /// </summary>
    void LoadGame()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.GetCurrentGame(), false);
    }

    /// <summary>
    /// Resumes the session instead of reloading it. It shows the ThinkGear UI again, restores the
    /// health UI for DroidArmy and resumes audio when a SoundManager exists.
    /// </summary>
    void ContinueGame()
    {
        ThinkGearData.ShowUI(true, -1f);

        if(m_playedMinigame == Minigames.DroidArmy)
        {
            UIController.Instance.ToggleHealthUI(true);
        }

        if (SoundManager.instance)
            SoundManager.instance.ResumeAllAudio();
    }

    string GetTitleCard(Minigames p_minigame)
    {
        switch (p_minigame)
        {
            case Minigames.TrainingRemote1:
                return TextLocalization.Get("TITLECARD_TRAINING1");

            case Minigames.TrainingRemote2:
                return TextLocalization.Get("TITLECARD_TRAINING2");

            case Minigames.TrainingRemote3:
                return TextLocalization.Get("TITLECARD_TRAINING3");

            case Minigames.TrainingRemote4:
                return TextLocalization.Get("TITLECARD_TRAINING4A");

            case Minigames.CrystalCave:
                return TextLocalization.Get("TITLECARD_CAVE");

            case Minigames.LightsaberParts:
                return TextLocalization.Get("TITLECARD_PARTS");

            case Minigames.LightsaberAssembly:
                return TextLocalization.Get("TITLECARD_ASSEMBLY");

            case Minigames.DroidArmy:
                return TextLocalization.Get("TITLECARD_DROIDARMYA");

            case Minigames.Dagobah:
                return TextLocalization.Get("TITLECARD_DAGOBAH");

            case Minigames.Vader:
                return TextLocalization.Get("TITLECARD_VADER");

            case Minigames.Emperor:
                return TextLocalization.Get("TITLECARD_EMPEROR");

            case Minigames.BB8:
                return TextLocalization.Get("TITLECARD_BB8");

			case Minigames.KyloRen:
                return TextLocalization.Get("TITLECARD_KYLOREN");

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Acts on the selected option. Most paths stop the screen fader, close the end screen with a
    /// 0.5 second delay and Invoke the follow-up after the same delay. The NEXT branch chooses
    /// between a plain exit, a difficulty change with the welcome screen, a menu highlight, or the
    /// credits.
    /// </summary>
    public override void TapToSelect()
    {
        switch (m_state)
        {
            case menu_state.REPLAY:
                // Records the played minigame as current so that LoadGame restarts that one.
                GameData.instance.currentMinigame = m_playedMinigame;
                MainScreenController.Instance.ClosingEndOfGame(0.5f);

                if(!m_willLoad)
                    Invoke("ContinueGame", 0.5f);
                else
                    Invoke("LoadGame", 0.5f);

                break;


            case menu_state.NEXT:
                // Moves the main-menu highlight one entry forward, or two after TrainingRemote3.
                MainScreenController.Instance.HighlightNextMenuEntry();
                if (m_playedMinigame == Minigames.TrainingRemote3)
                {
                    MainScreenController.Instance.HighlightNextMenuEntry();
                }

                DifficultySetting difficulty = GameData.instance.GetDifficultySetting();
                Minigames savedProgress = (Minigames)GameData.instance.GetProgressForDifficulty(difficulty);
                // Since && binds tighter than ||, each difficulty is paired only with its own
                // progress value: DroidArmy for Padawan, Dagobah for Jedi Knight, and three
                // entries before Emperor for Jedi Master. The last value comes from arithmetic on
                // the Minigames enum, so it depends on the enum's order.
                bool rankComplete = difficulty == DifficultySetting.Padawan && savedProgress == Minigames.DroidArmy
                                || difficulty == DifficultySetting.JediKnight && savedProgress == Minigames.Dagobah
                                || difficulty == DifficultySetting.JediMaster && savedProgress == Minigames.Emperor - 3;

                switch (difficulty)
                {
                    case DifficultySetting.Padawan:
                        //For demo
                        if (m_playedMinigame == Minigames.Dagobah)
                        {
                            // Finishing Dagobah on Padawan switches straight to Jedi Knight and
                            // returns to the menu with the welcome.
                            MainScreenController.Instance.ChangeDifficulty(DifficultySetting.JediKnight);
                            UIController.Instance.StopScreenFader();
                            MainScreenController.Instance.ClosingEndOfGame(0.5f);
                            Invoke("ExitToMenuWithWelcome", 0.5f);
                        }
                        else if (m_playedMinigame == Minigames.KyloRen)
                        {
                            if(rankComplete)
                            {
                                // Adding 1 to the difficulty relies on the order of the
                                // DifficultySetting enum to reach the next rank.
                                MainScreenController.Instance.ChangeDifficulty(GameData.instance.GetDifficultySetting() + 1);
                                UIController.Instance.StopScreenFader();
                                MainScreenController.Instance.ClosingEndOfGame(0.5f);
                                Invoke("ExitToMenuWithWelcome", 0.5f);
                            }
                            else
                            {
                                // When the rank is not complete, the highlight goes to the entry
                                // after the saved progress, in Minigames enum order.
                                MainScreenController.Instance.HighlightMenu(savedProgress + 1);
                                UIController.Instance.StopScreenFader();
                                MainScreenController.Instance.ClosingEndOfGame(0.5f);
                                Invoke("ExitToMenu", 0.5f);
                            }
                        }
                        else
                        {
                            UIController.Instance.StopScreenFader();
                            MainScreenController.Instance.ClosingEndOfGame(0.5f);
                            Invoke("ExitToMenu", 0.5f);
                        }
                        break;

                    case DifficultySetting.JediKnight:
                        //For demo
                        if (m_playedMinigame == Minigames.Vader)
                        {
                            // Finishing Vader on Jedi Knight switches to Jedi Master and returns
                            // to the menu with the welcome.
                            MainScreenController.Instance.ChangeDifficulty(DifficultySetting.JediMaster);
                            UIController.Instance.StopScreenFader();
                            MainScreenController.Instance.ClosingEndOfGame(0.5f);
                            Invoke("ExitToMenuWithWelcome", 0.5f);
                        }
                        else if (m_playedMinigame == Minigames.KyloRen)
                        {
                            if (rankComplete)
                            {
                                MainScreenController.Instance.ChangeDifficulty(GameData.instance.GetDifficultySetting() + 1);
                                UIController.Instance.StopScreenFader();
                                MainScreenController.Instance.ClosingEndOfGame(0.5f);
                                Invoke("ExitToMenuWithWelcome", 0.5f);
                            }
                            else
                            {
                                MainScreenController.Instance.HighlightMenu(savedProgress + 1);
                                UIController.Instance.StopScreenFader();
                                MainScreenController.Instance.ClosingEndOfGame(0.5f);
                                Invoke("ExitToMenu", 0.5f);
                            }
                        }
                        else
                        {
                            UIController.Instance.StopScreenFader();
                            MainScreenController.Instance.ClosingEndOfGame(0.5f);
                            Invoke("ExitToMenu", 0.5f);
                        }
                        break;

                    case DifficultySetting.JediMaster:
                        //For demo
                        if (m_playedMinigame == Minigames.Emperor)
                        {
                            // Finishing Emperor on Jedi Master closes the screen at once and
                            // starts the credits; the callback given to RollCredits blacks out the
                            // screen and returns to the menu 0.5 seconds later.
                            MainScreenController.Instance.ClosingEndOfGame(0.0f);
                            MainScreenController.Instance.AddCreditsTouchHandler();
                            MainScreenController.Instance.ToggleCreditsCanvas(true);
                            MainScreenController.Instance.RollCredits(() =>
                                {
                                    UIController.Instance.StopScreenFader();
                                    UIController.Instance.SetScreenColor(Color.black);
                                    Invoke("ExitToMenu", 0.5f);
                                });
                        }
                        else if (m_playedMinigame == Minigames.KyloRen)
                        {
                            if (rankComplete)
                            {
                                // Jedi Master has no higher difficulty to switch to, so a
                                // completed rank passes Minigames.None to HighlightMenu instead.
                                MainScreenController.Instance.HighlightMenu(Minigames.None);
                                UIController.Instance.StopScreenFader();
                                MainScreenController.Instance.ClosingEndOfGame(0.5f);
                                Invoke("ExitToMenu", 0.5f);
                            }
                            else
                            {
                                MainScreenController.Instance.HighlightMenu(savedProgress + 1);
                                UIController.Instance.StopScreenFader();
                                MainScreenController.Instance.ClosingEndOfGame(0.5f);
                                Invoke("ExitToMenu", 0.5f);
                            }
                        }
                        else
                        {
                            UIController.Instance.StopScreenFader();
                            MainScreenController.Instance.ClosingEndOfGame(0.5f);
                            Invoke("ExitToMenu", 0.5f);
                        }
                        break;
                    default:
                        break;
                }
                break;

            case menu_state.EXIT:
                UIController.Instance.StopScreenFader();
                MainScreenController.Instance.ClosingEndOfGame(0.5f);
                Invoke("ExitToMenu", 0.5f);
                break;

            case menu_state.THE_FORCE_AWAKENS:
                // Highlights the Emperor entry before returning to the menu.
                MainScreenController.Instance.HighlightMenu(Minigames.Emperor);
                UIController.Instance.StopScreenFader();
                MainScreenController.Instance.ClosingEndOfGame(0.5f);
                Invoke("ExitToMenu", 0.5f);
                break;

            default:
                break;
        }
    }

    public override void SwipeLeft()
    {
        // Adding Count - 1 before the modulo steps back one place without a negative result: with
        // 3 options, index 0 becomes (0 + 2) % 3 = 2. An empty list would divide by zero, but
        // setup always adds at least two options.
        m_currentIndex = (m_currentIndex + (m_availableStates.Count - 1)) % (m_availableStates.Count);
        m_state = (m_availableStates[m_currentIndex]);
        SetMenuDisplay();
    }

    public override void SwipeRight()
    {
        // Steps forward with wrap-around: with 3 options, index 2 becomes (2 + 1) % 3 = 0.
        m_currentIndex = (m_currentIndex + 1) % (m_availableStates.Count);
        m_state = (m_availableStates[m_currentIndex]);
        SetMenuDisplay();
    }

    /// <summary>
    /// Fades the texts to p_textColor over p_time through LerpTextColor. Separately, it tweens the
    /// logo between transparent and FONT_COLOR over p_logoTime, using the range 0 to 1 when
    /// p_fadeInLogo is set and 1 to 0 otherwise.
    /// </summary>
    public void FadeEndOfGameScreen(Color p_textColor, float p_time, bool p_fadeInLogo, float p_logoTime)
    {
        StartCoroutine(LerpTextColor(p_textColor, p_time));

        TweenCustom.Add(this.gameObject, p_fadeInLogo ? 0.0f : 1.0f, p_fadeInLogo ? 1.0f : 0.0f, p_logoTime, (float p_value) =>
         {
             m_jediLogo.color = Color.Lerp(Color.clear, Constants.FONT_COLOR, p_value);
         }, null, false);
    }

    /// <summary>
    /// Must run before the screen takes input. It rebuilds the option list, picks the completion
    /// and NEXT texts, stores the outcome flags and selects the first option.
    /// </summary>
    public void SetupEndGameScreen(Minigames p_playedMinigame, Minigames p_nextMinigame, bool p_won, bool p_willLoad)
    {
        m_instruction.text = TextLocalization.Get("MENU_SWIPE_OPTIONS");
        // The index is reset along with the list so that it always points inside the new list.
        m_currentIndex = 0;

        m_availableStates.Clear();


        if (p_won)
        {
            DifficultySetting difficulty = GameData.instance.GetDifficultySetting();

            if (GameData.instance.unlockedMinigame)
            {
                // A New profile gets the unlock layout only when the played minigame is at or
                // beyond its farthest progress, compared in enum order; any other profile gets it
                // whenever a minigame was unlocked.
                if (GameData.instance.GetPlayerProfile() == PlayerProfile.New && p_playedMinigame >= GameData.instance.GetFarthestProgress()
                || GameData.instance.GetPlayerProfile() != PlayerProfile.New)
                {
                    m_unlockedLabel.text = string.Empty;
                    m_unlockedName.text = string.Empty;

					if (p_playedMinigame == Minigames.TrainingRemote3)
					{
						m_unlockedName.text += string.Empty;
					}

                    // The unlock layout uses the shifted positions for the instruction and menu
                    // texts.
                    m_instruction.rectTransform.anchoredPosition = m_instructionPosUnlocked;
                    m_menu.rectTransform.anchoredPosition = m_menuPosUnlocked;
                }
                else
                {
                    ResetLabels();
                }
            }
            else
            {
                ResetLabels();
            }

            // Progress is cast to Minigames so it can be compared with the played minigame.
            Minigames savedProgress = (Minigames)GameData.instance.GetProgressForDifficulty(difficulty);
            

            switch (difficulty)
            {
                case DifficultySetting.Padawan:
                    //For demo
                    if (p_playedMinigame == Minigames.Dagobah)
                    {
                        // Added before NEXT, so this option is the first one shown.
                        m_availableStates.Add(menu_state.THE_FORCE_AWAKENS);
                        m_completion.text = TextLocalization.Get("RANK_PADAWAN_CAP") + " " + TextLocalization.Get("GAME_TRAININGCOMPLETE");
                        m_menuNextLabel = TextLocalization.Get("MENU_TAPTOADVANCE_JEDIKNIGHT");
                    }
                    else if (p_playedMinigame == Minigames.KyloRen)
                    {
                        // KyloRen with progress at DroidArmy counts as finishing Padawan training,
                        // the same case that rankComplete detects in TapToSelect.
                        if (savedProgress == Minigames.DroidArmy)
                        {
                            m_completion.text = TextLocalization.Get("RANK_PADAWAN_CAP") + " " + TextLocalization.Get("GAME_TRAININGCOMPLETE");
                            m_menuNextLabel = TextLocalization.Get("MENU_TAPTOADVANCE_JEDIKNIGHT");
                        }
                        else
                        {
                            m_completion.text = TextLocalization.Get("GAME_CHALLENGECOMPLETE");
                            m_menuNextLabel = TextLocalization.Get("MENU_TAPTOCONTINUEPADAWANTRAINING");
                        }
                    }
                    else
                    {
                        m_completion.text = TextLocalization.Get("GAME_CHALLENGECOMPLETE");
                        m_menuNextLabel = TextLocalization.Get("MENU_TAPTOADVANCE");
                    }
                    
                    break;

                case DifficultySetting.JediKnight:
                    if (p_playedMinigame == Minigames.Vader)
                    {
                        m_availableStates.Add(menu_state.THE_FORCE_AWAKENS);
                        m_completion.text = TextLocalization.Get("RANK_JEDI_CAP") + " " + TextLocalization.Get("GAME_TRAININGCOMPLETE");
                        m_menuNextLabel = TextLocalization.Get("MENU_TAPTOADVANCE_JEDIMASTER");
                    }
                    else if (p_playedMinigame == Minigames.KyloRen)
                    {
                        if (savedProgress == Minigames.Dagobah)
                        {
                            m_completion.text = TextLocalization.Get("RANK_JEDI_CAP") + " " + TextLocalization.Get("GAME_TRAININGCOMPLETE");
                            m_menuNextLabel = TextLocalization.Get("MENU_TAPTOADVANCE_JEDIMASTER");
                        }
                        else
                        {
                            m_completion.text = TextLocalization.Get("GAME_CHALLENGECOMPLETE");
                            m_menuNextLabel = TextLocalization.Get("MENU_TAPTOCONTINUEJEDIKNIGHTTRAINING");
                        }
                    }
                    else
                    {
                        m_completion.text = TextLocalization.Get("GAME_CHALLENGECOMPLETE");
                        m_menuNextLabel = TextLocalization.Get("MENU_TAPTOADVANCE");
                    }


                    break;

                case DifficultySetting.JediMaster:

                    // Two entries before Emperor in Minigames enum order.
                    Minigames secondToLast = Minigames.Emperor - 2;

                    //For demo
                    if (p_playedMinigame == secondToLast)
                    {
                        m_completion.text = TextLocalization.Get("RANK_MASTER_CAP") + " " + TextLocalization.Get("GAME_TRAININGCOMPLETE");
                        m_menuNextLabel = TextLocalization.Get("MENU_TAPTOCONTINUE");
                    }
                    else if (p_playedMinigame == Minigames.KyloRen && savedProgress == secondToLast - 1)
                    {
                        m_completion.text = TextLocalization.Get("RANK_MASTER_CAP") + " " + TextLocalization.Get("GAME_TRAININGCOMPLETE");
                        m_menuNextLabel = TextLocalization.Get("MENU_TAPTOCONTINUEJEDIMASTERTRAINING");
                    }
                    else
                    {
                        m_completion.text = TextLocalization.Get("GAME_CHALLENGECOMPLETE");
                        m_menuNextLabel = TextLocalization.Get("MENU_TAPTOADVANCE");
                    }
                    break;
            }

            // Every win appends NEXT, REPLAY and EXIT in this order, so NEXT is shown first unless
            // THE_FORCE_AWAKENS was added before it.
            m_availableStates.Add(menu_state.NEXT);
            m_availableStates.Add(menu_state.REPLAY);
            m_availableStates.Add(menu_state.EXIT);
        }
        else
        {
            // A loss offers only REPLAY and EXIT, with REPLAY first; m_menuNextLabel is left
            // unchanged because NEXT is absent.
            m_completion.text = TextLocalization.Get("GAME_CHALLENGEFAILED");
            ResetLabels();

            m_availableStates.Add(menu_state.REPLAY);
            m_availableStates.Add(menu_state.EXIT);
        }
        // SetMenuDisplay below reads m_won and m_playedMinigame, so these must be stored before it
        // runs.
        m_won = p_won;
        m_willLoad = p_willLoad;
        m_playedMinigame = p_playedMinigame;
        m_nextMinigame = p_nextMinigame;

        //Start at the begining of the list of availablesates
        m_state = (m_availableStates[0]);
        SetMenuDisplay();
    }
}
