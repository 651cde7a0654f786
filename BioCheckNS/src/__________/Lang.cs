/*
 * Lists the language choices: automatic, Russian or English.
 */
namespace BioCheckNS.ОфисПлагин
{
    public enum Lang
    {
        Auto,
        Rus,
        Eng
    }
}
