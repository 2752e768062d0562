/// <summary>
/// Mutable integer coordinate pair; the parameterless constructor yields (0, 0).
/// </summary>
public class Point
{
    public int mX;
    public int mY;
    public Point(){
        mX = 0;
        mY = 0;
    }
    public Point(int x,int y){
        mX = x;
        mY = y;
    }
}
