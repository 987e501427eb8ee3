/*
 * One animation frame: a source rectangle shown for Duration, with an optional FrameFlag whose
 * presence HasMode records.
 */
using System;
using Microsoft.Xna.Framework;

public struct KeyFrame
{
	private Rectangle area;

	public TimeSpan Duration;

	public bool HasMode;

	public FrameFlag Mode;

	public KeyFrame(Rectangle area, TimeSpan duration)
	{
		Duration = duration;
		this.area = area;
		HasMode = false;
		Mode = FrameFlag.Default;
	}

	public KeyFrame(Rectangle area, TimeSpan duration, FrameFlag mode)
	{
		Duration = duration;
		this.area = area;
		HasMode = true;
		Mode = mode;
	}

	public Rectangle GetArea()
	{
		return area;
	}

	/// <summary>
	/// True only when elapsed is strictly longer than Duration; an equal time returns false.
	/// </summary>
	public bool Elapse(TimeSpan elapsed)
	{
		if (elapsed > Duration)
		{
			elapsed -= Duration;
			return true;
		}
		return false;
	}
}
