/*
 * Shows a shadowed label, "+1" by default, that drifts upward and cycles its hue through four
 * states: Appearing (an elastic scale-in over 1 s), Floating (lifeTime seconds), Disappearing (a
 * fade and shrink over 0.25 s) and Done. Update moves the state forward each frame, Kill shortens
 * or skips the floating stage, and Reset prepares the label for another use.
 */
using UnityEngine;

public class Floater: FLabelShadow
{
    FloaterStates _state;
    float _progress;

    public float baseScale;
    public float lifeTime;
    public uint multiplier = 1;

    public Floater(): base("Font", "+1")
    {
        this.shadowAlpha = 0.3f;
        this.shadowOffsetX = 2.0f;
        this.shadowOffsetY = -2.0f;
        
        Reset();
    }

    public void Reset()
    {
        _progress = 0.0f;

        this.baseScale = 1.0f;
        this.scale = this.baseScale;
        this.alpha = 1.0f;

        this.lifeTime = 5.0f;

        _state = FloaterStates.Appearing;
    }

    /// <summary>
    /// During Appearing, it sets lifeTime to 0 so the label leaves right after its scale-in; during
    /// Floating, it starts Disappearing at once; otherwise it does nothing.
    /// </summary>
    public void Kill()
    {
        if (_state == FloaterStates.Appearing)
        {
            // We're only killed if really important, but we want the progress feedback to show anyway...
            this.lifeTime = 0;
            return;
        }

        if (_state == FloaterStates.Floating)
        {
            _state = FloaterStates.Disappearing;
            _progress = 0.0f;
        }
    }

    public void Update(float time)
    {
        y += time *5.0f;
        // The hue goes around twice for each unit of progress, and it jumps whenever a state
        // change sets the progress back to 0.
        color = RXColor.ColorFromHSL(RXMath.Mod(_progress *2.0f, 1.0f), 0.7f, 0.6f);

        switch (_state)
        {
            case FloaterStates.Appearing:
                _progress += time *1.0f;
                
                scale = baseScale *NMMath.EaseOutElastic(_progress);
                
                if (_progress >= 1.0f)
                {
                    _progress = 0.0f;
                    _state = FloaterStates.Floating;
                }
                break;

            case FloaterStates.Floating:
                _progress += time;
                
                if (_progress >= lifeTime)
                {
                    _progress = 0.0f;
                    _state = FloaterStates.Disappearing;
                }
                break;

            case FloaterStates.Disappearing:
                _progress += time *4.0f;
                alpha = 1.0f -_progress;
                
                // The label shrinks by 6 per second and is clamped between 0 and 1.
                scale -= time *6.0f;
                scale = Mathf.Clamp01(scale);

                if (_progress >= 1.0f)
                {
                    _progress = 0.0f;
                    _state = FloaterStates.Done;
                }
                break;

            case FloaterStates.Done:
                break;
        }
    }

    public FloaterStates state
    {
        get { return _state; }
    }

    public float progress
    {
        get { return _progress; }
    }
}
