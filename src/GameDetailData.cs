/// <summary>
/// Carries one integer timestamp in a public field, with no logic of its own.
/// </summary>
public class GameDetailData
{
    public int timestamp;
}
