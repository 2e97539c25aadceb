/*
 * Maps ball tags to display names: Ball1–7 are solids, Ball8 is black, Ball9–15 are stripes in the
 * same color order, and Ball16 is rainbow. The dictionary copies solidString and stripedString
 * when the class initializes, so later changes to those fields do not reach it.
 */
using System.Collections.Generic;

public static class GameStrings
{
    public static string solidString = "Solid";
    public static string stripedString = "Striped";

    public static Dictionary<string, string> BallTagsToNames = new Dictionary<string, string>()
    {
        {"White Ball", "White Ball" },
        {"Ball1", "Ball Yellow " + solidString },
        {"Ball2", "Ball Blue " + solidString },
        {"Ball3", "Ball Red " + solidString },
        {"Ball4", "Ball Purple " + solidString },
        {"Ball5", "Ball Orange " + solidString },
        {"Ball6", "Ball Green " + solidString },
        {"Ball7", "Ball Brown " + solidString },
        {"Ball8", "Ball Black " },
        {"Ball9", "Ball Yellow " + stripedString },
        {"Ball10", "Ball Blue " + stripedString },
        {"Ball11", "Ball Red " + stripedString },
        {"Ball12", "Ball Purple " + stripedString },
        {"Ball13", "Ball Orange " + stripedString },
        {"Ball14", "Ball Green " + stripedString },
        {"Ball15", "Ball Brown " + stripedString },
        {"Ball16", "Ball Rainbow" }
    };
}
