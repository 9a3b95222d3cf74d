/*
 * String constants naming a table ("showwujiang") and its column keys: an icon, x and y values for
 * three skills, and x and y values for a gain button. Nothing in this file reads them.
 */
using System.Xml.Serialization;

namespace Assets.Script.Serialize
{
    public sealed class ZhanShiWuJiangTable
    {
        // Fields
        public const string ShowWuJiangTbl = "showwujiang";
        public const string icon = "icon";
        public const string skill1x = "skill1x";
        public const string skill1y = "skill1y";
        public const string skill2x = "skill2x";
        public const string skill2y = "skill2y";
        public const string skill3x = "skill3x";
        public const string skill3y = "skill3y";
        public const string gainBtnx = "gainBtnx";
        public const string gainBtny = "gainBtny";
    }
}
