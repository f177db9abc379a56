/// <summary>
/// The achievement ids, in the order LocalAchievements.Init registers them.
/// </summary>
public enum Achievements
{
    Good_Start,
    Crash,
    Bronze_Start,
    Bronze_100,
    Silver_Start,
    Silver_100,
    Gold_Start,
    Gold_100,
    Diamond_Start,
    Diamond_100,
    Jump_Pro,
    Jump_Master,
    Jumps_1k,
    Jumps_10k,
    Jumps_100k,
    Triple,
    Ten,
    Red,
    Purple,
    Yellow,
    Black,
    Orange,
    Dont_Jump,
    Pro,
    Master,
    Triple_Digits
}
