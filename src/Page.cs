/*
 * Base for screen pages: it stores its type and screen-edge y values and registers HandleUpdate
 * for per-frame callbacks; the lifecycle hooks are empty for subclasses to override.
 */
using UnityEngine;

public class Page : FContainer
{
	public PageTypes type;
	
	protected float _topY;
	protected float _bottomY;

	public Page(PageTypes type)
	{
		this.type = type;

		_topY = Futile.screen.halfHeight;
		_bottomY = -Futile.screen.halfHeight;

		this.ListenForUpdate(HandleUpdate);
	}

	public virtual void Destroy()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Begin()
	{
	}

	public virtual void HandleUpdate()
	{
	}

	public float topY
	{
		get {
			return _topY;
		}
	}

	public float bottomY
	{
		get {
			return _bottomY;
		}
	}
}
