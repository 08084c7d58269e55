/*
 * Gathers the font alias names that text styles refer to and the one-character glyph strings drawn
 * with the icon font, so pages can refer to icons by name instead of by code point.
 */
using System.Net.Http;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyDoseCoach
{
    public static class CustomFonts
    {
        public const string Regular = "Regular";
        public const string Light = "Light";
        public const string Monospaced = "Monospaced";
        public const string Icons = "Icons";

        /// <summary>
        /// Each glyph is a single private-use character, so it shows the intended symbol only in
        /// text whose font is the icon font.
        /// </summary>
        public readonly static string FABurger = "\uf000";
        public readonly static string FABack = "\uf001";
        public readonly static string FAExit = "\uf002";
        public readonly static string FAClose = "\uf003";
        public readonly static string FAMenu = "\uf004";
        public readonly static string FABack2 = "\uf002";
        public readonly static string FANext = "\uf0d9";
        public readonly static string FACheck = "\uf031";
        public readonly static string FADoubleCheck = "\uf0c1";

        public readonly static string Insuline = "\uf10b";
        public readonly static string Clock = "\uf106";
        public readonly static string FBG = "\uf109";
    }
}
