/// <summary>
/// Screen size holders. As static ints, both are zero until some code assigns them.
/// </summary>
public static class CONST
{
    public static int SCREEN_WIDTH;
    public static int SCREEN_HEIGHT;
}
