/// <summary>
/// Sign that treats zero as positive, and an inclusive range test accepting its bounds in either
/// order.
/// </summary>
public static class FuncMath
{
    public static int laydau(float param)
    {
        return param >= 0 ? 1: -1;
    }
    public static bool isBeetween(float param, float a, float b)
    {
        return (param <= a && param >= b) || (param >= a && param <= b) ;
    }
}
