namespace BioCheckNS.Конфиг_Плагина_и_Название
{
    /// <summary>
    /// Target of SaveFinger: file writes only the local JSON, braratro only the server record, both
    /// does each. Only braratro and both change Modified.
    /// </summary>
    public enum SaveSelect
    {
        file,
        braratro,
        both
    }
}
