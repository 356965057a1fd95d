/*
 * Pairs a 2D position with a rotation, both left at their defaults.
 */
using UnityEngine;

public class Vector2WithRotation
{
	public Vector2WithRotation ()
	{
	}

    public Vector2 Position { get; set; }
    public Quaternion Rotation { get; set; }

}
