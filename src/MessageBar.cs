/*
 * Singleton notification bar that shows queued messages one at a time, each with a badge, a header
 * and wrapped text. AddMessageToQueue fills a pooled Message and appends it. When no message is
 * active, Update takes the oldest one, lays it out and sets its start position; it then runs
 * Appearing for 0.2 s, Showing for the message's time and Disappearing for 0.2 s. After that it
 * detaches the content and returns the message to the pool. The next queued message starts on the
 * following call, and Destroy detaches the bar and clears the instance so the next access builds a
 * new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageBar : FContainer
{
	private enum MessageStates
	{
		Appearing,
		Showing,
		Disappearing
	}

	private class Message
	{
		public string header;
		public string text;
		public string badgeElement;
		public float badgeScale;
		public string challengeId;
		public float time;
		public MessageStates state;
		public float progress;
	}

	private static MessageBar _instance;
	
	private FSliceSprite _background;
	private FSpacer _spacerMain;
	private FSprite _badge;
	private FSpacer _spacerText;
	private FLabelShadow _labelHeader;
	private FLabelWrap _labelText;
	public Color headerColor = Color.yellow;
	public Color textColor = Color.white;
	
	private Message _message;
	/// <summary>
	/// Messages are reused, and AddMessageToQueue overwrites every field, so nothing carries over
	/// from a recycled one.
	/// </summary>
	private ObjectPool<Message> _messagePool = new ObjectPool<Message>(()=>{return new Message();});
	private List<Message> _messageQueue = new List<Message>();
	
	private float _startY;
	/// <summary>
	/// Container y while hidden (_startY) and while fully shown (_endY), set for each message from
	/// the bar's height.
	/// </summary>
	private float _endY;
	
	private MessageBar()
	{
		_spacerMain = new FSpacer(FSpacerType.Horizontal, false);
		_spacerMain.autoUpdate = false;
		_spacerMain.marginBottom = Defines.GUI_SPACING;
		_spacerMain.marginTop = Defines.GUI_SPACING;
		
		_background = new FSliceSprite("Blank", Futile.screen.width, 100f, 0f, 30f, 0f, 30f);
		_background.color = Color.black;
		_background.alpha = 0.5f;
		_spacerMain.AddStaticChild(_background);
		
		_badge = new FSprite("Blank");
		_spacerMain.AddChild(_badge);

		_spacerText = new FSpacer(FSpacerType.Vertical, false);
		_spacerText.autoUpdate = false;
		_spacerText.spacing = Defines.GUI_SPACING;
		_spacerMain.AddChild(_spacerText);
		
		_labelHeader = new FLabelShadow("Font", "TEMP");
		_labelHeader.color = Defines.HEADER_TEXT_COLOR;
		_labelHeader.anchorX = 0f;
		_spacerText.AddChild(_labelHeader);
		
		FTextParams textParams = new FTextParams();
		textParams.lineHeightOffset = 0f;
		// The wrap width is only a starting value; each message recomputes it from the badge size.
		_labelText = new FLabelWrap("Font", "TEMP", Futile.screen.width, textParams);
		_labelText.anchorX = 0f;
		_spacerText.AddChild(_labelText);
	}

	public void Destroy()
	{
		RemoveFromContainer();
		_instance = null;
	}

	public static MessageBar instance
	{
		get
		{
			// Built lazily on first access, or again after Destroy.
			if (_instance == null)
				_instance = new MessageBar();
			return _instance;
		}
	}

	public bool IsMessageOpen()
	{
		// A disappearing message counts as closed.
		return (_message != null && (_message.state == MessageStates.Appearing || _message.state == MessageStates.Showing));
	}

	public int GetQueueLength()
	{
		return _messageQueue.Count;
	}

	public void AddMessageToQueue(string header, string text, string badgeElement, float badgeScale, float time = 3f)
	{
		Message m = _messagePool.GetObject();
		m.header = header;
		m.text = text;
		m.badgeElement = badgeElement;
		m.badgeScale = badgeScale;
		m.challengeId = null;
		m.time = time;
		m.state = MessageStates.Appearing;
		m.progress = 0f;
		_messageQueue.Add(m);
	}

	public void Update(float time)
	{
		// Currently playing a message?
		if (_message != null)
		{
			switch (_message.state)
			{
				case MessageStates.Appearing:
					// Rate 5 means the slide-in lasts 0.2 s.
					_message.progress += time*5f;
					y = Mathf.Lerp(_startY, _endY, NMMath.EaseOutSine(_message.progress));
					if (_message.progress >= 1f)
					{
						_message.state = MessageStates.Showing;
						_message.progress = 0f;
					}
					break;
				
				case MessageStates.Showing:
					_message.time -= time;
					y = _endY;
					if (_message.time <= 0f)
					{
						_message.state = MessageStates.Disappearing;
						_message.progress = 0f;
					}
					break;
				
				case MessageStates.Disappearing:
					_message.progress += time*5f;
					y = Mathf.Lerp(_endY, _startY, NMMath.EaseInSine(_message.progress));
					if (_message.progress >= 1f)
					{
						// Only the content is detached; the empty bar container stays in place for
						// the next message.
						_spacerMain.RemoveFromContainer();
						_messagePool.PutObject(_message);
						_message = null;
					}
					break;
			}
		}
		// Start displaying a new message?
		else if (_messageQueue.Count > 0)
		{
			_message = _messageQueue[0];
			// Taking index 0 gives first-in, first-out order.
			_messageQueue.Remove(_message);
			
			AddChild(_spacerMain);

			_badge.SetElementByName(_message.badgeElement);
			_badge.scale = _message.badgeScale;
			
			// E.g. screen 640, badge 80 and spacing 10 leave 640-80-30-5 = 525 for text.
			float textWidth = Futile.screen.width - _badge.width - Defines.GUI_SPACING*3 - 5f;
			_labelText.maxLineWidth = textWidth;
			
			_labelText.text = _message.text;
			_labelHeader.text = _message.header;
			
			_spacerText.UpdatePositions();
			_spacerText.width = textWidth;
			// Both labels are anchored at their left edge, so this puts them 5 units inside the
			// text column's left side.
			_labelText.x = -(_spacerText.width*0.5f) + 5f;
			_labelHeader.x = -(_spacerText.width*0.5f) + 5f;
			
			// Dirty fix for fonts!
			_labelText.y += 3f;
			_labelHeader.y += 3f;
			
			_spacerMain.UpdatePositions();

			// Placed after the main layout so the text column starts one GUI_SPACING to the right
			// of the badge.
			_spacerText.x = _badge.x + _badge.width*0.5f + _spacerText.width*0.5f + Defines.GUI_SPACING;

			_background.width = Futile.screen.width;
			_background.height = _spacerMain.height;
			// The bar starts centred on the top edge and drops by half its height.
			_startY = Futile.screen.halfHeight;
			_endY = Futile.screen.halfHeight - _background.height*0.5f;
			y = _startY;
		}
	}
}
