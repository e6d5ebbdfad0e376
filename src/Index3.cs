/*
 * Integer 3D grid coordinate with component-wise arithmetic against another index or a scalar,
 * value equality and conversion to and from Vector3.
 */
using System;
using UnityEngine;

[Serializable]
public struct Index3
{
	public int x;
	public int y;
	public int z;

	public Index3(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Index3 operator +(Index3 a, Index3 b)
	{
		return new Index3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Index3 operator -(Index3 a, Index3 b)
	{
		return new Index3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static Index3 operator *(Index3 index, int multiplier)
	{
		return new Index3(index.x * multiplier, index.y * multiplier, index.z * multiplier);
	}

	public static Index3 operator /(Index3 index, int divider)
	{
		// Integer division truncates toward zero in each component: (5,-5,3)/2 gives (2,-2,1).
		return new Index3(index.x / divider, index.y / divider, index.z / divider);
	}

	public Vector3 AsVector3()
	{
		return new Vector3(x, y, z);
	}

	public static Index3 FromVector3(Vector3 vector3)
	{
		// Casting truncates toward zero, so (0.9, -0.9, 2.5) gives (0, 0, 2).
		return new Index3((int)vector3.x, (int)vector3.y, (int)vector3.z);
	}

	public static bool operator ==(Index3 a, Index3 b)
	{
		return a.x == b.x && a.y == b.y && a.z == b.z;
	}
	
	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;
		return this == (Index3)obj;
	}
	
	public override int GetHashCode()
	{
		// Hashes through an anonymous type of the three components, so equal values hash alike.
		return new { x, y, z }.GetHashCode();
	}
	
	public static bool operator !=(Index3 a, Index3 b)
	{
		return !(a == b);
	}
	
	public override string ToString()
	{
		return string.Format("[{0},{1},{2}]", x, y, z);
	}
}
