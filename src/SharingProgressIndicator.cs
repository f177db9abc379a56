/*
 * Shows a dimmed full-screen overlay with a spinning sprite while sharing runs. Fading is driven
 * by the container's alpha, which Update copies to both children each frame, and the update
 * listener is registered only while the node is on stage.
 */
using System;

public class SharingProgressIndicator : FContainer
{
    protected FButton _button;
    protected FSprite _progressIndicator;
    protected float _progressIndicatorProgress;

    public SharingProgressIndicator() : base()
    {
        _button = new FButton("Blank");
        _button.sprite.alpha = 0.75f;
        _button.sprite.color = UnityEngine.Color.black;
        // Sized to the screen so the dark layer covers everything behind the spinner.
        _button.sprite.width = Futile.screen.width;
        _button.sprite.height = Futile.screen.height;
        _button.expansionAmount = Futile.screen.width;
        AddChild(_button);

        _progressIndicator = new FSprite("Progress");
        AddChild(_progressIndicator);

        // Starts invisible; SocialManager tweens this alpha up and down.
        alpha = 0f;
    }

    public override void HandleAddedToStage ()
    {
        ListenForUpdate(Update);

        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage ()
    {
        RemoveListenForUpdate();

        base.HandleRemovedFromStage();
    }

    public void Update()
    {
        _button.alpha = 0.75f * alpha;

        _progressIndicator.alpha = alpha;

        // Rotation grows by 100 times JumpCarMain.time on each update and is never wrapped.
        _progressIndicatorProgress += JumpCarMain.time * 100f;

        _progressIndicator.rotation = _progressIndicatorProgress;
    }
}
