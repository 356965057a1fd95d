/*
 * Plain mutable bounds on x and y; the empty constructor leaves all four at zero.
 */
using UnityEngine;

public class SpaceRect
{
	public SpaceRect ()
	{
	}

	public SpaceRect(float xMin, float xMax, float yMin, float yMax)
	{
		Xmin = xMin;
		Xmax = xMax;
		Ymin = yMin;
		Ymax = yMax;
	}

    public float Xmin { get; set; }
    public float Xmax { get; set; }
    public float Ymin { get; set; }
    public float Ymax { get; set; }
}
