/// <summary>
/// The phases of a battle scene; a new scene starts in prepare.
/// </summary>
public enum GameMode
{
    prepare,
    postPrepare,
    game,
    end
}
