/// <summary>
/// Defines explicitly numbered integer codes from 1, so a default of 0 matches no member.
/// </summary>
public enum ADType

{

    STARTUP=1,
    SHUTDOWN = 2,
    INFIX = 3,
    WELCOME_RE = 4,
    GAME_RE = 5,
    PUSH=6,
    BOX = 7,
    INTRODUCTION = 8,
    UNLOCK = 9,
    REST = 10,
    WELCOME = 11,
    WELFARE = 12,
    STARTUPRE = 19

}
