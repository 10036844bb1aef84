/// <summary>
/// Mutable pair of ints that defaults to (0,0); ToString gives "(x,y)" and Clone returns a new pair
/// with the same values.
/// </summary>
public class IntPair
{

    public int x, y;
    public IntPair()
    {
        x = 0;
        y = 0;
    }
    public IntPair(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
    override public string ToString()
    {
        return "(" + x + "," + y + ")";
    }
    public IntPair Clone()
    {
        return new IntPair(x, y);
    }
}
