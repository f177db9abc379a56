/*
 * Builds and runs the statistics dialog: a row of medals with count banners, a recent-scores
 * graph, label and value lines for completion and score totals, an optional share button, and a
 * corner close button. Values are read from Stats and LocalAchievements while the constructor
 * builds the layout, so the dialog shows a snapshot taken when it is created. Button listening is
 * switched on and off through StartListening and StopListening. This happens when the dialog
 * enters or leaves the stage, and again around the achievements dialog opened from the info
 * button. During a share, HandleUpdate pumps SocialManager every frame and restores the faded
 * buttons once it reports Idle.
 */
using UnityEngine;

public class DialogStats : Dialog
{
    FSliceSprite _dialog;

    FButtonScale _buttonClose;
    FButtonScale _buttonShare;
    FButtonScale _buttonInfo;

    /// <summary>
    /// True from a share press until SocialManager returns to Idle; it blocks Escape and drives the
    /// per-frame pump in HandleUpdate.
    /// </summary>
    bool _sharing;
    
    FLabel _labelRankGlobal;
    FLabel _labelRankFriends;

    bool _rankUpdateNeeded;
    float _rankUpdateTimer;
    
    /// <summary>
    /// Non-null while the achievements dialog is open, during which Escape is ignored by this
    /// dialog.
    /// </summary>
    Dialog _achievementDialog;

    public DialogStats() : base("DialogStats")
    {
        _darkenBackground = true;
        _darkenColor = Defines.DIALOG_DARKEN_COLOR;

        FSpacer mainSpacer = new FSpacer(FSpacerType.Vertical);
        mainSpacer.spacing = Defines.GUI_SPACING;
        mainSpacer.marginTop = Defines.GUI_SPACING * 4.0f;
        mainSpacer.marginBottom = Defines.GUI_SPACING * 4.0f;
        mainSpacer.marginLeft = Defines.GUI_SPACING * 3.0f;
        mainSpacer.marginRight = Defines.GUI_SPACING * 3.0f;
        AddChild(mainSpacer);

        float titleMaxWidth = Futile.screen.width - Defines.GUI_SPACING * 8.0f;

        // Header
        FLabelShadow labelHeader = Effects.CreateHeader(TextManager.GetInstance().GetText("STATS"));
        mainSpacer.AddChild(labelHeader);

        // Medals
        FSpacer medalsSpacer = new FSpacer(FSpacerType.Horizontal);
        medalsSpacer.spacing = Defines.GUI_SPACING * 2.0f;
        // All medals are added before the single UpdatePositions call after the loop.
        medalsSpacer.autoUpdate = false;
    	
        bool medalsWithBannersAreVisible = false;
    	
        for (int i = 0; i < Ranks.NrOfRanks; i++)
        {
            // For each rank index, the medal is built from its rank state, and a non-zero
            // collected count adds a banner showing that count.
            int rankState = Stats.instance.DetermineRankState(i);
            Medal medal = new Medal(i, rankState);
            uint amount = Stats.instance.medalsCollected[i];
            if (amount > 0)
            {
                medal.AddBanner(amount, rankState);
                // Remembered so a gap is added below the row only when at least one banner is
                // shown.
                medalsWithBannersAreVisible = true;
            }
        	
            // A medal sparkles once its count reaches the Cleared threshold.
            if (amount >= Medal.rankStatesValues[Rank_States.Cleared])
            {
                medal.Sparkle();
            }
        	
            medalsSpacer.AddChild(medal);
        }
        medalsSpacer.UpdatePositions();
        // The whole row is fitted against titleMaxWidth after layout, however many ranks there
        // are.
        Effects.ScaleToFitWidth(medalsSpacer, titleMaxWidth);
        mainSpacer.AddChild(medalsSpacer);

        if (medalsWithBannersAreVisible == true)
        {
            FSprite medalSpacer = new FSprite("Blank");
            medalSpacer.alpha = 0.0f;
            // The gap's height is half the banner image's source height.
            medalSpacer.height = Futile.atlasManager.GetElementWithName("Medal_Banner").sourceRect.height * 0.5f;
            mainSpacer.AddChild(medalSpacer);
        }
        // Recent Scores Spacer
        FSpacer recentScoresSpacer = new FSpacer(FSpacerType.Vertical);
        recentScoresSpacer.spacing = Defines.GUI_SPACING * 2.0f;
        recentScoresSpacer.marginTop = Defines.GUI_SPACING;
        recentScoresSpacer.marginBottom = Defines.GUI_SPACING;
        FLabel labelRecentScores = new FLabel("Font", TextManager.GetInstance().GetText("STATS_RECENT_SCORES"));
        labelRecentScores.color = Defines.TEXT_COLOR;
        recentScoresSpacer.AddChild(labelRecentScores);
        // The graph gets the full content width and a height of 75.
        ScoresGraph scoresGraph = new ScoresGraph(titleMaxWidth, 75.0f);
        recentScoresSpacer.AddChild(scoresGraph);
        recentScoresSpacer.UpdatePositions();
        mainSpacer.AddChild(recentScoresSpacer);

        // Lines
        FSpacer linesSpacer = new FSpacer(FSpacerType.Vertical);
        // CompletionButton
        _buttonInfo = new FButtonScale("Button_Info", 10);
        // The info button is created here because its width is needed when the completion line is
        // laid out.
        _buttonInfo.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
        // N1 gives one decimal, e.g. 87.456 becomes 87.5, and a percent sign is appended;
        // separators follow the current culture.
        float completion = LocalAchievements.instance.CalcCompletion();
        // Only the completion line carries the info button, placed just after its title.
        AddLineToSpacer(linesSpacer, TextManager.GetInstance().GetText("STATS_GAME_COMPLETION"), completion.ToString("N1") + "%", titleMaxWidth, _buttonInfo);

        // BestScore
        AddLineToSpacer(linesSpacer, TextManager.GetInstance().GetText("STATS_BEST_SCORE"), Stats.instance.scoreRecord.ToString("#,##0"), titleMaxWidth);

        // Todays best
        AddLineToSpacer(linesSpacer, TextManager.GetInstance().GetText("STATS_TODAYS_BEST"), Stats.instance.scoreDailyRecord.ToString("#,##0"), titleMaxWidth);

        // Session best
        AddLineToSpacer(linesSpacer, TextManager.GetInstance().GetText("STATS_SESSION_BEST"), Stats.instance.scoreSessionRecord.ToString("#,##0"), titleMaxWidth);
        // Average score
        AddLineToSpacer(linesSpacer, TextManager.GetInstance().GetText("STATS_AVERAGE_SCORE"), Stats.instance.scoreAverage.ToString("#,##0"), titleMaxWidth);

        // Overall Score
        AddLineToSpacer(linesSpacer, TextManager.GetInstance().GetText("STATS_TOTAL_SCORE"), Stats.instance.scoreTotal.ToString("#,##0"), titleMaxWidth);

        // Total Jumps
        AddLineToSpacer(linesSpacer, TextManager.GetInstance().GetText("STATS_TOTAL_JUMPS"), Stats.instance.jumpsTotal.ToString("#,##0"), titleMaxWidth);

        // GamesPlayed
        AddLineToSpacer(linesSpacer, TextManager.GetInstance().GetText("STATS_GAMES_PLAYED"), Stats.instance.gamesPlayed.ToString("#,##0"), titleMaxWidth);

        // The score lines use #,##0, which groups thousands and still shows a digit for zero:
        // 1234567 shows as 1,234,567 and 0 as 0.
        linesSpacer.UpdatePositions();
        mainSpacer.AddChild(linesSpacer);

        // The gap and share button exist only when social features are available, so _buttonShare
        // stays null otherwise.
        if (SocialManager.instance.areSocialFeaturesAvailable == true)
        {
            FSprite lineSprite = new FSprite("Blank");
            lineSprite.height = 2.0f;
            // Invisible sprite 2 units high, used as a gap above the share button.
            lineSprite.alpha = 0.0f;
            mainSpacer.AddChild(lineSprite);
            
            // Share
            _buttonShare = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("SHARE"));
            mainSpacer.AddChild(_buttonShare);
        }
        
        mainSpacer.UpdatePositions();
        
        // The background takes the full content size measured by the preceding UpdatePositions.
        _dialog = new FSliceSprite("Dialog", mainSpacer.width, mainSpacer.height, 20, 20, 20, 20);
        AddChild(_dialog);

        _dialog.MoveToBack();

        FitToScreen(mainSpacer.height);

        // The close button is created after the background so it can be placed from the
        // background's size. It is added as a static child once that size is fixed.
        _buttonClose = new FButtonScale("Button_Close", 10);
        _buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
        _buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3.0f);
        _buttonClose.data = "Close";
        _buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width * 0.75f;
        _buttonClose.y = _dialog.height * 0.5f - _buttonClose.sprite.height * 0.75f;
        mainSpacer.AddStaticChild(_buttonClose);

        float headerWidth = _dialog.width - (_buttonClose.sprite.width * 2.0f) - _buttonClose.sprite.width * 0.75f;
        headerWidth /= 2.0f;
        if (labelHeader.width > headerWidth)
        {
            labelHeader.scaleX = (headerWidth / labelHeader.width) * 2.0f;
        }
    }

    /// <summary>
    /// Listening is tied to stage presence; the same pair is also used around the achievements
    /// dialog.
    /// </summary>
    public override void HandleAddedToStage()
    {
        StartListening();
        base.HandleAddedToStage();
    }
    
    public override void HandleRemovedFromStage()
    {
        StopListening();
        base.HandleRemovedFromStage();
    }

    /// <summary>
    /// The share button is optional and null-checked, while close and info always exist after
    /// construction.
    /// </summary>
    void StartListening()
    {
        if (_buttonShare != null)
        {
            _buttonShare.SignalRelease += HandleButtonRelease;
        }
        _buttonClose.SignalRelease += HandleButtonRelease;
        _buttonInfo.SignalRelease += HandleButtonRelease;
    }

    void StopListening()
    {
        if (_buttonShare != null)
        {
            _buttonShare.SignalRelease -= HandleButtonRelease;
        }
        _buttonClose.SignalRelease -= HandleButtonRelease;
        _buttonInfo.SignalRelease -= HandleButtonRelease;
    }

    // Serves as a helper to create a nice looking line with a title on the left and a number on the right
    FLabel AddLineToSpacer(FSpacer spacer, string left, string right, float lineWidth, FButtonScale button = null)
    {
        // The title is anchored at its left edge and the value at its right edge. Placing them at
        // minus and plus half of lineWidth pins them to the two sides of the line.
        FLabel leftLabel = new FLabel("Font", left);
        leftLabel.color = Defines.TEXT_COLOR;
        leftLabel.anchorX = 0.0f;
        FLabel rightLabel = new FLabel("Font", right);
        rightLabel.color = Defines.TEXT_COLOR;
        rightLabel.anchorX = 1.0f;
        float btnWidth = 0.0f;
        if (button != null)
        {
            btnWidth = button.sprite.width;
        }
        FSpacer lineSpacer = new FSpacer(FSpacerType.Vertical);
        // If title, value and optional button do not fit side by side, the value drops below the
        // title. E.g. a width of 280 with a title of 180, a value of 90 and a button of 20 gives
        // 290, so two rows are used.
        if (leftLabel.textRect.width + rightLabel.textRect.width + btnWidth > lineWidth)
        {
            lineSpacer.autoUpdate = false;
            Effects.ScaleToFitWidth(leftLabel, lineWidth);
            leftLabel.x = -lineWidth * 0.5f;
            // The title sits half its height above the centre and the value half its height below,
            // so the pair stacks around y = 0 and the line height is the two heights added.
            leftLabel.y = leftLabel.textRect.height * 0.5f;
            lineSpacer.AddChild(leftLabel);
            Effects.ScaleToFitWidth(rightLabel, lineWidth);
            rightLabel.x = lineWidth * 0.5f;
            rightLabel.y = -rightLabel.textRect.height * 0.5f;
            lineSpacer.AddChild(rightLabel);
            lineSpacer.width = lineWidth;
            lineSpacer.height = leftLabel.textRect.height + rightLabel.textRect.height;
            spacer.AddChild(lineSpacer);
        }
        else
        {
            // When everything fits, the vertical spacer is replaced by a one-row horizontal one
            // whose height is the title's height.
            lineSpacer = new FSpacer(FSpacerType.Horizontal);
            lineSpacer.autoUpdate = false;
            leftLabel.x = -lineWidth * 0.5f;
            lineSpacer.AddChild(leftLabel);
            rightLabel.x = lineWidth * 0.5f;
            lineSpacer.AddChild(rightLabel);
            lineSpacer.width = lineWidth;
            lineSpacer.height = leftLabel.textRect.height;
            spacer.AddChild(lineSpacer);
        }

        if (button != null)
        {
            // The button sits just past the end of the title text at the title's height and is
            // added as a static child of the line.
            button.x = leftLabel.x + leftLabel.textRect.width + button.sprite.width * 0.5f;
            button.y = leftLabel.y;
            lineSpacer.AddStaticChild(button);
        }

        return rightLabel;
    }

    void HandleButtonRelease(FButton button)
    {
        if (button == _buttonClose)
        {
            Hide();

            _lastPressedButtonData = button.data;

            if (_buttonClose != null)
            {
                _buttonClose.SignalRelease -= HandleButtonRelease;
            }
        }
        else if (button == _buttonInfo)
        {
            // This dialog stops reacting to its own buttons while the achievements dialog is open.
            // Listening resumes in the closed handler before that dialog is removed.
            StopListening();
            
            _achievementDialog = new DialogAchievements();
            _achievementDialog.Show();
            _achievementDialog.DialogClosed += (Dialog dialog) =>
            {
                StartListening();
                dialog.RemoveFromContainer();
                _achievementDialog = null;
            };
            
            AddChild(_achievementDialog);
        }
        else if (button == _buttonShare)
        {
            string scoreShareText = TextManager.GetInstance().GetText("SHARE_TEXT_STATS");
            // Set before the fades and the share call; HandleUpdate clears it when SocialManager
            // reaches Idle.
            _sharing = true;
            // The info and close buttons fade out during sharing and fade back in once
            // SocialManager is back to Idle.
            Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 0));
            Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 0));
            Stats.instance.skipNextSessionReset = true;
            SocialManager.instance.Share(scoreShareText);
        }
    }

    public override void HandleUpdate()
    {
        // Escape closes only when no share is running and the achievements dialog is closed.
        if (Input.GetKeyUp(KeyCode.Escape) == true &&
            _sharing == false &&
            _achievementDialog == null)
        {
            HandleButtonRelease(_buttonClose);
        }

        if (_sharing == true)
        {
            // While sharing, this dialog drives SocialManager.Update each frame until its state is
            // back to Idle.
            SocialManager.instance.Update(JumpCarMain.time);
            if (SocialManager.instance.state == SocialManagerStates.Idle)
            {
                _sharing = false;
                Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 1));
                Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 1));
            }
        }

        if (_rankUpdateNeeded == true)
        {
            _rankUpdateTimer -= JumpCarMain.time;
            if (_rankUpdateTimer <= 0.0f)
            {
                if (ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Done)
                {
                    _labelRankGlobal.text = ScoresAndAchievementsManager.instance.globalRank.ToString("#,##0");
                    _labelRankFriends.text = ScoresAndAchievementsManager.instance.friendRank.ToString("#,##0");
                    _rankUpdateNeeded = false;
                }
                // Try again after a while
                _rankUpdateTimer = 0.25f;
            }
        }

        base.HandleUpdate();
    }
}
