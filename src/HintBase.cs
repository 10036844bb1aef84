/*
 * Holds an integer grid position and one of four directions, all set together by the constructor.
 */
using UnityEngine;

public class HintBase
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
    }

    public Direction dir;
    public int x;
    public int y;

    public HintBase(int x, int y, Direction dir)
    {
        this.dir = dir;
        this.x = x;
        this.y = y;
    }
}
