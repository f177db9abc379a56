/*
 * Button whose sprite eases toward scale 0.9 while touched and back toward 1 when released, with
 * the label copying the sprite's scale. The constructor registers the per-update scaling handler,
 * and AddLabel puts a wider slice background behind the button when the label would not fit.
 */
using UnityEngine;

public class FButtonScale : FButton {
	private bool _soundPlayed;
	private FSliceSprite _sliceSprite;
	private float _innerPaddingWhenScaled;
	
	public FButtonScale(string upElementName, float innerPaddingWhenScaled = 10) : base(upElementName) {
		_innerPaddingWhenScaled = innerPaddingWhenScaled;
		ListenForUpdate(HandleUpdateScale);
	}
	
	public override FLabel AddLabel(string fontName, string text, Color color) {
		base.AddLabel(fontName, text, color);
		// The label needs its text width plus padding on both sides: 100 wide text with padding 10
		// needs 120, so a 100 wide sprite gets a 120 wide slice background.
		if (_label.textRect.width + _innerPaddingWhenScaled * 2 > _sprite.width) {
			_sliceSprite = new FSliceSprite(_sprite.element, _label.textRect.width + _innerPaddingWhenScaled * 2, _sprite.height, 10f, 10f, 10f, 10f);
			AddChild(_sliceSprite);
			_sliceSprite.MoveToBack();
			_sprite.MoveToBack();
			_sprite.width = _sliceSprite.width;
			hitRect = _sliceSprite.textureRect;
		}
		return _label;
	}
	
	private void HandleUpdateScale() {
		if (_isTouchDown) {
			sprite.scale = NMMath.Merge(sprite.scale, 0.9f, 5f * Time.fixedDeltaTime);
			if (_sliceSprite != null) {
				_sliceSprite.scale = NMMath.Merge(_sliceSprite.scale, 0.9f, 5f * Time.fixedDeltaTime);
			}
			if (label != null) {
				label.scale = sprite.scale;
			}
			// The flag is cleared on release, so the sound plays once per press.
			if (_soundPlayed == false) {
				SoundPlayer.instance.PlaySound("Button");
				_soundPlayed = true;
			}
		} else {
			sprite.scale = NMMath.Merge(sprite.scale, 1, 5f * Time.fixedDeltaTime);
			if (_sliceSprite != null) {
				_sliceSprite.scale = NMMath.Merge(_sliceSprite.scale, 1, 5f * Time.fixedDeltaTime);
			}
			if (label != null) {
				label.scale = sprite.scale;
			}
			_soundPlayed = false;
		}
	}
}
