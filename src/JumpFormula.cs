/*
 * Tracks a height under constant gravity g = 20. The two-height Init starts a rise that slows to
 * rest at the top, and the one-height Init starts a fall from rest. UpdateTime advances the clock
 * each frame and reports reaching the top or crossing an integer row.
 */
using UnityEngine;
using System;

// 使用Y=gt^2/2，自由落体的数学公式计算滑动的距离
public class JumpFormula
{
	const float g = 20;
	float top = 0;
	float y = 0;
	float time = 0;
	
	public enum Status{ none, rise, drop }
	Status status = Status.none;
	
	public Status GetStatus()
	{
		return status;
	}

	public float GetFallHeight(float t)
	{
		return g * t * t / 2;
	}
	
	public float GetY()
	{
		return y;
	}

	public float GetTop()
	{
		return top;
	}
	
	public void Init(float sy, float ty)
	{
		top = ty;
			
		float offset = ty - sy;
			
		// The rise runs the fall from top backwards, so its time is the fall time: rising 5 units
		// takes sqrt(2*5/20) ≈ 0.707 s.
		time = Mathf.Sqrt(2 * offset/g);
		
		
		status = Status.rise;
		y = sy;
	}

	/// <summary>
	/// Starts a fall from rest at sy, which also becomes top, so GetFallHeight measures the drop
	/// from there.
	/// </summary>
	public void Init(float sy)
	{
		top = sy;
		time = 0;
		status = Status.drop;
		y = sy;
	}
	
	public float UpdateTime(float dt, out bool bumpTop, out bool crossY)
	{
		bumpTop = false;
		crossY = false;
		
		int oriY = (int)y;
		switch(status)
		{
			case Status.none:
				break;

			case Status.rise:
				time -= dt;
				if (time <= 0)
				{
					time = 0;
					status = Status.drop;
					y = top;
					bumpTop = true;
				}
				else
				{
					float offset = GetFallHeight(time);
					y = top - offset;
				}
				break;

			case Status.drop:
				time += dt;
				float fy = GetFallHeight(time);
				y = top - fy;
				break;
		}
		
		int nowY = (int)y;
		// On crossing an integer row it returns the rounded height while the stored y stays exact;
		// falling from 3.02 to 2.97 returns 3.
		if (nowY != oriY)
		{
			crossY = true;
			return (float)(Math.Round(y));
		}
		
		return y;
	}
}
