/// <summary>
/// Enums for the difficulty mode, the outcome of a game and the state of each cell, where Customer
/// marks a board sized by the user.
/// </summary>
public enum EGameMode
{
    Junior = 0,
    Senior = 1,
    Expert = 2,
    Customer = 3,
}

public enum EGameStatus
{
    Start = 0,
    Lose = 1,
    Win = 2,
}

public enum EItemStatus
{
    eNormal = 0,
    eOpen = 1,
    eMark = 2,
    eTip = 3,
}
