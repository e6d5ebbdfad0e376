/*
 * Integer 2D grid coordinate with component-wise add and subtract, value equality and conversion
 * to and from Vector3 positions.
 */
using System;
using UnityEngine;

[Serializable]
public struct Index2
{
	public int x;
	public int y;

	public static readonly Index2 ZERO = new Index2();
	public static readonly Index2 UP = new Index2(0,1);
	public static readonly Index2 DOWN = new Index2(0,-1);
	public static readonly Index2 LEFT = new Index2(-1, 0);
	public static readonly Index2 RIGHT = new Index2(1, 0);
	
	public Index2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static Index2 operator +(Index2 a, Index2 b)
	{
		return new Index2(a.x + b.x, a.y + b.y);
	}
	
	public static Index2 operator -(Index2 a, Index2 b)
	{
		return new Index2(a.x - b.x, a.y - b.y);
	}

	/// <summary>
	/// Returns a Vector3; asTopDown places y on the z axis, e.g. (2,3) becomes (2,0,3).
	/// </summary>
	public Vector3 AsVector2(bool asTopDown = false)
	{
		if(asTopDown)
			return new Vector3(x, 0, y);
		else
			return new Vector3(x, y, 0);
	}

	public static Index2 FromVector2(Vector3 vector2)
	{
		// Casting truncates toward zero, so (1.7, -1.7) gives (1, -1), and z is ignored.
		return new Index2((int)vector2.x, (int)vector2.y);
	}

	public static Index2 Sign0(Index2 index)
	{
		// Each component becomes -1, 0 or 1, e.g. (4,-2) gives (1,-1).
		return new Index2(Math.Sign(index.x), Math.Sign(index.y));
	}

	public static bool operator ==(Index2 a, Index2 b)
	{
		return a.x == b.x && a.y == b.y;
	}
	
	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;
		return this == (Index2)obj;
	}
	
	public override int GetHashCode()
	{
		// Hashes through an anonymous type of the same components, so equal values hash alike.
		return new { x, y }.GetHashCode();
	}
	
	public static bool operator !=(Index2 a, Index2 b)
	{
		return !(a == b);
	}
	
	public override string ToString()
	{
		return string.Format("[{0},{1}]", x, y);
	}
}
