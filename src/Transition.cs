/*
 * Swaps one Page for another over time as a container placed on a transition stage. The base
 * Update adds elapsed time to _progress, so a transition lasts about one second, and it sets the
 * container alpha through NMMath.C_curve. Subclasses decide when the new page is added and
 * started, when the old page is destroyed and removed, and when Begin is called and done is set.
 * The owner keeps calling Update until done turns true, then removes the transition. Start is
 * called on the new page when it is added, and Begin when the transition finishes.
 */
using UnityEngine;

public class Transition : FContainer
{
    protected float _progress = 0;
    
    protected bool _done = false;
    
    protected Page _fromPage = null;
    protected Page _toPage = null;
    
    protected FStage _addToStage = null;
    
    public Transition(Page fromPage, Page toPage)
    {
        _fromPage = fromPage;
        _toPage = toPage;
        
        // This stage receives the new page. Futile.stage is the default unless addToStage is
        // assigned after construction.
        _addToStage = Futile.stage;
    }
    
    public virtual void Update(float time)
    {
        // Progress is not clamped here and keeps rising past 1 if Update is still called.
        _progress += 1.0f * time;
        
        alpha = Mathf.Lerp(0,1,NMMath.C_curve(_progress));
    }
    
    public float progress
    {
        get
        {
            return _progress;
        }
        set
        {
            _progress = value;
        }
    }
    
    public Page pageFrom
    {
        get
        {
            return _fromPage;
        }
    }
    
    public FStage addToStage
    {
        get
        {
            return _addToStage;
        }
        set
        {
            _addToStage = value;
        }
    }
    
    public bool done
    {
        get
        {
            return _done;
        }
    }
}

public class TransitionSlide : Transition
{
    protected float _fromPageStartY;
    protected float _fromPageEndY;
    
    protected float _toPageStartY;
    protected float _toPageEndY;

    protected TransitionSlide(Page fromPage, Page toPage) : base(fromPage, toPage)
    {
    }
    
    public override void Update(float time)
    {
        base.Update(time);
        
        // Both pages move on the same in-out sine ease. fromPage may be null, in which case only
        // the new page moves.
        if(_progress < 1)
        {
            if(_fromPage != null)
                _fromPage.y = NMMath.Lerp_clamp_ease(_fromPageStartY, _fromPageEndY, _progress, EaseMethods.easeMethodInOutSine);
            
            _toPage.y = NMMath.Lerp_clamp_ease(_toPageStartY, _toPageEndY, _progress, EaseMethods.easeMethodInOutSine);
        }
        else
        {
            _toPage.y = _toPageEndY;
            
            // Once progress reaches 1, the new page is snapped to its resting y, Begin is called,
            // and the old page is destroyed in the block below.
            _toPage.Begin();
                
            _done = true;
        }
        
        if(_done)
        {    
            // Get rid of the page we transitioned away from.
            if(_fromPage != null)
            {
                _fromPage.Destroy();
                _fromPage.RemoveFromContainer();
                
                _fromPage = null;
            }
        }
    }
}

public class TransitionSlideUp : TransitionSlide
{    
    public TransitionSlideUp(Page fromPage, Page toPage, bool moveNewPageToBottom = false) : base(fromPage, toPage)
    { 
        // The page is added inside the constructor, so slide transitions always use the stage set
        // in the base constructor, and a later addToStage assignment has no effect on them.
        _addToStage.AddChild(_toPage);
        _addToStage.HandleFacetsChanged();
        
        // Prepare the page for a slide-in.
        if(moveNewPageToBottom) _toPage.MoveToBack();
        _toPage.Start();
        
        _fromPageStartY = fromPage.y;
        // Example: with a 640-high screen, an old page whose bottomY is -320 and a new page whose
        // topY is 320, the old page ends at 640 and the new page starts at -640.
        _fromPageEndY = Futile.screen.height + (-Futile.screen.halfHeight - _fromPage.bottomY) + (_toPage.topY - Futile.screen.halfHeight);
        _toPageStartY = -_fromPageEndY;
        _toPageEndY = toPage.y;
        
        _toPage.y = _toPageStartY;
    }
}

public class TransitionSlideDown : TransitionSlide
{    
    public TransitionSlideDown(Page fromPage, Page toPage, bool moveNewPageToBottom = false) : base(fromPage, toPage)
    {
        _addToStage.AddChild(_toPage);
        _addToStage.HandleFacetsChanged();
        
        // Prepare the page for a slide-in.
        if(moveNewPageToBottom) _toPage.MoveToBack();
        _toPage.Start();
        
        _fromPageStartY = fromPage.y;
        // Mirror of the slide up. With the same example numbers, the old page ends at -640 and the
        // new page starts at 640.
        _fromPageEndY = -Futile.screen.height - (-Futile.screen.halfHeight - _toPage.bottomY) - (_fromPage.topY - Futile.screen.halfHeight);
        _toPageStartY = -_fromPageEndY;
        _toPageEndY = toPage.y;
        
        _toPage.y = _toPageStartY;
    }
}

public class TransitionCrossFade : Transition
{    
    private FSprite _overlay;

    public TransitionCrossFade(Page fromPage, Page toPage, Color color) : base(fromPage, toPage)
    {
        _overlay = new FSprite(Futile.whiteElement);
        _overlay.color = color;
        _overlay.alpha = 0;
        _overlay.width = Futile.screen.width;
        _overlay.height = Futile.screen.height;
        
        AddChild(_overlay);
    }
    
    public override void Update(float time)
    {
        // Progress is saved before base.Update so the 0.5 crossing is detected on exactly one
        // frame. For example, 0.48 plus 0.03 gives 0.51 and triggers the swap.
        float progress = _progress;
        
        base.Update(time);
        
        if(progress < 0.5 && _progress >= 0.5)
        {    
            if(_fromPage != null)
            {
                // Get rid of the page we transitioned away from.
                _fromPage.Destroy();
                _fromPage.RemoveFromContainer();
                _fromPage = null;
            }
            
            // The new page is added and started at the midpoint, when the overlay is near its
            // peak.
            _addToStage.AddChild(_toPage);
            _toPage.Start();
        }
        
        if(_progress >= 1)
        {
            _toPage.Begin();

            _done = true;
        }
        
        // The overlay alpha follows the same curve as the container alpha that base.Update sets.
        _overlay.alpha = Mathf.Lerp(0,1,NMMath.C_curve(_progress));
    }
}

public class TransitionInstant : Transition
{
    public TransitionInstant(Page fromPage, Page toPage) : base(fromPage, toPage)
    {
    }
    
    public override void Update(float time)
    {
        if(_fromPage != null)
        {
            // Get rid of the page we transitioned away from.
            _fromPage.Destroy();
            _fromPage.RemoveFromContainer();
            
            _fromPage = null;
        }
    
        // Everything happens on the first Update: the old page goes, the new one is added, Start
        // and Begin run, and done is set.
        _addToStage.AddChild(_toPage);
        
        _toPage.Start();
        
        _toPage.Begin();
        
        _done = true;
    }
}
