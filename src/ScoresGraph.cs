/*
 * Draws a bar chart of Stats.instance.recentScores as Futile sprites inside a spacer, with an
 * interactive score popup. The constructor finds the highest score, rounds it up to a multiple of
 * 20 and draws one shaded band per 20 points. It then draws one bar per score until the first
 * zero, adds a medal where the score maps to a rank, and finishes with the axes, a top label and a
 * hidden popup. Once on stage, the touch handlers store the finger position relative to the
 * graph's bottom-left corner. Each frame, Update fades the popup toward that point and refreshes
 * its text for the bar under the finger.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ScoresGraph : FSpacer, FCapturedTouchableInterface, FSingleTouchableInterface
{
    /// <summary>
    /// Thickness of the baseline and the vertical axis.
    /// </summary>
    private static float lineWidth = 2.0f;
    
    private float _barWidth = 0;
    
    /// <summary>
    /// Update only checks whether this list has any entries, so a graph with no bars never shows
    /// the popup.
    /// </summary>
    private List<FSprite> _bars = new List<FSprite>();
    
    private bool _touched = false;
    private Vector2 _touchPos = Vector2.zero;
    
    private FSpacer _scorePopup = null;
    private FLabelShadow _scoreLabel = null;
    private FSliceSprite _scoreBackground = null;
    private int _currentScore = -1;
    
    // Generates a histogram that displays the last 56 days scores.  Each bar represents a days average score.
    // To accomplish this, we denote the yMax value by the highest scoring day, so that the furthest a data bar
    // can be from the baseline is where the base represents an average score of 0 and the top of the graph represents
    // a score of yMax, in this case, the highest score achieved.
    public ScoresGraph(float graphWidth, float graphHeight) : base(FSpacerType.Horizontal, false)
    {
        autoUpdate = false;
        
        width = graphWidth;
        height = graphHeight;
        
        float yMax = 0;
     
        float yAverage = 0;
        int daysPlayed = 0;
        
        // recentScoreIdx sets how many bar slots the width is divided into.
        int days = Stats.instance.recentScoreIdx;
        
        // Scans every stored score. yMax takes the largest one, and the running sum and count
        // include only positive scores.
        for(int i = 0; i < Stats.instance.recentScores.Length; ++i)
        {
            if(Stats.instance.recentScores[i] > yMax)
                yMax = Stats.instance.recentScores[i];
            
            if(Stats.instance.recentScores[i] > 0)
            {
                yAverage += Stats.instance.recentScores[i];
             
                ++daysPlayed;
            }
        } 
        
        yAverage /= daysPlayed;
        
        // If there's no game-history, make up some game-history so we can create a placeholder graph.
        if(days == 0)
        {    
            // With no history, one slot and a maximum of 20 give a single empty band, so the frame
            // still draws.
            days = 1;
            yMax = 20;
            yAverage = 20;
        }
        
        // Slot width is whole units, and the graph width shrinks to fit. For example, 200 wide
        // with 3 days gives 66 per slot and a width of 198.
        _barWidth = Mathf.Floor(width / days);
        width = _barWidth * days;
        
        float minX = -width * 0.5f;
        float minY = -height * 0.5f;
        
        // Rounds the scale up to whole bands of 20. A maximum of 53 gives 3 bands, so yMax becomes
        // 60 and the top label reads 60.
        int nHorizontal = (int)Mathf.Ceil(yMax / 20);
        
        yMax = 20 * nHorizontal;
        
        float lineHeight = height / nHorizontal;
        
        for(int i = 0; i < nHorizontal; ++i)
        {
            FSprite lineBackground = new FSprite("Blank");
            lineBackground.width = width;
            lineBackground.height = lineHeight;
            
            lineBackground.x = 0;
            lineBackground.y = minY + i * lineHeight + lineHeight * 0.5f;
            
            lineBackground.color = Color.black;
            
            // Bands alternate between alpha 0.1 and 0.15, starting at the bottom.
            lineBackground.alpha = i % 2 == 0 ? 0.1f : 0.15f;
            
            AddChild(lineBackground);
        }
         
        if(Stats.instance.recentScoreIdx > 0)
        {
            for(int i = 0; i < Stats.instance.recentScores.Length; ++i)
            {
                uint score = Stats.instance.recentScores[i];

                // Drawing stops at the first score of zero, so bars are drawn only for the
                // unbroken run of scores from index 0.
                if(score <= 0)
                    break;
                
                // The bar height as a fraction of the graph height, between 0 and 1.
                float heightFraction = score / yMax;
                
                FSprite bar = new FSprite("Blank");
                bar.color = Defines.COLOR_STATS_DARK;
                // Each bar is 2 narrower than its slot and shifted 1 unit right. It stands 2 above
                // the baseline and is at least 1 high.
                bar.width = _barWidth - 2;
                bar.height = (int)(height * heightFraction - 4);
                bar.height = Math.Max(1f, bar.height);
                bar.x = minX + i * _barWidth + _barWidth * 0.5f + 1;
                bar.y = minY + bar.height * 0.5f + 2;
                
                AddChild(bar);
                
                _bars.Add(bar);
                
                // A negative rank means no medal is drawn for this score.
                int rank = Stats.instance.DetermineRankFromScore(score);
                
                if(rank >= 0)
                {
                    Medal medal = new Medal(rank, Rank_States.Cleared);
                    
                    medal.scale = 0.5f;
                    
                    medal.x = bar.x;
                    // The medal, at half scale, sits inside the top of the bar, one GUI_SPACING
                    // below the bar's top edge.
                    medal.y = bar.y + bar.height * 0.5f - medal.height * medal.scale * 0.5f - Defines.GUI_SPACING;
                    
                    // If the bar is too short and the medal's bottom would fall below the bar's
                    // bottom, the medal is moved up so it rests one GUI_SPACING above the bar's
                    // base.
                    if(medal.y - medal.height * medal.scale * 0.5f < bar.y - bar.height * 0.5f)
                        medal.y = (bar.y - bar.height * 0.5f) + medal.height * medal.scale * 0.5f + Defines.GUI_SPACING;
                    
                    AddChild(medal);
                }
            }
        }
        
        FSprite baseLine = new FSprite("Blank");
        baseLine.color = Defines.COLOR_STATS_LIGHT;
        baseLine.width = width + lineWidth;
        baseLine.height = lineWidth;
        // The baseline is one lineWidth wider than the graph and shifted half of it left, so it
        // reaches under the vertical axis.
        baseLine.x = -lineWidth * 0.5f;
        baseLine.y = -height * 0.5f;
        
        AddChild(baseLine);
        
        FSprite verticalLine = new FSprite("Blank");
        verticalLine.color = Defines.COLOR_STATS_LIGHT;
        verticalLine.width = lineWidth;
        verticalLine.height = height;
        verticalLine.x = -width * 0.5f;
        
        AddChild(verticalLine);
        
        // Shows the rounded yMax, the value at the top of the graph, in the top-left corner.
        FLabel yMaxLabel = new FLabel("Font", yMax.ToString("#,##0"));
        yMaxLabel.alpha = 0.5f;
        yMaxLabel.color = Defines.TEXT_COLOR;
        yMaxLabel.anchorX = 0;
        yMaxLabel.anchorY = 1;
        yMaxLabel.x = minX + Defines.GUI_SPACING;
        yMaxLabel.y = height * 0.5f;
        
        AddChild(yMaxLabel);
        
        _scorePopup = new FSpacer(FSpacerType.Horizontal, false);
            
        // The placeholder text only sizes the background at first; UpdateScorePopup replaces the
        // text and resizes the background.
        _scoreLabel = new FLabelShadow("Font", "1000");
        _scoreLabel.color = Color.white;
        _scorePopup.AddChild(_scoreLabel);
        
        _scoreBackground = new FSliceSprite("Shadow", _scoreLabel.textRect.width, _scoreLabel.textRect.height, 10, 10, 10, 10);
        _scoreBackground.color = Color.black;
        _scoreBackground.alpha = 0.3f;
        _scorePopup.AddStaticChild(_scoreBackground);
        // Moves the background behind the label so the text draws on top.
        _scoreBackground.MoveToBack();
        
        AddChild(_scorePopup);
    }
    
    public override void HandleAddedToStage()
    {        
        // Touch input and the per-frame Update are active only while the graph is on a stage, and
        // HandleRemovedFromStage undoes both.
        EnableSingleTouch();
        
        ListenForUpdate(Update);
    
        base.HandleAddedToStage();
    }
    
    public override void HandleRemovedFromStage ()
    {
        DisableSingleTouch ();
        
        RemoveListenForUpdate();
        
        base.HandleRemovedFromStage();
    }
    
    private void UpdateScorePopup(int idx)
    {
        // Indices outside 0 to recentScoreIdx - 1 leave the popup's previous text and size
        // unchanged.
        if(idx >= 0 && idx < Stats.instance.recentScoreIdx)
        {
            _scoreLabel.text = Stats.instance.recentScores[idx].ToString("#,##0");
            _scoreLabel.y = 2;
            _scoreBackground.width = _scoreLabel.textRect.width + Defines.GUI_SPACING * 4;
            _scoreBackground.height = _scoreLabel.textRect.height + Defines.GUI_SPACING * 2;
        }
    }
    
    public void Update()
    {
        if(_touched && _bars.Count > 0)
        {
            // _touchPos is measured from the graph's bottom-left corner; see the touch handlers.
            if(_touchPos.x > bounds.xMin && _touchPos.x < bounds.xMax &&
                _touchPos.y > bounds.yMin && _touchPos.y < bounds.yMax)
            {
                // Calls NMMath.Merge toward full opacity with a factor of 10 times the smoothed
                // frame time, so the fade follows real time rather than frame count.
                _scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 1, 10 * JumpCarMain.time);
                
                // Subtracting half the width and height converts back to the graph's center-based
                // coordinates, and the popup is drawn 50 units above the finger.
                _scorePopup.x = _touchPos.x - width * 0.5f;
                _scorePopup.y = _touchPos.y - height * 0.5f + 50;
                
                // Picks the bar slot under the finger. For example, x = 125 with 50-wide slots
                // gives index 2.
                int idx = (int)(_touchPos.x / _barWidth);
                
                if(idx != _currentScore)
                    UpdateScorePopup(idx);
            }
            else
            {
                _scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 0, 10 * JumpCarMain.time);
            }
        }
        else
        {
            _scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 0, 10 * JumpCarMain.time);
        }
    }
    
    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // The position is turned into local coordinates and shifted by half the bounds, so (0, 0)
        // is the graph's bottom-left corner.
        _touchPos = GlobalToLocal(touch.position);
        
        _touchPos.x += bounds.width * 0.5f;
        _touchPos.y += bounds.height * 0.5f;
        
        _touched = true;
        
        // Returning true accepts the touch, so later moved and ended events come to this graph.
        return true;
    }
    
    public void HandleSingleTouchMoved(FTouch touch)
    {
        _touchPos = GlobalToLocal(touch.position);
        
        _touchPos.x += bounds.width * 0.5f;
        _touchPos.y += bounds.height * 0.5f;
    }
    
    public void HandleSingleTouchEnded(FTouch touch)
    {
        _touched = false;
    }
    
    public void HandleSingleTouchCanceled(FTouch touch)
    {
        HandleSingleTouchEnded(touch);
    }
}
