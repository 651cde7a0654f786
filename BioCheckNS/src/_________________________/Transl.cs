/*
 * Returns the Russian or English text according to the shared IsRus flag, which defaults to false.
 */
namespace BioCheckNS.Конфиг_Плагина_и_Название
{
    public static class Transl
    {
        public static bool IsRus;
        public static string Get(string Rus, string Eng)
        {
            if (IsRus)
            {
                return Rus;
            }
            else
            {
                return Eng;
            }
        }
    }
}
