/*
 * Plain data holding the grid coordinates of two tiles: (x1,y1) and (x2,y2).
 */
using UnityEngine;

public class SwitchingTiles
{
    public int x1, x2, y1, y2;
    public SwitchingTiles(int x1, int y1, int x2, int y2)
    {
        this.x1 = x1;
        this.x2 = x2;
        this.y1 = y1;
        this.y2 = y2;
    }
}
