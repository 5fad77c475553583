using System;

/// <summary>
/// The player's user id and ruby (gold) balance, as replies carry them under "my".
/// </summary>
[Serializable]
public class MyModel
{
    public int id;

    public int gold;
}
