/*
 * Classifies Direction values as horizontal or vertical and maps each to its opposite, and NONE or
 * any other value is neither and reverses to NONE.
 */
using UnityEngine;

public static class DirectionExtensions
{
	public static bool IsHorizontal(this Direction direction)
	{
	    return (direction == Direction.LEFT) || (direction == Direction.RIGHT);
	}
    
	public static bool IsVertical(this Direction direction)
	{
	    return (direction == Direction.UP) || (direction == Direction.DOWN);
	}
    
	public static Direction Reverse(this Direction direction)
	{
	    switch (direction)
	    {
	        case Direction.DOWN:
	            return Direction.UP;
	        case Direction.UP:
	            return Direction.DOWN;
	        case Direction.LEFT:
	            return Direction.RIGHT;
	        case Direction.RIGHT:
	            return Direction.LEFT;
	        default:
	            return Direction.NONE;
	    }
	}
}
